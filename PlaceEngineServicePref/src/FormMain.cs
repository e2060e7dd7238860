/*
 * Builds the service settings window around one ComPEServicePref object that the caller passes in.
 * On load each page reads from it; OK has each page write back to it and then saves PEConfService;
 * Cancel lets each page drop its changes. Both buttons then close the window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PlaceEngine;
using PlaceEngineServicePref.Preference;
using PlaceEngineServicePref.Preference.View;
using PlaceEngineServiceLib;

namespace PlaceEngineServicePref
{
    /// <summary>
    /// The main window: the Wi-Fi and GPS tabs. OK saves the registry settings and the service's
    /// settings and ends; Cancel ends without saving.
    /// </summary>
    public class FormMain : Form
    {
        private ComPEServicePref pref;
        private TabControl tabControl;
        private IPrefPage[] pages;

        public FormMain(ComPEServicePref pref)
        {
            this.pref = pref;
            this.Text = "PlaceEngine Service";
            this.ClientSize = new Size(470, 370);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.tabControl = new TabControl();
            this.tabControl.SetBounds(8, 8, 454, 318);
            this.Controls.Add(this.tabControl);
            // This array sets the tab order and drives the load, save and cancel loops; each entry
            // must also be a UserControl for the cast in the loop below.
            this.pages = new IPrefPage[] { new TabPageWiFi(), new TabPageGps() };
            foreach (UserControl page in this.pages) {
                TabPage tab = new TabPage(page.Text);
                page.Dock = DockStyle.Fill;
                tab.Controls.Add(page);
                this.tabControl.TabPages.Add(tab);
            }
            // These buttons have no DialogResult, so the window closes only through Close in their
            // handlers; Enter and Escape run those same handlers.
            this.AcceptButton = addButton("buttonOK", "OK", 286, new EventHandler(this.buttonOK_Click));
            this.CancelButton = addButton("buttonCancel", "Cancel", 380, new EventHandler(this.buttonCancel_Click));
        }

        private Button addButton(string name, string text, int left, EventHandler click)
        {
            Button button = new Button();
            button.Name = name;
            button.Text = text;
            button.SetBounds(left, 334, 82, 26);
            button.Click += click;
            this.Controls.Add(button);
            return button;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            foreach (IPrefPage page in this.pages) {
                page.OnAfterLoadPref(this.pref);
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            foreach (IPrefPage page in this.pages) {
                page.OnBeforeSavePref(this.pref);
            }
            // Runs after every page has written, so all changes go out in one save.
            PEConfService.Instance.Save();
            this.Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            foreach (IPrefPage page in this.pages) {
                page.OnCancel();
            }
            this.Close();
        }
    }
}
