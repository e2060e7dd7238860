/*
 * Runs the archive downloader against a small HTTP server on the loopback address. It checks what
 * the downloader leaves in the target folder: the archive's members and a proxy file whose lines
 * record the outcome and the served ETag. One test runs the /copy mode and reads the registry
 * values it writes. The last tests feed hand-built archives to UnAr to check each way it rejects
 * broken input.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using PlaceEngineDownloadLDB;
using Xunit;

namespace PlaceEngine.Tests
{
    public class DownloadLDBTests
    {
        /// <summary>
        /// Every download test finds this file in the target folder, whether or not members were
        /// written.
        /// </summary>
        const string PROXY_FILE = "~PlaceEngineDownloadLDB.proxy";

        /// <summary>Serves body once per request on 127.0.0.1, with the ETag given.</summary>
        sealed class Server : IDisposable
        {
            readonly HttpListener listener = new HttpListener();
            public readonly string Url;

            public Server(byte[] body, string etag)
            {
                // Binding port 0 lets the system pick a free port; the probe is stopped so
                // HttpListener can take it.
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                Url = "http://127.0.0.1:" + port + "/ldb.ar";
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                // The loop ends when Dispose closes the listener and GetContext throws. The
                // exception is swallowed, and as a background thread it cannot keep the test run
                // alive.
                new Thread(() => {
                    try {
                        while (true) {
                            HttpListenerContext ctx = listener.GetContext();
                            ctx.Response.AddHeader("ETag", etag);
                            ctx.Response.ContentLength64 = body.Length;
                            ctx.Response.OutputStream.Write(body, 0, body.Length);
                            ctx.Response.Close();
                        }
                    } catch (Exception) { }
                }) { IsBackground = true }.Start();
            }

            public void Dispose() { listener.Close(); }
        }

        /// <summary>An archive made by the system's ar from the given files.</summary>
        static byte[] MakeAr(params string[] nameAndText)
        {
            string dir = TestEnv.NewDir();
            // In rcD, r adds the files, c creates the archive without a message and D writes zero
            // timestamps and ids, so the bytes depend only on the names and contents.
            string args = "rcD test.ar";
            // Arguments come as name, text pairs.
            for (int i = 0; i < nameAndText.Length; i += 2) {
                File.WriteAllText(Path.Combine(dir, nameAndText[i]), nameAndText[i + 1]);
                args += " " + nameAndText[i];
            }
            ProcessStartInfo psi = new ProcessStartInfo("ar", args) { WorkingDirectory = dir, UseShellExecute = false };
            using (Process p = Process.Start(psi)) p.WaitForExit();
            return File.ReadAllBytes(Path.Combine(dir, "test.ar"));
        }

        static string Header(string name, int size)
        {
            // Builds a 60-byte member header: fields of 16, 12, 6, 6, 8 and 10 characters padded
            // with spaces, then the two-byte end marker. Time, owner and group are 0 and the mode
            // is 644.
            return string.Format("{0,-16}{1,-12}{2,-6}{3,-6}{4,-8}{5,-10}`\n", name, 0, 0, 0, 644, size);
        }

        static UnAr Read(string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            long size = bytes.Length;
            // The whole text's length is passed as the archive size.
            return UnAr.instanceIn(new MemoryStream(bytes), ref size);
        }

        [Fact]
        public void DownloadWritesMembersAndProxyFile()
        {
            string dir = TestEnv.NewDir();
            using (Server server = new Server(MakeAr("a.txt", "odd", "b.db", "even"), "\"v42\"")) {
                TestEnv.RunExe("PlaceEngineDownloadLDB.exe", server.Url + " " + dir + " 0");
            }
            Assert.Equal("odd", File.ReadAllText(Path.Combine(dir, "a.txt")));
            Assert.Equal("even", File.ReadAllText(Path.Combine(dir, "b.db")));
            string[] proxy = File.ReadAllLines(Path.Combine(dir, PROXY_FILE));
            // A stored archive gives a fourth line of 1 and the ETag as the fifth; the first three
            // lines match in every test.
            Assert.Equal(new[] { "0", "", "8080", "1", "\"v42\"" }, proxy);
        }

        [Fact]
        public void DownloadOfNonArchiveWritesOnlyProxyFile()
        {
            string dir = TestEnv.NewDir();
            using (Server server = new Server(Encoding.ASCII.GetBytes("<html>not found</html>"), "\"x\"")) {
                TestEnv.RunExe("PlaceEngineDownloadLDB.exe", server.Url + " " + dir);
            }
            Assert.Equal(new[] { PROXY_FILE }, Array.ConvertAll(Directory.GetFiles(dir), Path.GetFileName));
            // Text that is not an archive leaves a 0 on the fourth line and no ETag line.
            Assert.Equal(new[] { "0", "", "8080", "0" }, File.ReadAllLines(Path.Combine(dir, PROXY_FILE)));
        }

        [Fact]
        public void CopyStoresETagAndMovesFiles()
        {
            string from = TestEnv.NewDir(), to = TestEnv.NewDir();
            // Laid out as a finished download leaves it, with the ETag on the fifth line.
            File.WriteAllLines(Path.Combine(from, PROXY_FILE), new[] { "0", "", "8080", "1", "\"etag-7\"" });
            File.WriteAllText(Path.Combine(from, "local.db"), "new");
            File.WriteAllText(Path.Combine(to, "local.db"), "old");

            TestEnv.RunExe("PlaceEngineDownloadLDB.exe", "/copy " + from + " " + to);

            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Prinodor\PlaceEngine\PlaceEngineService")) {
                Assert.Equal("\"etag-7\"", key.GetValue("LocalDBEtag"));
                int now = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                // LocalDBLastUpdated is expected in seconds since 1970 UTC, within two minutes
                // before now.
                Assert.InRange((int)key.GetValue("LocalDBLastUpdated"), now - 120, now);
            }
            // The source folder is emptied, proxy file included, and the target's local.db is
            // overwritten.
            Assert.Empty(Directory.GetFiles(from));
            Assert.Equal("new", File.ReadAllText(Path.Combine(to, "local.db")));
        }

        [Fact]
        public void ArchiveReaderRejectsBrokenInput()
        {
            // A well-formed member named "x.db/" reads back as "x.db". Each later case breaks one
            // part: the magic, the end marker, the name's trailing '/', a header cut to 20 bytes,
            // and a size of 10 over 3 bytes of content.
            Assert.Equal("x.db", Read("!<arch>\n" + Header("x.db/", 3) + "abc\n").Files[0].FileHeader.Name);
            Exception e = Assert.Throws<ApplicationException>(() => Read("!<arhc>\n"));
            Assert.Contains("magic", e.Message);
            e = Assert.Throws<ApplicationException>(() => Read("!<arch>\n" + Header("x.db/", 3).Replace("`\n", "  ") + "abc"));
            Assert.Contains("fmag", e.Message);
            e = Assert.Throws<ApplicationException>(() => Read("!<arch>\n" + Header("no-trailer-name", 3) + "abc"));
            Assert.Contains("Name trailer", e.Message);
            e = Assert.Throws<ApplicationException>(() => Read("!<arch>\n" + Header("x.db/", 3).Substring(0, 20)));
            Assert.Equal("Invalid Header", e.Message);
            e = Assert.Throws<ApplicationException>(() => Read("!<arch>\n" + Header("x.db/", 10) + "abc"));
            Assert.Equal("Invalid content", e.Message);
        }

        [Fact]
        public void DownloadRefusesEntryNameWithFolder()
        {
            string dir = TestEnv.NewDir();
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            // The member name holds a folder part after a backslash, and that folder exists.
            byte[] ar = Encoding.ASCII.GetBytes("!<arch>\n" + Header("sub\\x.db/", 2) + "no");
            using (Server server = new Server(ar, "\"y\"")) {
                TestEnv.RunExe("PlaceEngineDownloadLDB.exe", server.Url + " " + dir);
            }
            // Nothing lands in sub, and the proxy file reports no archive stored.
            Assert.Empty(Directory.GetFiles(Path.Combine(dir, "sub")));
            Assert.Equal(new[] { PROXY_FILE }, Array.ConvertAll(Directory.GetFiles(dir), Path.GetFileName));
            Assert.Equal(new[] { "0", "", "8080", "0" }, File.ReadAllLines(Path.Combine(dir, PROXY_FILE)));
        }
    }
}
