using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using PlaceEngine.Common;
using Xunit;

namespace PlaceEngine.Tests
{
    /// <summary>The client's main window and location lookup, run as Program joins them.</summary>
    public class ClientTests
    {
        /// <summary>
        /// The access point named by both the scan files and the first table row.
        /// </summary>
        const string AP = "00:11:22:33:44:55";

        /// <summary>Starts the program's parts with this scan and table, and asks for the location.</summary>
        static FormXP Locate(string scan, string table, Func<FormXP, bool> done)
        {
            PEEnv.I.CreateNeedDirectories();
            Environment.SetEnvironmentVariable("PLACEENGINE_WIFI_SCAN", scan);
            Environment.SetEnvironmentVariable("PLACEENGINE_LOCATION_DB", table);
            Program.Start();
            FormXP form = Program.MainForm;
            form.Show();
            TestEnv.Click(form, "buttonGetLocation");
            // Callers pass the label test that marks the end of their case; the labels are read
            // only after it holds.
            Assert.True(TestEnv.WaitFor(() => done(form)));
            return form;
        }

        static string Table()
        {
            // Fields are MAC, latitude, longitude, addr, name, floor and msg; addr, name and floor
            // are joined with no separator, so the parts carry their own spaces to give "Shinjuku
            // City Hall 2F". No scan lists the second row's access point.
            return TestEnv.WriteFile("db.tsv", AP + "\t35.6895\t139.6917\tShinjuku \tCity Hall\t 2F\tWelcome",
                "66:55:44:33:22:11\t35.7000\t139.7000\tElsewhere\t\t\t");
        }

        [Fact]
        public void GetLocationShowsAddressLocationAndMessage_AndMapButtonOpensIt()
        {
            string opened = TestEnv.FakeProgram("xdg-open");

            // Only AP is in the table, so the stronger -40 access point is skipped: the weighted
            // mean is AP's own point, the range is 30 + 0 = 30, and the address and message come
            // from AP's row.
            using (FormXP form = Locate(TestEnv.WriteFile("scan.txt", AP + " -50", "00:00:00:00:00:01 -40"), Table(),
                    f => TestEnv.Text(f, "labelMessage") != "")) {
                Assert.Equal("Ready", TestEnv.Text(form, "labelStatus"));
                Assert.Equal("Shinjuku City Hall 2F", TestEnv.Text(form, "labelAddress"));
                Assert.Equal("N35.6895 E139.6917", TestEnv.Text(form, "labelLocation"));
                Assert.Equal("Welcome", TestEnv.Text(form, "labelMessage"));

                // The address keeps its '.' decimal points where the culture writes a comma.
                System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                try {
                    TestEnv.Click(form, "buttonMap");
                } finally {
                    System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                }
                // The test waits until the file at opened has content, then compares it with the
                // map address built from AP's longitude and latitude.
                Assert.True(TestEnv.WaitFor(() => File.Exists(opened) && new FileInfo(opened).Length > 0));
                Assert.Equal("http://www.map-portal.example/map?x=139.6917&y=35.6895&lang=en-US", File.ReadAllText(opened).Trim());

                // Closing the window saves the settings.
                string conf = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/PlaceEngine/peconfig.xml";
                // Deleting first proves the file found afterwards was written by Close.
                File.Delete(conf);
                form.Close();
                Assert.True(File.Exists(conf));
            }
        }

        [Fact]
        public void GetLocationFailuresShowTheirStatus()
        {
            string table = Table();
            // Each case is a scan path, a table path and the expected status. The cases are, in
            // order: no scan file (NoWifi), an empty scan (NoAccessPoint), a missing table (a null
            // place) and an unknown access point (the unknown range).
            string[][] cases = {
                new[] { "/nonexistent/scan.txt", table, "WiFi Off" },
                new[] { TestEnv.WriteFile("scan.txt"), table, "No AP Detected" },
                new[] { TestEnv.WriteFile("scan.txt", AP + " -50"), "/nonexistent/db.tsv", "No Connection" },
                new[] { TestEnv.WriteFile("scan.txt", "aa:bb:cc:dd:ee:ff -50"), table, "Cannot get the address" },
            };
            foreach (string[] c in cases) {
                using (FormXP form = Locate(c[0], c[1], f => TestEnv.Text(f, "labelStatus") == c[2])) {
                    Assert.Equal("", TestEnv.Text(form, "labelLocation"));
                }
            }
        }

