using System;
using System.IO;
using System.Windows.Forms;
using PlaceEngine.Plugin;
using PlaceEngine.Properties;
using PlaceEngineServiceLib;

namespace PlaceEngine
{
    /// <summary>
    /// The start of the client program.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The main window, to which the location work reports.
        /// </summary>
        public static FormXP MainForm;

        /// <summary>
        /// The location service.
        /// </summary>
        public static ComPEServiceFuncs Service;

        /// <summary>
        /// Held locked while this instance runs, so that another start sees it.
        /// </summary>
        private static FileStream runLock;

        [STAThread]
        public static void Main(string[] args)
        {
            CmdArgsInfo cmdArgs = CmdArgsInfo.Parse(args);
            PEEnv.I.CreateNeedDirectories();
            if (IsAnotherRunning()) {
                if (!cmdArgs.IsNotWarnMultiRun) {
                    MessageBox.Show(Resources.StringAnotherPE, Resources.StringTitle);
                }
                return;
            }
            Application.EnableVisualStyles();
            Start();
            Application.Run(MainForm);
        }

        /// <summary>
        /// True when another instance holds the lock file in the user folder; otherwise this
        /// instance takes it.
        /// </summary>
        public static bool IsAnotherRunning()
        {
            try {
                runLock = new FileStream(PEEnv.I.UserConfDirPath + "PlaceEngine.lock",
                        FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                runLock.Lock(0, 1);
                return false;
            } catch (IOException) {
                return true;
            }
        }

        /// <summary>
        /// Loads the settings, restores the map button, and creates the service object and the
        /// main window.
        /// </summary>
        public static void Start()
        {
            PEConf.Load();
            PEConfService.Load();
            MapButtonManager.I.FromConf(PEConf.Instance);
            Service = new ComPEServiceFuncsClass();
            MainForm = new FormXP();
        }
    }
}
