/*
 * Starts the service settings program's main window under Application.Run and checks what it shows
 * and what it writes to the service registry key. The extern alias keeps that program's
 * PlaceEngine.PEConfService apart from the client class of the same name that the other tests use.
 * Store seeds the scan length and GPS flag in the registry and the port and baud rate through the
 * COM preference object, Run shows the window with a given COMDB_PORTS value, and Stored reads the
 * registry back after the window closes. Checks run inside the Shown event, and their failures are
 * carried out of the message loop and thrown again afterwards.
 */
extern alias ServicePref;
using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using PlaceEngineServiceLib;
using Xunit;
using FormMain = ServicePref::PlaceEngineServicePref.FormMain;
using ServiceConf = ServicePref::PlaceEngine.PEConfService;

namespace PlaceEngine.Tests
{
    /// <summary>PlaceEngineServicePref, the service settings program, started as its Program starts it.</summary>
    public class ServicePrefTests
    {
        /// <summary>
        /// The key that the service conf reads and that the OK button writes.
        /// </summary>
        const string KEY = @"Software\Prinodor\PlaceEngine\PlaceEngineService";

        static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        /// <summary>Runs the window as Program runs it, and does check once it is shown.</summary>
        static void Run(string comdbPorts, Action<FormMain> check)
        {
            // The value lists the port numbers in use, separated by commas. null removes the
            // variable, which leaves only the saved port in the list.
            Environment.SetEnvironmentVariable("COMDB_PORTS", comdbPorts);
            // Loads the conf before the form is built, so the form shows what Store has just
            // written.
            ServiceConf.Load();
            FormMain form = new FormMain(new ComPEServicePrefClass());
            Exception error = null;
            // Checks run from Shown so that every control has been created and filled. An
            // exception thrown there would escape inside Application.Run, so it is caught and
            // kept.
            form.Shown += delegate {
                try { check(form); } catch (Exception e) { error = e; }
                // OK and Cancel already close the form, and a closed modeless form is disposed, so
                // this closes only the windows a check left open.
                if (!form.IsDisposed) form.Close();
            };
            Application.Run(form);
            // Wrapping the exception keeps the original assert message and stack trace as the
            // InnerException.
            if (error != null) throw new Exception("check failed", error);
        }

        /// <summary>
        /// scanLength is in the registry's units: 3000 appears as "3" in the dialog, and a dialog
        /// value of 3 is saved as 3000.
        /// </summary>
        static void Store(int scanLength, int gps, string port, int baud)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(KEY)) {
                key.SetValue("WiFiScanLength", scanLength, RegistryValueKind.DWord);
                key.SetValue("GPSEnabled", gps, RegistryValueKind.DWord);
            }
            ComPEServicePref pref = new ComPEServicePrefClass();
            pref.GPSComPort = port;
            pref.GPSBaudRate = baud;
        }

        static object Stored(string name)
        {
            // GetValue returns null for a missing value, and a missing key makes this throw
            // NullReferenceException.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(KEY)) return key.GetValue(name);
        }

        [Fact]
        public void StartShowsTheKeyAndServiceSettings_WithPortsInNumberOrder()
        {
            Store(3000, 0, "COM4", 4800);
            Run("1,10,9", form => {
                Assert.Equal("3", Find<NumericUpDown>(form, "numericUpDownWiFiScanLength").Text);
                Assert.False(Find<CheckBox>(form, "checkBoxGPS").Checked);
                ComboBox port = Find<ComboBox>(form, "comboBoxGPS");
                // With GPS off, both the port box and the baud box are disabled.
                Assert.False(port.Enabled || Find<ComboBox>(form, "comboBoxGPSBaud").Enabled);
                // The saved port is listed although it is not in use, and COM10 comes after COM9.
                Assert.Equal(new[] { "COM1", "COM4", "COM9", "COM10" }, port.Items.Cast<string>().ToArray());
                Assert.Equal("COM4", port.Text);
                Assert.Equal("4800", Find<ComboBox>(form, "comboBoxGPSBaud").Text);
            });
            Run(null, form => {
                Assert.Equal(new[] { "COM4" }, Find<ComboBox>(form, "comboBoxGPS").Items.Cast<string>().ToArray());
            });
        }

        [Fact]
        public void OkSavesAndCancelDoesNot()
        {
            Store(1000, 0, "COM1", 4800);
            Run("1,2", form => {
                // The dialog's 3 must be saved as 3000, as the assert after this run shows.
                Find<NumericUpDown>(form, "numericUpDownWiFiScanLength").Value = 3;
                Find<CheckBox>(form, "checkBoxGPS").Checked = true;
                Assert.True(Find<ComboBox>(form, "comboBoxGPS").Enabled);
                Find<ComboBox>(form, "comboBoxGPS").Text = "COM2";
                Find<ComboBox>(form, "comboBoxGPSBaud").Text = "19200";
                Find<Button>(form, "buttonOK").PerformClick();
            });
            Assert.Equal(3000, Stored("WiFiScanLength"));
            Assert.Equal(1, Stored("GPSEnabled"));
            Assert.Equal("COM2", Stored("GPSComPort"));
            Assert.Equal(19200, Stored("GPSBaudRate"));
            Run("1,2", form => {
                Assert.Equal("3", Find<NumericUpDown>(form, "numericUpDownWiFiScanLength").Text);
                Assert.True(Find<CheckBox>(form, "checkBoxGPS").Checked);
                Assert.Equal("COM2", Find<ComboBox>(form, "comboBoxGPS").Text);
                Find<NumericUpDown>(form, "numericUpDownWiFiScanLength").Value = 5;
                Find<CheckBox>(form, "checkBoxGPS").Checked = false;
                Find<ComboBox>(form, "comboBoxGPS").Text = "COM1";
                // Cancel must leave every value from the first run in place, although three of
                // them were changed here.
                Find<Button>(form, "buttonCancel").PerformClick();
            });
            Assert.Equal(3000, Stored("WiFiScanLength"));
            Assert.Equal(1, Stored("GPSEnabled"));
            Assert.Equal("COM2", Stored("GPSComPort"));
        }

        [Fact]
        public void GpsTipLinksTheHybridGpsAddress()
        {
            // The tip's {0} placeholder must be replaced, and its single link must cover exactly
            // the text of the address it opens.
            Run(null, form => {
                LinkLabel tip = Find<LinkLabel>(form, "labelTip");
                Assert.DoesNotContain("{0}", tip.Text);
                Assert.Equal(1, tip.Links.Count);
                LinkLabel.Link link = tip.Links[0];
                Assert.Equal("http://gps.placeengine.example/", link.LinkData);
                Assert.Equal(link.LinkData, tip.Text.Substring(link.Start, link.Length));
            });
        }
    }
}
