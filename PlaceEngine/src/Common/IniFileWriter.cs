/*
 * Writes values into an INI file through WritePrivateProfileString, first creating the file with a
 * UTF-16 little-endian byte order mark when it does not exist. The numeric overloads format with
 * ToString and share the string overload.
 */
using System.IO;
using PlaceEngine.Win32;

namespace PlaceEngine.Common {
    public class IniFileWriter {
        private string path;

        public IniFileWriter( string path ) {
            this.path = path;
            if( !File.Exists( path ) ) {
                CreateUnicodeIniFile( path );
            }
        }

        /// <summary>
        /// Windows profile functions write Unicode text only when the file already starts with this
        /// mark; otherwise they write ANSI.
        /// </summary>
        private static void CreateUnicodeIniFile( string path ) {
            byte[] UTF16LE_BOM = new byte[] { 0xFF, 0xFE };
            using( FileStream fs = new FileStream( path, FileMode.Create, FileAccess.Write ) ) {
                using( BinaryWriter writer = new BinaryWriter( fs ) ) {
                    writer.Write( UTF16LE_BOM );
                }
            }
        }

        public bool Write( string section, string key, string val ) {
            uint ret = Kernel32Funcs.WritePrivateProfileString( section, key, val, path );
            // A zero return from the API means the write failed.
            return ret != 0;
        }

        public bool Write( string section, string key, int val ) {
            return Write( section, key, val.ToString() );
        }

        public bool Write( string section, string key, long val ) {
            return Write( section, key, val.ToString() );
        }

        public bool Write( string section, string key, float val ) {
            return Write( section, key, val.ToString() );
        }

        public bool Write( string section, string key, double val ) {
            return Write( section, key, val.ToString() );
        }

    }
}
