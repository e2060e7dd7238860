/*
 * Supports checking plugin DLLs. A path is cut down to its last folder and file name, a file is
 * hashed with MD5 into uppercase hex, and a one-line .sig file beside the DLL is read.
 * VerifySignature then checks that hex signature against the hex hash with an RSA public key given
 * as PEM text. HexStringToByteArray turns both hex strings back into bytes for that check.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.ServiceProcess;
using PlaceEngineServiceLib;
using System.Security.Cryptography;
using LansaTia;

namespace PlaceEngine.Plugin
{
    public class PluginUtils
    {
        /// <summary>
        /// Keeps only the parent folder and file name: "plugin\\x.dll" is prefixed to
        /// "\\plugin\\x.dll" and yields "plugin\\x.dll". A bare "x.dll" has no folder name and
        /// gives "", as do non-.dll names and any exception, such as one from a null path.
        /// </summary>
        public static String NormalizeDllPath(String path)
        {
            try
            {
                if (!path.StartsWith("\\"))
                {
                    path = "\\" + path;
                }
                String fileName = Path.GetFileName(path);
                if (!fileName.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
                {
                    return "";
                }
                String dirName = Path.GetDirectoryName(path);
                dirName = Path.GetFileName(dirName);
                if (dirName.Length == 0)
                {
                    return "";
                }
                return dirName + "\\" + fileName;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Example: "AB3F" gives {0xAB, 0x3F}, and an empty string gives an empty array. A non-hex
        /// pair such as "ZZ" surfaces as ArgumentException.
        /// </summary>
        public static byte[] HexStringToByteArray(string str)
        {
            // convert Hex String to binary. two characters make one octet, e.g. "AB323F.."

            if (str.Length % 2 != 0)
            {
                throw new ArgumentException("Length of source string is odd.");
            }

            byte[] binary = new byte[str.Length / 2];
            for (int i = 0; i < binary.Length; i++)
            {
                try
                {
                    binary[i] = Convert.ToByte(str.Substring(i * 2, 2), 16);
                }
                catch (Exception)
                {
                    throw new ArgumentException("Illegal source string format.");
                }
            }
        
            return binary;
        }

        /// <summary>
        /// BitConverter writes "AB-3F-...", so removing the dashes leaves uppercase hex digits,
        /// which is the form HexStringToByteArray reads back. A missing or unreadable file throws
        /// to the caller.
        /// </summary>
        public static String MakeFileHash(String path)
        {
            string ret;
            using (FileStream f = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                MD5CryptoServiceProvider md5_provider = new MD5CryptoServiceProvider();
                byte[] hash = md5_provider.ComputeHash(f);
                ret = BitConverter.ToString(hash);
                ret = ret.Replace("-", "");
            }
            return ret;
        }

        /// <summary>
        /// Any failure returns false just like a mismatch, whether it comes from the key, malformed
        /// hex or a null signature. VerifyHash checks the signature bytes against the hash bytes
        /// using the MD5 OID.
        /// </summary>
        public static bool VerifySignature(String signature, String fileHash, String publicKey)
        {
            // verify that signature can be decrypted with public key,
            // then verification result equal to fileHash.

            try
            {
                RSACryptoServiceProvider p = OpenSSLKey.DecodePEMPubKey(publicKey);
                return p.VerifyHash(HexStringToByteArray(fileHash), CryptoConfig.MapNameToOID("MD5"), HexStringToByteArray(signature));
                }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// For "plugin\\x.dll" this reads the first line of "plugin\\x.sig". A missing file or a
        /// read error leaves "", while an empty file yields null from ReadLine.
        /// </summary>
        public static String LoadSignature(String dllPath)
        {
            // load signture if exists.
            // signature file path is like "plugin\\xxx.sig"


            String sig = "";
            try
            {
                String dirName = Path.GetDirectoryName(dllPath);
                String sigStr = Path.GetFileNameWithoutExtension(dllPath) + ".sig";
                String sigPath = dirName + "\\" + sigStr;
                using (StreamReader file = new StreamReader(sigPath))
                {
                    // Unix file doesn't have \r\n EOL.
                    sig = file.ReadLine();
                }
            }
            catch (Exception)
            {
                ;
            }
            return sig;
        }
    }
}
