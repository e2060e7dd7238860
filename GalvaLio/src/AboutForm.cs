/*
 * Builds the About dialog in code: a label that shows whatever PlaceEngineVersion is set to, and
 * two buttons with no click handlers that close the dialog only through their DialogResult, which
 * the caller reads back.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GalvaLio
{
    /// <summary>
    /// The About dialog: shows the location engine's version. Its site button closes it with
    /// DialogResult.Retry, which GalvaLio takes as the request to open the positioning site.
    /// </summary>
    public class AboutForm : Form
    {
        private Label labelVersion;

        public AboutForm()
        {
            this.Text = "About";
            this.ClientSize = new Size(320, 110);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.labelVersion = new Label();
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.SetBounds(12, 12, 296, 40);
            this.Controls.Add(this.labelVersion);
            addButton("buttonSite", "Positioning site", 12, 130, DialogResult.Retry);
            // OK is both the accept and the cancel button, so Enter and Escape both close with
            // DialogResult.OK; only the site button gives Retry.
            this.AcceptButton = this.CancelButton = addButton("buttonOK", "OK", 226, 82, DialogResult.OK);
        }

        private Button addButton(string name, string text, int left, int width, DialogResult result)
        {
            Button button = new Button();
            button.Name = name;
            button.Text = text;
            button.DialogResult = result;
            // All buttons share one row at y 72; OK at 226 with width 82 ends at 308, the same
            // right edge as the label (12 + 296).
            button.SetBounds(left, 72, width, 26);
            this.Controls.Add(button);
            return button;
        }

        public string PlaceEngineVersion
        {
            get { return this.labelVersion.Text; }
            set { this.labelVersion.Text = value; }
        }
    }
}
