/*
 * Yields the path of each .dll file inside each immediate subdirectory of a plugin folder; files
 * directly in the folder itself and in deeper subfolders are not returned.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace PlaceEngine.Plugin
{
    public class PluginSearcher
    {
        /// <summary>
        /// Being an iterator, it reads nothing from disk until enumeration starts, so a missing
        /// folder throws only then.
        /// </summary>
        public virtual System.Collections.Generic.IEnumerable<string> GetEnumerator(string pluginDir)
        {
            string[] subdirs = System.IO.Directory.GetDirectories(pluginDir);
            foreach (string subdir in subdirs)
            {
                string[] files = System.IO.Directory.GetFiles(subdir, "*.dll");
                foreach (string file in files)
                {
                    yield return file;
                }
            }
        }
    }
}
