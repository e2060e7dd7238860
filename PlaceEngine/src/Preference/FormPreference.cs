/*
 * Builds the settings dialog in code from six pages. Each page is a UserControl docked into its
 * own tab, titled with the page's Text, and is also used as an IPreferencePage. On load, four of
 * the pages get OnAfterLoad, and the page that is showing gets OnSelected, which runs again on
 * each tab change. OK calls OnBeforeSave on every tab's page before PEConf is saved. Cancel calls
 * OnCancel on each page, and closing calls OnClosed on the same four pages that were loaded.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PlaceEngine.Properties;

namespace PlaceEngine.Preference
{
    /// <summary>
    /// The settings dialog: one tab for each settings page. OK lets every page save into PEConf,
    /// then writes it; Cancel tells every page to drop its changes.
    /// </summary>
    public class FormPreference : Form
    {
        private TabControl tabControl;
        private Button buttonOK;
        private Button buttonCancel;
        private PreferencePageLogging pageLogging;
        private PreferencePageMapButton pageMapButton;
        private PreferencePageOther pageOther;
        private PreferencePageProxy pageProxy;
        private PreferencePageSecurity pageSecurity;
        private PreferencePageService pageService;

        public FormPreference()
        {
            this.Text = Resources.StringPreference;
            this.ClientSize = new Size(470, 370);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.tabControl = new TabControl();
            this.tabControl.Name = "tabControl";
            this.tabControl.SetBounds(8, 8, 454, 318);
            this.Controls.Add(this.tabControl);
            this.pageLogging = new PreferencePageLogging();
            this.pageMapButton = new PreferencePageMapButton(this.tabControl);
            this.pageOther = new PreferencePageOther();
            this.pageProxy = new PreferencePageProxy();
            this.pageSecurity = new PreferencePageSecurity();
            this.pageService = new PreferencePageService();
            // The order of this array is the order of the tabs. Each page's Text must already be
            // set when its constructor returns, because it is read here for the tab title.
            foreach (UserControl page in new UserControl[] { pageLogging, pageMapButton, pageOther, pageProxy, pageSecurity, pageService }) {
                TabPage tab = new TabPage(page.Text);
                page.Dock = DockStyle.Fill;
                tab.Controls.Add(page);
                this.tabControl.TabPages.Add(tab);
            }
            this.tabControl.SelectedIndexChanged += new EventHandler(this.tabControl_SelectedIndexChanged);
            // These buttons carry a DialogResult, so the Click handlers added below still run
            // before the modal dialog closes.
            this.buttonOK = addButton("buttonOK", "OK", 286, DialogResult.OK);
            this.buttonCancel = addButton("buttonCancel", "Cancel", 380, DialogResult.Cancel);
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
        }

        private Button addButton(string name, string text, int left, DialogResult result)
        {
            Button button = new Button();
            button.Name = name;
            button.Text = text;
            button.DialogResult = result;
            button.SetBounds(left, 334, 82, 26);
            this.Controls.Add(button);
            return button;
        }

        private IPreferencePage selectedPage
        {
            // Each tab holds one control, the page added in the constructor, so Controls[0] is
            // that page; the cast throws if the page is not an IPreferencePage.
            get { return (IPreferencePage)this.tabControl.SelectedTab.Controls[0]; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The map button and service pages get neither OnAfterLoad here nor OnClosed at close.
            this.pageLogging.OnAfterLoad();
            this.pageOther.OnAfterLoad();
            this.pageProxy.OnAfterLoad();
            this.pageSecurity.OnAfterLoad();
            // The first tab is already selected at load and raises no SelectedIndexChanged, so it
            // is told here.
            this.selectedPage.OnSelected();
        }

        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.selectedPage.OnSelected();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Every page writes into PEConf before the single save; if a page throws, the
            // remaining pages and the save are skipped.
            foreach (TabPage tab in this.tabControl.TabPages) {
                ((IPreferencePage)tab.Controls[0]).OnBeforeSave();
            }
            PEConf.Instance.Save();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Escape clicks this button too, but closing from the title bar does not, so in that
            // case the pages get no OnCancel.
            foreach (TabPage tab in this.tabControl.TabPages) {
                ((IPreferencePage)tab.Controls[0]).OnCancel();
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            this.pageLogging.OnClosed();
            this.pageOther.OnClosed();
            this.pageProxy.OnClosed();
            this.pageSecurity.OnClosed();
            base.OnFormClosed(e);
        }
    }
}
