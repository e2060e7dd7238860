/*
 * Hosts the toolbar in a plain Form and checks its location display, ranking menu, search and
 * about actions, and splitter. The constructor points Wi-Fi scanning and the location database at
 * small test files through environment variables and clears the history file and the user's
 * registry key, so each test starts without saved state. Navigation requests show up as console
 * text, which the tests capture to check the addresses opened. Private fields and event handlers
 * are reached by reflection through Get and Call, and Dispose restores the console and the
 * cross-thread check after each test.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BandObjectLib;
using Microsoft.Win32;
using ToolBarIF;
using Xunit;

namespace PlaceEngine.Tests
{
    /// <summary>GalvaLio's toolbar, created in a window as the browser (the example host) creates it.</summary>
    public class ToolbarTests : IDisposable
    {
        /// <summary>
        /// The per-user key the toolbar keeps its values in, such as the SplitterX splitter
        /// position.
        /// </summary>
        const string USER_KEY = @"Software\Sony Corporation\PELVOVAN Spot Search";
        const string AP = "00:11:22:33:44:55";
        /// <summary>
        /// Receives the console output, and console keeps the original writer so Dispose can
        /// restore it.
        /// </summary>
        readonly StringWriter output = new StringWriter();
        readonly TextWriter console = Console.Out;
        Form window;
        GalvaLio.GalvaLio bar;

        public ToolbarTests()
        {
            Console.SetOut(output);
            // PROGRAMW6432 is cleared and PROGRAMFILES points into the checkout, so installed
            // files are looked for under the repository.
            Environment.SetEnvironmentVariable("PROGRAMW6432", null);
            Environment.SetEnvironmentVariable("PROGRAMFILES", Path.Combine(TestEnv.Root, "GalvaLio", "ProgramFiles"));
            // Each scan line holds an access point's address and signal level, here one access
            // point at -50.
            Environment.SetEnvironmentVariable("PLACEENGINE_WIFI_SCAN", TestEnv.WriteFile("scan.txt", AP + " -50"));
            // Each database row holds the address, latitude, longitude, place name and three empty
            // fields, tab-separated.
            Environment.SetEnvironmentVariable("PLACEENGINE_LOCATION_DB", TestEnv.WriteFile("db.tsv",
                AP + "\t35.6895\t139.6917\tShinjuku\t\t\t", "00:00:00:00:00:02\t34.7\t135.5\tOsaka\t\t\t"));
            // The history file and the key are removed so that ranking and splitter position from
            // earlier tests cannot leak in. The false argument means a missing key does not throw.
            File.Delete(PlaceEngineIF.HistoryPath);
            Registry.CurrentUser.DeleteSubKeyTree(USER_KEY, false);
            // The refreshes run on worker threads; a control they touched there would throw.
            Control.CheckForIllegalCrossThreadCalls = true;
        }

        public void Dispose()
        {
            Control.CheckForIllegalCrossThreadCalls = false;
            Console.SetOut(console);
            // window is still null when a test fails before calling Host.
            if (window != null) window.Dispose();
        }

        /// <summary>The host's part: a window holding the toolbar, with the Explorer stand-in.</summary>
        void Host(int width)
        {
            window = new Form();
            // The toolbar docks to the top of a 60-pixel-high client area, and the width decides
            // which buttons fit.
            window.ClientSize = new Size(width, 60);
            bar = new GalvaLio.GalvaLio();
            bar.Explorer = new Explorer(window);
            bar.Dock = DockStyle.Top;
            window.Controls.Add(bar);
            window.Show();
            // The location box starts as "Location: " and a background refresh fills in the place,
            // so the test waits for the text to change.
            Assert.True(TestEnv.WaitFor(() => Get<Control>("comboLocation").Text != "Location: "));
        }

        T Get<T>(string field)
        {
            // GetField returns null for a renamed field, which makes this throw
            // NullReferenceException.
            return (T)typeof(GalvaLio.GalvaLio).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bar);
        }

        object Call(string method, params object[] args)
        {
            // A handler's own exception reaches the test wrapped in TargetInvocationException.
            return typeof(GalvaLio.GalvaLio).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bar, args);
        }

        [Fact]
        public void LoadShowsStatusPlaceRankingServiceAndSplitter()
        {
            // The history then holds Osaka once and Shinjuku twice, which ranks Shinjuku first,
            // Osaka second, and leaves no third place.
            Location l;
            Environment.SetEnvironmentVariable("PLACEENGINE_WIFI_SCAN", TestEnv.WriteFile("osaka.txt", "00:00:00:00:00:02 -50"));
            PlaceEngineIF.GetLocation(out l);
            Environment.SetEnvironmentVariable("PLACEENGINE_WIFI_SCAN", TestEnv.WriteFile("scan.txt", AP + " -50"));
            PlaceEngineIF.GetLocation(out l);
            PlaceEngineIF.GetLocation(out l);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(USER_KEY)) {
                // The saved position is expected back as the splitter's Left after loading.
                key.SetValue("SplitterX", 260, RegistryValueKind.DWord);
            }
            // services.xml has no fr-FR services, so the en-US ones are used.
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // The culture is changed only around Host, since the toolbar reads its services while
            // loading, and finally restores it even if Host fails.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("fr-FR");
            try {
                Host(700);
            } finally {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
            Assert.Equal("Location: Shinjuku", Get<Control>("comboLocation").Text);
            Assert.True(TestEnv.WaitFor(() => Get<ToolTip>("toolTip").GetToolTip(Get<Control>("pictureStatus")) == "Location found"));
            ContextMenuStrip menu = Get<ContextMenuStrip>("menuLocation");
            Assert.True(TestEnv.WaitFor(() => menu.Items["ranking2"].Available));
            Assert.Equal(new[] { "Shinjuku", "Osaka" }, new[] { menu.Items["ranking1"].Text, menu.Items["ranking2"].Text });
            Assert.False(menu.Items["ranking3"].Available);
            Assert.Equal(" Map", Get<Button>("buttonSearch").Text);
            Assert.Equal(260, Get<Control>("splitter").Left);
        }

        [Fact]
        public void SearchNavigatesToTheServiceWithThePlace_AndNotFromTheErrorEntry()
        {
            Host(700);
            Get<Button>("buttonSearchTop").PerformClick();
            Assert.Contains("Navigate: http://maps.example/?lat=35.6895&lng=139.6917 target=", output.ToString());

            // A nested service fills in the place in degrees, minutes and seconds.
            ToolStripItem cafes = ((ToolStripMenuItem)Get<ContextMenuStrip>("menuSearch").Items[2]).DropDownItems[0];
            // The handler is called directly, with the menu item as sender and no event arguments.
            // In degrees, minutes and seconds, 35.6895 is 35°41'22.20" (0.6895 × 60 = 41.37, and
            // 0.37 × 60 = 22.2), and 139.6917 is 139°41'30.12".
            Call("searchItem_MouseUp", cafes, null);
            Assert.Contains("Navigate: http://food.example/cafes?pos=35/41/22.20,139/41/30.12 target=", output.ToString());

            // The first window is disposed before a second host is built with a scan file that
            // does not exist.
            window.Dispose();
            Environment.SetEnvironmentVariable("PLACEENGINE_WIFI_SCAN", "/nonexistent");
            output.GetStringBuilder().Clear();
            Host(700);
            Assert.Equal("Location: (not found)", Get<Control>("comboLocation").Text);
            Get<Button>("buttonSearchTop").PerformClick();
            // With no place found, search navigates nowhere, so nothing is written to the console.
            Assert.Equal("", output.ToString());
            Assert.True(TestEnv.WaitFor(() => Get<ToolTip>("toolTip").GetToolTip(Get<Control>("pictureStatus")) == "No Wi-Fi"));
        }

        [Fact]
        public void ImHereOpensTheMapOfThePlaceInANewWindow()
        {
            Host(700);
            Call("imHere_MouseUp", null, null);
            // The map gets the longitude as x and the latitude as y, and opens in a new window
            // through the _blank target.
            Assert.Contains("&regiloc=1&x=139.6917&y=35.6895 target=_blank", output.ToString());
        }

        [Fact]
        public void SplitterMovesWithinItsBoundsAndIsSaved_AndANarrowWindowShowsTheChevron()
        {
            Host(700);
            Control splitter = Get<Control>("splitter");
            // MouseDown starts a drag, and the following MouseMove events use X relative to the
            // splitter.
            Call("splitter_MouseDown", null, null);
            Call("splitter_MouseMove", null, new MouseEventArgs(MouseButtons.Left, 0, 40, 5, 0));
            int moved = splitter.Left;
            // A move of -500 is clamped to the left bound.
            Call("splitter_MouseMove", null, new MouseEventArgs(MouseButtons.Left, 0, -500, 5, 0));
            Assert.Equal(221, splitter.Left);
            Call("splitter_MouseMove", null, new MouseEventArgs(MouseButtons.Left, 0, 5000, 5, 0));
            // The right bound leaves room for the search and settings buttons.
            Assert.Equal(bar.Width - 10 - 20 - 100 - 4 - 4, splitter.Left);
            // MouseUp stores Left as a DWORD, which GetValue returns as a boxed int to compare
            // with.
            Call("splitter_MouseUp", null, null);
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(USER_KEY)) {
                Assert.Equal(splitter.Left, key.GetValue("SplitterX"));
            }
            // The location box stretches from its left edge to 4 pixels before the splitter.
            Assert.Equal(splitter.Left - 4 - Get<Control>("comboLocation").Left, Get<Control>("comboLocation").Width);

            Assert.True(TestEnv.WaitFor(() => !Get<Control>("buttonChevron").Visible));
            // At 380 pixels the settings button no longer fits, so it is hidden and the chevron is
            // shown.
            window.ClientSize = new Size(380, 60);
            Assert.True(TestEnv.WaitFor(() => !Get<Control>("buttonSettings").Visible));
            Assert.True(Get<Control>("buttonChevron").Visible);
            // Opening the chevron menu shows entries for the buttons that are hidden.
            Call("menuChevron_Opening", null, null);
            Assert.True(Get<ToolStripMenuItem>("chevronSettings").Available);
            Assert.True(Get<ToolStripMenuItem>("chevronSearch").Available);
        }

        [Fact]
        public void SettingsHelpAndAbout()
        {
            // The toolbar finds the settings program through INSTALLEDPATH. The fake program
            // writes its arguments to a file, and the file exists only once the program has run,
            // which is why the test waits for it.
            string settings = TestEnv.FakeProgram("controlcenter");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Sony Corporation\PELVOVAN Control Center")) {
                key.SetValue("INSTALLEDPATH", "@" + Path.Combine(Path.GetDirectoryName(settings), "controlcenter"));
            }
            string help = TestEnv.FakeProgram("hh.exe");
            Host(700);
            // Set only after Host, so the toolbar loaded with PROGRAMW6432 unset.
            Environment.SetEnvironmentVariable("PROGRAMW6432", TestEnv.NewDir());

            Call("settingsItem_MouseUp", null, null);
            Assert.True(TestEnv.WaitFor(() => File.Exists(settings)));
            Assert.Equal("/CLD:C513484D-4B4E-4d84-B775-68C24AD3020E", File.ReadAllText(settings).Trim());

            Call("helpItem_MouseUp", null, null);
            Assert.True(TestEnv.WaitFor(() => File.Exists(help)));
            // The shipped en-GB help; Mono splits the unquoted argument at its spaces and drops its backslashes.
            Assert.Equal(Environment.GetEnvironmentVariable("PROGRAMFILES") + "SonyPELVOVAN Location Searchen-GBVLS.chm", File.ReadAllText(help).Trim());

            string version = null;
            EventHandler answer = null;
            // Runs from the message loop while the about form is open, and unhooks itself once the
            // form is found, so the button is clicked only once.
            answer = delegate {
                GalvaLio.AboutForm about = Application.OpenForms.OfType<GalvaLio.AboutForm>().FirstOrDefault();
                if (about == null) return;
                Application.Idle -= answer;
                version = about.PlaceEngineVersion;
                ((Button)about.Controls.Find("buttonSite", true)[0]).PerformClick();
            };
            Application.Idle += answer;
            Call("aboutItem_MouseUp", null, null);
            // The about form reports the same version as PlaceEngineIF.GetPEVersion.
            Assert.Equal(PlaceEngineIF.GetPEVersion(), version);
            Assert.Contains("Navigate: http://www.placeengine.com/?lang=", output.ToString());
        }
    }
}
