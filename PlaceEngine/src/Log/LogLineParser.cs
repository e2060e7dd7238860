/*
 * Splits one monitor log line at its first comma into a header tag and a body, maps the tag to a
 * log kind and keeps the trimmed body. Call ParseLine first, then read Kind and LogLine, which
 * always reflect the latest call only.
 */
using System;

namespace PlaceEngine.Log
{
    public class LogLineParser
    {
        public enum LogKind { Unknown = 0, PELog, DBLog, GPSLog};

        private LogKind kind; // ログの種類
        private string logLine = ""; // ログ文字列

        public bool ParseLine(string line)
        {
            // The limit of 2 keeps commas inside the body; e.g. "dblog,a,b" gives header "dblog"
            // and body "a,b".
            string[] monitorLogs = line.Split(new char[] { ',' }, 2);
            // A line with no comma gives one element, so it is rejected and the state is reset.
            if (monitorLogs.Length != 2)
            {
                kind = LogKind.Unknown;
                this.logLine = "";
                return false;
            }
            string header = monitorLogs[0];
            string body = monitorLogs[1];
            body = body.Trim();
            body = body.TrimEnd(new char[] {'\n'});
            body = body.TrimEnd(new char[] {'\r'});

            // Header matching is exact and case-sensitive with no trimming, so " pelog" or "PELOG"
            // end up as Unknown.
            if(header == "pelog")
            {
                kind = LogKind.PELog;
            }
            else if(header == "dblog")
            {
                kind = LogKind.DBLog;
            }
            else if(header == "gpslog")
            {
                kind = LogKind.GPSLog;
            }
            else
                kind = LogKind.Unknown;

            if(kind == LogKind.Unknown)
            {
                this.logLine = "";
                return false;
            }
            else
            {
                this.logLine = body;
                return true;
            }
        }

        public LogKind Kind { get { return kind; } }
        public string LogLine { get { return logLine; } }
    }
}
