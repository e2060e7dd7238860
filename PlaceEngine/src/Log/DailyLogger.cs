/*
 * Appends text to one log file per local calendar day, named from the prefix plus the
 * year-month-day and ".txt", inside the directory set by Start. Each Write works out today's file
 * name and reopens the writer when that name differs from the open file. It flushes after every
 * line, so nothing waits in a buffer. If the directory cannot be created or the file cannot be
 * opened, the line is dropped silently.
 */
using System;
using System.IO;

namespace PlaceEngine.Log {
    public class DailyLogger {

        /// <summary>
        /// Joined to the file name by plain concatenation, so it must end in a path separator.
        /// </summary>
        private string dirPath;
        private string fileNamePrefix;
        private StreamWriter writer;
        private string currentLogPath = "";

        public DailyLogger() {}

        public void Start( string dirPath, string fileNamePrefix ) {
            this.dirPath = dirPath;
            this.fileNamePrefix = fileNamePrefix;
        }

        private void openLog( string fileName, bool isAppend ) {
            Stop();

            // ディレクトリがない場合は作成する
            if( !Directory.Exists( dirPath ) ) {
                try {
                    Directory.CreateDirectory( dirPath );
                }
                catch( Exception ) {
                }
                if( !Directory.Exists( dirPath ) ) {
                    return;
                }
            }

            string fullPath = dirPath + fileName;
            try {
                writer = new StreamWriter( fullPath, isAppend );
                currentLogPath = fullPath;
            }
            catch( Exception ) {
                writer = null;
                currentLogPath = "";
            }
        }

        public void Stop() {
            if( writer != null ) {
                writer.Close();
                writer = null;
            }
        }

        public void Write( string line ) {
            DateTime localTime = this.GetLocalTime();
            string fileName = GetLogFileName( this.fileNamePrefix, localTime );
            string fullPath = dirPath + fileName;
            if( writer != null ) {
                if( this.currentLogPath != fullPath ) {
                    // A date change while a file is open opens the new day's file without append,
                    // replacing any existing file of that name.
                    openLog( fileName, false );
                }
            }
            else {
                // With no open writer, the first write after Start or Stop appends to today's
                // file.
                openLog( fileName, true );
            }
            if( writer == null ) {
                return;
            }
            writer.Write( line );
            writer.Flush();
        }

        public void WriteLine( string line ) {
            Write( line + "\r\n" );
        }

        public static string GetLogFileName( string prefix, DateTime time ) {
            return GetLogFileName( prefix, time.Year, time.Month, time.Day );
        }

        public static string GetLogFileName( string prefix, int year, int month, int day ) {
            // The year is padded to four digits and the month and day to two, so month 3 becomes
            // 03.
            string fileNameTail = string.Format( "{0:d4}-{1:d2}-{2:d2}.txt", year, month, day );
            return prefix + fileNameTail;
        }

        /// <summary>
        /// Virtual so a subclass can supply the clock that picks the day's file.
        /// </summary>
        protected virtual DateTime GetLocalTime() {
            return DateTime.Now;
        }
    }
}
