using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;

namespace PlaceEngine
{
	/// <summary>
	/// Uploads log files from the PlaceEngine folder under the user's documents folder, skipping
	/// today's file and files already uploaded at their current size.
	/// </summary>
	public class UploadLog
	{
		private class FileComparer : System.Collections.IComparer
		{
			public int Compare(object o1, object o2)
			{
				string file1 = (string)o1;
				string file2 = (string)o2;

				// Orders files by last write time, oldest first, so the loop below walks from
				// newest to oldest.
				return System.IO.File.GetLastWriteTime(file1).CompareTo(System.IO.File.GetLastWriteTime(file2));
			}
		}

		public UploadLog()
		{
		}

		public void Upload(string url, string filePattern)
		{
			string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\PlaceEngine\\";

			string[] files = System.IO.Directory.GetFiles(path, filePattern);
			Array.Sort(files, new FileComparer());
			// The copies below go to the "uploaded" subfolder, which the first run has yet to make.
			System.IO.Directory.CreateDirectory(path + "uploaded\\");

			// file name: PE*_2008-01-01.log
			for (int n = files.Length - 1; n >= 0; n--) {
				// A copy in the "uploaded" subfolder marks a file as sent; a size difference means
				// the log grew and is sent again.
				string uploaded_file = path + "uploaded\\" + Path.GetFileName(files[n]);

				// ignore the uploaded file, but not today's file
				if (!File.Exists(uploaded_file) || (new FileInfo(files[n]).Length != new FileInfo(uploaded_file).Length)) {
					// Today's log may still be written to, so it is left for a later run.
					if (!isTodayLog(files[n])) {

						UploadFile(files[n], url, "uploadfile");

						// The copy is made only after the upload call returns, so an exception
						// there leaves the file to be retried next time.
						System.IO.File.Copy(files[n], uploaded_file, true);
					}
				}
			}
		}

		/// <summary>
		/// Expects a name like PE*_2008-01-01.log: splitting on '_', '-' and '.' gives year, month
		/// and day at indexes 1 to 3. A name without that shape throws.
		/// </summary>
		private bool isTodayLog(string filename)
		{
			char[] separator = {'_', '-', '.'};
			string[] names = Path.GetFileName(filename).Split(separator);
			DateTime dt = new DateTime(int.Parse(names[1]), int.Parse(names[2]), int.Parse(names[3]), 0, 0, 0, DateTimeKind.Local);
			if (dt >= DateTime.Now.Date) {
				return true;
			}
			else {
				return false;
			}
		}

		private string UploadFile(string uploadfile, string url, string fileFormName)
		{
			if (fileFormName == null ||
					fileFormName.Length == 0) {
					fileFormName = "file";
			}

			// The boundary comes from the current tick count in hex, so it changes on each call.
			string boundary = "----------" + DateTime.Now.Ticks.ToString("x");
			HttpWebRequest httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(new Uri(url));
			httpWebRequest.ContentType = "multipart/form-data; boundary=" + boundary;
			httpWebRequest.Method = "POST";
			httpWebRequest.Proxy = HttpWebRequest.DefaultWebProxy;

			// Build up the post message header
			StringBuilder sb = new StringBuilder();
			sb.Append("--");
			sb.Append(boundary);
			sb.Append("\r\n");
			sb.Append("Content-Disposition: form-data; name=\"");
			sb.Append(fileFormName);
			sb.Append("\"; filename=\"");
			sb.Append(Path.GetFileName(uploadfile));
			sb.Append("\"");
			sb.Append("\r\n");
			sb.Append("Content-Type: application/octet-stream");
			sb.Append("\r\n");
			sb.Append("\r\n");

			string postHeader = sb.ToString();
			byte[] postHeaderBytes = Encoding.UTF8.GetBytes(postHeader);

			// Build the trailing boundary string as a byte array
			// ensuring the boundary appears on a line by itself
			byte[] boundaryBytes = Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");

			// Both streams are closed on leaving, also when a network error throws.
			using (FileStream fileStream = new FileStream(uploadfile, FileMode.Open, FileAccess.Read)) {
				// ContentLength must equal header plus file plus trailer bytes exactly, so nothing
				// else may be written to the request stream.
				long length = postHeaderBytes.Length + fileStream.Length + boundaryBytes.Length;
				httpWebRequest.ContentLength = length;

				// Get request stream
				using (Stream requestStream = httpWebRequest.GetRequestStream()) {

					// Write out our post header
					requestStream.Write(postHeaderBytes, 0, postHeaderBytes.Length);

					// Write out the file contents
					byte[] buffer = new Byte[Math.Min(4096, (int)fileStream.Length)];
					// The buffer holds at most 4096 bytes, or the file size if smaller.
					int bytesRead = 0;
					while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) != 0)
						requestStream.Write(buffer, 0, bytesRead);

					// Write out the trailing boundary
					requestStream.Write(boundaryBytes, 0, boundaryBytes.Length);
				}
			}

			// Post and get the response
			using (WebResponse webResponse = httpWebRequest.GetResponse()) {
				Stream stream = webResponse.GetResponseStream();
				StreamReader streamReader = new StreamReader(stream);
				return streamReader.ReadToEnd();
			}
		}
	}
}
