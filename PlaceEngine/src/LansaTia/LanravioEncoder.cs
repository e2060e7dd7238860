/*
 * Packs a time value and rows of (mac, rss) pairs into a compact byte record, RSA-encrypts it in
 * fixed-size chunks and returns the ciphertext as Base64 with '=', '+' and '/' swapped for '*',
 * '-' and '.'. ByteBuffer accumulates bytes for every step. The key loaded in the constructor
 * serves both this encryption and decappk, which checks an RSA SHA-1 signature over a decoded name
 * and time taken from a comma-separated string.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace LansaTia
{
	/// <summary>
	/// Growable byte list over an ArrayList that boxes each byte; GetBytes returns a new array in
	/// append order.
	/// </summary>
	class ByteBuffer
	{
		public void Append(byte[] data)
			{
				for(int i=0;i<data.Length;i++)
					{
						totalArray.Add(data[i]);
					}
			}
		public byte[] GetBytes()
			{
				return (byte[])totalArray.ToArray(typeof(byte));
			}
        private System.Collections.ArrayList totalArray = new System.Collections.ArrayList();
	}
	class LanravioEncoder
	{
		private RSACryptoServiceProvider rsa;
        private string slt;
        /// <summary>
        /// Plaintext bytes per RSA block; PKCS#1 v1.5 padding allows key size minus 11 bytes, so a
        /// 2048-bit key takes up to 245.
        /// </summary>
        private int BUFLEN = 240;
		public LanravioEncoder(string kstr,string sltk)
			{
				rsa = OpenSSLKey.DecodePEMKey(kstr);
                slt = sltk;
			}
        /// <summary>
        /// Example: bytes FB FF give "+/8=", returned as "-.8*".
        /// </summary>
        public static string myenc(byte[] b)
        {
            string x = System.Convert.ToBase64String(b);
            StringBuilder sb = new StringBuilder();
            sb.Append(x);
            sb.Replace("\n", "");
            sb.Replace("=", "*");
            sb.Replace("+", "-");
            sb.Replace("/", ".");
            return sb.ToString();
        }
        /// <summary>
        /// Record is a 6-byte header (0, 1, low 32 bits of t big-endian) plus 8 bytes per row, so n
        /// rows give 6 + 8n bytes.
        /// </summary>
        public static byte[] macrss2bytes(long t,long[,] macrss)
        {
            ByteBuffer bb = new ByteBuffer();

            byte[] bb1 = { 0,1, (byte)(t>>24 & 0xff), (byte)(t>>16 & 0xff), (byte)(t>>8 & 0xff), (byte)(t & 0xff)};
            bb.Append(bb1);
            // Row count assumes the second dimension is 2.
            for(int i=0;i<macrss.Length/2;i++)
            {
                long  mac= macrss[i,0];
                // Negates the stored value before the byte cast, so -70 becomes 70; values outside
                // 0..255 after negation wrap.
                byte rss = (byte)(-macrss[i, 1]);

                // Only the low 48 bits of mac are kept, high byte first, after a 'W' marker.
                byte[] bb2 = { (byte)'W',(byte)(mac>>40 & 0xff), (byte)(mac>>32 & 0xff), (byte)(mac>>24 & 0xff), (byte)(mac>>16 & 0xff),
                        (byte)(mac>>8 & 0xff), (byte)(mac & 0xff), (byte)(rss & 0xff)};
                bb.Append(bb2);
            }
            return bb.GetBytes();
        }
        /// <summary>
        /// Same layout, but the header is the IntelHack flag (1 or 0) and 2, and ess[i] follows
        /// each row with no length prefix, so ess needs at least one entry per row.
        /// </summary>
        public static byte[] macrssess2bytes(long t, long[,] macrss, byte[][] ess)
        {
            ByteBuffer bb = new ByteBuffer();
            byte IntelHack = (byte)(WiFiManager.Wireless.IntelHack ? 1 : 0);
            byte[] bb1 = { IntelHack, 2, (byte)(t >> 24 & 0xff), (byte)(t >> 16 & 0xff), (byte)(t >> 8 & 0xff), (byte)(t & 0xff) };
            bb.Append(bb1);
            for (int i = 0; i < macrss.Length / 2; i++)
            {
                long mac = macrss[i, 0];
                byte rss = (byte)(-macrss[i, 1]);

                byte[] bb2 = { (byte)'W',(byte)(mac>>40 & 0xff), (byte)(mac>>32 & 0xff), (byte)(mac>>24 & 0xff), (byte)(mac>>16 & 0xff),
                        (byte)(mac>>8 & 0xff), (byte)(mac & 0xff), (byte)(rss & 0xff)};
                bb.Append(bb2);
                bb.Append(ess[i]);
            }
            return bb.GetBytes();
        }

        /// <summary>
        /// Each chunk is encrypted on its own and the blocks are joined; 500 bytes split as 240,
        /// 240, 20 give three blocks, 768 bytes with a 2048-bit key.
        /// </summary>
        public string encode(byte[] bytes)
        {
            Console.WriteLine("input length=" + bytes.Length);
            ByteBuffer bb = new ByteBuffer();
			int start=0;
			while (start < bytes.Length)
			{
                int lengthbuf = bytes.Length - start > BUFLEN ? BUFLEN : bytes.Length - start;
                byte[] indata = new byte[lengthbuf];
                for (int i = 0; i < lengthbuf; i++) { indata[i] = bytes[start + i]; }
                byte[] enc = rsa.Encrypt(indata, false);
				bb.Append(enc);
                // Advancing by BUFLEN after a short final chunk pushes start past the length and
                // ends the loop.
                start += BUFLEN;
			}
			byte[] b = bb.GetBytes();
            return myenc(b);
        }

		/// <summary>
		/// Writes each byte in decimal after a space, with no trailing newline.
		/// </summary>
		public static void pbytes(byte[] b)
			{
				for(int i=0;i<b.Length;i++)
					{
						Console.Write(" "+b[i]);
					}
			}
        public string encrtag(long t, long[,] macrss)
        {
            // The string returned is encode applied to this record.
            byte[] bb0 = macrss2bytes(t, macrss);

            Console.WriteLine("bytes Length = " + bb0.Length);
			ByteBuffer bb01 = new ByteBuffer();
			bb01.Append(bb0);
			bb01.Append(System.Text.Encoding.ASCII.GetBytes(slt));
			byte[] bs1 = bb01.GetBytes() ;
            SHA1 sha1 = new SHA1CryptoServiceProvider();
            sha1.ComputeHash(bs1);
            ByteBuffer bb = new ByteBuffer();
			bb.Append(bb0);
			byte[] bs = bb.GetBytes();
            Console.WriteLine("bytes Length2 = " + bs.Length);
			return encode(bs);

        }
        public string encrtag2(long t, long[,] macrss,byte[][] ess)
        {
            byte[] bb0 = macrssess2bytes(t, macrss,ess);

            Console.WriteLine("bytes Length = " + bb0.Length);
			ByteBuffer bb01 = new ByteBuffer();
			bb01.Append(bb0);
			bb01.Append(System.Text.Encoding.ASCII.GetBytes(slt));
			byte[] bs1 = bb01.GetBytes() ;
            SHA1 sha1 = new SHA1CryptoServiceProvider();
            sha1.ComputeHash(bs1);
            ByteBuffer bb = new ByteBuffer();
			bb.Append(bb0);
			byte[] bs = bb.GetBytes();
            Console.WriteLine("bytes Length2 = " + bs.Length);
			return encode(bs);

        }

        /// <summary>
        /// Reverses myenc's substitutions, also treating '_' as '='; returns null for invalid
        /// Base64 and decodes the bytes as UTF-8.
        /// </summary>
        public string mydec(string ss)
        {
            ss = ss.Replace('_', '=').Replace('*', '=').Replace('-', '+').Replace('.', '/');
            byte[] k; 
            try { k = System.Convert.FromBase64String(ss); }
            catch { return null; }
            return System.Text.Encoding.UTF8.GetString(k);
        }

        /// <summary>
        /// Expects exactly three fields: signature, then name and time each decoded by mydec.
        /// </summary>
        public string decappk(string appk)
        {
            string ss = appk;
            String[] splitchr = ss.Split(',');
            if (splitchr.Length != 3) { return null; }
            String signature = splitchr[0].Replace('_', '=').Replace('*', '=').Replace('-', '+').Replace('.', '/');
            String appname = mydec(splitchr[1]);
            String time = mydec(splitchr[2]);
            try { System.Convert.FromBase64String(signature); }
            catch { return null; }
            // Checks a PKCS#1 signature with SHA-1 over the UTF-8 bytes of name followed by time;
            // the name is returned only if it verifies.
            bool iscorret = rsa.VerifyData(
                     System.Text.Encoding.UTF8.GetBytes(appname + time),
                     new System.Security.Cryptography.SHA1Managed(),
                     System.Convert.FromBase64String(signature));
            if (iscorret) { return appname; }
            else { return null; }
        }

        /// <summary>
        /// Does no signature check and returns the decoded third field, the one the other overload
        /// treats as time.
        /// </summary>
        public string decappk(string appk,bool returnAppname)
        {
            string ss = appk;
            String[] splitchr = ss.Split(',');
            if (splitchr.Length != 3) { return null; }
            String appname = mydec(splitchr[2]);
            return appname;

        }

        /// <summary>
        /// Encrypts an empty array and prints the resulting ciphertext bytes.
        /// </summary>
        public void test()
			{
				byte[] bs= new byte[0];
				byte[] bd = rsa.Encrypt(bs,false);
				pbytes(bd);
			}
    }
}
