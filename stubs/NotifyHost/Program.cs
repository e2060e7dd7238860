// Stand-in for the location service's part: when a site asks for the location, the service shows the
// client's FormNotify popup with the site's rule and reads back its answer. This example does that once,
// for the site, application name ("-" for none) and rule given on the command line, and prints the result.
using System;
using System.Resources;
using System.Windows.Forms;
using PlaceEngine;

namespace NotifyHost
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length != 3) {
                Console.Error.WriteLine("usage: NotifyHost.exe <site> <application name, or -> <Confirm|Notify|ConfirmInvalid>");
                return 1;
            }
            PEEnv.I.CreateNeedDirectories();
            PEConf.Load();
            // The client's Resources class is internal; its StringLang is read from the same resources.
            string lang = new ResourceManager("PlaceEngine.Properties.Resources", typeof(FormNotify).Assembly).GetString("StringLang");
            Rule rule = (Rule)Enum.Parse(typeof(Rule), args[2]);
            Application.EnableVisualStyles();
            FormNotify form = new FormNotify(args[0], args[1] == "-" ? null : args[1], rule, lang);
            if (rule == Rule.Notify) {
                Application.Run(form);
            } else {
                form.ShowDialog();
            }
            Console.WriteLine("Result=" + form.Result);
            PEConf.Instance.Save();
            return 0;
        }
    }
}
