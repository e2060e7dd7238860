using System.IO;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.OpenSsl;

namespace LansaTia
{
    /// <summary>
    /// Reads OpenSSL keys; the PEM and ASN.1 work is BouncyCastle's.
    /// </summary>
    public class OpenSSLKey
    {
        /// <summary>
        /// An RSA provider holding the public key of a "BEGIN PUBLIC KEY" PEM block.
        /// </summary>
        public static RSACryptoServiceProvider DecodePEMPubKey(string pemstr)
        {
            RsaKeyParameters key = (RsaKeyParameters)new PemReader(new StringReader(pemstr)).ReadObject();
            RSAParameters param = new RSAParameters();
            param.Modulus = key.Modulus.ToByteArrayUnsigned();
            param.Exponent = key.Exponent.ToByteArrayUnsigned();
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.ImportParameters(param);
            return rsa;
        }
    }
}
