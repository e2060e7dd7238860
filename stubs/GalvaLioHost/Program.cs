// Stand-in for the browser that hosts the toolbar: a window that creates the GalvaLio toolbar, as the
// browser creates a band object, hands it the Explorer stand-in, and runs.
using System;
using System.Drawing;
using System.Windows.Forms;
using BandObjectLib;

namespace GalvaLioHost
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Form window = new Form();
            window.ClientSize = new Size(700, 60);
            GalvaLio.GalvaLio toolbar = new GalvaLio.GalvaLio();
            toolbar.Explorer = new Explorer(window);
            toolbar.Dock = DockStyle.Top;
            window.Text = toolbar.Title;
            window.Controls.Add(toolbar);
            Application.Run(window);
        }
    }
}
