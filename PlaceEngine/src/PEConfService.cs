/*
 * Keeps the service settings (GPS on/off, Wi-Fi scan length and notifier timeout) in one shared
 * object, and moves them to and from one key under HKEY_LOCAL_MACHINE. Load reads each registry
 * value on its own. Any value that is missing or unreadable keeps what the shared object held
 * before. Load then swaps in a fresh object that carries the results. Save writes the fields back
 * as DWORDs. Registry errors in either direction go only to debug output.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32;

namespace PlaceEngine
{
    /// <summary>
    /// サービスのコンフィグです。
    /// </summary>
    public sealed class PEConfService
    {
        private const String REG_PLACE = @"Software\Prinodor\PlaceEngine\PlaceEngineService";

        /// <summary>
        /// This is the initial timeout. It survives a Load only while no earlier value exists and
        /// the registry read fails.
        /// </summary>
        public const int DEFAULT_NOTIFIER_TIMEOUT = 40;

        /// <summary>
        /// The Instance getter creates this lazily. Setting it to null makes the next read build a
        /// new object with the field defaults.
        /// </summary>
        static PEConfService instance = null;

        private bool _GpsEnabled     = false;
        private int _WiFiScanLength  = 1;
        private int _NotifierTimeout = DEFAULT_NOTIFIER_TIMEOUT;
        
        public static PEConfService Instance {
            get {
                if (instance == null) {
                    instance = new PEConfService();
                }
                return instance;
            }
            set {
                instance = value;
            }
        }

        private PEConfService() { }
        
        /// <summary>
        /// コンフィグをレジストリから読み込みます。
        /// </summary>
        public static void Load() {
            // The current values are the fallbacks, because a failed read leaves its local
            // unchanged. On the first call they are the field defaults: false, 1 and 40.
            bool GpsEnabled     = Instance.GpsEnabled;
            int  WiFiScanLength = Instance.WiFiScanLength;
            int  NotifierTimeout = Instance.NotifierTimeout;
            try {
                // OpenSubKey returns null when the key is absent. Each GetValue below then throws
                // and is caught, so all three fallbacks stay.
                RegistryKey regkey = Registry.LocalMachine.OpenSubKey(REG_PLACE);

                try {
                    // A missing value comes back as null, and the unboxing cast then throws. It
                    // also throws for a value that is not stored as an int. Any nonzero DWORD
                    // counts as enabled; for example, 2 gives true.
                    GpsEnabled = ((int)regkey.GetValue("GPSEnabled") != 0) ? true : false;
                } catch (Exception e) {
                    Debug.WriteLine("error. PEConfService.Load. GpsEnabled");
                    Debug.WriteLine("Source=" + e.Source);
                    Debug.WriteLine("Message=" + e.Message);
                    Debug.WriteLine("StackTrace" + e.StackTrace);
                }

                try {
                    // The value is taken as stored, with no range check, so 0 or a negative number
                    // is accepted.
                    WiFiScanLength = (int)regkey.GetValue("WiFiScanLength");
                } catch (Exception e) {
                    Debug.WriteLine("error. PEConfService.Load. WiFiScanLength");
                    Debug.WriteLine("Source=" + e.Source);
                    Debug.WriteLine("Message=" + e.Message);
                    Debug.WriteLine("StackTrace" + e.StackTrace);
                }
                
                try {
                    NotifierTimeout = (int)regkey.GetValue("NotifierTimeout");
                } catch (Exception e) {
                    Debug.WriteLine("error. PEConfService.Load. NotifierTimeout");
                    Debug.WriteLine("Source=" + e.Source);
                    Debug.WriteLine("Message=" + e.Message);
                    Debug.WriteLine("StackTrace" + e.StackTrace);
                }
                
                regkey.Close();
            } catch (Exception e) {
                Debug.WriteLine("error. PEConfService.Load.");
                Debug.WriteLine("Source=" + e.Source);
                Debug.WriteLine("Message=" + e.Message);
                Debug.WriteLine("StackTrace" + e.StackTrace);
            }
            
            // This replaces the shared object instead of updating it, so code still holding the
            // old reference keeps the old values. The getter builds the new object on the next
            // line.
            Instance = null;
            Instance.GpsEnabled = GpsEnabled;
            Instance.WiFiScanLength = WiFiScanLength;
            Instance.NotifierTimeout = NotifierTimeout;

            Debug.WriteLine("Load PEConfService=" + Instance.ToString());
        }

        /// <summary>
        /// コンフィグの値をレジストリに保存します。
        /// </summary>
        public void Save() {
            try {
                // CreateSubKey opens the key for writing, or creates it if absent. Lacking rights
                // to HKEY_LOCAL_MACHINE, it throws into the catch below.
                RegistryKey regkey = Registry.LocalMachine.CreateSubKey(REG_PLACE);

                // Stored as 1 or 0, which matches the nonzero test in Load.
                regkey.SetValue("GPSEnabled", (GpsEnabled ? 1 : 0), RegistryValueKind.DWord);
                regkey.SetValue("WiFiScanLength", WiFiScanLength, RegistryValueKind.DWord);
                regkey.SetValue("NotifierTimeout", NotifierTimeout, RegistryValueKind.DWord);

                regkey.Close();
            } catch (Exception e) {
                Debug.WriteLine("error. PEConfService.Save.");
                Debug.WriteLine("Source=" + e.Source);
                Debug.WriteLine("Message=" + e.Message);
                Debug.WriteLine("StackTrace" + e.StackTrace);
            }

            // Logs the shared instance, which is the object written only when Save was called on
            // Instance.
            Debug.WriteLine("Save PEConfService=" + Instance.ToString());
        }

        public bool GpsEnabled {
            get {
                return _GpsEnabled;
            }
            set {
                _GpsEnabled = value;
            }
        }

        public int WiFiScanLength {
            get {
                return _WiFiScanLength;
            }
            set {
                _WiFiScanLength = value;
            }
        }

        public int NotifierTimeout {
            get {
                return _NotifierTimeout;
            }
            set {
                _NotifierTimeout = value;
            }
        }

        /// <summary>
        /// With the defaults this gives {GpsEnabled=False,WiFiScanLength=1,NotifierTimeout=40}.
        /// </summary>
        public override string ToString() {
            String ret = "{";
            ret += "GpsEnabled=" + _GpsEnabled;
            ret += ",WiFiScanLength=" + _WiFiScanLength;
            ret += ",NotifierTimeout=" + _NotifierTimeout;
            ret += "}";
            return ret;
        }
    }
}
