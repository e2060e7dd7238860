/*
 * Preference page for the Wi-Fi scan length: it shows the shared PEConfService value divided by
 * 1000 in a spin box limited to 1–5, and writes the entry back multiplied by 1000.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PlaceEngineServicePref.Preference.View
{
    public partial class TabPageWiFi : UserControl, IPrefPage
    {
        public TabPageWiFi()
        {
            InitializeComponent();
        }

        public void OnAfterLoadPref(PlaceEngineServiceLib.ComPEServicePref pref)
        {
            // Integer division truncates, so a stored 2500 shows as 2 and is saved back as 2000.
            this.numericUpDownWiFiScanLength.Text = (PlaceEngine.PEConfService.Instance.WiFiScanLength / 1000).ToString();
        }

        public void OnBeforeSavePref(PlaceEngineServiceLib.ComPEServicePref pref)
        {
            PlaceEngine.PEConfService.Instance.WiFiScanLength = int.Parse(this.numericUpDownWiFiScanLength.Text) * 1000;
        }

        public void OnCancel()
        {
        }

        private void TabPageWiFi_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Walks up the Parent chain past controls whose BackColor is Transparent and returns the
        /// first opaque color, or defaultColor once it runs out of parents.
        /// </summary>
        private Color getBackColor(Control control, Color defaultColor)
        {
            if (control == null)
            {
                return defaultColor;
            }
            if (control.BackColor == Color.Transparent)
            {
                return getBackColor(control.Parent, defaultColor);
            }
            else
            {
                return control.BackColor;
            }
        }
    }
}
