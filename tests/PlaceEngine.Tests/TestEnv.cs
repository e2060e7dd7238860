using System;
using System.Diagnostics;
using System.IO;

// Windows Forms, the registry and the program's settings are shared by all tests.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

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

        /// <summary>Pumps the window messages until done() holds, for ten seconds at most.</summary>
        public static bool WaitFor(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!done()) {
                if (DateTime.Now > end) return false;
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return true;
        }

        public static string Text(System.Windows.Forms.Control parent, string name)
        {
            return parent.Controls.Find(name, true)[0].Text;
        }

        public static void Click(System.Windows.Forms.Control parent, string name)
        {
            ((System.Windows.Forms.Button)parent.Controls.Find(name, true)[0]).PerformClick();
        }

        /// <summary>A file of the given lines in a new folder.</summary>
        public static string WriteFile(string name, params string[] lines)
        {
            string path = Path.Combine(NewDir(), name);
            File.WriteAllLines(path, lines);
            return path;
        }

        /// <summary>
        /// Puts first on PATH a program of this name that writes its arguments to the file returned.
        /// </summary>
        public static string FakeProgram(string name)
        {
            string dir = NewDir(), record = Path.Combine(dir, name + ".args");
            File.WriteAllText(Path.Combine(dir, name), "#!/bin/sh\nprintf '%s\\n' \"$*\" > '" + record + "'\n");
            Process.Start("chmod", "+x '" + Path.Combine(dir, name) + "'").WaitForExit();
            Environment.SetEnvironmentVariable("PATH", dir + ":" + Environment.GetEnvironmentVariable("PATH"));
            return record;
        }

        /// <summary>Starts "mono bin/exe args" without waiting.</summary>
        public static Process StartExe(string exe, string args)
        {
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, exe) + "\" " + args);
            psi.UseShellExecute = false;
            psi.WorkingDirectory = Bin;
            return Process.Start(psi);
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
