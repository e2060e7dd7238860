/*
 * Identifies the running Windows release from Environment.OSVersion and checks whether the current
 * user is in the Administrators role. GetCurrentVersion maps the platform plus the major and minor
 * version numbers to the Version enum, and IsVista builds on it.
 */
using System;
using System.Windows.Forms;
using System.Security.Principal;

namespace PlaceEngine.Common {
    class OSInfoUtils {

        /// <summary>
        /// The numbers are not in release order (Win2003 is 5, WinXP is 6), so compare members for
        /// equality rather than by size.
        /// </summary>
        public enum Version {
            Unknown = -1,
            Win95 = 0,
            Win98 = 1,
            WinMe = 2,
            WinNT = 3,
            Win2000 = 4,
            Win2003 = 5,
            WinXP = 6,
            WinVista = 7,
        }

        /// <summary>
        /// Unlike IsVista, this counts any major version 6 or above, so 6.1 also returns true.
        /// </summary>
        public static bool IsVistaOrNewer() {
            System.OperatingSystem osInfo = System.Environment.OSVersion;
            return osInfo.Version.Major >= 6;
        }

        /// <summary>
        /// Any combination not listed, such as NT 6.1 or 5.3, stays Unknown. For example, 5.1 on
        /// Win32NT gives WinXP and 4.10 on Win32Windows gives Win98.
        /// </summary>
        public static Version GetCurrentVersion() {
            System.OperatingSystem osInfo = System.Environment.OSVersion;
            Version os = Version.Unknown;
            switch( osInfo.Platform ) {
                case System.PlatformID.Win32Windows:
                    if( osInfo.Version.Major == 4 ) {
                        switch( osInfo.Version.Minor ) {
                            case 0: os = Version.Win95;
                                break;
                            case 10: os = Version.Win98;
                                break;
                            case 90: os = Version.WinMe;
                                break;
                        }
                    }
                    break;
                case System.PlatformID.Win32NT:
                    // NT major version 4 maps to WinNT whatever its minor number.
                    if( osInfo.Version.Major == 4 ) {
                        os = Version.WinNT;
                    }
                    else if( osInfo.Version.Major == 5 ) {
                        switch( osInfo.Version.Minor ) {
                            case 0: os = Version.Win2000;
                                break;
                            case 1: os = Version.WinXP;
                                break;
                            case 2: os = Version.Win2003;
                                break;
                        }
                    }
                    else if( osInfo.Version.Major == 6 ) {
                        switch( osInfo.Version.Minor ) {
                            case 0: os = Version.WinVista;
                                break;
                        }
                    }
                    break;
            }
            return os;
        }

        public static bool IsVista() {
            return GetCurrentVersion() == Version.WinVista;
        }

        public static bool IsAdministrator() {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }
    }
}
