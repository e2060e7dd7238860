/*
 * Reads and writes a PEConf as an XML file whose root element is PEConf, with one child element
 * per setting. LoadOnly builds a fresh PEConf and fills each field from the XML path of the same
 * name. Whenever a node is missing or cannot be converted, it falls back, field by field, to a
 * supplied default configuration; Load supplies PEConf.DefaultConfig as that default. Save writes
 * the same element names back, so LoadOnly can read a file written by Save. Security rules are
 * stored as a SavedRules list of site/rule strings that SecurityRules produces and parses.
 * Language separately reports the current culture's two-letter code and exposes a fixed en-US
 * format provider.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Collections.Specialized;
using System.IO;

namespace PlaceEngine
{
    public class PEConfigXML
    {

        // 読み込み専用
        public static PEConf LoadOnly(string filename, PEConf defaultConf)
        {
            // 設定オブジェクト新規作成
            PEConf conf = new PEConf();

            // With no default given, the fresh object serves as its own fallback, so every missing
            // node keeps the value PEConf's constructor set.
            if (defaultConf == null) defaultConf = conf;

            if (File.Exists(filename) == false)
            {
                // A missing file returns the default object itself, not a copy, so a caller that
                // then edits the result edits the object it passed in (or the fresh one when none
                // was passed).
                return defaultConf;
            }

            XmlDocument xml;

            // XMLファイル読み込み
            try
            {
                xml = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched while loading.
                xml.XmlResolver = null;
                xml.Load(filename);
            }
            catch (Exception e)
            {
                // A file that exists but is not well-formed XML is treated like a missing one and
                // yields the default object.
                return defaultConf;
            }


            // Each field is read independently: a missing element or text that fails conversion
            // affects only that field, which takes the corresponding default value.
            conf.last_address = ReadXML<String>(xml, "/PEConf/last_address", defaultConf.last_address);

            conf.last_x = ReadXML<String>(xml, "/PEConf/last_x", defaultConf.last_x);

            conf.last_y = ReadXML<String>(xml, "/PEConf/last_y", defaultConf.last_y);

            conf.saveLog = ReadXML<bool>(xml, "/PEConf/saveLog", defaultConf.saveLog);

            // Convert.ChangeType parses the decimal with the current culture, matching Save, which
            // writes it with decimal.ToString under the current culture.
            conf.SpotInterval = ReadXML<decimal>(xml, "/PEConf/SpotInterval", defaultConf.SpotInterval);

            conf.windowClosed = ReadXML<bool>(xml, "/PEConf/windowClosed", defaultConf.windowClosed);

            conf.IsDebugVerifyPluginSignature = ReadXML<bool>(xml, "/PEConf/IsDebugVerifyPluginSignature", defaultConf.IsDebugVerifyPluginSignature);

            conf.startUp = ReadXML<Boolean>(xml, "/PEConf/startUp", defaultConf.startUp);

            conf.soundEnabledNotifyMsg = ReadXML<Boolean>(xml, "/PEConf/soundEnabledNotifyMsg", defaultConf.soundEnabledNotifyMsg);

            conf.soundFileNotifyMsg = ReadXML<String>(xml, "/PEConf/soundFileNotifyMsg", defaultConf.soundFileNotifyMsg);

            conf.soundEnabledWiFi = ReadXML<Boolean>(xml, "/PEConf/soundEnabledWiFi", defaultConf.soundEnabledWiFi);

            conf.soundFileWiFi = ReadXML<String>(xml, "/PEConf/soundFileWiFi", defaultConf.soundFileWiFi);

            conf.soundEnabledDone = ReadXML<Boolean>(xml, "/PEConf/soundEnabledDone", defaultConf.soundEnabledDone);

            conf.soundFileDone = ReadXML<String>(xml, "/PEConf/soundFileDone", defaultConf.soundFileDone);

            conf.WriteLogLanravio = ReadXML<Boolean>(xml, "/PEConf/WriteLogLanravio", defaultConf.WriteLogLanravio);
            conf.WriteLogGps = ReadXML<Boolean>(xml, "/PEConf/WriteLogGps", defaultConf.WriteLogGps);
            conf.WriteLogAddress = ReadXML<Boolean>(xml, "/PEConf/WriteLogAddress", defaultConf.WriteLogAddress);

            conf.NotifierTimeOutWithoutUserAction = ReadXML<Int32>(xml, "/PEConf/NotifierTimeOutWithoutUserAction", defaultConf.NotifierTimeOutWithoutUserAction);

            // The three proxy fields are read the same way here as in ReLoadProxyConfig.
            conf.ProxyMode
                = ReadXML<Int32>(xml, "/PEConf/ProxyMode", defaultConf.ProxyMode);
            conf.ProxyHost = ReadXML<String>(xml, "/PEConf/ProxyHost", defaultConf.ProxyHost);
            conf.ProxyPort = ReadXML<Int32>(xml, "/PEConf/ProxyPort", defaultConf.ProxyPort);

            try
            {
                // Every string under SavedRules becomes one entry, in document order, for
                // SetSavedStrings to parse.
                StringCollection saved5s = new StringCollection();

                XmlNodeList nodelist = xml.SelectNodes("/PEConf/SavedRules/string");

                if (nodelist != null)
                {
                    foreach (XmlNode node in nodelist)
                    {
                        saved5s.Add(node.InnerText);
                    }
                }

                // SetSavedStrings clears the list first; any exception it throws (for example,
                // from an entry with no '/') is swallowed here, leaving whatever rules it had
                // added before that point.
                conf.GetSecurityRules().SetSavedStrings(saved5s);
            }
            catch (Exception e) { }

            // Sites present in the default rules but absent from the file are added with their
            // default level, while sites already loaded keep the saved level. Example: defaults
            // {(default)/Confirm, a/Notify} and file {b/Through} give b/Through, then
            // (default)/Confirm re-added by SetSavedStrings, then a/Notify.
            foreach (SecurityRule rule in defaultConf.GetSecurityRules())
            {
                if (conf.GetSecurityRules().Search(rule.Site) == null)
                {
                    conf.GetSecurityRules().Set(rule.Site, rule.Rule);
                }
            }
            // SetSavedStrings and the merge above append rules at the end, so the default rule is
            // swapped into slot 0; in the example above the list becomes (default), b, a.
            conf.GetSecurityRules().DefaultRuleToTop();

            // X and Y each fall back separately, so a file with only X keeps the default Y.
            conf.windowPos = new Point(
                ReadXML<Int32>(xml, "/PEConf/windowPos/X", defaultConf.windowPos.X),
                ReadXML<Int32>(xml, "/PEConf/windowPos/Y", defaultConf.windowPos.Y)
            );

            return conf;
        }


        /********************************************************************/


        // 他のアプリケーションからも使えるように
        public static PEConf Load(string filename)
        {
            // デフォルトのコンフィグを読み込み
            PEConf defaultConf = PEConf.DefaultConfig();

            // Load differs from LoadOnly only in always using the built-in default configuration
            // as the fallback.
            return LoadOnly(filename, defaultConf);
        }

        /// <summary>
        /// Refreshes only the three proxy fields of an existing configuration in place; each
        /// missing or unconvertible node keeps the field's current value. Unlike LoadOnly, this
        /// method lets a missing or malformed file make Load throw to the caller.
        /// </summary>
        public static void ReLoadProxyConfig(string filename,PEConf config)
        {
            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            xml.Load(filename);
            config.ProxyMode = ReadXML<Int32>(xml, "/PEConf/ProxyMode", config.ProxyMode);
            config.ProxyHost = ReadXML<String>(xml, "/PEConf/ProxyHost", config.ProxyHost);
            config.ProxyPort = ReadXML<Int32>(xml, "/PEConf/ProxyPort", config.ProxyPort);
        }
        public static void Save(string filename, PEConf config)
        {
            XmlDocument xml = new XmlDocument();

            // Starts from an empty PEConf root carrying the standard xsi and xsd namespace
            // declarations, then appends one child per setting.
            xml.LoadXml("<?xml version=\"1.0\"?><PEConf xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"/>");

            XmlElement root = xml.DocumentElement;

            // Element order in the file does not matter to LoadOnly, which looks each value up by
            // its XPath.
            WriteXML<String>(xml, root, "last_address", config.last_address);

            WriteXML<String>(xml, root, "last_x", config.last_x);

            WriteXML<String>(xml, root, "last_y", config.last_y);

            WriteXML<Boolean>(xml, root, "saveLog", config.saveLog);

            WriteXML<decimal>(xml, root, "SpotInterval", config.SpotInterval);



            try
            {
                // Each rule becomes a 'string' child holding the site, a slash and the level name,
                // such as '(default)/Confirm', which is the form SetSavedStrings parses back.
                // GetSavedStrings also adds the default rule to the configuration's own list if it
                // lacks one.
                XmlElement child = xml.CreateElement("SavedRules");

                XmlNode childRoot = root.AppendChild(child);

                foreach (String s in config.GetSecurityRules().GetSavedStrings())
                {
                    WriteXML<String>(xml, childRoot, "string", s);
                }
            }
            catch (Exception e) { }


            try
            {
                // windowPos is nested as X and Y children, matching the /PEConf/windowPos/X and /Y
                // paths that LoadOnly reads.
                XmlElement child = xml.CreateElement("windowPos");

                XmlNode childRoot = root.AppendChild(child);

                WriteXML<Int32>(xml, childRoot, "X", config.windowPos.X);

                WriteXML<Int32>(xml, childRoot, "Y", config.windowPos.Y);
            }
            catch (Exception e) { }

            WriteXML<Boolean>(xml, root, "windowClosed", config.windowClosed);

            WriteXML<Boolean>(xml, root, "IsDebugVerifyPluginSignature", config.IsDebugVerifyPluginSignature);

            WriteXML<Boolean>(xml, root, "startUp", config.startUp);


            WriteXML<Boolean>(xml, root, "soundEnabledNotifyMsg", config.soundEnabledNotifyMsg);
            WriteXML<String>(xml, root, "soundFileNotifyMsg", config.soundFileNotifyMsg);

            WriteXML<Boolean>(xml, root, "soundEnabledWiFi", config.soundEnabledWiFi);
            WriteXML<String>(xml, root, "soundFileWiFi", config.soundFileWiFi);

            WriteXML<Boolean>(xml, root, "soundEnabledDone", config.soundEnabledDone);
            WriteXML<String>(xml, root, "soundFileDone", config.soundFileDone);


            WriteXML<Boolean>(xml, root, "WriteLogLanravio", config.WriteLogLanravio);
            WriteXML<Boolean>(xml, root, "WriteLogGps", config.WriteLogGps);
            WriteXML<Boolean>(xml, root, "WriteLogAddress", config.WriteLogAddress);

            WriteXML<Int32>(xml, root, "NotifierTimeOutWithoutUserAction", config.NotifierTimeOutWithoutUserAction);


            WriteXML<Int32>(xml, root, "ProxyMode", config.ProxyMode);
            WriteXML<Int32>(xml, root, "ProxyPort", config.ProxyPort);
            WriteXML<String>(xml, root, "ProxyHost", config.ProxyHost);

            // Overwrites any existing file; exceptions from writing are not caught here.
            xml.Save(filename);
        }


        /// <summary>
        /// Returns the text of the first node matching xpath converted to T. A missing node
        /// (SelectSingleNode gives null) or a failed conversion is caught and yields defvalue.
        /// Booleans accept 'true' or 'True', since Boolean parsing ignores case, while an Int32
        /// field holding '12.5' falls back.
        /// </summary>
        private static T ReadXML<T>(XmlDocument doc, string xpath, T defvalue)
        {
            try
            {
                return (T)Convert.ChangeType(doc.SelectSingleNode(xpath).InnerText, typeof(T));

            }
            catch (Exception e)
            {
                return defvalue;
            }
        }

        private static void WriteXML<T>(XmlDocument doc, XmlNode node, string name, T value)
        {
            try
            {
                XmlElement child = doc.CreateElement(name);
                // Booleans are written in lowercase ('true' rather than Boolean.ToString's
                // 'True'); other types use ToString under the current culture.
                if (typeof(T) == typeof(Boolean))
                {
                    child.InnerText = value.ToString().ToLower();
                }
                else
                {
                    child.InnerText = value.ToString();
                }

                // Any exception, such as one from a null value or a name that is not a valid
                // element name, is swallowed and the element is simply left out, so on the next
                // load that field takes its default.
                node.AppendChild(child);
            }
            catch (Exception e) { }
        }

    }

    /// <summary>
    /// Reports the current culture's language and supplies a fixed formatting culture.
    /// </summary>
    public class Language
    {
        public static bool IsJapaneseOS()
        {
            string Lang = System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
            return IsJapaneseOS(Lang);
        }
        /// <summary>
        /// Only the exact lowercase code 'ja' counts; 'JA' or null returns false.
        /// </summary>
        public static bool IsJapaneseOS(string langCode)
        {
            if (langCode == "ja")
            {
                return true;
            }
            return false;
        }
        public static string GetCode()
        {
            return System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
        }
        static IFormatProvider provider;
        /// <summary>
        /// Lazily creates one en-US CultureInfo and returns that same instance on later calls,
        /// giving the same number and date formatting whatever the OS language.
        /// </summary>
        public static IFormatProvider FormatProvider
        {
            get
            {
                if(provider==null)
                {
                    provider = new System.Globalization.CultureInfo("en-US");
                }
                return provider;
            }
        }
    }
}
