/*
 * Binds the logging settings held by PEConf.Instance to a preferences page: OnAfterLoad copies
 * them into the check boxes and the interval spinner, and OnBeforeSave writes the controls back.
 * The enabled state cascades, so the Lanravio option depends on the save-log box, the address
 * option on the Lanravio box, and the Gps box on both the save-log box and
 * PEConfService.Instance.GpsEnabled. The constructor registers the page with ServicePref and
 * OnClosed removes it; while registered, OnExitServicePref re-runs the Gps check on the control's
 * own thread.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PlaceEngine.Plugin;
using Interop.PlaceEngineServiceLib;

namespace PlaceEngine.Preference
{
    /// <summary>
    ///  ログ設定画面のためのユーザーコントロールです。
    /// </summary>
    public class PreferencePageLogging : UserControl, IPreferencePage, IServicePref
    {
        /// <summary>
        /// Has the same parameterless signature as updateServiceControl, so OnExitServicePref can
        /// hand that method to Control.Invoke.
        /// </summary>
        private delegate void UpdateDelegate();

        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.PictureBox pictureBoxTip;
        private System.Windows.Forms.GroupBox groupBoxTip;
        private System.Windows.Forms.Label labelTip;
        private System.Windows.Forms.CheckBox checkBoxSaveLog;
        private System.Windows.Forms.Label lavelIntervalNotSupported;
        private System.Windows.Forms.Label labelSec;
        private System.Windows.Forms.Label labelInterval;
        private System.Windows.Forms.CheckBox checkBoxWriteLogGps;
        private System.Windows.Forms.CheckBox checkBoxWriteLogAddress;
        private System.Windows.Forms.CheckBox checkBoxWriteLogLanravio;
        private System.Windows.Forms.NumericUpDown numericUpDown1;
        private System.Windows.Forms.Label labelDescription;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePageLogging));
            this.pictureBoxTip = new System.Windows.Forms.PictureBox();
            this.groupBoxTip = new System.Windows.Forms.GroupBox();
            this.labelTip = new System.Windows.Forms.Label();
            this.checkBoxSaveLog = new System.Windows.Forms.CheckBox();
            this.lavelIntervalNotSupported = new System.Windows.Forms.Label();
            this.labelSec = new System.Windows.Forms.Label();
            this.labelInterval = new System.Windows.Forms.Label();
            this.checkBoxWriteLogGps = new System.Windows.Forms.CheckBox();
            this.checkBoxWriteLogAddress = new System.Windows.Forms.CheckBox();
            this.checkBoxWriteLogLanravio = new System.Windows.Forms.CheckBox();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.labelDescription = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTip)).BeginInit();
            this.groupBoxTip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxTip
            // 
            resources.ApplyResources(this.pictureBoxTip, "pictureBoxTip");
            this.pictureBoxTip.Name = "pictureBoxTip";
            this.pictureBoxTip.TabStop = false;
            // 
            // groupBoxTip
            // 
            this.groupBoxTip.Controls.Add(this.pictureBoxTip);
            this.groupBoxTip.Controls.Add(this.labelTip);
            resources.ApplyResources(this.groupBoxTip, "groupBoxTip");
            this.groupBoxTip.Name = "groupBoxTip";
            this.groupBoxTip.TabStop = false;
            // 
            // labelTip
            // 
            this.labelTip.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelTip, "labelTip");
            this.labelTip.Name = "labelTip";
            // 
            // checkBoxSaveLog
            // 
            resources.ApplyResources(this.checkBoxSaveLog, "checkBoxSaveLog");
            this.checkBoxSaveLog.Checked = true;
            this.checkBoxSaveLog.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxSaveLog.Name = "checkBoxSaveLog";
            this.checkBoxSaveLog.UseVisualStyleBackColor = false;
            this.checkBoxSaveLog.CheckedChanged += new System.EventHandler(this.checkBoxSaveLog_CheckedChanged);
            // 
            // lavelIntervalNotSupported
            // 
            resources.ApplyResources(this.lavelIntervalNotSupported, "lavelIntervalNotSupported");
            this.lavelIntervalNotSupported.ForeColor = System.Drawing.Color.Red;
            this.lavelIntervalNotSupported.Name = "lavelIntervalNotSupported";
            // 
            // labelSec
            // 
            resources.ApplyResources(this.labelSec, "labelSec");
            this.labelSec.Name = "labelSec";
            // 
            // labelInterval
            // 
            resources.ApplyResources(this.labelInterval, "labelInterval");
            this.labelInterval.Name = "labelInterval";
            // 
            // checkBoxWriteLogGps
            // 
            resources.ApplyResources(this.checkBoxWriteLogGps, "checkBoxWriteLogGps");
            this.checkBoxWriteLogGps.Name = "checkBoxWriteLogGps";
            this.checkBoxWriteLogGps.UseVisualStyleBackColor = true;
            this.checkBoxWriteLogGps.CheckedChanged += new System.EventHandler(this.checkBoxWriteLogGps_CheckedChanged);
            // 
            // checkBoxWriteLogAddress
            // 
            resources.ApplyResources(this.checkBoxWriteLogAddress, "checkBoxWriteLogAddress");
            this.checkBoxWriteLogAddress.Name = "checkBoxWriteLogAddress";
            this.checkBoxWriteLogAddress.UseVisualStyleBackColor = true;
            this.checkBoxWriteLogAddress.CheckedChanged += new System.EventHandler(this.checkBoxWriteLogAddress_CheckedChanged);
            // 
            // checkBoxWriteLogLanravio
            // 
            resources.ApplyResources(this.checkBoxWriteLogLanravio, "checkBoxWriteLogLanravio");
            this.checkBoxWriteLogLanravio.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxWriteLogLanravio.Name = "checkBoxWriteLogLanravio";
            this.checkBoxWriteLogLanravio.UseVisualStyleBackColor = false;
            this.checkBoxWriteLogLanravio.CheckedChanged += new System.EventHandler(this.checkBoxWriteLogLanravio_CheckedChanged);
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            resources.ApplyResources(this.numericUpDown1, "numericUpDown1");
            this.numericUpDown1.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
            this.numericUpDown1.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            this.labelDescription.Name = "labelDescription";
            // 
            // PreferencePageLogging
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.checkBoxSaveLog);
            this.Controls.Add(this.lavelIntervalNotSupported);
            this.Controls.Add(this.labelSec);
            this.Controls.Add(this.labelInterval);
            this.Controls.Add(this.checkBoxWriteLogGps);
            this.Controls.Add(this.checkBoxWriteLogAddress);
            this.Controls.Add(this.checkBoxWriteLogLanravio);
            this.Controls.Add(this.numericUpDown1);
            this.Controls.Add(this.groupBoxTip);
            this.Name = "PreferencePageLogging";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTip)).EndInit();
            this.groupBoxTip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// ログ プロパティページのプロキシを作成します。
        /// </summary>
        public PreferencePageLogging()
        {
            //
            // Windows フォーム デザイナ サポートに必要です。
            //
            InitializeComponent();

            // Paired with ServicePref.Remove in OnClosed, which undoes this registration when the
            // page closes.
            ServicePref.Add(this);
        }

        public void OnAfterLoad()
        {
            // Assigning Checked raises CheckedChanged only when the value differs from the current
            // one, so the handlers already adjust enabled states here; e.g. saveLog false unchecks
            // the box from its designer default of true, and its handler disables the Lanravio
            // box.
            checkBoxSaveLog.Checked = PEConf.Instance.saveLog;
            checkBoxWriteLogLanravio.Checked = PEConf.Instance.WriteLogLanravio;
            checkBoxWriteLogAddress.Checked = PEConf.Instance.WriteLogAddress;
            // NumericUpDown.Value throws ArgumentOutOfRangeException unless SpotInterval lies
            // within the 10 to 3600 range set in InitializeComponent.
            numericUpDown1.Value = PEConf.Instance.SpotInterval;
            checkBoxWriteLogGps.Checked = PEConf.Instance.WriteLogGps;
            
            
            // Runs after all assignments because their handlers can re-enable controls: with
            // saveLog false and WriteLogLanravio true, setting the Lanravio box fires its handler,
            // which enables the address box, and this block turns it off again.
            if (!PEConf.Instance.saveLog)
            {
                checkBoxWriteLogLanravio.Enabled = false;
                checkBoxWriteLogAddress.Enabled = false;
                labelInterval.Enabled = false;
                labelSec.Enabled = false;
                numericUpDown1.Enabled = false;
            }
            // With Lanravio logging off, the address option and the interval controls are disabled as
            // well.
            if (! PEConf.Instance.WriteLogLanravio)
            {
                checkBoxWriteLogAddress.Enabled = false;
                labelInterval.Enabled = false;
                labelSec.Enabled = false;
                numericUpDown1.Enabled = false;
            }
            // Applies the Gps rule last, once the save-log box holds its loaded value.
            updateServiceControl();
        }

        public void OnBeforeSave()
        {
            // Values are copied regardless of enabled state, so a disabled box still saves
            // whatever check it shows.
            PEConf.Instance.saveLog = checkBoxSaveLog.Checked;
            PEConf.Instance.WriteLogLanravio = checkBoxWriteLogLanravio.Checked;
            PEConf.Instance.WriteLogAddress = checkBoxWriteLogAddress.Checked;
            PEConf.Instance.WriteLogGps = checkBoxWriteLogGps.Checked;
            // The spinner keeps its value within 10 to 3600 in steps of 10, so only that range
            // reaches SpotInterval.
            PEConf.Instance.SpotInterval = numericUpDown1.Value;
        }

        public void OnCancel()
        {
        }

        public void OnSelected()
        {
        }

        public void OnClosed()
        {
            // Undoes the registration made in the constructor.
            ServicePref.Remove(this);
        }

        /// <summary>
        /// Enables the Gps box only when logging is checked and the service reports GPS as enabled;
        /// otherwise the box is disabled but keeps its checked value, which OnBeforeSave still
        /// stores.
        /// </summary>
        private void updateServiceControl(){
            if (checkBoxSaveLog.Checked)
            {
                checkBoxWriteLogGps.Enabled = PEConfService.Instance.GpsEnabled;
            }else
            {
                checkBoxWriteLogGps.Enabled = false;
            }
        }

        private void checkBoxWriteLogLanravio_CheckedChanged(object sender, EventArgs e)
        {
            // The address option follows the Lanravio option. The interval controls stay disabled in
            // both states.
            if (this.checkBoxWriteLogLanravio.Checked)
            {
                checkBoxWriteLogAddress.Enabled = true;
                labelInterval.Enabled = false;
                labelSec.Enabled = false;
                numericUpDown1.Enabled = false;
            }
            else
            {
                checkBoxWriteLogAddress.Enabled = false;
                labelInterval.Enabled = false;
                labelSec.Enabled = false;
                numericUpDown1.Enabled = false;
            }
        }

        private void checkBoxWriteLogAddress_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxWriteLogAddress.Checked)
            {
            }
        }

        private void checkBoxSaveLog_CheckedChanged(object sender, EventArgs e)
        {
            // Turning logging on re-enables the Lanravio option, and the address option as it follows
            // Lanravio, and leaves the interval controls disabled. The Gps box is re-evaluated below.
            if (this.checkBoxSaveLog.Checked)
            {
                checkBoxWriteLogLanravio.Enabled = true;
                // The address box follows the current Lanravio check, so re-enabling logging with
                // Lanravio unchecked leaves the address box disabled.
                checkBoxWriteLogAddress.Enabled = checkBoxWriteLogLanravio.Checked;
                labelInterval.Enabled = false;
                labelSec.Enabled = false;
                numericUpDown1.Enabled = false;
            }
            else
            {
                checkBoxWriteLogLanravio.Enabled = false;
                checkBoxWriteLogAddress.Enabled = false;
                labelInterval.Enabled = false;
                labelSec.Enabled = false;
                numericUpDown1.Enabled = false;
            }       
            // Called in both branches so the Gps box tracks the save-log box as well as the
            // service state.
            updateServiceControl();
        }

        private void checkBoxWriteLogGps_CheckedChanged(object sender, EventArgs e)
        {
        }

        #region IServicePref メンバ
        public void OnExitServicePref()
        {
            // Control.Invoke runs updateServiceControl synchronously on the thread that owns this
            // control's handle, so this method may be called from another thread; the handle must
            // already exist.
            this.Invoke(new PreferencePageLogging.UpdateDelegate(updateServiceControl));
        }

        #endregion

    }
}
