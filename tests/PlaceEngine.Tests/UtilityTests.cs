/*
 * Calls the client's utility classes directly: a daily log writer with a controllable clock, the
 * log line parser, the log uploader against a local HTTP listener, event- and timer-driven worker
 * threads, named lock objects, version string conversion, the service registry conf, and the
 * plugin path, hex and signature helpers. Most tests check values on the classes themselves, and
 * the rest check files, registry values or HTTP requests the classes produce. The uploader test
 * writes into the user's Personal folder and the conf test into the machine registry, so those two
 * depend on the shared environment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using PlaceEngine.Common;
using PlaceEngine.Log;
using PlaceEngine.Plugin;
using Xunit;

namespace PlaceEngine.Tests
{
    /// <summary>The client's utility classes, each through its own calls.</summary>
    public class UtilityTests
    {
        /// <summary>
        /// Overriding GetLocalTime lets the test choose the date, which decides the file name the
        /// logger writes to.
        /// </summary>
        class DayLogger : DailyLogger
        {
            public DateTime Now;
            protected override DateTime GetLocalTime() { return Now; }
        }

        [Fact]
        public void DailyLoggerWritesTheDaysFileAndStartsANewOneOnANewDay()
        {
            // The logs folder is not created here, so the logger must create it.
            string dir = TestEnv.NewDir() + "/logs/";
            // The clock starts one hour before midnight on the last day of a month, so adding two
            // hours moves it into the next day and the next month.
            DayLogger logger = new DayLogger { Now = new DateTime(2020, 1, 31, 23, 0, 0) };
            logger.Start(dir, "pe_");
            logger.WriteLine("one");
            // WriteLine ends its text with CRLF and Write does not, which gives "one\r\ntwo".
            logger.Write("two");
            // A file for the next day already exists, and the day change must replace its "stale"
            // content.
            File.WriteAllText(dir + "pe_2020-02-01.txt", "stale");
            logger.Now = logger.Now.AddHours(2);
            logger.WriteLine("three");
            logger.Stop();
            Assert.Equal("one\r\ntwo", File.ReadAllText(dir + "pe_2020-01-31.txt"));
            // A day change while open starts the new day's file afresh.
            Assert.Equal("three\r\n", File.ReadAllText(dir + "pe_2020-02-01.txt"));
            // The first write of a run appends to the day's file.
            DayLogger next = new DayLogger { Now = logger.Now };
            // A new logger on the same day appends to that day's file instead of replacing it.
            next.Start(dir, "pe_");
            next.Write("four");
            next.Stop();
            Assert.Equal("three\r\nfour", File.ReadAllText(dir + "pe_2020-02-01.txt"));
        }

        [Fact]
        public void LogLineParserKnowsItsThreeHeaders()
        {
            LogLineParser parser = new LogLineParser();
            // The header must be lower case and followed by a comma. Spaces around the rest and
            // the trailing CRLF are removed, leaving "a,b".
            Assert.True(parser.ParseLine("dblog, a,b \r\n"));
            Assert.Equal(LogLineParser.LogKind.DBLog, parser.Kind);
            Assert.Equal("a,b", parser.LogLine);
            Assert.True(parser.ParseLine("pelog,x"));
            Assert.Equal(LogLineParser.LogKind.PELog, parser.Kind);
            Assert.True(parser.ParseLine("gpslog,35,139"));
            Assert.Equal(LogLineParser.LogKind.GPSLog, parser.Kind);
            // Headers are case-sensitive, and a failed parse sets Kind to Unknown and LogLine to
            // "".
            Assert.False(parser.ParseLine("PELOG,x"));
            Assert.Equal(LogLineParser.LogKind.Unknown, parser.Kind);
            Assert.Equal("", parser.LogLine);
            // A header with no comma after it does not parse.
            Assert.False(parser.ParseLine("pelog"));
            Assert.Equal(LogLineParser.LogKind.Unknown, parser.Kind);
        }

        [Fact]
        public void UploadPostsPastLogsOnceAndCopiesThem()
        {
            string home = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/PlaceEngine/";
            // The first run, with no "uploaded" folder yet.
            Directory.CreateDirectory(home);
            // The uploaded folder is removed so the first run must create it.
            if (Directory.Exists(home + "uploaded")) Directory.Delete(home + "uploaded", true);
            // A random prefix keeps files from other runs from matching the pattern.
            string prefix = "PEup" + new string(Guid.NewGuid().ToString("N").Where(char.IsLetter).ToArray());
            string old = prefix + "_2020-01-02.log", older = prefix + "_2020-01-01.log";
            // Today's file is named by the local date and must not be uploaded.
            string today = prefix + "_" + DateTime.Now.ToString("yyyy-MM-dd") + ".log";
            File.WriteAllText(home + older, "older day");
            File.WriteAllText(home + old, "old day");
            File.WriteAllText(home + today, "today");

            // Binding port 0 gets a free port number from the OS, and the probe is stopped so
            // HttpListener can take the port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            List<string> bodies = new List<string>();
            using (HttpListener listener = new HttpListener()) {
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                // Each request's content type and body are recorded. Disposing the listener makes
                // GetContext throw, and catching that ends the thread.
                Thread server = new Thread(() => {
                    try {
                        while (true) {
                            HttpListenerContext ctx = listener.GetContext();
                            using (StreamReader reader = new StreamReader(ctx.Request.InputStream)) {
                                lock (bodies) bodies.Add(ctx.Request.ContentType + "\n" + reader.ReadToEnd());
                            }
                            ctx.Response.Close();
                        }
                    } catch (Exception) { }
                });
                // A background thread cannot keep the process alive.
                server.IsBackground = true;
                server.Start();
                new UploadLog().Upload("http://127.0.0.1:" + port + "/upload", prefix + "_*.log");
                // A second run sends nothing again.
                new UploadLog().Upload("http://127.0.0.1:" + port + "/upload", prefix + "_*.log");
            }
            // Two bodies, one for each past day's file, show that the second run sent nothing
            // again.
            Assert.Equal(2, bodies.Count);
            string body = bodies.Single(b => b.Contains(old));
            Assert.StartsWith("multipart/form-data; boundary=", body);
            Assert.Contains("name=\"uploadfile\"; filename=\"" + old + "\"", body);
            // The file's content sits between the part's blank line and the next boundary.
            Assert.Contains("\r\n\r\nold day\r\n--", body);
            Assert.Equal("old day", File.ReadAllText(home + "uploaded/" + old));
            Assert.Equal("older day", File.ReadAllText(home + "uploaded/" + older));
            Assert.False(File.Exists(home + "uploaded/" + today));
        }

        [Fact]
        public void EventThreadRunsOncePerSignalUntilAborted()
        {
            int runs = 0;
            string name = "petest-" + Guid.NewGuid().ToString("N");
            EventThread thread = new EventThread();
            // Each Set of the auto-reset event with this name releases one run of the action.
            thread.Start(() => Interlocked.Increment(ref runs), name);
            using (EventWaitHandle signal = new EventWaitHandle(false, EventResetMode.AutoReset, name)) {
                for (int i = 1; i <= 3; i++) {
                    signal.Set();
                    Assert.True(TestEnv.WaitFor(() => runs == i));
                }
                // After WaitAbort, a Set must not run the action, so the count stays at 3.
                thread.WaitAbort(2000);
                signal.Set();
                Thread.Sleep(200);
                Assert.Equal(3, runs);
                // A start after the abort runs again (the signal set above may count as well).
                thread.Start(() => Interlocked.Increment(ref runs), name);
                signal.Set();
                Assert.True(TestEnv.WaitFor(() => runs > 3));
                thread.WaitAbort(2000);
            }
        }

        [Fact]
        public void TimerThreadRepeatsUntilAborted_AndLockObjectIsOnePerName()
        {
            int runs = 0;
            TimerThread timer = new TimerThread();
            // Runs the action repeatedly with a period argument of 10 until it is aborted.
            timer.Start(() => Interlocked.Increment(ref runs), 10);
            Assert.True(TestEnv.WaitFor(() => runs >= 3));
            // A count that stays the same for 100 ms after WaitAbort shows the timer stopped.
            timer.WaitAbort(1000);
            int stopped = runs;
            Thread.Sleep(100);
            Assert.Equal(stopped, runs);
            timer.Start(() => Interlocked.Increment(ref runs), 10);
            Assert.True(TestEnv.WaitFor(() => runs > stopped));
            timer.WaitAbort(1000);

            // The same name gives the same object, and a different name gives a different one.
            Assert.Same(LockObject.Get("a"), LockObject.Get("a"));
            Assert.NotSame(LockObject.Get("a"), LockObject.Get("b"));
        }

        [Fact]
        public void PEEnvFileVersionToPE()
        {
            Assert.Equal("w020632", PEEnv.FileVersionToPE("2.6.32.4"));
            // Fewer than three parts, a non-numeric part, or null all give "".
            Assert.Equal("", PEEnv.FileVersionToPE("2.6"));
            Assert.Equal("", PEEnv.FileVersionToPE("2.x.1"));
            Assert.Equal("", PEEnv.FileVersionToPE(null));
        }

        [Fact]
        public void PEConfServiceReadsTheKey_AndAMissingKeyKeepsTheValues()
        {
            const string KEY = @"Software\Prinodor\PlaceEngine\PlaceEngineService";
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(KEY)) {
                key.SetValue("GPSEnabled", 1, RegistryValueKind.DWord);
                key.SetValue("WiFiScanLength", 4000, RegistryValueKind.DWord);
                key.SetValue("NotifierTimeout", 25, RegistryValueKind.DWord);
            }
            PEConfService.Load();
            Assert.True(PEConfService.Instance.GpsEnabled);
            Assert.Equal(4000, PEConfService.Instance.WiFiScanLength);
            Assert.Equal(25, PEConfService.Instance.NotifierTimeout);

            // With the key deleted, Load leaves the current values alone: GpsEnabled stays true
            // and the 2000 set in memory stays 2000.
            Registry.LocalMachine.DeleteSubKeyTree(KEY);
            PEConfService.Instance.WiFiScanLength = 2000;
            PEConfService.Load();
            Assert.True(PEConfService.Instance.GpsEnabled);
            Assert.Equal(2000, PEConfService.Instance.WiFiScanLength);
            Assert.Equal(25, PEConfService.Instance.NotifierTimeout);

            PEConfService.Instance.GpsEnabled = false;
            PEConfService.Instance.NotifierTimeout = 30;
            // Save creates the key again and writes all three values as DWORDs.
            PEConfService.Instance.Save();
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(KEY)) {
                Assert.Equal(0, key.GetValue("GPSEnabled"));
                Assert.Equal(2000, key.GetValue("WiFiScanLength"));
                Assert.Equal(30, key.GetValue("NotifierTimeout"));
            }
        }

        [Fact]
        public void PluginUtilsPathsHexAndSignatures()
        {
            // The leading plugins folder is dropped, / becomes \, and the extension keeps its
            // case. A file that is not a DLL gives "".
            Assert.Equal("sub\\x.DLL", PluginUtils.NormalizeDllPath("plugins/sub/x.DLL"));
            Assert.Equal("", PluginUtils.NormalizeDllPath("plugins/sub/x.txt"));
            // Two hex digits make one byte, in either case. Odd length and non-hex characters
            // throw ArgumentException with different messages.
            Assert.Equal(new byte[] { 0x0a, 0xff }, PluginUtils.HexStringToByteArray("0aFF"));
            Assert.Contains("odd", Assert.Throws<ArgumentException>(() => PluginUtils.HexStringToByteArray("abc")).Message);
            Assert.Contains("Illegal", Assert.Throws<ArgumentException>(() => PluginUtils.HexStringToByteArray("zz")).Message);

            // A signature made with a key of the test's own verifies against that key only.
            string dll = Path.Combine(TestEnv.NewDir(), "Plug.dll");
            File.Copy(typeof(PEConf).Assembly.Location, dll);
            // The file hash is a hex string, turned back into bytes before signing.
            string hash = PluginUtils.MakeFileHash(dll);
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024);
            // A PKCS#1 signature with MD5 named as the hash algorithm, written as upper-case hex
            // without dashes.
            RSAPKCS1SignatureFormatter signer = new RSAPKCS1SignatureFormatter(rsa);
            signer.SetHashAlgorithm("MD5");
            string signature = BitConverter.ToString(signer.CreateSignature(PluginUtils.HexStringToByteArray(hash))).Replace("-", "");
            StringWriter pem = new StringWriter();
            // BouncyCastle writes the public key as PEM, the form VerifySignature takes.
            new Org.BouncyCastle.OpenSsl.PemWriter(pem).WriteObject(Org.BouncyCastle.Security.DotNetUtilities.GetRsaPublicKey(rsa));
            Assert.True(PluginUtils.VerifySignature(signature, hash, pem.ToString()));
            // Every occurrence of the hash's first character is changed (to '1' if it is '0',
            // otherwise to '0'), so the hash differs and verification must fail.
            Assert.False(PluginUtils.VerifySignature(signature, hash.Replace(hash[0], hash[0] == '0' ? '1' : '0'), pem.ToString()));
        }
    }
}
