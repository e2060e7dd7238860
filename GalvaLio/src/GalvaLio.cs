/*
 * Implements an Explorer toolbar band that shows the current location, a list of recommended
 * places and a set of preset search services, and opens a search page for the chosen place.
 * Toolbar_Load restores the saved splitter position, builds the search menus from services.xml and
 * the empty ranking slots, then starts three BackgroundWorkers and their timers. Each worker calls
 * PlaceEngineIF off the UI thread and posts its control changes back with BeginInvoke. The chosen
 * place travels as a Hashtable with "lat", "lng" and "address" keys in comboLocation.Tag, and the
 * chosen URL template travels in buttonSearchTop.Tag; search() combines the two. timerChevron
 * hides the controls that no longer fit in the Explorer window, and the chevron menu offers those
 * same entries instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using BandObjectLib;
using Microsoft.Win32;
using GalvaLio.Properties;
using ToolBarIF;

namespace GalvaLio
{
    [GuidAttribute("FB72E787-D533-438e-8015-1A6D655D62E3")]
    [BandObject("PELVOVAN Location Search", BandObjectStyle.ExplorerToolbar, HelpText = "This toolbar is ...")]
    public partial class GalvaLio : BandObject
    {
        /// <summary>
        /// Number of recommended-place slots created in each location menu. Toolbar_Resize and
        /// moveSplitter also subtract it as a pixel margin at the right edge of the toolbar.
        /// </summary>
        private const int RANKING_LENGTH = 10;
        /// <summary>
        /// Root read first when looking for services.xml and help files. When this variable is
        /// unset or the load fails, the lookups fall back to PROGRAMFILES.
        /// </summary>
        private const string ENVNAME_PROGRAMW6432 = "PROGRAMW6432";
        private const string ENVNAME_PROGRAMFILES = "PROGRAMFILES";
        /// <summary>
        /// Used when the current culture has no services or cannot be read. It is also used to
        /// format coordinates with a period as the decimal separator, whatever the user's settings.
        /// </summary>
        private const string DEFAULT_CULTURE_NAME = "en-US";
        /// <summary>
        /// showHelp places this between a program-files root and a culture name, giving root +
        /// DIRECTORY_NAME + "ja-JP" + HELP_FILENAME for the ja-JP culture.
        /// </summary>
        private const string DIRECTORY_NAME = "\\Sony\\PELVOVAN Location Search\\";
        private const string SERVICES_XML_FILENAME = "\\Sony\\PELVOVAN Location Search\\services.xml";
        private const string HELP_FILENAME = "\\VLS.chm";
        /// <summary>
        /// Smallest left edge, in toolbar pixels, that the splitter can take. moveSplitter applies
        /// it after the right-hand limit, so it wins when the toolbar is too narrow for both.
        /// </summary>
        private const int SPLITTER_MIN_X = 221;
        private const int BETWEEN_COMBOBOX_AND_SPLITTER = 4;
        private const int BETWEEN_SPLITTER_AND_BUTTON = 4;
        private const string REGISTRY_KEY = @"Software\Sony Corporation\PELVOVAN Spot Search";
        private const string REGISTRY_VALUE_SPLITTER_X = "SplitterX";
        private const string REGISTRY_VALUE_PLACEENGINE_VERSION = "PlaceEngineVersion";
        private const int EXPLORER_WIDTH_BORDER_MARGIN = 37;
        /// <summary>
        /// Subtracted from the Explorer window width in timerChevron_Tick and menuChevron_Opening
        /// to get the room left for this toolbar's controls.
        /// </summary>
        private const int EXPLORER_WIDTH_MARGIN = 16;
        /// <summary>
        /// Splitter left edge that the user last dragged to. Toolbar_Resize clamps starting from
        /// this value rather than from the current position, so when the toolbar widens again the
        /// splitter returns to the dragged spot.
        /// </summary>
        private int splitterX;
        /// <summary>
        /// True only between MouseDown and MouseUp on the splitter. splitter_MouseMove ignores
        /// motion while it is false.
        /// </summary>
        private bool isSplitterDragging;
        /// <summary>
        /// Environment.TickCount at the moment any drop-down last closed, set by menu_Closing. The
        /// mouse-down handlers refuse to open a menu within 100 ms of it, so the click that
        /// dismissed a menu does not reopen it at once.
        /// </summary>
        private int lastClosed;
        /// <summary>
        /// Version passed to the About dialog. backgroundLocation_DoWork replaces it with the
        /// stored registry value and then with the GetPEVersion result, but only when each of these
        /// is non-empty.
        /// </summary>
        private string placeEngineVersion = "v080903";

        /// <summary>
        /// Builds the designer controls only. Loading data, starting the workers and enabling the
        /// timers all happen later, in Toolbar_Load.
        /// </summary>
        public GalvaLio()
            : base()
        {
            InitializeComponent();
        }

        #region Event Handler

        /// <summary>
        /// ツールバーのロード時の処理
        /// </summary>
        private void Toolbar_Load(object sender, EventArgs e)
        {
            // A failure at any step is traced and every later step is skipped. For example, a
            // SplitterX value of the wrong kind leaves the menus unbuilt and the workers and
            // timers unstarted.
            try
            {
                Trace.WriteLine("Load");

                // スプリッターの左端座標の保存値を取得する
                RegistryKey rk = Registry.CurrentUser.OpenSubKey(REGISTRY_KEY);
                // When the key is absent, the designer position is kept. splitter_MouseUp and
                // backgroundLocation_DoWork are what create the key.
                if (rk != null)
                {
                    int dSplitterX = splitter.Left;
                    // The current left edge is the default, so a missing value leaves the splitter
                    // unchanged. The (int) cast unboxes a DWORD and throws for a value stored as
                    // any other kind.
                    splitter.Left = (int)rk.GetValue(REGISTRY_VALUE_SPLITTER_X, dSplitterX);
                    Trace.WriteLine("Splitter X is loaded:" + splitter.Left);
                    rk.Close();
                }

                // Seeds the preferred position that Toolbar_Resize and later drags start from.
                splitterX = splitter.Left;

                // スプリッターの位置の更新
                moveButtons();

                // ボタンを最前面に表示する
                buttonSearch.BringToFront();

                // ドロップダウンの設定
                comboLocation.isDropDown = true;
                buttonChevron.isDropDown = false;
                // The Resources.Location prefix marks the combo as still showing an automatic
                // location. backgroundLocation_DoWork overwrites the combo only while its text
                // starts with that prefix.
                comboLocation.Text = Resources.Location;

                // ボタン初期化
                initChevron();
                // initChevron runs before initSearch, so the chevronSearch caption it copies from
                // buttonSearch is the designer text. initChevron then replaces that caption with
                // the first service it reads itself.
                initSearch();
                initRanking();

                // Each worker fetches once now, and the timers below repeat the fetches. The
                // ranking slots must already exist, because backgroundRanking_DoWork finds them by
                // name in both menus and casts each one found.
                backgroundStatus.RunWorkerAsync();
                backgroundLocation.RunWorkerAsync();
                backgroundRanking.RunWorkerAsync();

                // タイマー起動
                timerStatus.Enabled = true;
                // Status and location refresh every 60 s and the ranking every 300 s, as set in
                // the designer. timerChevron keeps the WinForms default interval of 100 ms.
                timerLocation.Enabled = true;
                timerRanking.Enabled = true;
                timerChevron.Enabled = true;

                Trace.WriteLine("Load Succeed");
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Load Failure:" + ex + " " + ex.Source);
            }
        }

        /// <summary>
        /// プリセット検索ボタンを初期化する
        /// </summary>
        private void initSearch()
        {
            // Loads services.xml from the PROGRAMW6432 root, or from PROGRAMFILES when that
            // variable is unset or the load fails. It fills menuSearch for the current culture,
            // falls back to en-US, and copies the first service onto both search buttons. A
            // failure that gets past both fallbacks is traced and leaves the buttons as designed.
            try
            {
                // ボタンデータの取得
                XmlDocument doc = new XmlDocument();

                try
                {
                    String program1 = System.Environment.GetEnvironmentVariable(ENVNAME_PROGRAMW6432);
                    if (program1 == null)
                    {
                        // Jumps to the catch so that the PROGRAMFILES path is tried instead.
                        throw new Exception("PROGRAMW6432 is null.");
                    }
                    string file1 = program1 + SERVICES_XML_FILENAME;
                    doc.Load(file1);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("initSearch.1:" + ex);
                    String program2 = System.Environment.GetEnvironmentVariable(ENVNAME_PROGRAMFILES);
                    string file2 = program2 + SERVICES_XML_FILENAME;
                    // A failure here is not caught locally, so it ends initSearch through the
                    // outer catch.
                    doc.Load(file2);
                }

                // Searchボタンの初期化
                try
                {
                    CultureInfo culture = CultureInfo.CurrentCulture;
                    // initSearchByCulture throws when the culture has no Service entries, which
                    // sends control to the en-US retry below.
                    initSearchByCulture(doc, culture);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("initSearch.2:" + ex);
                    CultureInfo culture = new CultureInfo(DEFAULT_CULTURE_NAME);
                    initSearchByCulture(doc, culture);
                }

                // 先頭の検索サービスをボタンに設定
                ToolStripMenuItem first = (ToolStripMenuItem)menuSearch.Items[0];
                // Both buttons show the first top-level service with a leading space. search()
                // reads the URL template from buttonSearchTop.Tag.
                String text = " ";
                text += first.Text;
                buttonSearch.Text = text;
                buttonSearch.Tag = first.Tag;
                buttonSearch.Image = first.Image;
                toolTip.SetToolTip(buttonSearch, first.Text);

                buttonSearchTop.Text = text;
                buttonSearchTop.Tag = first.Tag;
                buttonSearchTop.Image = first.Image;
                toolTip.SetToolTip(buttonSearchTop, first.Text);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("initSearch:" + ex);
            }
        }

        /// <summary>
        /// カルチャのサービスを読み取り、プリセット検索ボタンを初期化する
        /// </summary>
        private void initSearchByCulture(XmlDocument doc, CultureInfo culture)
        {
            Trace.WriteLine("culture:" + culture.ToString());

            // Selects each top-level Service under the Services element whose country attribute
            // equals the culture name, such as "ja-JP". The XPath test is an exact string match,
            // so country="ja" does not match the ja-JP culture.
            string xPath = string.Format("Root/Services[@country=\"{0}\"]/Service", culture.ToString());
            XmlNodeList nodeList = doc.SelectNodes(xPath);
            // The throw comes before the Clear, so existing items survive a culture that has no
            // services, and the caller can retry with en-US.
            if (nodeList.Count == 0)
            {
                throw new Exception("Service that corresponds to Culture doesn't exist in services.xml.");
            }

            // Cleared so that a retry after a failure inside the loop starts from an empty menu.
            menuSearch.Items.Clear();
            foreach (XmlNode node in nodeList)
            {
                // グループ
                ToolStripMenuItem groupButton = new ToolStripMenuItem();
                // A missing title, icon or url attribute makes the indexer return null, so reading
                // Value throws. That aborts this culture, and the caller then retries with en-US.
                groupButton.Text = node.Attributes["title"].Value;
                String fnam = node.Attributes["icon"].Value;
                if (fnam != null && fnam.Length > 0)
                {
                    // The icon attribute names an image in the resource file. An empty value, or a
                    // name the resources lack, leaves the item without an image.
                    groupButton.Image = (Image)Resources.ResourceManager.GetObject(fnam);
                }
                // The group entry is itself clickable and carries its own URL, in addition to
                // opening a sub-menu of its child services.
                groupButton.Tag = node.Attributes["url"].Value;
                groupButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.searchItem_MouseUp);
                menuSearch.Items.Add(groupButton);

                // グループ内項目
                XmlNodeList subNodeList = node.SelectNodes("Service");
                // Only direct Service children are read, so nesting goes one level deep.
                foreach (XmlNode subNode in subNodeList)
                {
                    ToolStripMenuItem menuItem = new ToolStripMenuItem();
                    menuItem.Text = subNode.Attributes["title"].Value;
                    String fname = subNode.Attributes["icon"].Value;
                    if (fname != null && fname.Length > 0)
                    {
                        menuItem.Image = (Image)Resources.ResourceManager.GetObject(fname);
                    }
                    menuItem.Tag = subNode.Attributes["url"].Value;
                    menuItem.MouseUp += new System.Windows.Forms.MouseEventHandler(this.searchItem_MouseUp);
                    groupButton.DropDownItems.Add(menuItem);
                }
            }
        }

        /// <summary>
        /// カルチャのサービスを読み取り、プリセット検索ボタンを初期化する
        /// </summary>
        private void initChevronSearchByCulture(XmlDocument doc, CultureInfo culture)
        {
            // Parses services.xml the same way as initSearchByCulture, but fills chevronSearch so
            // the chevron menu offers the same services. Any change to the file layout has to be
            // made in both methods.
            Trace.WriteLine("culture:" + culture.ToString());

            string xPath = string.Format("Root/Services[@country=\"{0}\"]/Service", culture.ToString());
            XmlNodeList nodeList = doc.SelectNodes(xPath);
            if (nodeList.Count == 0)
            {
                throw new Exception("Service that corresponds to Culture doesn't exist in services.xml.");
            }

            // Cleared so that a retry after a failure inside the loop starts from an empty
            // submenu.
            chevronSearch.DropDownItems.Clear();
            foreach (XmlNode node in nodeList)
            {
                // グループ
                ToolStripMenuItem groupButton = new ToolStripMenuItem();
                groupButton.Text = node.Attributes["title"].Value;
                String fnam = node.Attributes["icon"].Value;
                if (fnam != null && fnam.Length > 0)
                {
                    groupButton.Image = (Image)Resources.ResourceManager.GetObject(fnam);
                }
                groupButton.Tag = node.Attributes["url"].Value;
                groupButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.searchItem_MouseUp);
                chevronSearch.DropDownItems.Add(groupButton);

                // グループ内項目
                XmlNodeList subNodeList = node.SelectNodes("Service");
                foreach (XmlNode subNode in subNodeList)
                {
                    ToolStripMenuItem menuItem = new ToolStripMenuItem();
                    menuItem.Text = subNode.Attributes["title"].Value;
                    String fname = subNode.Attributes["icon"].Value;
                    if (fname != null && fname.Length > 0)
                    {
                        menuItem.Image = (Image)Resources.ResourceManager.GetObject(fname);
                    }
                    menuItem.Tag = subNode.Attributes["url"].Value;
                    menuItem.MouseUp += new System.Windows.Forms.MouseEventHandler(this.searchItem_MouseUp);
                    groupButton.DropDownItems.Add(menuItem);
                }
            }
        }

        /// <summary>
        /// 履歴のランキングを初期化する
        /// </summary>
        private void initRanking()
        {
            // Inserts RANKING_LENGTH hidden items named "ranking1" to "ranking10" directly after
            // toolStripBar1, between the two separators of menuLocation. backgroundRanking_DoWork
            // fills these items by those names and shows them.
            try
            {
                int index = menuLocation.Items.IndexOfKey(this.toolStripBar1.Name);
                for (int i = 0; i < RANKING_LENGTH; i++)
                {
                    // ボタンデータの初期化
                    ToolStripMenuItem menuItem = new ToolStripMenuItem();
                    // The name must match the "ranking" + (i + 1) lookup in
                    // backgroundRanking_DoWork.
                    menuItem.Name = "ranking" + (i + 1);
                    menuItem.MouseUp += new System.Windows.Forms.MouseEventHandler(this.locationItem_MouseUp);
                    menuItem.Visible = false;
                    // Each item goes right after the previous one. With location at index 0 and
                    // toolStripBar1 at index 1, ranking1 lands at 2, ranking2 at 3, and so on.
                    menuLocation.Items.Insert(index + i + 1, menuItem);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("initRanking:" + ex);
            }
        }

        private void initChevron()
        {
            // Copies captions from the toolbar's own controls so the chevron entries match them.
            // Any caption can still be replaced later, by initChevron itself or by the location
            // and ranking updates.
            try
            {
                Trace.WriteLine("initChevron");
                chevronLocation.Text = comboLocation.Text;
                chevronLocation2.Text = location.Text;
                chevronImHere.Text = imHere.Text;
                chevronSearch.Text = buttonSearch.Text;
                // The Tools submenu takes its caption from the tooltip of buttonSettings, because
                // that control is a PictureBox with no text.
                chevronTools.Text = toolTip.GetToolTip(buttonSettings);
                chevronSettings.Text = settingItem.Text;
                chevronHelp.Text = helpItem.Text;
                chevronAbout.Text = aboutItem.Text;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("initChevron:" + ex);
            }

            // 履歴のランキングを初期化する
            try
            {
                // Here i starts at 1, so index + i is the slot right after chevronBar1 and the
                // name is "ranking" + i. The result is the same layout that initRanking builds.
                int index = chevronLocation.DropDownItems.IndexOfKey(this.chevronBar1.Name);
                for (int i = 1; i <= RANKING_LENGTH; i++)
                {
                    // ボタンデータの初期化
                    ToolStripMenuItem menuItem = new ToolStripMenuItem();
                    menuItem.Name = "ranking" + i;
                    menuItem.MouseUp += new System.Windows.Forms.MouseEventHandler(this.locationItem_MouseUp);
                    menuItem.Visible = false;
                    chevronLocation.DropDownItems.Insert(index + i, menuItem);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("initChevron.2:" + ex);
            }

            // プリセット検索の初期化
            try
            {
                // ボタンデータの取得
                XmlDocument doc = new XmlDocument();

                // Repeats the services.xml lookup of initSearch, including the PROGRAMW6432 then
                // PROGRAMFILES fallback, so the file is read twice during load.
                try
                {
                    String program1 = System.Environment.GetEnvironmentVariable(ENVNAME_PROGRAMW6432);
                    if (program1 == null)
                    {
                        throw new Exception("PROGRAMW6432 is null.");
                    }
                    string file1 = program1 + SERVICES_XML_FILENAME;
                    doc.Load(file1);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("initSearch.1:" + ex);
                    String program2 = System.Environment.GetEnvironmentVariable(ENVNAME_PROGRAMFILES);
                    string file2 = program2 + SERVICES_XML_FILENAME;
                    doc.Load(file2);
                }

                // Searchボタンの初期化
                try
                {
                    CultureInfo culture = CultureInfo.CurrentCulture;
                    initChevronSearchByCulture(doc, culture);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("initChevron.3:" + ex);
                    CultureInfo culture = new CultureInfo(DEFAULT_CULTURE_NAME);
                    initChevronSearchByCulture(doc, culture);
                }

                // 先頭の検索サービスをボタンに設定
                ToolStripMenuItem first = (ToolStripMenuItem)chevronSearch.DropDownItems[0];
                // chevronSearch shows the default service without the leading space used on the
                // toolbar buttons. chevronSearch_MouseUp still takes its URL from
                // buttonSearchTop.Tag.
                chevronSearch.Text = first.Text;
                chevronSearch.Tag = first.Tag;
                chevronSearch.Image = first.Image;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("initChevron.4:" + ex);
            }
        }

        /// <summary>
        /// 検索ボタンが押されたときの処理
        /// </summary>
        private void searchItem_MouseUp(object sender, MouseEventArgs e)
        {
            // The clicked item may come from either menu, so both menus are closed. The item then
            // becomes the current service on every search control, and the search runs at once
            // with the place held in comboLocation.Tag.
            try
            {
                menuSearch.Close();
                menuChevron.Close();
                ToolStripMenuItem menuItem = (ToolStripMenuItem)sender;
                String text = " ";
                text += menuItem.Text;
                buttonSearch.Text = text;
                buttonSearch.Image = menuItem.Image;
                toolTip.SetToolTip(buttonSearch, menuItem.Text);

                buttonSearchTop.Text = text;
                buttonSearchTop.Image = menuItem.Image;
                // Only buttonSearchTop receives the new Tag, and every later search reads its URL
                // from there.
                buttonSearchTop.Tag = menuItem.Tag;
                toolTip.SetToolTip(buttonSearchTop, menuItem.Text);

                chevronSearch.Text = menuItem.Text;
                chevronSearch.Image = menuItem.Image;

                // 検索
                Hashtable locationTag = (Hashtable)comboLocation.Tag;
                // The place is whatever comboLocation currently holds, which is either the
                // auto-detected location or the last place the user picked.
                String url = (String)buttonSearchTop.Tag;
                this.search(url, locationTag);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("searchItem_MouseUp:" + ex);
            }
        }

        /// <summary>
        /// Searchボタンが押されたときの処理
        /// </summary>
        private void buttonSearchTop_Click(object sender, EventArgs e)
        {
            // Searches with the current service and place. When comboLocation.Tag is null, as
            // after a failed location lookup, search() throws inside its own try and the failure
            // is only traced.
            this.search((String)buttonSearchTop.Tag, (Hashtable)comboLocation.Tag);
        }

        /// <summary>
        /// シェブロンメニュー内のSearchボタンが押されたときの処理
        /// </summary>
        private void chevronSearch_MouseUp(object sender, MouseEventArgs e)
        {
            // Closes the chevron menu, then searches exactly as buttonSearchTop_Click does.
            this.menuChevron.Close();
            this.search((String)buttonSearchTop.Tag, (Hashtable)comboLocation.Tag);
        }
        /// <summary>
        /// 検索サービスを呼び出す
        /// </summary>
        private void search(String url, Hashtable tag)
        {
            // Fills the URL template from the place. The placeholders #{lat} and #{lng} take
            // decimal degrees, and #{lat_dms} and #{lng_dms} take toDMS strings. The result is
            // then passed to Explorer.Navigate.
            try
            {
                // This test only chooses the trace text. The map below still reads tag["lat"] and
                // tag["lng"], so a null tag or a missing key throws and the navigation is skipped
                // through the catch.
                if (tag != null && tag.ContainsKey("lat") && tag.ContainsKey("lng"))
                {
                    Trace.WriteLine("search url=" + url
                        + ", lat=" + tag["lat"] + ", lng=" + tag["lng"]);
                }
                else
                {
                    Trace.WriteLine("search url=" + url);
                }

                Hashtable map = new Hashtable();
                // en-US formatting gives a period decimal separator whatever the user's culture,
                // so 35.6812 never becomes 35,6812.
                map.Add("lat", ((double)tag["lat"]).ToString(new CultureInfo(DEFAULT_CULTURE_NAME)));
                map.Add("lng", ((double)tag["lng"]).ToString(new CultureInfo(DEFAULT_CULTURE_NAME)));
                map.Add("lat_dms", toDMS((double)tag["lat"]));
                map.Add("lng_dms", toDMS((double)tag["lng"]));

                // Every occurrence of each placeholder is replaced, and placeholders not in the
                // map stay in the URL as written. For example, "q=#{lat},#{lng}" with lat 35.5 and
                // lng 139.25 becomes "q=35.5,139.25".
                foreach (var key in map.Keys)
                {
                    String t = (String)map[key];
                    url = url.Replace("#{" + key.ToString() + "}", t);
                }

                // Navigate takes these four arguments by ref, so local objects are passed for
                // flags, target, post data and headers.
                object flags = new object();
                object target = new object();
                object postDatas = new object();
                object headers = new object();
                this.Explorer.Navigate(url, ref flags, ref target, ref postDatas, ref headers);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("search:" + ex);
            }
        }

        /// <summary>
        /// Splits decimal degrees into whole degrees, whole minutes and seconds to two decimals,
        /// joined by slashes. For 35.6812: d is 35, m_ is 40.872, m is 40 and s is 52.32, giving
        /// "35/40/52.32". The int casts truncate toward zero, so -0.5 gives "0/-30/0.00".
        /// </summary>
        private string toDMS(double deg)
        {
            int d = (int)deg;
            double m_ = (deg - d) * 60;
            int m = (int)m_;
            double s = (m_ - m) * 60;
            return string.Format(new CultureInfo(DEFAULT_CULTURE_NAME), "{0}/{1}/{2:f2}", d, m, s);
        }
        
        /// <summary>
        /// 位置ボタンが押されたときの処理
        /// </summary>
        private void locationItem_MouseUp(object sender, MouseEventArgs e)
        {
            // Serves the detected-location item, the ranking items and their chevron copies. The
            // clicked item's text and place Tag become the current place. A ranking address lacks
            // the Resources.Location prefix, so backgroundLocation_DoWork stops overwriting the
            // combo until the detected-location item is chosen again.
            try
            {
                ToolStripMenuItem toolStripMenuItem = (ToolStripMenuItem)sender;

                // ツールバーのボタン
                this.comboLocation.Text = toolStripMenuItem.Text;
                this.comboLocation.Tag = toolStripMenuItem.Tag;
                toolTip.SetToolTip(comboLocation, toolStripMenuItem.Text);

                // シェブロンメニュー
                chevronLocation.Text = toolStripMenuItem.Text;
                chevronLocation.Tag = toolStripMenuItem.Tag;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("locationItem_MouseUp:" + ex);
            }
        }

        /// <summary>
        /// 設定ボタンが押されたときの処理
        /// </summary>
        private void settingsItem_MouseUp(object sender, MouseEventArgs e)
        {
            // Reads the install path of a separate settings tool from HKLM and starts it with a
            // fixed argument. A missing key or value is traced and nothing starts.
            try
            {
                Trace.WriteLine("settingsItem_MouseUp");

                // 設定ツールのフルパスを取得
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Sony Corporation\PELVOVAN Control Center", false);
                if (rk == null)
                {
                    Trace.WriteLine("PELVOVAN Control Center is not installed!");
                    return;
                }

                String pathname = (String)rk.GetValue("INSTALLEDPATH");
                if (pathname == null)
                {
                    Trace.WriteLine("INSTALLEDPATH is not found!");
                    rk.Close();
                    return;
                }
                rk.Close();

                // A leading "@" is dropped before the path is used, so "@C:\Tools\a.exe" becomes
                // "C:\Tools\a.exe".
                if (pathname.StartsWith("@")) {
                    pathname = pathname.Substring(1);
                }

                // 設定ツールを起動
                Trace.WriteLine(pathname + " start.");
                ProcessStartInfo pi = new ProcessStartInfo(pathname);
                pi.Arguments = "/CLD:C513484D-4B4E-4d84-B775-68C24AD3020E";
                Process.Start(pi);
                Trace.WriteLine(pathname + " started.");
            }
            catch (Exception ex)
            {
                Trace.WriteLine("settingsItem_MouseUp:" + ex);
            }
        }

        /// <summary>
        /// Builds root + DIRECTORY_NAME + culture name + HELP_FILENAME and opens that file with
        /// hh.exe. It returns false when the variable is unset, the file is absent or the start
        /// throws, so the caller can try the next candidate.
        /// </summary>
        private bool showHelp(String envName, CultureInfo culture)
        {
            try
            {
                String program = System.Environment.GetEnvironmentVariable(envName);
                if (program == null)
                {
                    Trace.WriteLine(envName + " is not exists.");
                    return false;
                }

                String file = program + DIRECTORY_NAME + culture.ToString() + HELP_FILENAME;
                if (!File.Exists(file))
                {
                    Trace.WriteLine(file + " is not exists.");
                    return false;
                }


                Trace.WriteLine("ShowHelp:" + file);
                ProcessStartInfo pi = new ProcessStartInfo("hh.exe", file);
                Process.Start(pi);

                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("showHelp:" + ex);
                return false;
            }
        }


        /// <summary>
        /// ヘルプメニューが押されたときの処理
        /// </summary>
        private void helpItem_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                // Tries four candidates in order and stops at the first that opens. The order is
                // the current culture under PROGRAMW6432, then en-GB there, then the same two
                // under PROGRAMFILES. If none exists, nothing is shown.
                if (showHelp(ENVNAME_PROGRAMW6432, CultureInfo.CurrentCulture)) { return; }
                if (showHelp(ENVNAME_PROGRAMW6432, new CultureInfo("en-GB"))) { return; }
                if (showHelp(ENVNAME_PROGRAMFILES, CultureInfo.CurrentCulture)) { return; }
                if (showHelp(ENVNAME_PROGRAMFILES, new CultureInfo("en-GB"))) { return; }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("helpItem_MouseUp:" + ex);
            }
        }

        /// <summary>
        /// バージョン情報ボタンが押されたときの処理
        /// </summary>
        private void aboutItem_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                // The dialog gets the version known so far. Until backgroundLocation_DoWork has
                // run, that is still the field default.
                AboutForm form = new AboutForm();
                form.PlaceEngineVersion = placeEngineVersion;
                DialogResult r = form.ShowDialog();
                // On Retry, the hosting browser opens a page whose lang parameter is the current
                // culture name, or en-US if that name cannot be read.
                if (r == DialogResult.Retry)
                {
                    string culture;
                    try {
                        culture = CultureInfo.CurrentCulture.ToString();
                    } catch (Exception ex) {
                        Trace.WriteLine("aboutItem_MouseUp.2:" + ex);
                        culture = new CultureInfo(DEFAULT_CULTURE_NAME).ToString();
                    }
                    String url = string.Format("http://www.placeengine.com/?lang={0}", culture);
                    object flags = new object();
                    object target = new object();
                    object postDatas = new object();
                    object headers = new object();
                    this.Explorer.Navigate(url, ref flags, ref target, ref postDatas, ref headers);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("aboutItem_MouseUp:" + ex);
            }
        }

        /// <summary>
        /// 設定ボタンにマウスカーソルが入ったときの画像変更
        /// </summary>
        private void buttonSetting_MouseEnter(object sender, EventArgs e)
        {
            try
            {
                // MouseEnter, MouseLeave, MouseDown and MouseUp swap between the normal, hover and
                // pushed images, so the PictureBox looks like a button.
                buttonSettings.Image = Resources.btn_setting_hover;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// 設定ボタンからマウスカーソルが外れたときの画像変更
        /// </summary>
        private void buttonSetting_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                buttonSettings.Image = Resources.btn_setting_normal;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// 設定ボタンが押されたときのメニューを表示
        /// </summary>
        private void buttonSetting_MouseDown(object sender, MouseEventArgs e)
        {
            // Toggles menuTools. A press while the menu is open closes it, and a press within 100
            // ms of any menu closing is ignored. Only the left button opens the menu.
            try
            {
                // The pushed image is set even when the menu is not opened, and
                // buttonSetting_MouseUp restores the normal image.
                buttonSettings.Image = Resources.btn_setting_push;
                if (menuTools.Visible)
                {
                    menuTools.Close();
                    return;
                }
                // If a menu closed at tick 5000 and the press comes at 5060, span is 60 and
                // nothing opens. A press at 5150 gives 150 and opens the menu.
                int span = System.Environment.TickCount - lastClosed;
                if (span < 100)
                {
                    return;
                }
                if (e.Button != MouseButtons.Left)
                {
                    return;
                }

                // Shown at (0, Height) relative to the button, so the menu's top-left corner sits
                // at the button's bottom-left corner.
                menuTools.Show(buttonSettings, 0, buttonSettings.Height);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// シェブロンボタンが押されたときのメニューを表示
        /// </summary>
        private void buttonChevron_MouseDown(object sender, MouseEventArgs e)
        {
            // Same toggle, 100 ms guard and left-button rule as the settings button, applied to
            // menuChevron.
            try
            {
                if (menuChevron.Visible)
                {
                    menuChevron.Close();
                    return;
                }
                int span = System.Environment.TickCount - lastClosed;
                if (span < 100)
                {
                    return;
                }
                if (e.Button != MouseButtons.Left)
                {
                    return;
                }

                menuChevron.Show(buttonChevron, 0, buttonChevron.Height);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// 設定ボタンが押されたときの画像変更
        /// </summary>
        private void buttonSetting_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                buttonSettings.Image = Resources.btn_setting_normal;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// 検索ボタンが押されたときのメニューを表示
        /// </summary>
        private void buttonSearch_MouseDown(object sender, MouseEventArgs e)
        {
            // Same toggle, 100 ms guard and left-button rule, for the service list behind
            // buttonSearch.
            try
            {
                if (menuSearch.Visible)
                {
                    menuSearch.Close();
                    return;
                }
                int span = System.Environment.TickCount - lastClosed;
                if (span < 100)
                {
                    return;
                }
                if (e.Button != MouseButtons.Left)
                {
                    return;
                }

                menuSearch.Show(buttonSearch, 0, buttonSearch.Height);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// 位置コンボボックスが押されたときのメニューを表示
        /// </summary>
        private void comboLocation_MouseDown(object sender, MouseEventArgs e)
        {
            // Same toggle, 100 ms guard and left-button rule, for the location, ranking and map
            // entries.
            try
            {
                if (menuLocation.Visible)
                {
                    menuLocation.Close();
                    return;
                }
                int span = System.Environment.TickCount - lastClosed;
                if (span < 100)
                {
                    return;
                }
                if (e.Button != MouseButtons.Left)
                {
                    return;
                }

                menuLocation.Show(comboLocation, 0, comboLocation.Height);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// 「I'm Here」が押されたときの処理
        /// </summary>
        private void imHere_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {

                // Reads the auto-detected place from the location item, not the combo's current
                // choice. It opens a map page in a new window (target "_blank") with lang set to
                // the culture name.
                Hashtable tag = (Hashtable)location.Tag;
                String culture;
                try
                {
                    culture = CultureInfo.CurrentCulture.ToString();
                }
                catch
                {
                    culture = new CultureInfo(DEFAULT_CULTURE_NAME).ToString();
                }

                String url;
                if (tag != null && tag.ContainsKey("lat") && tag.ContainsKey("lng"))
                {
                    // With coordinates, x is filled from lng ({2}) and y from lat ({1}), with
                    // en-US periods, such as y=35.6812 and x=139.7671. Without coordinates, the
                    // page opens with no position.
                    url = string.Format(new CultureInfo(DEFAULT_CULTURE_NAME)
                        , "http://www.placeengine.com/map?lang={0}&regiloc=1&x={2}&y={1}"
                        , culture, tag["lat"], tag["lng"]);
                }
                else
                {
                    url = string.Format(new CultureInfo(DEFAULT_CULTURE_NAME)
                        , "http://www.placeengine.com/map?lang={0}&regiloc=1"
                        , culture);
                }

                object flags = new object();
                object target = "_blank";
                object postDatas = new object();
                object headers = new object();
                this.Explorer.Navigate(url, ref flags, ref target, ref postDatas, ref headers);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Both search buttons use this handler, and moveButtons gives them the same left edge, so
        /// they overlap. The button the cursor is inside is brought to the front, and
        /// buttonSearchTop is tested first so it wins where both contain the point.
        /// </summary>
        private void buttonSearch_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                Point ptTop = buttonSearchTop.PointToClient(Control.MousePosition);
                Point pt = buttonSearch.PointToClient(Control.MousePosition);
                // The test includes Width and Height themselves, one pixel past the last client
                // pixel on each axis.
                if (ptTop.X >= 0 && ptTop.Y >= 0 && ptTop.X <= buttonSearchTop.Width && ptTop.Y <= buttonSearchTop.Height)
                {
                    buttonSearchTop.BringToFront();
                }
                else if (pt.X >= 0 && pt.Y >= 0 && pt.X <= buttonSearch.Width && pt.Y <= buttonSearch.Height)
                {
                    buttonSearch.BringToFront();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        private void buttonSearchTop_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                // Leaving buttonSearchTop puts it behind buttonSearch again, matching the order
                // Toolbar_Load set.
                buttonSearchTop.SendToBack();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        private void buttonSearch_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // Draws the 7 x 4 px drop-down arrow 12 px left of the right edge, starting 2 px
                // above the middle. For a button 23 px high, that is x = Width - 12 and y = 9.
                e.Graphics.DrawImage(Resources.triangle, buttonSearch.Width - 8 - 4, buttonSearch.Height / 2 - 2, 7, 4);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Shared by menuTools, menuSearch, menuLocation and menuChevron. It records the time that
        /// the four mouse-down handlers compare against.
        /// </summary>
        private void menu_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            try
            {
                lastClosed = System.Environment.TickCount;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        private void backgroundStatus_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // If GetStatus throws, the icon keeps its previous image. ST_RED and any unlisted
            // value both show the gray image and tooltip, the same as the designer default.
            try
            {
                /* ツールバーのステータスを取得する */
                Status.Result status = PlaceEngineIF.GetStatus();
                Trace.WriteLine("Toolbar status = " + status);

                // The icon is changed on the toolbar's own thread.
                this.BeginInvoke((MethodInvoker)delegate {
                    switch (status)
                    {
                    case Status.Result.ST_RED:
                        pictureStatus.Image = Resources.status_gray;
                        toolTip.SetToolTip(pictureStatus, Resources.status_gray_tooltip);
                        break;
                    case Status.Result.ST_YELLOW:
                        pictureStatus.Image = Resources.status_yellow;
                        toolTip.SetToolTip(pictureStatus, Resources.status_yellow_tooltip);
                        break;
                    case Status.Result.ST_GREEN:
                        pictureStatus.Image = Resources.status_green;
                        toolTip.SetToolTip(pictureStatus, Resources.status_green_tooltip);
                        break;
                    default:
                        pictureStatus.Image = Resources.status_gray;
                        toolTip.SetToolTip(pictureStatus, Resources.status_gray_tooltip);
                        break;
                    }
                });
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// 履歴のランキングを取得し直す
        /// </summary>
        private void backgroundRanking_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                // 履歴一覧を取得する
                List<Recommend> recommendList = new List<Recommend>();
                // The result code is only traced, and the list is applied whatever that code
                // reports.
                ResultCode ret = PlaceEngineIF.GetRecommendedList(out recommendList);
                Trace.WriteLine("PlaceEngineIF.GetRecommendedList:" + ret);

                // 履歴を更新する
                // The menus are changed on the toolbar's own thread.
                this.BeginInvoke((MethodInvoker)delegate {
                    // Slot i shows recommendList[i] when that entry exists and is hidden
                    // otherwise. With 3 entries, ranking1 to ranking3 show and ranking4 to
                    // ranking10 are hidden; entries past the tenth are never shown.
                    for (int i = 0; i < RANKING_LENGTH; i++)
                    {
                        // ボタンデータを取得
                        ToolStripMenuItem menu = (ToolStripMenuItem)menuLocation.Items["ranking" + (i + 1)];
                        ToolStripMenuItem chevron = (ToolStripMenuItem)chevronLocation.DropDownItems["ranking" + (i + 1)];
                        if (i < recommendList.Count)
                        {
                            // 履歴データがある場合
                            Recommend recommend = recommendList[i];
                            Trace.WriteLine("PlaceEngineIF.GetRecommendedList:"
                                + recommend.Addr + "(" + recommend.Lat + "," + recommend.Lon + ")");

                            String text;
                            if (recommend.Addr != null && recommend.Addr.Length > 0)
                            {
                                text = recommend.Addr;
                            }
                            else
                            {
                                // Without an address, the caption is the coordinates to four
                                // decimals in the current culture's number format, such as
                                // "N35.6812 E139.7671".
                                text = String.Format("N{0:F4} E{1:F4}", recommend.Lat, recommend.Lon);
                            }
                            // Uses the same keys as the detected-location Tag, so search() and
                            // locationItem_MouseUp treat ranking places and detected places alike.
                            Hashtable tag = new Hashtable();
                            tag.Add("lat", recommend.Lat);
                            tag.Add("lng", recommend.Lon);
                            tag.Add("address", recommend.Addr);
                            menu.Text = text;
                            menu.Tag = tag;
                            menu.Visible = true;
                            chevron.Text = text;
                            chevron.Tag = tag;
                            chevron.Visible = true;
                        }
                        else
                        {
                            // 履歴データがない場合
                            menu.Visible = false;
                            chevron.Visible = false;
                        }
                        // The lower separator is visible only when at least one entry exists. It
                        // is set on every pass with the same value.
                        this.toolStripBar2.Visible = recommendList.Count > 0;
                        this.chevronBar2.Visible = recommendList.Count > 0;
                    }
                });
            }
            catch (Exception ex)
            {
                Trace.WriteLine("backgroundRanking_DoWork:" + ex);
            }
        }

        /// <summary>
        /// 位置情報を取得し直す
        /// </summary>
        private void backgroundLocation_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try {
                Trace.WriteLine("Begin PlaceEngineIF.GetPEVersion");
                // The version shown comes from, in rising precedence, the field default, the
                // registry value and GetPEVersion. A registry failure is logged, and the location
                // fetch below still runs. The key is made if it is not there yet.
                RegistryKey rk = Registry.CurrentUser.CreateSubKey(REGISTRY_KEY);
                string pe = null;
                if (rk != null) {
                    pe = (string)rk.GetValue(REGISTRY_VALUE_PLACEENGINE_VERSION);
                    if (pe != null && pe.Length > 0) {
                        placeEngineVersion = pe;
                    }
                }
                string ws = ToolBarIF.PlaceEngineIF.GetPEVersion();
                if (ws != null && ws.Length > 0) {
                    placeEngineVersion = ws;
                }
                Trace.WriteLine("PlaceEngineIF.GetPEVersion:" + placeEngineVersion);
                // The value is written back only when none was stored or when the result differs
                // from the stored one.
                if (pe == null || !placeEngineVersion.Equals(pe)) {
                    rk.SetValue(REGISTRY_VALUE_PLACEENGINE_VERSION, placeEngineVersion);
                }
                rk.Close();
            }
            catch (Exception ex) {
                Trace.WriteLine(ex);
            }

            // The combo text is Resources.Location followed by the address, or by coordinates when
            // there is no address, or by the error text when the lookup throws. In the error case
            // the Tag is null, which search() cannot use.
            try
            {
                try
                {
                    /* 位置情報を取得 */
                    string s;
                    Hashtable tag;
                    try {
                        Location l = null;
                        Trace.WriteLine("Begin PlaceEngineIF.GetLocation");
                        // The ResultCode is only traced. A null l makes the next line throw, and
                        // the catch below then shows the error text.
                        ResultCode ret = ToolBarIF.PlaceEngineIF.GetLocation(out l);
                        Trace.WriteLine(string.Format("PlaceEngineIF.GetLocation:{0} '{1}' ({2},{3})"
                            , ret.ToString(), l.Addr, l.Lat, l.Lon));
                        if (l.Addr != null && l.Addr.Length > 0) {
                            s = Resources.Location + l.Addr;
                        } else {
                            s = Resources.Location + string.Format("N{0:F4} E{1:F4}", l.Lat, l.Lon);
                        }
                        tag = new Hashtable();
                        tag.Add("lat", l.Lat);
                        tag.Add("lng", l.Lon);
                        tag.Add("address", l.Addr);
                    }
                    catch (Exception ex) {
                        Trace.WriteLine(ex);
                        s = Resources.Location + Resources.Location_Error;
                        tag = null;
                    }

                    // The controls are changed on the toolbar's own thread.
                    this.BeginInvoke((MethodInvoker)delegate {
                        // 先頭ボタンを更新する
                        location.Text = s;
                        location.Tag = tag;
                        chevronLocation2.Text = s;
                        chevronLocation2.Tag = tag;

                        // コンボボックスを更新する（入力中or入力済みOKの場合）
                        if (comboLocation.Text.Length == 0 || comboLocation.Text.StartsWith(Resources.Location)) {
                            comboLocation.Text = s;
                            comboLocation.Tag = tag;
                            toolTip.SetToolTip(comboLocation, location.Text);

                            // シェブロンメニューを更新する
                            chevronLocation.Text = s;
                            chevronLocation.Tag = tag;
                        }
                    });
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                }
            }
            finally
            {
                // Re-enables comboLocation after every run, including one that failed before
                // posting its update.
                this.BeginInvoke((MethodInvoker)delegate { comboLocation.Enabled = true; });
            }
        }

        /// <summary>
        /// Each tick computes the room left in the Explorer window as w = Explorer.Width - 16 -
        /// toolbar X. The chevron is placed at w minus its width minus 1, and it replaces the
        /// settings button once w falls left of that button's right edge. Each other control hides
        /// once the chevron's left edge is left of its right edge. For example, Explorer 800 wide
        /// with the toolbar at x 300 gives w = 484, so a settings button ending at 500 is hidden.
        /// </summary>
        private void timerChevron_Tick(object sender, EventArgs e)
        {
            try
            {
                // シェブロンボタンの表示設定
                int w = Explorer.Width - EXPLORER_WIDTH_MARGIN - base.Location.X;
                buttonChevron.Left = w - buttonChevron.Width - 1;
                buttonChevron.Visible = (w < buttonSettings.Right);
                buttonSettings.Visible = !buttonChevron.Visible;
                splitter.Visible = buttonChevron.Left >= splitter.Right;
                buttonSearch.Visible = buttonChevron.Left >= buttonSearch.Right;
                buttonSearchTop.Visible = buttonChevron.Left >= buttonSearch.Right;
                comboLocation.Visible = buttonChevron.Left >= comboLocation.Right;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("timerChevron_Tick:" + ex);
            }
        }

        /// <summary>
        /// ツールバーのステータスを更新する
        /// </summary>
        private void timerStatus_Tick(object sender, EventArgs e)
        {
            try
            {
                Trace.WriteLine("Begin timerStatus_Tick");
                // RunWorkerAsync throws while the previous run is still busy. The catch only
                // traces it, so that tick is skipped.
                backgroundStatus.RunWorkerAsync();
                Trace.WriteLine("End timerStatus_Tick");
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// 位置情報を更新する
        /// </summary>
        private void timerLocation_Tick(object sender, EventArgs e)
        {
            try
            {
                Trace.WriteLine("Begin timerLocation_Tick");
                // As with the status worker, a tick that arrives while the previous run is busy is
                // traced and skipped.
                backgroundLocation.RunWorkerAsync();
                Trace.WriteLine("End timerLocation_Tick");
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// ランキングを更新する
        /// </summary>
        private void timerRanking_Tick(object sender, EventArgs e)
        {
            try
            {
                Trace.WriteLine("Begin timerRanking_Tick");
                // As with the other timers, a tick that arrives while the previous run is busy is
                // traced and skipped.
                backgroundRanking.RunWorkerAsync();
                Trace.WriteLine("End timerRanking_Tick");
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Makes the chevron menu show exactly the entries whose controls timerChevron has hidden,
        /// using the same comparisons. Settings shows when w is left of the settings button's right
        /// edge. Search and location show when the chevron's left edge is left of their right
        /// edges.
        /// </summary>
        private void menuChevron_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                int w = Explorer.Width - EXPLORER_WIDTH_MARGIN - base.Location.X;
                chevronSettings.Visible = (w < buttonSettings.Right);
                chevronSearch.Visible = (buttonChevron.Left < buttonSearch.Right);
                chevronLocation.Visible = (buttonChevron.Left < comboLocation.Right);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }


        /// <summary>
        /// ツールバーのサイズが変更されたときの処理
        /// </summary>
        private void Toolbar_Resize(object sender, EventArgs e)
        {
            // Closes the chevron menu and re-clamps the splitter. The target is the smaller of
            // splitterX and the largest left edge that still fits the buttons. With width 600,
            // settings 20, search 100 and splitter 4, that edge is 600 - 10 - 20 - 100 - 4 - 4 =
            // 462. splitterX itself is left unchanged.
            try
            {
                // スプリッターの位置が画面からはみ出ていないかチェックして、はみ出ていたら可能な限り左に寄せる
                this.menuChevron.Close();
                int arg = Math.Min(
                    splitterX,
                    this.Width - RANKING_LENGTH - buttonSettings.Width - buttonSearch.Width - BETWEEN_SPLITTER_AND_BUTTON - splitter.Width);
                int ret = moveSplitter(arg);
                Trace.WriteLine("resize:" + splitterX + "," + arg + "," + ret);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// スプリッターのマウスダウン時の処理
        /// </summary>
        private void splitter_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // Begins a drag. splitter_MouseMove repositions only while this flag is set.
                this.isSplitterDragging = true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// スプリッターのマウスアップ時の処理
        /// </summary>
        private void splitter_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                // Ends the drag. It then stores splitterX, the clamped position rather than the
                // raw cursor position, creating the key if needed.
                this.isSplitterDragging = false;

                // スプリッターの位置を保存
                RegistryKey rk = Registry.CurrentUser.CreateSubKey(REGISTRY_KEY);
                // The value is written as a DWORD so that the (int) cast in Toolbar_Load unboxes
                // it. A value stored as any other kind would make that cast throw, and the Load
                // catch would skip the rest of the setup.
                rk.SetValue(REGISTRY_VALUE_SPLITTER_X, this.splitterX, RegistryValueKind.DWord);
                rk.Close();

                Trace.WriteLine("Splitter X is saved:" + this.splitterX);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// スプリッターのマウス移動時移動の処理
        /// </summary>
        private void splitter_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (this.isSplitterDragging == false)
                {
                    // ドラッグ中でない場合は処理しない
                    return;
                }
                // e.X is relative to the splitter, so splitter.Left + e.X is the cursor position
                // in toolbar coordinates. The clamped result becomes the new preferred position.
                splitterX = this.moveSplitter(splitter.Left + e.X);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// スプリッターを移動する
        /// </summary>
        private int moveSplitter(int x)
        {
            // Pins the settings button 10 px from the toolbar's right edge. It then clamps x
            // between SPLITTER_MIN_X and the largest left edge that leaves room for the splitter,
            // the 4 px gap and the search button. For a 600 px toolbar, a 20 px settings button, a
            // 100 px search button and a 4 px splitter, settings goes to 570 and max is 462; x 500
            // becomes 462 and x 100 becomes 221.
            try
            {
                // ボタン位置の調整
                buttonSettings.Left = base.Width - RANKING_LENGTH - buttonSettings.Width;
                int max = buttonSettings.Left - buttonSearch.Width - BETWEEN_SPLITTER_AND_BUTTON - splitter.Width;

                // スプリッターの位置の調整
                // ※スプリッター位置はツールバー左端からの座標
                splitter.Left = Math.Max(Math.Min(x, max), SPLITTER_MIN_X);

                // ボタンの位置調整
                moveButtons();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
            // Returns the position actually applied, which can differ from x. After a failure it
            // is whatever left edge the splitter had.
            return splitter.Left;
        }

        /// <summary>
        /// ボタンを移動する
        /// </summary>
        private void moveButtons()
        {
            // Keeps both search buttons 4 px right of the splitter and stretches comboLocation to
            // end 4 px before it. With splitter Left 300, width 4 and combo Left 30, the buttons
            // go to 308 and the combo width becomes 300 - 4 - 30 = 266.
            try
            {
                // 一口検索ボタンの位置調整
                buttonSearch.Left = splitter.Right + BETWEEN_SPLITTER_AND_BUTTON;


                buttonSearchTop.Left = buttonSearch.Left;

                // 位置コンボボックスのサイズの調整
                comboLocation.Width = (splitter.Left - BETWEEN_COMBOBOX_AND_SPLITTER) - comboLocation.Left;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        #endregion

        public delegate void ExplorerNavigateDelegate(String url, object flags, object target, object postDatas, object headers);

        /// <summary>
        /// Lets other threads navigate the host browser. Off the UI thread it re-invokes itself
        /// through Invoke and waits; on the UI thread it calls Explorer.Navigate. The ref arguments
        /// are the parameter copies, so any change Navigate makes to them never reaches the caller.
        /// </summary>
        public void ExplorerNavigate(String url, object flags, object target, object postDatas, object headers)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new ExplorerNavigateDelegate(this.ExplorerNavigate), url, flags, target, postDatas, headers);
                return;
            }
            this.Explorer.Navigate(url, ref flags, ref target, ref postDatas, ref headers);
        }


        /// <summary>
        /// Wired to menuTools.Opening in the designer. It has an empty body, so the menu opens
        /// unchanged.
        /// </summary>
        private void menuTools_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

    }
}
