/*
 * Holds the application settings as one shared instance that XmlSerializer reads from and writes
 * to peconfig.xml under the user's Personal folder. When that file is missing, Load seeds it from
 * default_peconfig.xml beside the executable. Load then replaces Instance with the deserialized
 * object, guarantees a "(default)" saved rule and resets the window state. The properties expose
 * the fields so the serializer can round-trip them. GetSecurityRules and SetSecurityRules convert
 * the saved rule strings, and SetMapButton records which map button plugin to restore.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Drawing;
using System.Collections.Specialized;
using System.Windows.Forms;
using PlaceEngine.Common;
using PlaceEngine.Plugin;
using Interop.PlaceEngineServiceLib;

namespace PlaceEngine {
    // 設定値を保持
    public sealed class PEConf {
        /// <summary>
        /// Created lazily by the Instance getter, and replaced by Load or by assigning Instance.
        /// </summary>
        private static PEConf instance = null;

        /// <summary>
        /// These initializers give the defaults that stay in place when the XML omits an element.
        /// </summary>
        private bool _saveLog = true;
        public bool saveLog {
            get { return _saveLog; }
            set { _saveLog = value; }
        }

        private bool _AutoSpot = false;
        public bool AutoSpot {
            get { return _AutoSpot; }
            set { _AutoSpot = value; }
        }

        private bool _ConnectGPS = true;
        private decimal _SpotInterval = 120;
        private bool _windowClosed = true;

        private StringCollection _SavedRules = null;
        public StringCollection SavedRules {
            get { return _SavedRules; }
            set { _SavedRules = value; }
        }

        public decimal SpotInterval {
            get { return _SpotInterval; }
            set { _SpotInterval = value; }
        }

        public bool ConnectGPS {
            get { return _ConnectGPS; }
            set { _ConnectGPS = value; }
        }

        private bool _UpdateAddress = false;
        public bool UpdateAddress {
            get { return _UpdateAddress; }
            set { _UpdateAddress = value; }
        }

        private Point _windowPos;
        public Point windowPos {
            get { return _windowPos; }
            set { _windowPos = value; }
        }

        public bool windowClosed {
            get { return _windowClosed; }
            set { _windowClosed = value; }
        }

        /// <summary>
        /// Stores the plugin's DLL path and full type name, the pair MapButtonManager.FromConf
        /// later uses to recreate the button.
        /// </summary>
        public void SetMapButton( MapButtonBase button ) {
            _mapButtonDllPath = AssemblyUtils.GetDllPath( button.GetType() );
            _mapButtonTypeFullName = button.GetType().FullName;
        }

        private string _mapButtonDllPath;
        public string MapButtonDllPath {
            get { return _mapButtonDllPath; }
            set { _mapButtonDllPath = value; }
        }

        private string _mapButtonTypeFullName;
        public string MapButtonTypeFullName {
            get { return _mapButtonTypeFullName; }
            set { _mapButtonTypeFullName = value; }
        }

        /// <summary>
        /// Always true; the empty setter only makes this a read-write property for XmlSerializer,
        /// and any value read back from the file is discarded.
        /// </summary>
        public bool IsDebugVerifyPluginSignature {
            get { return true; }
            set {}
        }

        /// <summary>
        /// Setting null is allowed: the next get then builds a fresh default object.
        /// </summary>
        public static PEConf Instance {
            get {
                if( instance == null ) {
                    instance = new PEConf();
                }
                return instance;
            }
            set {
                instance = value;
            }
        }

        private PEConf() { }

        public static void Load() {
            string filename = getConfigFilename();
            // A failed copy is ignored here; the open below then fails and the catch falls back to
            // defaults.
            if( false == File.Exists( filename ) ) {
                CopyDefaultConfig();
            }
            try {
                XmlSerializer serializer = new XmlSerializer( typeof( PEConf ) );
                using( FileStream stream = new FileStream( filename, FileMode.Open, FileAccess.Read ) ) {
                    PEConf.Instance = null;
                    PEConf.Instance = (PEConf)serializer.Deserialize( stream );
                }
                PEConf.Instance.SavedRules = addDefaultSavedRule( PEConf.Instance.SavedRules );
            }
            catch( Exception ) {
                // Any failure, including a missing file or a rule string without '/', leaves
                // Instance null, so the next access below creates a default object.
                PEConf.Instance = null;
            }
            // These two are overwritten after every load, whatever the file held.
            PEConf.Instance.windowClosed = true;
            PEConf.Instance.windowPos = new Point( -1000, -1000 );
        }

        /// <summary>
        /// Rules are "appPath/action" strings split at the last '/', so the path may itself contain
        /// slashes; for example "C:/tools/app.exe/Notify" gives appPath "C:/tools/app.exe". Without
        /// a "(default)" entry, "(default)/Confirm" is inserted at index 0. A string with no '/'
        /// makes Substring throw, which Load's catch handles.
        /// </summary>
        private static StringCollection addDefaultSavedRule( StringCollection rules ) {
            if( null == rules ) {
                rules = new StringCollection();
            }
            bool foundDefault = false;
            foreach( string rule in rules ) {
                string appPath = rule.Substring( 0, rule.LastIndexOf( '/' ) );
                string action = rule.Substring( rule.LastIndexOf( '/' ) + 1 );
                if( "(default)" == appPath ) {
                    foundDefault = true;
                    break;
                }
            }
            if( false == foundDefault ) {
                rules.Insert( 0, "(default)/Confirm" );
            }
            return rules;
        }

        /// <summary>
        /// Errors are swallowed, including a missing source file or target folder.
        /// </summary>
        private static void CopyDefaultConfig() {
            try {
                File.Copy( getDefaultConfigFilename(), getConfigFilename() );
            }
            catch( Exception ) {
            }
        }

        private static string getConfigFilename() {
            return Environment.GetFolderPath( Environment.SpecialFolder.Personal )
                    + @"\PlaceEngine\peconfig.xml";
        }

        private static string getDefaultConfigFilename() {
            return Path.GetDirectoryName( Application.ExecutablePath ) + @"\default_peconfig.xml";
        }

        /// <summary>
        /// Serializes PEConf.Instance to the same path Load reads, replacing the file. A read-only
        /// file shows a message; any other error is ignored.
        /// </summary>
        public void Save() {
            try {
                string filename = Environment.GetFolderPath( Environment.SpecialFolder.Personal );
                filename += @"\PlaceEngine\peconfig.xml";
                XmlSerializer serializer = new XmlSerializer(typeof(PEConf));
                using( FileStream stream = new FileStream( filename, FileMode.Create ) ) {
                    serializer.Serialize( stream, PEConf.Instance );
                }
            }
            catch( UnauthorizedAccessException ) {
                MessageBox.Show( Properties.Resources.StringCannotSaveConfigByReadOnly );
            }
            catch( Exception ) {
            }
        }

        private bool _WriteLogLanravio = true;
        public bool WriteLogLanravio {
            get { return _WriteLogLanravio; }
            set { _WriteLogLanravio = value; }
        }

        private bool _WriteLogAddress = false;
        public bool WriteLogAddress {
            get { return _WriteLogAddress; }
            set { _WriteLogAddress = value; }
        }

        private bool _WriteLogGps = false;
        public bool WriteLogGps {
            get { return _WriteLogGps; }
            set { _WriteLogGps = value; }
        }

        private bool _startUp = false;
        public bool startUp {
            get { return _startUp; }
            set { _startUp = value; }
        }

        /// <summary>
        /// A PROXY_MODE value of the service library; PROXY_IE is the browser's settings.
        /// </summary>
        private int _ProxyMode = (int)PROXY_MODE.PROXY_IE;
        public int ProxyMode {
            get { return _ProxyMode; }
            set { _ProxyMode = value; }
        }

        private string _ProxyHost = "";
        public string ProxyHost {
            get { return _ProxyHost; }
            set { _ProxyHost = value; }
        }

        private int _ProxyPort = 8080;
        public int ProxyPort {
            get { return _ProxyPort; }
            set { _ProxyPort = value; }
        }

        /// <summary>
        /// The security rules are SavedRules ("site/Type" strings) seen as a list, so the settings
        /// pages and FormNotify work on the same rules.
        /// </summary>
        public SecurityRules GetSecurityRules() {
            // A new SecurityRules is returned on each call and is left unfilled when _SavedRules
            // is null.
            SecurityRules rules = new SecurityRules();
            if( _SavedRules != null ) {
                rules.SetSavedStrings( _SavedRules );
            }
            return rules;
        }

        public void SetSecurityRules( SecurityRules rules ) {
            // Replaces the stored rule strings with what GetSavedStrings produces, which Save then
            // writes.
            _SavedRules = rules.GetSavedStrings();
        }

        /// <summary>
        /// Get-only, so XmlSerializer does not write it; the value is fixed at 2.
        /// </summary>
        public int LanravioVersion {
            get { return 2; }
        }
    }
}
