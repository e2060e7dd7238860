/*
 * Holds the service's GPS, Wi-Fi scan length and logging settings in one shared instance, stored
 * as DWORD values under a fixed key in HKEY_LOCAL_MACHINE. Load reads each value separately and
 * keeps the current setting for any value that is missing or not an int. It then swaps in a new
 * instance that holds the results. Save writes the current instance's values back. Registry
 * failures are swallowed in both directions.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

using PlaceEngine;

namespace PlaceEngine
{
    public sealed class PEConfService
    {
        // 読み込み対象の場所
        private const string REG_PLACE = @"Software\Prinodor\PlaceEngine\PlaceEngineService";
        /// <summary>
        /// 1 &lt;&lt; 15 is 32768 (0x8000), a single bit.
        /// </summary>
        public const int LOGGINGENABLED_DEBUGLOG = (1 << 15); // 出力拡張デバッグログ

        // Singleton
        static PEConfService instance;
        public static PEConfService Instance
        {
            get
            {
                // Null オブジェクト。Load() で再初期化される。
                if (instance == null) instance = new PEConfService();
                return instance;
            }
            set
            {
                instance = value;
            }
        }

        bool _GpsEnabled;
        public static void Load()
        {
            // 旧レジストリからの読み込み
            bool _GpsEnabled = Instance.GpsEnabled;
            int _WiFiScanLength = Instance.WiFiScanLength;
            int _LoggingEnabled = Instance.LoggingEnabled;

            try
            {
                // If the key is absent, OpenSubKey returns null. Each GetValue then throws into
                // its own catch, and Close throws into the outer catch, so the prior values are
                // kept.
                RegistryKey key = Registry.LocalMachine.OpenSubKey(REG_PLACE);
                try
                {
                    // Any nonzero DWORD means enabled, so 2 gives true.
                    _GpsEnabled = ((int)key.GetValue("GPSEnabled") == 0 ? false : true);
                }
                catch (Exception) { }
                try
                {
                    _WiFiScanLength = (int)key.GetValue("WiFiScanLength");
                }
                catch (Exception) { }
                try
                {
                    _LoggingEnabled = (int)key.GetValue("LoggingEnabled");
                }
                catch (Exception) { }
                key.Close();
            }
            catch (Exception)
            {
                // ロード失敗は無視
            }

            // Code that still holds the old instance keeps seeing its old values.
            Instance = null;
            Instance.GpsEnabled = _GpsEnabled;
            Instance.WiFiScanLength = _WiFiScanLength;
            Instance.LoggingEnabled = _LoggingEnabled;
        }

        public void Save()
        {
            // 旧レジストリへの書き込み
            try
            {
                // CreateSubKey opens the key, or creates it if it is absent.
                RegistryKey key = Registry.LocalMachine.CreateSubKey(REG_PLACE);
                key.SetValue("GPSEnabled", GpsEnabled ? 1 : 0, RegistryValueKind.DWord);
                key.SetValue("WiFiScanLength", WiFiScanLength, RegistryValueKind.DWord);
                key.SetValue("LoggingEnabled", LoggingEnabled, RegistryValueKind.DWord);
                key.Close();
            }
            catch (Exception)
            {
                // Save失敗は無視
            }
        }

        int _WiFiScanLength = 1;
        int _LoggingEnabled = 1;

        PEConfService()
        {

        }
        #region Properties

        public bool GpsEnabled
        {
            set { _GpsEnabled = value; }
            get { return _GpsEnabled; }
        }
        public int WiFiScanLength
        {
            set { _WiFiScanLength = value; }
            get { return _WiFiScanLength; }
        }
        public int LoggingEnabled
        {
            set { _LoggingEnabled = value; }
            get { return _LoggingEnabled; }
        }
        #endregion
    }
}
