/*
 * Preference page for GPS: a checkbox turns GPS use on or off, and two drop-down lists pick the
 * serial port and baud rate. On load, the port list is rebuilt from the Windows COM port database
 * in msports.dll, the saved port is merged into it in sorted order if the database does not list
 * it, and the saved values are then selected. On save, the checkbox goes to the shared
 * PEConfService singleton, while the port and rate go into the passed ComPEServicePref. The
 * checkbox handler keeps the port and baud controls enabled only while GPS is checked.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;

namespace PlaceEngineServicePref.Preference.View
{
    public partial class TabPageGps : UserControl, IPrefPage
    {
        /// <summary>
        /// P/Invoke into the COM port database; GetComPorts treats any nonzero return from these
        /// functions as failure.
        /// </summary>
        [DllImport("msports.dll")]
        public static extern int ComDBOpen(out IntPtr hCom);
        [DllImport("msports.dll")]
        public static extern int ComDBClose(IntPtr hCom);
        [DllImport("msports.dll")]
        public static extern int ComDBGetCurrentPortUsage(IntPtr hCom, byte[] buffer, int  maxports, int reporttype, out int maxPortReported);
        /// <summary>
        /// Report-type values for ComDBGetCurrentPortUsage; only the byte form, one byte per port
        /// number, is used here.
        /// </summary>
        public static int CDB_REPORT_BITS = 0;
        public static int CDB_REPORT_BYTES = 1;
        
        public TabPageGps()
        {
            InitializeComponent();

            // Clears existing links so the only clickable span is the one built from the URL
            // placeholder below.
            this.labelTip.Links.Clear();
            LinkLabel.Link link;
            labelTip.Text = replaceTextAndCreateLink(this.labelTip.Text, "{0}", Properties.Resources.StringHybridGpsURL, out link);
            if (link != null)
            {
                this.labelTip.Links.Add(link);
            }
        }

        public void OnAfterLoadPref(PlaceEngineServiceLib.ComPEServicePref pref)
        {
            // Items must be filled before Text is set, because a DropDownList can only show a
            // value that is one of its items.
            comboBoxGPS_setup(pref);
            this.checkBoxGPS.Checked = PlaceEngine.PEConfService.Instance.GpsEnabled;
            this.comboBoxGPS.Text = pref.GPSComPort;
            this.comboBoxGPSBaud.Text = pref.GPSBaudRate.ToString();
            // Setting Checked raises CheckedChanged only when the value changes, so the handler is
            // called directly to sync the enabled state.
            this.checkBoxGPS_CheckedChanged(null, null);
        }

        public void OnBeforeSavePref(PlaceEngineServiceLib.ComPEServicePref pref)
        {
            try
            {
                // Values are written in this order, so if the baud text fails to convert, the flag
                // and port are already stored and the rate keeps its old value; the exception is
                // swallowed.
                PlaceEngine.PEConfService.Instance.GpsEnabled = this.checkBoxGPS.Checked;
                pref.GPSComPort = this.comboBoxGPS.Text;
                pref.GPSBaudRate = Convert.ToInt32(this.comboBoxGPSBaud.Text);
            }
            catch (Exception)
            {
            }
        }

        public void OnCancel()
        {
        }

        private void comboBoxGPS_setup(PlaceEngineServiceLib.ComPEServicePref pref)
        {
            comboBoxGPS.Items.Clear();
            List<string> ports = GetComPorts();
            // An empty saved port is not added; a non-empty one missing from the database list is
            // inserted before the first port that sorts after it, keeping order, e.g. COM3 into
            // [COM1, COM5] lands at index 1.
            if (pref.GPSComPort != "" && ports.IndexOf(pref.GPSComPort) == -1)
            {
                int i = 0;
                for (; i < ports.Count; i++)
                {
                    if (ComparePortNames(ports[i], pref.GPSComPort) > 0)
                    {
                        ports.Insert(i, pref.GPSComPort);
                        break;
                    }
                }
                // After an insert and break, i is below the grown Count, so this appends only when
                // no listed port sorted after the saved one or the list was empty.
                if (i == ports.Count)
                {
                    ports.Add(pref.GPSComPort);
                }
            }
            
            foreach (String portname in ports)
            {
                comboBoxGPS.Items.Add(portname);
            }
        }

        private List<string> GetComPorts()
        {
	        IntPtr  hCom;
	        int res;
	        byte[] ports;
	        int maxBitsReportable;
	        res = TabPageGps.ComDBOpen(out hCom);
	        if(res != 0)
            {
                return new List<string>();
            }

	        // The first call passes no buffer, only to learn how many ports the database can
	        // report, which sizes the buffer for the second call.
	        res = TabPageGps.ComDBGetCurrentPortUsage(hCom, null, 0, 
		        TabPageGps.CDB_REPORT_BYTES, out maxBitsReportable);
	        if(res != 0) 
            {
                TabPageGps.ComDBClose(hCom);
                return new List<string>();
            }
	        ports = new byte[maxBitsReportable];
	
	        res = TabPageGps.ComDBGetCurrentPortUsage(hCom, ports, ports.Length, 
		        TabPageGps.CDB_REPORT_BYTES, out maxBitsReportable);
	        if(res != 0) 
            {
                TabPageGps.ComDBClose(hCom);
                return new List<string>();
            }

	        // Any failure, including on close, yields an empty list rather than partial results.
	        res = TabPageGps.ComDBClose(hCom);
	        if(res != 0)
            {
                return new List<string>();
            }
	        List<string> usedPorts = new List<string>();
	        // Byte i stands for port number i+1; a nonzero byte means that number is in use, e.g.
	        // a nonzero ports[2] adds "COM3".
	        for (int i = 0; i < maxBitsReportable; i++) 
            {
		        if(ports[i] != 0)
                {
			        usedPorts.Add("COM" + (i+1));
                }
	        }
	        return usedPorts;
        }

        private int ComparePortNames(string nameA, string nameB)
        {
            // Two COMn names compare by number, so COM9 sorts before COM10 (9 - 10 = -1) where
            // string order would put COM10 first; any other pair uses culture-sensitive string
            // comparison.
            if(Regex.IsMatch(nameA, "^COM\\d+$", RegexOptions.IgnoreCase) &&
                Regex.IsMatch(nameB, "^COM\\d+$", RegexOptions.IgnoreCase))
            {
                // Substring(3) skips the three-letter prefix, which the case-insensitive match
                // guarantees in either case.
                int indexA = int.Parse(nameA.Substring(3));
                int indexB = int.Parse(nameB.Substring(3));
                return indexA - indexB;
            }
            return nameA.CompareTo(nameB);
        }

        private void checkBoxGPS_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxGPS.Checked)
            {
                this.comboBoxGPS.Enabled = true;
                this.comboBoxGPSBaud.Enabled = true;
                this.labelGPSPort.Enabled = true;
                this.labelGPSBaud.Enabled = true;
            }
            else
            {
                this.comboBoxGPS.Enabled = false;
                this.comboBoxGPSBaud.Enabled = false;
                this.labelGPSPort.Enabled = false;
                this.labelGPSBaud.Enabled = false;
            }
        }

        /// <summary>
        /// Replaces every occurrence of searchStr, but the link covers only the first one, starting
        /// at its index and spanning replaceStr's length, with replaceStr as its LinkData. If
        /// searchStr is absent, the text comes back unchanged and link stays null; an empty
        /// replaceStr removes the placeholder without a link. E.g. a placeholder at index 6 and a
        /// 25-character replacement give a link over characters 6 to 30.
        /// </summary>
        private string replaceTextAndCreateLink(string str, string searchStr, string replaceStr, out LinkLabel.Link link)
        {
            link = null;

            int index = str.IndexOf(searchStr);
            if (index == -1)
            {
                return str.Replace(searchStr, "");
            }

            if (replaceStr.Length > 0)
            {
                link = new LinkLabel.Link(index, replaceStr.Length, replaceStr);
            }
            return str.Replace(searchStr, replaceStr);
        }
    }
}
