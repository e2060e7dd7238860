/*
 * Builds the main window in code and keeps it in step with LocationUpdater. The get-location
 * button starts the updater, which posts Status values back through BeginInvoke, and SetStatus
 * turns each one into label text on the window's thread. A Location status copies the updater's
 * LatF and LonF into the stored place and enables the map button. That button hands the place to
 * the current MapButtonManager button and opens the address it returns through the shell. The map
 * button is refreshed after the settings dialog closes, and closing the window aborts a running
 * update and saves PEConf.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PlaceEngine.Plugin;
using PlaceEngine.Preference;
using PlaceEngine.Properties;
using PlaceEngine.Service;
using PlaceEngine.Win32;

namespace PlaceEngine
{
    /// <summary>
    /// The main window: the status, the last place found, "get location", the map button and the
    /// settings. LocationUpdater reports to it from its worker thread through BeginTSetStatus.
    /// </summary>
    public class FormXP : Form
    {
        /// <summary>
        /// Matches SetStatus, so BeginInvoke can carry both arguments over to the window's thread.
        /// </summary>
        private delegate void SetStatusDelegate(Status status, string text);

        /// <summary>
        /// The Win32 show command passed to ShellExecute when the map address is opened.
        /// </summary>
        private const int SW_SHOWNORMAL = 1;

        private Label labelStatus;
        private Label labelAddress;
        private Label labelLocation;
        private Label labelMessage;
        private Button buttonGetLocation;
        private Button buttonMap;
        private Button buttonPreference;
        private LocationUpdater updater;

        // The last place found, which the map button opens.
        private bool hasPlace = false;
        /// <summary>
        /// These hold meaning only while hasPlace is true; both are set together in the Location
        /// case of SetStatus.
        /// </summary>
        private double placeLat;
        private double placeLng;

        public FormXP()
        {
            this.Text = Resources.StringTitle;
            this.ClientSize = new Size(380, 190);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            // Rows stack at y 10, 40, 65 and 90; the message label is 40 high and ends at 130,
            // above the button row at 145.
            this.labelStatus = addLabel("labelStatus", 10, 20);
            this.labelAddress = addLabel("labelAddress", 40, 20);
            this.labelLocation = addLabel("labelLocation", 65, 20);
            this.labelMessage = addLabel("labelMessage", 90, 40);
            this.buttonGetLocation = addButton("buttonGetLocation", 10, new EventHandler(this.buttonGetLocation_Click));
            this.buttonGetLocation.Text = Resources.StringGetLocation;
            this.buttonMap = addButton("buttonMap", 135, new EventHandler(this.buttonMap_Click));
            this.buttonMap.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.buttonPreference = addButton("buttonPreference", 260, new EventHandler(this.buttonPreference_Click));
            this.buttonPreference.Text = Resources.StringPreference;
            this.updater = new LocationUpdater(this);
            // hasPlace is still false here, so the map button starts disabled until the first
            // Location status arrives.
            updateMapButton();
            SetStatus(Status.Ready, null);
        }

        private Label addLabel(string name, int top, int height)
        {
            Label label = new Label();
            label.Name = name;
            label.SetBounds(10, top, 360, height);
            this.Controls.Add(label);
            return label;
        }

        private Button addButton(string name, int left, EventHandler click)
        {
            Button button = new Button();
            button.Name = name;
            button.SetBounds(left, 145, 115, 32);
            button.Click += click;
            this.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Shows the current map button, which can be used once a place is found.
        /// </summary>
        private void updateMapButton()
        {
            // Read again on each call, because the settings dialog may change which button is
            // current.
            MapButtonBase button = MapButtonManager.I.CurrentButton;
            this.buttonMap.Image = button.ImgEdit;
            this.buttonMap.Text = button.DisplayName;
            this.buttonMap.Enabled = this.hasPlace;
        }

        public void BeginTSetStatus(Status status)
        {
            BeginTSetStatus(status, null);
        }

        /// <summary>
        /// May be called from any thread; the window shows the status on its own thread.
        /// </summary>
        public void BeginTSetStatus(Status status, string text)
        {
            // BeginInvoke queues the call and returns without waiting, so the worker thread is not
            // held up by the UI; it throws if the window's handle has not been created yet.
            this.BeginInvoke(new SetStatusDelegate(SetStatus), status, text);
        }

        private void SetStatus(Status status, string text)
        {
            switch (status) {
                case Status.Ready:
                    labelStatus.Text = Resources.StringReady;
                    break;
                case Status.NowSpotting:
                    labelStatus.Text = Resources.StringNowSpotting;
                    // A new search clears all three result labels. hasPlace is left as it is, so
                    // the map button still opens the previous place.
                    labelAddress.Text = labelLocation.Text = labelMessage.Text = "";
                    break;
                case Status.NowLookupAddress:
                    labelStatus.Text = Resources.StringLookupAddress;
                    break;
                case Status.NoWiFi:
                    labelStatus.Text = Resources.StringNoWiFi;
                    break;
                case Status.NoRTAGs:
                    labelStatus.Text = Resources.StringNoAP;
                    break;
                case Status.NoConnection:
                    labelStatus.Text = Resources.StringNoConnection;
                    break;
                case Status.NoAddress:
                    labelStatus.Text = Resources.StringNoAddress;
                    break;
                // An address means the lookup has finished, so the status goes back to the ready
                // text.
                case Status.Address:
                    labelStatus.Text = Resources.StringReady;
                    labelAddress.Text = text;
                    break;
                case Status.Location:
                    labelLocation.Text = text;
                    // The label gets only the display text; the map uses the updater's LatF and
                    // LonF as doubles.
                    this.placeLat = updater.LatF;
                    this.placeLng = updater.LonF;
                    this.hasPlace = true;
                    updateMapButton();
                    break;
                case Status.Message:
                    labelMessage.Text = text;
                    break;
            }
        }

        private void buttonGetLocation_Click(object sender, EventArgs e)
        {
            this.updater.Begin();
        }

        private void buttonMap_Click(object sender, EventArgs e)
        {
            // Returns at once when no place has been found yet, even though the button is disabled
            // in that case.
            if (!this.hasPlace) return;
            // The current button builds the address from the stored place and the resource
            // language, and the shell opens it with its default handler.
            string url = MapButtonManager.I.CurrentButton.OnClick(placeLat, placeLng, Resources.StringLang);
            Shell32Funcs.ShellExecute(this.Handle, "open", url, null, null, SW_SHOWNORMAL);
        }

        private void buttonPreference_Click(object sender, EventArgs e)
        {
            // The dialog is modal and is disposed on return; the map button is refreshed whatever
            // the outcome, because the dialog may have changed the current button.
            using (FormPreference dialog = new FormPreference()) {
                dialog.ShowDialog(this);
            }
            updateMapButton();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Stops the worker first, so it no longer posts statuses to this window, whose
            // BeginInvoke fails once the handle is gone.
            if (this.updater.IsWorking()) {
                this.updater.Abort();
            }
            // Settings are saved on every close, even when the settings dialog was cancelled.
            PEConf.Instance.Save();
            base.OnFormClosed(e);
        }
    }
}
