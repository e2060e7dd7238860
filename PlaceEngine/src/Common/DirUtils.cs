/*
 * Creates a missing directory; returns true if it made one, false if the directory already
 * existed.
 */
using System.IO;

namespace PlaceEngine.Common {
    public class DirUtils {
        public static bool CreateDirIfNotExist( string path ) {
            if( !Directory.Exists( path ) ) {
                Directory.CreateDirectory( path );
                return true;
            }
            return false;
        }
    }
}
