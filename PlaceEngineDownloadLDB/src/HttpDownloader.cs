/*
 * Fetches a URL, optionally through a proxy and with a credential, and parses the response body as
 * an ar archive through UnAr. Each archive member is then written as a flat file under the target
 * directory. After download returns, URI and Headers hold the request address and the response
 * headers, which Program.saveProxy reads to record the proxy and ETag.
 */
using System;
using System.Net;
using System.Collections.Generic;

namespace PlaceEngineDownloadLDB
{

	class HttpDownloader
	{
		private IWebProxy proxy = null;
		private NetworkCredential credential = null;

		private WebHeaderCollection headers;
		private System.Uri uri;

		public IWebProxy Proxy{
			set{ proxy = value; }
			get{ return proxy; }
		}

		public NetworkCredential Credential{
			set{ credential = value; }
			get{ return credential; }
		}

		public WebHeaderCollection Headers{
			get{ return headers; }
		}

		public Uri URI{
			get{ return uri; }
		}
		
		/// <summary>
		/// Any failure is rethrown wrapped in an ApplicationException. A response whose
		/// ContentLength is zero or unknown (-1) returns without writing files or setting Headers.
		/// </summary>
		public void download(string uri, string root_dir){

			WebResponse response = null;
			WebRequest request = null;
			System.IO.Stream resStream = null;
			long res_len = 0;
			System.IO.FileStream writer = null;

			try{
				this.uri = new System.Uri(uri);
				request = System.Net.WebRequest.Create(this.uri);

				if(request == null){
					throw new System.ApplicationException("cannot create HttpWebRequest.");
				}

				if(proxy != null) request.Proxy = proxy;
				if(credential != null) request.Credentials = credential;
			
				response = (HttpWebResponse) request.GetResponse();

				if(response == null){
					throw new System.ApplicationException("cannot access to url: " + uri);
				}

				if(response.ContentLength <= 0){
					return;
				}

				res_len = response.ContentLength;
				resStream = response.GetResponseStream();
				headers = response.Headers;
				
				// res_len is passed by ref so the parser can count down the remaining body bytes.
				// It reads members until that count reaches zero, so ContentLength must be exact.
				UnAr ar = UnAr.instanceIn(resStream, ref res_len);

				resStream.Close();
				resStream = null;

				System.Collections.Generic.List<UnAr.File> files = ar.Files;

				foreach(UnAr.File file in files){
					string entry_name = file.FileHeader.Name;
					// Only bare file names are accepted, so an entry cannot put a file outside
					// root_dir through separators or dot segments.
					if(String.IsNullOrEmpty(entry_name) || entry_name == "." || entry_name == ".."
						|| System.IO.Path.GetFileName(entry_name) != entry_name){
						throw new System.ApplicationException("Invalid archive entry name: " + entry_name);
					}
					string local_path = root_dir;
					local_path += @"\" + entry_name;

					writer = new System.IO.FileStream(local_path, System.IO.FileMode.Create, System.IO.FileAccess.Write);
					writer.Write(file.Content, 0, file.Content.Length);
					writer.Close();
					writer = null;
				}
			
			}catch(Exception e){
				// Cleared so that saveProxy finds no ETag from a failed attempt.
				headers = null;
				throw new System.ApplicationException("download error", e);
			}finally{
				if(writer != null){
					writer.Close();
					writer.Dispose();
				}
				if(response != null){ response.Close();	}
			}
		}
	}
}
