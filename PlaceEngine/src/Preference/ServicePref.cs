using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace PlaceEngine.Preference
{
    /// <summary>
    /// Tells the pages that registered when the service settings program has ended, after the
    /// service's settings are read again.
    /// </summary>
    public class ServicePref
    {
        private static List<IServicePref> pages = new List<IServicePref>();

        public static void Add(IServicePref page)
        {
            lock (pages) pages.Add(page);
        }

        public static void Remove(IServicePref page)
        {
            lock (pages) pages.Remove(page);
        }

        /// <summary>
        /// Waits in the background for the program started as process to end, then reloads
        /// PEConfService and calls OnExitServicePref on each page.
        /// </summary>
        public static void Watch(Process process)
        {
            if (process == null) return;
            Thread thread = new Thread(delegate() {
                process.WaitForExit();
                PEConfService.Load();
                IServicePref[] current;
                lock (pages) current = pages.ToArray();
                foreach (IServicePref page in current) {
                    page.OnExitServicePref();
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }
    }
}
