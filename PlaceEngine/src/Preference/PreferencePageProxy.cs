/*
 * Edits the proxy settings in PEConf.Instance through three radio buttons, direct, IE and manual,
 * plus host and port text boxes. OnAfterLoad maps the stored mode to a radio button and fills the
 * boxes, and OnBeforeSave reads them back, taking the mode from getProxyKind. The host and port
 * fields are enabled only in manual mode, and a Validating handler keeps focus on the port box
 * until its text converts to a 16-bit unsigned number.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Interop.PlaceEngineServiceLib;
using PlaceEngine.Plugin;
using PlaceEngine.Properties;

namespace PlaceEngine.Preference
{
    /// <summary>
    /// プロキシ設定設定画面のためのプロキシユーザーコントロールです。
    /// </summary>
    public class PreferencePageProxy : UserControl, IPreferencePage
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private IContainer components;

        private RadioButton radioButtonIe;
        private Label labelDescription;
        private GroupBox groupBoxTip;
        private PictureBox pictureBoxTip;
        private Label labelTip;
        private RadioButton radioButtonDirect;
        private Label labelPort;
        private Label labelHost;
        private RadioButton radioButtonManual;
        private TextBox textBoxHost;
        private TextBox textBoxPort;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePageProxy));
            this.radioButtonIe = new System.Windows.Forms.RadioButton();
            this.labelDescription = new System.Windows.Forms.Label();
            this.groupBoxTip = new System.Windows.Forms.GroupBox();
            this.pictureBoxTip = new System.Windows.Forms.PictureBox();
            this.labelTip = new System.Windows.Forms.Label();
            this.radioButtonDirect = new System.Windows.Forms.RadioButton();
            this.labelPort = new System.Windows.Forms.Label();
            this.labelHost = new System.Windows.Forms.Label();
            this.radioButtonManual = new System.Windows.Forms.RadioButton();
            this.textBoxHost = new System.Windows.Forms.TextBox();
            this.textBoxPort = new System.Windows.Forms.TextBox();
            this.groupBoxTip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTip)).BeginInit();
            this.SuspendLayout();
            // 
            // radioButtonIe
            // 
            resources.ApplyResources(this.radioButtonIe, "radioButtonIe");
            this.radioButtonIe.Checked = true;
            this.radioButtonIe.Name = "radioButtonIe";
            this.radioButtonIe.TabStop = true;
            this.radioButtonIe.UseVisualStyleBackColor = true;
            this.radioButtonIe.CheckedChanged += new System.EventHandler(this.radioButtonIe_CheckedChanged);
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            this.labelDescription.Name = "labelDescription";
            // 
            // groupBoxTip
            // 
            this.groupBoxTip.Controls.Add(this.pictureBoxTip);
            this.groupBoxTip.Controls.Add(this.labelTip);
            resources.ApplyResources(this.groupBoxTip, "groupBoxTip");
            this.groupBoxTip.Name = "groupBoxTip";
            this.groupBoxTip.TabStop = false;
            // 
            // pictureBoxTip
            // 
            resources.ApplyResources(this.pictureBoxTip, "pictureBoxTip");
            this.pictureBoxTip.Name = "pictureBoxTip";
            this.pictureBoxTip.TabStop = false;
            // 
            // labelTip
            // 
            this.labelTip.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelTip, "labelTip");
            this.labelTip.Name = "labelTip";
            // 
            // radioButtonDirect
            // 
            resources.ApplyResources(this.radioButtonDirect, "radioButtonDirect");
            this.radioButtonDirect.Name = "radioButtonDirect";
            this.radioButtonDirect.UseVisualStyleBackColor = true;
            this.radioButtonDirect.CheckedChanged += new System.EventHandler(this.radioButtonDirect_CheckedChanged);
            // 
            // labelPort
            // 
            resources.ApplyResources(this.labelPort, "labelPort");
            this.labelPort.Name = "labelPort";
            // 
            // labelHost
            // 
            resources.ApplyResources(this.labelHost, "labelHost");
            this.labelHost.Name = "labelHost";
            // 
            // radioButtonManual
            // 
            resources.ApplyResources(this.radioButtonManual, "radioButtonManual");
            this.radioButtonManual.Name = "radioButtonManual";
            this.radioButtonManual.UseVisualStyleBackColor = true;
            this.radioButtonManual.CheckedChanged += new System.EventHandler(this.radioButtonManual_CheckedChanged);
            // 
            // textBoxHost
            // 
            resources.ApplyResources(this.textBoxHost, "textBoxHost");
            this.textBoxHost.Name = "textBoxHost";
            // 
            // textBoxPort
            // 
            resources.ApplyResources(this.textBoxPort, "textBoxPort");
            this.textBoxPort.Name = "textBoxPort";
            this.textBoxPort.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxPort_Validating);
            // 
            // PreferencePageProxy
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textBoxPort);
            this.Controls.Add(this.radioButtonIe);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.groupBoxTip);
            this.Controls.Add(this.radioButtonDirect);
            this.Controls.Add(this.labelPort);
            this.Controls.Add(this.labelHost);
            this.Controls.Add(this.radioButtonManual);
            this.Controls.Add(this.textBoxHost);
            this.Name = "PreferencePageProxy";
            this.groupBoxTip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTip)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// プロキシのプロパティページのプロキシを作成します。
        /// </summary>
        public PreferencePageProxy()
        {
            //
            // Windows フォーム デザイナ サポートに必要です。
            //
            InitializeComponent();
        }

        public void OnAfterLoad()
        {
            int proxyMode, proxyPort;
            string proxyHost;

            proxyMode = PEConf.Instance.ProxyMode;
            proxyHost = PEConf.Instance.ProxyHost;
            proxyPort = PEConf.Instance.ProxyPort;

            // Any mode other than direct or IE, including unknown values, selects manual.
            switch (proxyMode)
            {
                case (int)PROXY_MODE.PROXY_DIRECT:
                    radioButtonDirect.Checked = true;
                    break;
                case (int)PROXY_MODE.PROXY_IE:
                    radioButtonIe.Checked = true;
                    break;
                case (int)PROXY_MODE.PROXY_MANUAL:
                default:
                    radioButtonManual.Checked = true;
                    break;
            }
            textBoxHost.Text = proxyHost;
            textBoxPort.Text = proxyPort.ToString();
            // Called directly because the radio handlers fire only when Checked changes: loading
            // IE mode leaves the designer default selected, so no event would set the host and
            // port fields' enabled state.
            radioButtonManual_CheckedChanged(null, null);
        }

        public void OnBeforeSave()
        {
            try
            {
            	// Mode and host are stored before the port is parsed, so when Int32.Parse throws,
            	// the catch leaves ProxyMode and ProxyHost updated while ProxyPort keeps its
            	// previous value.
            	int proxyMode = getProxyKind();

                PEConf.Instance.ProxyMode = proxyMode;
                PEConf.Instance.ProxyHost = textBoxHost.Text;
                // Parsed in every mode, including when the box is disabled outside manual mode.
                PEConf.Instance.ProxyPort = Int32.Parse(textBoxPort.Text);
            }
            catch (Exception)
            {
            }
        }

        public void OnCancel()
        {
        }
        public void OnSelected()
        {
        }
        public void OnClosed()
        {
        }

        /// <summary>
        /// Checks direct first, then IE, and falls back to manual, matching the default case used
        /// on load.
        /// </summary>
        private int getProxyKind()
        {
            if (radioButtonDirect.Checked)
            {
                return (int)PROXY_MODE.PROXY_DIRECT;
            }
            else if (radioButtonIe.Checked)
            {
                return (int)PROXY_MODE.PROXY_IE;
            }
            return (int)PROXY_MODE.PROXY_MANUAL;
        }
    
        /// <summary>
        /// Returns true without checking when the port box is disabled, that is outside manual
        /// mode.
        /// </summary>
        public bool validating()
        {
            if (textBoxPort.Enabled)
            {
                try
                {
                    // Convert.ToUInt16 throws on text that is not a number or lies outside 0 to
                    // 65535, e.g. "8080" passes while "70000" or an empty box fails.
                    Convert.ToUInt16(textBoxPort.Text);
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Enables the host and port fields and their labels only while manual is selected; the
        /// other radio handlers and OnAfterLoad reuse it, and it ignores both arguments, which is
        /// why they pass null.
        /// </summary>
        private void radioButtonManual_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonManual.Checked)
            {
                textBoxHost.Enabled = true;
                labelHost.Enabled = true;
                textBoxPort.Enabled = true;
                labelPort.Enabled = true;
            }
            else
            {
                textBoxHost.Enabled = false;
                labelHost.Enabled = false;
                textBoxPort.Enabled = false;
                labelPort.Enabled = false;
            }
        }

        /// <summary>
        /// Checking IE unchecks the other radio buttons, so the shared update runs on every switch
        /// of mode.
        /// </summary>
        private void radioButtonIe_CheckedChanged(object sender, EventArgs e)
        {
            radioButtonManual_CheckedChanged(null, null);
        }

        private void radioButtonDirect_CheckedChanged(object sender, EventArgs e)
        {
            radioButtonManual_CheckedChanged(null, null);
        }

        private void textBoxPort_Validating(object sender, CancelEventArgs e)
        {
            if (! validating() )
            {
                MessageBox.Show(Resources.StringInvalidProxyPort,
                    Application.ProductName,  MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // Setting Cancel keeps focus in the port box after the message, so the user cannot
                // leave it with an invalid port.
                e.Cancel = true;
            }
        }
    }
}
