/*
 * Reads typed values from one INI file through the GetPrivateProfileString wrapper. The string
 * read grows its buffer until the value fits. Each numeric read goes through that string read,
 * passing its default as text and falling back to the default when conversion fails.
 */
using System;
using System.Text;
using PlaceEngine.Win32;

namespace PlaceEngine.Common {
    public class IniFileReader {
        private string path;

        public IniFileReader( string path ) {
            this.path = path;
        }

        /// <summary>
        /// Returns null when the value may have been cut off. On truncation the API reports a count
        /// close to the buffer size, so with maxlen 1024 any count of 1022 or more is treated as
        /// too long.
        /// </summary>
        public string ReadString( string section, string key, string defval, int maxlen ) {
            StringBuilder valbuf = new StringBuilder( maxlen );
            uint len = Kernel32Funcs.GetPrivateProfileString( section, key, defval, valbuf, (uint)valbuf.Capacity, path );
            if( len >= valbuf.Capacity - 2 ) {
                return null;
            }
            return valbuf.ToString();
        }

        public string ReadString( string section, string key, string defval ) {
            // Buffer sizes are tried in this order; a value that does not fit in 8192 characters
            // raises SystemException instead of returning a clipped string.
            uint[] texthint_list = { 1024, 4096, 8192 };
            foreach( uint texthint in texthint_list ) {
                int intTexthint = (int)texthint;
                string textStr = ReadString( section, key, defval, intTexthint );
                if( textStr != null ) {
                    return textStr;
                }
            }
            throw new SystemException( "could not read value because it's too long string. " +
                    "section:" + section + " key:" + key );
        }

        public int ReadInt( string section, string key, int defval ) {
            string str = ReadString( section, key, defval.ToString() );
            // The default arrives here as text, so a missing key converts back to defval;
            // unparsable text such as "abc" also yields defval.
            try {
                int val = Convert.ToInt32( str );
                return val;
            }
            catch( Exception ) {
                return defval;
            }
        }

        public long ReadLong( string section, string key, long defval ) {
            string str = ReadString( section, key, defval.ToString() );
            try {
                long val = Convert.ToInt64( str );
                return val;
            }
            catch( Exception ) {
                return defval;
            }
        }

        public float ReadFloat( string section, string key, float defval ) {
            string str = ReadString( section, key, defval.ToString() );
            try {
                float val = Convert.ToSingle( str );
                return val;
            }
            catch( Exception ) {
                return defval;
            }
        }

        public double ReadDouble( string section, string key, double defval ) {
            string str = ReadString( section, key, defval.ToString() );
            try {
                double val = Convert.ToDouble( str );
                return val;
            }
            catch( Exception ) {
                return defval;
            }
        }

    }
}
