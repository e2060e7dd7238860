using System;
using System.Windows.Forms;
using PlaceEngine;
using PlaceEngineServiceLib;

namespace PlaceEngineServicePref
{
    /// <summary>
    /// The start of the service settings program. The client passes userConfigDir="...", which
    /// nothing here uses.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            PEConfService.Load();
            Application.Run(new FormMain(new ComPEServicePrefClass()));
        }
    }
}
