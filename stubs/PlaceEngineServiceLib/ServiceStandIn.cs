// Stand-in for the location service (a Windows service), the Wi-Fi device and the location server
// behind it. The scan is read from the file named by PLACEENGINE_WIFI_SCAN ("MAC RSSI" a line), the
// server's table of known access points from the file named by PLACEENGINE_LOCATION_DB (tab-separated:
// MAC, latitude, longitude, addr, name, floor, msg), and the settings from the service's registry key.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace PlaceEngineServiceLib
{
    public static class ServiceStandIn
    {
        public const int Allow = 0, NoWifi = -1, NoAccessPoint = -2;
        /// <summary>Range of a place that the server does not know.</summary>
        public const int UnknownRange = -100;
        public const string UnknownMessage = "The place of these access points is unknown.";
        const string REG_PLACE = @"Software\Prinodor\PlaceEngine\PlaceEngineService";

        /// <summary>A place worked out by the location server.</summary>
        public class Place
        {
            public double Lat, Lng;
            public int Range;
            public readonly Dictionary<string, string> Info = new Dictionary<string, string>();
        }

        /// <summary>
        /// Scans for access points. Returns Allow with the tag ("MAC RSSI" pairs joined by ';'), or
        /// NoWifi when there is no scan file, or NoAccessPoint when it names none.
        /// </summary>
        public static int Scan(out string tag)
        {
            tag = "";
            string path = Environment.GetEnvironmentVariable("PLACEENGINE_WIFI_SCAN");
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return NoWifi;
            List<string> aps = new List<string>();
            foreach (string line in File.ReadAllLines(path)) {
                string[] f = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                int rssi;
                if (f.Length >= 2 && int.TryParse(f[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out rssi)) {
                    aps.Add(f[0].ToUpperInvariant() + " " + rssi);
                }
            }
            tag = string.Join(";", aps.ToArray());
            return aps.Count == 0 ? NoAccessPoint : Allow;
        }

        /// <summary>
        /// Asks the location server for the place of a tag: the RSSI-weighted mean of the known access
        /// points, with the optional values of the strongest. Null when the server's table can't be read.
        /// </summary>
        public static Place Locate(string tag)
        {
            string path = Environment.GetEnvironmentVariable("PLACEENGINE_LOCATION_DB");
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return null;
            Dictionary<string, string[]> table = new Dictionary<string, string[]>();
            foreach (string line in File.ReadAllLines(path)) {
                string[] f = line.Split('\t');
                if (f.Length >= 3) table[f[0].Trim().ToUpperInvariant()] = f;
            }
            Place place = new Place();
            double weights = 0;
            int strongest = int.MinValue;
            List<double[]> known = new List<double[]>();
            foreach (string ap in (tag ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)) {
                string[] pair = ap.Split(' ');
                string[] row;
                if (pair.Length < 2 || !table.TryGetValue(pair[0].ToUpperInvariant(), out row)) continue;
                int rssi = int.Parse(pair[1], CultureInfo.InvariantCulture);
                double lat = double.Parse(row[1], CultureInfo.InvariantCulture);
                double lng = double.Parse(row[2], CultureInfo.InvariantCulture);
                double w = Math.Pow(10, rssi / 10.0);
                place.Lat += lat * w;
                place.Lng += lng * w;
                weights += w;
                known.Add(new[] { lat, lng });
                if (rssi > strongest) {
                    strongest = rssi;
                    string[] keys = { "addr", "name", "floor", "msg" };
                    for (int i = 0; i < keys.Length; i++) place.Info[keys[i]] = row.Length > 3 + i ? row[3 + i] : "";
                }
            }
            if (known.Count == 0) {
                place.Range = UnknownRange;
                place.Info["msg"] = UnknownMessage;
                return place;
            }
            place.Lat /= weights;
            place.Lng /= weights;
            // The radius reaches the farthest known access point, plus the reach of one.
            double farthest = 0;
            foreach (double[] p in known) {
                double dy = (p[0] - place.Lat) * 111320;
                double dx = (p[1] - place.Lng) * 111320 * Math.Cos(place.Lat * Math.PI / 180);
                farthest = Math.Max(farthest, Math.Sqrt(dx * dx + dy * dy));
            }
            place.Range = 30 + (int)farthest;
            return place;
        }

        internal static IntPtr NewServiceFuncs()
        {
            Guid iid = typeof(ComPEServiceFuncs).GUID;
            return ComStub.Make(iid, new ComStub.OutPtr((IntPtr self, out IntPtr info) => {
                string tag;
                int result = Scan(out tag);
                info = ComStub.Make(typeof(ComPERTagDetailInfo).GUID,
                    new ComStub.OutInt((IntPtr s, out int v) => { v = result; return 0; }),
                    ComStub.Str(() => tag));
                return 0;
            }));
        }

        internal static IntPtr NewGetLocation()
        {
            Place answer = null;
            return ComStub.Make(typeof(ComPEGetLocation).GUID,
                new ComStub.PtrPtrOutBool((IntPtr self, IntPtr rtag, IntPtr lang, out short ok) => {
                    answer = Locate(Marshal.PtrToStringBSTR(rtag));
                    ok = (short)(answer != null ? -1 : 0);
                    return 0;
                }),
                new ComStub.OutPtr((IntPtr self, out IntPtr info) => {
                    info = answer == null ? IntPtr.Zero : NewLocInfo(answer);
                    return 0;
                }),
                new ComStub.NoArgs(self => { answer = null; return 0; }));
        }

        static IntPtr NewLocInfo(Place place)
        {
            return ComStub.Make(typeof(ComPELocInfo).GUID,
                new ComStub.OutDouble((IntPtr s, out double v) => { v = place.Lat; return 0; }),
                new ComStub.OutDouble((IntPtr s, out double v) => { v = place.Lng; return 0; }),
                new ComStub.OutInt((IntPtr s, out int v) => { v = place.Range; return 0; }),
                new ComStub.PtrOutPtr((IntPtr s, IntPtr key, out IntPtr v) => {
                    string value;
                    place.Info.TryGetValue(Marshal.PtrToStringBSTR(key), out value);
                    v = Marshal.StringToBSTR(value ?? "");
                    return 0;
                }));
        }

        internal static IntPtr NewServicePref()
        {
            return ComStub.Make(typeof(ComPEServicePref).GUID,
                ComStub.Str(() => (string)ReadSetting("GPSComPort", "")),
                new ComStub.InPtr((IntPtr s, IntPtr v) => WriteSetting("GPSComPort", Marshal.PtrToStringBSTR(v), RegistryValueKind.String)),
                new ComStub.OutInt((IntPtr s, out int v) => { v = (int)ReadSetting("GPSBaudRate", 4800); return 0; }),
                new ComStub.InInt((IntPtr s, int v) => WriteSetting("GPSBaudRate", v, RegistryValueKind.DWord)));
        }

        static object ReadSetting(string name, object fallback)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(REG_PLACE)) {
                return key == null ? fallback : key.GetValue(name, fallback);
            }
        }

        static int WriteSetting(string name, object value, RegistryValueKind kind)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(REG_PLACE)) {
                key.SetValue(name, value, kind);
            }
            return 0;
        }
    }
}
