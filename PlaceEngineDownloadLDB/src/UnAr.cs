/*
 * Parses a Unix ar archive from a forward-only stream into an in-memory list of members.
 * UnAr.instanceIn checks the 8-byte global magic, then repeatedly calls File.instanceIn, which
 * reads a 60-byte Header and then the member body. Each step subtracts the bytes it consumed from
 * the shared strm_size counter, and parsing stops when that counter reaches zero, so the caller
 * must pass the exact stream length. Member names must end with '/', and an odd-sized body is
 * followed by one padding byte.
 */
using System;
using System.IO;

#region compress ar

namespace PlaceEngineDownloadLDB
{

	public class UnAr {

		const string ARMAG = "!<arch>\n";
		const int SARMAG = 8;
		
		private System.Collections.Generic.List<File> ar_files;
		
		private UnAr(){	}

		public System.Collections.Generic.List<File> Files{
			get{
				return ar_files;
			}
		}

		public static UnAr instanceIn(Stream strm, ref long strm_size){
			byte [] armag = new byte[SARMAG];
			int startidx = 0;
			int read_size;
			
			UnAr ar = new UnAr();
			read_size = startidx= 0;
			// Stream.Read may return fewer bytes than requested, so this loops until the magic is
			// filled or the stream ends.
			while(startidx < SARMAG){
				read_size = strm.Read(armag, startidx, SARMAG - startidx);
				if(read_size == 0) break;
				startidx += read_size;
			}
			strm_size -= startidx;
			if((startidx != SARMAG) || ARMAG != System.Text.Encoding.ASCII.GetString(armag)){
				throw new System.ApplicationException("Invalid archive (magic is missmatch)");
			}
			
			ar.ar_files = new System.Collections.Generic.List<File>();

			// Parsing ends when no bytes remain. If the declared length overstates the data, the
			// next header read reaches end of stream and throws.
			while(0 < strm_size){
				File ar_file = File.instanceIn(strm, ref strm_size);
				ar.ar_files.Add(ar_file);
			}

			return ar;
		}


		public class Header {

			const string ARFMAG = "`\n";

			private byte [] ar_name = new byte[16]; 
			private byte [] ar_date = new byte[12];
			private byte [] ar_uid = new byte[6];
			private byte [] ar_gid = new byte[6];
			private byte [] ar_mode = new byte[8];
			private byte [] ar_size = new byte[10];
			private byte [] ar_fmag = new byte[2];
			
			const int AR_NAME_LEN = 16;
			/// <summary>
			/// 60 bytes in all: 16 name, 12 date, 6 uid, 6 gid, 8 mode, 10 size and a 2-byte
			/// terminator.
			/// </summary>
			const int HEADER_SIZE = AR_NAME_LEN + 12 + 6 + 6 + 8 + 10 + 2;

			private Header(){}

			public string Name{
				get{
					// Name bytes after the '/' stay zero, so trailing NULs are trimmed; e.g.
					// "data.bin/" gives "data.bin".
					return System.Text.Encoding.ASCII.GetString(ar_name).TrimEnd(new char[] {'\0'});
				}
			}

			public string Date{
				get{
					return System.Text.Encoding.ASCII.GetString(ar_date);
				}
			}

			public string Uid{
				get{
					return System.Text.Encoding.ASCII.GetString(ar_uid);
				}
			}

			public string Gid{
				get{
					return System.Text.Encoding.ASCII.GetString(ar_gid);
				}
			}

			public byte [] Mode{
				get{
					return ar_mode;
				}
			}

			public int Size{
				get{
					// The field is decimal ASCII, copied up to the first space so that padding is
					// dropped. A non-numeric field makes int.Parse throw FormatException.
					return int.Parse(System.Text.Encoding.ASCII.GetString(ar_size));
				}
			}

			public string Fmag{
				get{
					return System.Text.Encoding.ASCII.GetString(ar_fmag);
				}
			}

			public static Header instanceIn(Stream strm, ref long strm_size){
				if(strm == null){
					throw new System.ApplicationException("Null Pointer");
				}
				
				Header head;
				byte [] buff = new byte[HEADER_SIZE];
				int startidx, read_size;

				startidx = read_size = 0;

				while(startidx < buff.Length){
					read_size = strm.Read(buff, startidx, HEADER_SIZE - startidx);
					if(read_size == 0) break;
					startidx += read_size;
				}

				strm_size -= startidx;

				if(startidx != HEADER_SIZE){
					throw new System.ApplicationException("Invalid Header");
				}

				head = new Header();

				startidx = 0;
				read_size = 0;
				// Copies name bytes up to the '/' terminator, leaving the rest of ar_name zero.
				while(startidx < head.ar_name.Length){
					if(buff[startidx] == '/') break;
					head.ar_name[read_size++] = buff[startidx];
					startidx++;
				}

				if(buff[startidx] != '/'){
					throw new System.ApplicationException("Invalid Header (Name trailer is not found)");
				}
				// Fields after the name sit at fixed offsets, so copying resumes at 16 wherever
				// the '/' was found. Each fixed_ar_copy advances the offset by its field width.
				startidx = head.ar_name.Length;
				startidx += fixed_ar_copy(head.ar_date, buff, startidx);
				startidx += fixed_ar_copy(head.ar_uid, buff, startidx);
				startidx += fixed_ar_copy(head.ar_gid, buff, startidx);
				startidx += fixed_ar_copy(head.ar_mode, buff, startidx);
				startidx += fixed_ar_copy(head.ar_size, buff, startidx);
				startidx += fixed_ar_copy(head.ar_fmag, buff, startidx);
				
				if(head.Fmag != ARFMAG){
					throw new System.ApplicationException("Invalid Header (fmag is missmatch)");
				}

				return head;
			}

			/// <summary>
			/// Copies bytes until a space, which ar uses as padding. It returns the full field
			/// width so the offsets advance correctly even when the copy stopped early.
			/// </summary>
			private static int fixed_ar_copy(byte [] dest, byte [] src, int offset){
				for(int i=0; i<dest.Length; i++){
					if(src[offset + i] == ' ') break;
					dest[i] = src[offset + i];
				}
				return dest.Length;
			}
			
		}

		public class File {

			private Header header;
			private byte [] buff;
			
			private File(){}

			public Header FileHeader{
				get{
					return header;
				}
			}

			public byte[] Content{
				get{
					return buff;
				}
			}

			public static File instanceIn(Stream strm, ref long strm_size){
				int buff_size, start_offset, read_size;
				File arfile = new File();

				arfile.header = Header.instanceIn(strm, ref strm_size);
				// The body must be exactly the header's size; a stream that ends sooner throws
				// "Invalid content".
				buff_size = arfile.header.Size;

				arfile.buff = new byte[buff_size];
				
				start_offset = 0;
				while(start_offset < buff_size){
					read_size = strm.Read(arfile.buff, start_offset, buff_size - start_offset);
					if(read_size == 0) break;
					start_offset += read_size;
				}

				strm_size -= start_offset;
				if(start_offset != buff_size ){
					throw new System.ApplicationException("Invalid content");
				}
				
				// ar keeps members at even offsets, so an odd-sized body is followed by one pad
				// byte, skipped here only if bytes remain. For example, a 5-byte body consumes 6
				// bytes of strm_size.
				if(0 < strm_size && ((start_offset %2) == 1)){
					strm_size--;
					strm.ReadByte();
				}

				return arfile;
			}
		}
	}
}
#endregion
