/*
 * Drives the client's settings dialog through its controls as a user would, then checks what is
 * saved. Open creates the needed directories, shows the dialog and pumps messages so its load
 * handlers have run. Select switches pages by their visible tab text, and OkAndRestart commits
 * with OK, then drops the in-memory PEConf.Instance and loads it again, so the later asserts see
 * only stored values. The tests change the static PEConf and PEConfService instances and the
 * machine registry directly, which is why TestEnv turns off parallel test runs for the assembly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using PlaceEngine.Common;
using PlaceEngine.Plugin;
using PlaceEngine.Preference;
using Xunit;

namespace PlaceEngine.Tests
{
    /// <summary>The client's settings dialog, opened as the main window opens it.</summary>
    public class PreferenceTests
    {
        /// <summary>
        /// The search is recursive, so controls nested inside tab pages and panels are found. A
        /// missing name fails at [0] with IndexOutOfRangeException, and a control of another type
        /// fails at the cast.
        /// </summary>
        static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        static FormPreference Open()
        {
            PEEnv.I.CreateNeedDirectories();
            FormPreference dialog = new FormPreference();
            // Show alone only queues the dialog's messages, and DoEvents processes them so the
            // controls hold their loaded values before the test reads them.
            dialog.Show();
            Application.DoEvents();
            return dialog;
        }

        static void Select(FormPreference dialog, string tabText)
        {
            TabControl tabs = Find<TabControl>(dialog, "tabControl");
            // First throws InvalidOperationException when no page has exactly this caption, so
            // renaming a tab breaks every test that selects it.
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().First(t => t.Text == tabText);
            // Lets the page-change handlers run before the test touches that page's controls.
            Application.DoEvents();
        }

        /// <summary>OK, then the settings read back as the next start reads them.</summary>
        static void OkAndRestart(FormPreference dialog)
        {
            Find<Button>(dialog, "buttonOK").PerformClick();
            dialog.Close();
            // Without clearing the instance, the asserts could pass on values the dialog put in
            // memory even if they were never written.
            PEConf.Instance = null;
            PEConf.Load();
        }

        [Fact]
        public void LoggingBoxesEnableTheirSubOptions()
        {
            // Logging starts off while its scan sub-option and the service's GPS are on, so each
            // sub-box's Enabled state comes from the save-log box alone.
            PEConf.Instance.saveLog = false;
            PEConf.Instance.WriteLogLanravio = true;
            PEConfService.Instance.GpsEnabled = true;
            using (FormPreference dialog = Open()) {
                CheckBox save = Find<CheckBox>(dialog, "checkBoxSaveLog"), scans = Find<CheckBox>(dialog, "checkBoxWriteLogLanravio");
                CheckBox addr = Find<CheckBox>(dialog, "checkBoxWriteLogAddress"), gps = Find<CheckBox>(dialog, "checkBoxWriteLogGps");
                Assert.False(scans.Enabled || addr.Enabled || gps.Enabled);
                save.Checked = true;
                Assert.True(scans.Enabled && addr.Enabled && gps.Enabled);
                // Unchecking the scan box must disable the address box and numericUpDown1, so both
                // depend on it as well as on save-log.
                scans.Checked = false;
                Assert.False(addr.Enabled);
                Assert.False(Find<NumericUpDown>(dialog, "numericUpDown1").Enabled);
                // The GPS box reads PEConfService only when save-log changes, so the box is
                // toggled off and on to make it see GPS switched off.
                PEConfService.Instance.GpsEnabled = false;
                save.Checked = false;
                save.Checked = true;
                Assert.False(gps.Enabled);
                OkAndRestart(dialog);
                // Only saveLog and WriteLogLanravio are checked after the reload, which shows that
                // OK saved the two boxes that were changed.
                Assert.True(PEConf.Instance.saveLog);
                Assert.False(PEConf.Instance.WriteLogLanravio);
            }
        }

        [Fact]
        public void MapButtonListsDefaultFirstAndRefusesUnsignedPlugin()
        {
            // Backslashes are turned into forward slashes so the folder is made where the plugin
            // scan looks when the tests run on Mono.
            string dir = PEEnv.I.PluginDirPath.Replace('\\', '/') + "unsigned";
            Directory.CreateDirectory(dir);
            // Holds a public MapButtonBase class, but has no signature that verifies.
            File.Copy(typeof(PEConf).Assembly.Location, Path.Combine(dir, "Unsigned.dll"), true);
            // The signature file does not verify for this copy, so Load must skip the DLL even
            // though it holds a public MapButtonBase class.
            File.WriteAllText(Path.Combine(dir, "Unsigned.sig"), "00ff");
            PluginInfo[] infos = MapButtonManager.I.Load();
            // Only the built-in default button is listed, which shows the unsigned DLL was refused
            // rather than listed after it.
            Assert.Equal(new[] { typeof(MapButtonDefault).FullName }, infos.Select(i => i.TypeFullName).ToArray());

            // The chosen button is kept, and the next start restores it.
            PEConf.Instance.SetMapButton(new MapButtonDefault());
            PEConf.Instance.Save();
            PEConf.Load();
            Assert.Equal(typeof(MapButtonDefault).FullName, PEConf.Instance.MapButtonTypeFullName);
            // CurrentButton is cleared first so that the IsType assert proves FromConf set it from
            // the stored type name.
            MapButtonManager.I.CurrentButton = null;
            MapButtonManager.I.FromConf(PEConf.Instance);
            Assert.IsType<MapButtonDefault>(MapButtonManager.I.CurrentButton);

            // A button from a folder whose name holds a space is recorded by its path on disk.
            string spaced = Path.Combine(TestEnv.NewDir(), "Map Buttons", "Plug.dll");
            Directory.CreateDirectory(Path.GetDirectoryName(spaced));
            File.Copy(typeof(PEConf).Assembly.Location, spaced);
            // LoadFile loads the copy as a separate assembly, so GetDllPath must report its spaced
            // path and not the location of the assembly already loaded.
            Assert.Equal(spaced, AssemblyUtils.GetDllPath(Assembly.LoadFile(spaced).GetType(typeof(MapButtonDefault).FullName)));
        }

        [Fact]
        public void OtherAndProxySettingsAreSaved()
        {
            using (FormPreference dialog = Open()) {
                Find<CheckBox>(dialog, "checkBoxLaunchStartUp").Checked = true;
                Select(dialog, "Proxy");
                // Choosing manual mode is what enables the host and port boxes.
                Find<RadioButton>(dialog, "radioButtonManual").Checked = true;
                Assert.True(Find<TextBox>(dialog, "textBoxHost").Enabled);
                Find<TextBox>(dialog, "textBoxHost").Text = "proxy.example";
                Find<TextBox>(dialog, "textBoxPort").Text = "3128";
                OkAndRestart(dialog);
            }
            Assert.True(PEConf.Instance.startUp);
            // Manual mode is stored as 2, and direct mode as 0 (checked at the end of the test),
            // and the port text "3128" is stored as an int.
            Assert.Equal(2, PEConf.Instance.ProxyMode);
            Assert.Equal("proxy.example", PEConf.Instance.ProxyHost);
            Assert.Equal(3128, PEConf.Instance.ProxyPort);
            using (FormPreference dialog = Open()) {
                Select(dialog, "Proxy");
                Assert.True(Find<RadioButton>(dialog, "radioButtonManual").Checked);
                // The port box's Parent is the proxy page itself, which lets the test call its
                // validating method directly.
                PreferencePageProxy page = (PreferencePageProxy)Find<TextBox>(dialog, "textBoxPort").Parent;
                // 65536 is one above the largest TCP port, -1 is negative, "abc" is not a number
                // and "" is empty, and each must fail while manual mode is on.
                foreach (string bad in new[] { "65536", "-1", "abc", "" }) {
                    Find<TextBox>(dialog, "textBoxPort").Text = bad;
                    Assert.False(page.validating());
                }
                // Once Direct is chosen, the empty port left in the box by the loop no longer
                // fails validation.
                Find<RadioButton>(dialog, "radioButtonDirect").Checked = true;
                Assert.True(page.validating());
                OkAndRestart(dialog);
            }
            Assert.Equal(0, PEConf.Instance.ProxyMode);
            // The port stays 3128, so the empty text left in the box was not saved over it in
            // direct mode.
            Assert.Equal(3128, PEConf.Instance.ProxyPort);
        }

        [Fact]
        public void SecurityRulesAreEditedAndLast()
        {
            // Each rule is stored as "site/action", and the "(default)" row comes first.
            PEConf.Instance.SavedRules = new System.Collections.Specialized.StringCollection { "(default)/Confirm", "old.example/Notify" };
            using (FormPreference dialog = Open()) {
                Select(dialog, "Security");
                TextBox site = Find<TextBox>(dialog, "textBoxSite");
                Button add = Find<Button>(dialog, "buttonAddSite");
                DataGridView grid = Find<DataGridView>(dialog, "dataGridViewRules");
                // Add stays disabled for empty text and for a site already listed, as old.example
                // is here.
                Assert.False(add.Enabled);
                site.Text = "old.example";
                Assert.False(add.Enabled);
                site.Text = "a.example";
                Assert.True(add.Enabled);
                add.PerformClick();
                site.Text = "b.example";
                add.PerformClick();
                // The rows are now default, old.example, a.example and b.example, so row 2 is
                // a.example, and column 1 holds its action.
                grid.Rows[2].Cells[1].Value = "Through";
                // The default row can't be deleted or renamed.
                grid.CurrentCell = grid.Rows[0].Cells[0];
                Assert.False(Find<Button>(dialog, "buttonDeleteSite").Enabled);
                Assert.True(grid.Rows[0].Cells[0].ReadOnly);
                // Row 1 (old.example) may be deleted, unlike row 0.
                grid.CurrentCell = grid.Rows[1].Cells[0];
                Assert.True(Find<Button>(dialog, "buttonDeleteSite").Enabled);
                Find<Button>(dialog, "buttonDeleteSite").PerformClick();
                OkAndRestart(dialog);
            }
            // b.example was never edited and is saved with Confirm, the action new rows get, and
            // the rows keep the grid's order.
            Assert.Equal(new[] { "(default)/Confirm", "a.example/Through", "b.example/Confirm" }, PEConf.Instance.SavedRules.Cast<string>().ToArray());
            using (FormPreference dialog = Open()) {
                Select(dialog, "Security");
                Find<Button>(dialog, "buttonDeleteAllSites").PerformClick();
                OkAndRestart(dialog);
            }
            // Deleting all sites still keeps the default rule.
            Assert.Equal(new[] { "(default)/Confirm" }, PEConf.Instance.SavedRules.Cast<string>().ToArray());
        }

        [Fact]
        public void ServiceSettingsProgramEndReloadsAndTellsPages()
        {
            // The registry turns GPS on while the in-memory conf has it off, so the GPS box can
            // only become enabled through a reload from the registry.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Prinodor\PlaceEngine\PlaceEngineService")) {
                key.SetValue("GPSEnabled", 1, RegistryValueKind.DWord);
            }
            PEConfService.Instance.GpsEnabled = false;
            using (FormPreference dialog = Open()) {
                Select(dialog, "Service");
                // The reason label is visible only when the OS major version is below 6.
                Assert.Equal(Environment.OSVersion.Version.Major < 6, Find<Label>(dialog, "lblButtonDisabledReason").Visible);
                CheckBox gps = Find<CheckBox>(dialog, "checkBoxWriteLogGps");
                Find<CheckBox>(dialog, "checkBoxSaveLog").Checked = true;
                Assert.False(gps.Enabled);
                // Watch is given a process that ends after about 0.3 seconds, and when it ends the
                // service conf is read again and the open pages are told of the change.
                ServicePref.Watch(Process.Start("sleep", "0.3"));
                // WaitFor pumps messages while it polls, for up to ten seconds, so the change can
                // reach the checkbox.
                Assert.True(TestEnv.WaitFor(() => gps.Enabled));
                Assert.True(PEConfService.Instance.GpsEnabled);
                dialog.Close();
            }
        }
    }
}
