using System;
using System.Diagnostics;
using System.IO;

namespace PlaceEngine.Tests
{
    /// <summary>Paths of the checkout, and a program of bin/ run as its users run it.</summary>
    static class TestEnv
    {
        public static string Root {
            get {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "PlaceEngine.slnx"))) dir = Path.GetDirectoryName(dir);
                return dir;
            }
        }

        public static string Bin { get { return Path.Combine(Root, "bin"); } }

        public static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "petest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Runs "mono bin/exe args" and returns its standard output.</summary>
        public static string RunExe(string exe, string args)
        {
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, exe) + "\" " + args);
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.WorkingDirectory = Bin;
            using (Process p = Process.Start(psi)) {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }
    }
}
