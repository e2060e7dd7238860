/*
 * Looks up the command registered for a file's extension and a shell action by reading
 * HKEY_CLASSES_ROOT twice. The extension key's default value names a program class, and that
 * class's shell\action\command default value is returned. If either key is missing, the result is
 * an empty string.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;

namespace PlaceEngine.Common {
    class ProcessUtils {

        public static string FindAssociatedExecutableFile( string fileName, string action ) {
            string ext = Path.GetExtension( fileName );
            RegistryKey extReg = Registry.ClassesRoot.OpenSubKey( ext );
            if( null == extReg ) {
                return "";
            }
            string prog = (string)extReg.GetValue( "" );
            extReg.Close();

            RegistryKey actionReg = Registry.ClassesRoot.OpenSubKey( String.Format( @"{0}\shell\{1}\command", prog, action ) );
            if( null == actionReg ) {
                return "";
            }
            string actionPath = (string)actionReg.GetValue( "" );
            actionReg.Close();
            return actionPath;
        }
    }
}
