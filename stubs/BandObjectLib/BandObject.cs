// Stand-in for the browser's side of a band object (a toolbar that the browser loads): the base
// class of the toolbar, its attribute, and the browser window that the toolbar asks to open pages.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BandObjectLib
{
    public enum BandObjectStyle
    {
        ExplorerToolbar = 2,
    }

    /// <summary>Names a band object and the kind of bar it is, for the browser.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class BandObjectAttribute : Attribute
    {
        public BandObjectAttribute(string name, BandObjectStyle style)
        {
            Name = name;
            Style = style;
        }

        public string Name { get; private set; }
        public BandObjectStyle Style { get; private set; }
        public string HelpText { get; set; }
    }

    /// <summary>The browser window that hosts the toolbar.</summary>
    public class Explorer
    {
        private readonly Control host;

        public Explorer(Control host)
        {
            this.host = host;
        }

        /// <summary>The host window's width.</summary>
        public int Width
        {
            get { return host.Width; }
        }

        /// <summary>Prints the address that the browser is asked to open, and the target window.</summary>
        public void Navigate(string url, ref object flags, ref object target, ref object postData, ref object headers)
        {
            Console.WriteLine("Navigate: " + url + " target=" + (target as string ?? ""));
        }
    }

    /// <summary>A toolbar that the browser hosts.</summary>
    public class BandObject : UserControl
    {
        public string Title { get; set; }
        public Size MinSize { get; set; }
        public Explorer Explorer { get; set; }
    }
}