        [Fact]
        public void SecondStartWarnsUnlessToldNotTo()
        {
            Process first = TestEnv.StartExe("PlaceEngine.exe", "");
            try {
                // Gives the first instance time to be running before the other starts.
                System.Threading.Thread.Sleep(4000);
                Assert.False(first.HasExited);
                Process warned = TestEnv.StartExe("PlaceEngine.exe", "");
                // The warning waits for its OK, so the second start is still there.
                bool ended = warned.WaitForExit(4000);
                // Killed so the waiting second start does not outlive the test.
                if (!ended) warned.Kill();
                Assert.False(ended);
                // With the flag, the start is expected to end on its own while the first still
                // runs.
                Process quiet = TestEnv.StartExe("PlaceEngine.exe", "-notWarnMultiRun");
                Assert.True(quiet.WaitForExit(15000));
            } finally {
                first.Kill();
            }
        }

        [Fact]
        public void LocFormatterMarksHemispheres()
        {
            // Four decimals are kept, so 35.68949 rounds to 35.6895. A negative value takes S or
            // W, and 0 longitude takes E.
            Assert.Equal("N35.6895", LocFormatter.FormatPELat(35.68949));
            Assert.Equal("S0.5000", LocFormatter.FormatPELat(-0.5));
            Assert.Equal("E0.0000", LocFormatter.FormatPELng(0));
            Assert.Equal("W139.5000", LocFormatter.FormatPELng(-139.5));
        }

        [Fact]
        public void SecurityRulesLookupAndSavedStrings()
        {
            SecurityRules rules = new SecurityRules();
            rules.SetSavedStrings(new StringCollection { "http://a.example/x/Notify", "b/Bogus", "c/Through" });
            // The unknown type is dropped and the missing default is added at the end.
            Assert.Equal(new[] { "http://a.example/x/Notify", "c/Through", "(default)/Confirm" },
                ToArray(rules.GetSavedStrings()));
            // An address with a saved rule gets that rule; any other gets the default.
            Assert.Equal(SecurityRule.Type.Notify, rules.GetRuleType("http://a.example/x"));
            Assert.Equal(SecurityRule.Type.Confirm, rules.GetRuleType("http://other.example"));
            // Setting "(default)" changes what unmatched addresses get, and Clear brings back
            // Confirm.
            rules.Set("(default)", SecurityRule.Type.Through);
            Assert.Equal(SecurityRule.Type.Through, rules.GetRuleType("http://other.example"));
            rules.Clear();
            Assert.Equal(SecurityRule.Type.Confirm, rules.GetRuleType("http://other.example"));
        }

        [Fact]
        public void CmdArgsMatchExactFlagsOnly()
        {
            // Flags must match exactly: lowercase "-notwarnmultirun" is not taken and "-x" is
            // ignored, while "-d" still sets debug mode.
            CmdArgsInfo args = CmdArgsInfo.Parse(new[] { "-notwarnmultirun", "-x", "-d" });
            Assert.True(args.IsDebugMode);
            Assert.False(args.IsNotWarnMultiRun);
            Assert.True(CmdArgsInfo.Parse(new[] { "-notWarnMultiRun" }).IsNotWarnMultiRun);
        }

        /// <summary>
        /// Copies the collection into an array so Assert.Equal compares it element by element.
        /// </summary>
        static string[] ToArray(StringCollection c)
        {
            string[] a = new string[c.Count];
            c.CopyTo(a, 0);
            return a;
        }
    }
}
