/*
 * Command-line helper with two modes. Given a URL, a temp directory and an optional proxy type, it
 * downloads and unpacks the archive there. It then writes a small text file recording the proxy
 * host and port and the response ETag. Given /copy with source and destination directories, it
 * reads that file back, stores the ETag and a Unix-seconds timestamp in a key under HKLM, deletes
 * the file and moves the other files into the destination. Exceptions are caught and dropped, so
 * the process exits normally either way.
 */
using System;
using Microsoft.Win32;

namespace PlaceEngineDownloadLDB
{
	class Program
	{
		const string LDBGET_PROXY_FILE = "~PlaceEngineDownloadLDB.proxy";
		const string PLACEENGINE_REG_ROOT = @"Software\Prinodor\PlaceEngine\PlaceEngineService";
		
		static void Main(string[] args)
		{
			int proxy_type = 0;
			
			try{
				if(args == null) return;
				if(args.Length < 2) return;

				if(args[0] == "/copy"){
					if(3 <= args.Length) copyDownloadResult(args[1], args[2]);
				}else{
					// Only proxy type 2 changes anything, by selecting the system default proxy. A
					// non-numeric third argument makes int.Parse throw, and nothing is downloaded.
					if(3 <= args.Length) proxy_type = int.Parse(args[2]);
					downloadTemporary(args[0], args[1], proxy_type);
				}

			}catch(Exception e){
			}
		}
		
		
		private static void copyDownloadResult(string from_dir, string to_dir){
			System.IO.StreamReader reader = null;
			RegistryKey reg = null;
			string readStr = null;
			string eTag = null;
			int flags;
			string filepath = from_dir + @"\" + LDBGET_PROXY_FILE;
			
			try{
				reg = Registry.LocalMachine.CreateSubKey(PLACEENGINE_REG_ROOT);
						
				reader = new System.IO.StreamReader(filepath);
				
				// skip proxy information
				readStr = reader.ReadLine();
				// The first three lines are the proxy flag, host and port written by saveProxy.
				// The numbers are parsed only to check the format; a malformed one aborts before
				// the ETag is stored or the file deleted.
				int.Parse(readStr);
				readStr = reader.ReadLine();
				readStr = reader.ReadLine();
				int.Parse(readStr);
				
				readStr = reader.ReadLine();
				flags = int.Parse(readStr);
				// Bit 0 of the fourth line marks that an ETag line follows.
				if((flags & 1) == 1){
					eTag = reader.ReadLine();
					if(!String.IsNullOrEmpty(eTag)){
						TimeSpan sinceEpoch = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
						// Whole seconds since the Unix epoch, truncated to int; e.g. a span of
						// 1700000000.7 seconds stores 1700000000.
						int lastUpdated = (int)sinceEpoch.TotalSeconds;
						reg.SetValue("LocalDBLastUpdated", lastUpdated, RegistryValueKind.DWord);
						reg.SetValue("LocalDBEtag", eTag, RegistryValueKind.String);
					}
				}
				reg.Flush();
				reg.Close();

				if(reader != null){
					reader.Close();
					reader = null;
				}
				
				// Deleting it keeps the move below from carrying it along. That loop also skips it
				// by name, in case this block failed before the delete.
				System.IO.File.Delete(filepath);
				
			}catch(Exception e){
				
			}finally{
				if(reader != null){
					reader.Close();
					reader = null;
				}
				if(reg != null){
					reg.Close();
				}
			}
			

			// Runs even when the block above failed, so files are moved whether or not the ETag
			// was recorded. Existing files in the destination are replaced.
			try{
				System.IO.DirectoryInfo root_dir = new System.IO.DirectoryInfo(from_dir);
				//  files move to last dir
				foreach (System.IO.FileInfo file in root_dir.GetFiles()) {
					if(file.Name == LDBGET_PROXY_FILE){ continue; }
					string to_path = to_dir + @"\" + file.Name;
					if (System.IO.File.Exists(to_path))
						System.IO.File.Delete(to_path);
					file.MoveTo(to_path);
				}
				
			}catch(Exception e){
			}
		}
		
		private static void downloadTemporary(string uri, string local_filename, int proxy_type){
			
			HttpDownloader downloader = null;
			
			try{
				downloader = new HttpDownloader();
				
				if(proxy_type == 2){
					downloader.Proxy = System.Net.WebRequest.DefaultWebProxy;
				}
				
				// Surrounding double quotes are stripped from the URL argument.
				uri = uri.Trim('\"');
				downloader.download(uri, local_filename);
			}catch(Exception e){
				
			}
			
			// Runs even after a failed download. In that case Headers is null, so the file records
			// ETag flag 0.
			try{
				saveProxy(downloader, local_filename);
			}catch(Exception e){
				
			}
		}
		
		/// <summary>
		/// Writes the proxy flag, host, port (8080 by default), ETag flag, and the ETag when one is
		/// present. copyDownloadResult reads them back in this order.
		/// </summary>
		private static void saveProxy(HttpDownloader downloader, string tempdir){

			string eTag = null;
			System.IO.StreamWriter writer = null;

			int flags = 0;
			string proxy_host = "";
			int proxy_port = 8080;

			try{
				writer = new System.IO.StreamWriter(tempdir + @"\" + LDBGET_PROXY_FILE);

				if(downloader != null && downloader.Proxy != null){

					System.Uri proxyURI = downloader.Proxy.GetProxy(downloader.URI);
					// GetProxy returns the destination itself when no proxy applies, so a matching
					// host means a direct connection and flag 0.
					if(proxyURI != null && proxyURI.Host != downloader.URI.Host){
						flags = 1;
						proxy_host = proxyURI.Host;
						proxy_port = proxyURI.Port;
					}
				}

				writer.WriteLine(flags);
				writer.WriteLine(proxy_host);
				writer.WriteLine(proxy_port);

				if(downloader != null && downloader.Headers != null){

					eTag = downloader.Headers[System.Net.HttpResponseHeader.ETag];

					if(!String.IsNullOrEmpty(eTag)){
						writer.WriteLine(1);
						writer.WriteLine(eTag);
					}
				}

				if(eTag == null){
					writer.WriteLine(0);
				}

			}finally{
				if(writer != null){
					writer.Close();
				}
			}			
		}
	}
}
