namespace PlaceEngineServicePref.Preference.View
{
    partial class TabPageGps
    {
        /// <summary> 
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region コンポーネント デザイナーで生成されたコード

        /// <summary> 
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TabPageGps));
            this.labelGPSPort = new System.Windows.Forms.Label();
            this.comboBoxGPSBaud = new System.Windows.Forms.ComboBox();
            this.comboBoxGPS = new System.Windows.Forms.ComboBox();
            this.checkBoxGPS = new System.Windows.Forms.CheckBox();
            this.labelGPSBaud = new System.Windows.Forms.Label();
            this.groupBoxTip = new System.Windows.Forms.GroupBox();
            this.labelTip = new PlaceEngineServicePref.JumpLinkLabel();
            this.pictureBoxTip = new System.Windows.Forms.PictureBox();
            this.labelDescription = new System.Windows.Forms.Label();
            this.groupBoxTip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTip)).BeginInit();
            this.SuspendLayout();
            // 
            // labelGPSPort
            // 
            resources.ApplyResources(this.labelGPSPort, "labelGPSPort");
            this.labelGPSPort.Name = "labelGPSPort";
            // 
            // comboBoxGPSBaud
            // 
            this.comboBoxGPSBaud.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxGPSBaud.FormattingEnabled = true;
            this.comboBoxGPSBaud.Items.AddRange(new object[] {
            resources.GetString("comboBoxGPSBaud.Items"),
            resources.GetString("comboBoxGPSBaud.Items1"),
            resources.GetString("comboBoxGPSBaud.Items2"),
            resources.GetString("comboBoxGPSBaud.Items3"),
            resources.GetString("comboBoxGPSBaud.Items4"),
            resources.GetString("comboBoxGPSBaud.Items5"),
            resources.GetString("comboBoxGPSBaud.Items6"),
            resources.GetString("comboBoxGPSBaud.Items7"),
            resources.GetString("comboBoxGPSBaud.Items8"),
            resources.GetString("comboBoxGPSBaud.Items9"),
            resources.GetString("comboBoxGPSBaud.Items10")});
            resources.ApplyResources(this.comboBoxGPSBaud, "comboBoxGPSBaud");
            this.comboBoxGPSBaud.Name = "comboBoxGPSBaud";
            // 
            // comboBoxGPS
            // 
            this.comboBoxGPS.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxGPS.FormattingEnabled = true;
            this.comboBoxGPS.Items.AddRange(new object[] {
            resources.GetString("comboBoxGPS.Items"),
            resources.GetString("comboBoxGPS.Items1"),
            resources.GetString("comboBoxGPS.Items2"),
            resources.GetString("comboBoxGPS.Items3"),
            resources.GetString("comboBoxGPS.Items4"),
            resources.GetString("comboBoxGPS.Items5"),
            resources.GetString("comboBoxGPS.Items6"),
            resources.GetString("comboBoxGPS.Items7")});
            resources.ApplyResources(this.comboBoxGPS, "comboBoxGPS");
            this.comboBoxGPS.Name = "comboBoxGPS";
            // 
            // checkBoxGPS
            // 
            resources.ApplyResources(this.checkBoxGPS, "checkBoxGPS");
            this.checkBoxGPS.Name = "checkBoxGPS";
            this.checkBoxGPS.UseVisualStyleBackColor = true;
            this.checkBoxGPS.CheckedChanged += new System.EventHandler(this.checkBoxGPS_CheckedChanged);
            // 
            // labelGPSBaud
            // 
            resources.ApplyResources(this.labelGPSBaud, "labelGPSBaud");
            this.labelGPSBaud.Name = "labelGPSBaud";
            // 
            // groupBoxTip
            // 
            this.groupBoxTip.Controls.Add(this.labelTip);
            this.groupBoxTip.Controls.Add(this.pictureBoxTip);
            resources.ApplyResources(this.groupBoxTip, "groupBoxTip");
            this.groupBoxTip.Name = "groupBoxTip";
            this.groupBoxTip.TabStop = false;
            // 
            // labelTip
            // 
            resources.ApplyResources(this.labelTip, "labelTip");
            this.labelTip.Name = "labelTip";
            // 
            // pictureBoxTip
            // 
            resources.ApplyResources(this.pictureBoxTip, "pictureBoxTip");
            this.pictureBoxTip.Name = "pictureBoxTip";
            this.pictureBoxTip.TabStop = false;
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            this.labelDescription.Name = "labelDescription";
            // 
            // TabPageGps
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.groupBoxTip);
            this.Controls.Add(this.labelGPSBaud);
            this.Controls.Add(this.labelGPSPort);
            this.Controls.Add(this.comboBoxGPSBaud);
            this.Controls.Add(this.comboBoxGPS);
            this.Controls.Add(this.checkBoxGPS);
            this.Name = "TabPageGps";
            this.groupBoxTip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTip)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelGPSPort;
        private System.Windows.Forms.ComboBox comboBoxGPSBaud;
        private System.Windows.Forms.ComboBox comboBoxGPS;
        private System.Windows.Forms.CheckBox checkBoxGPS;
        private System.Windows.Forms.Label labelGPSBaud;
        private System.Windows.Forms.GroupBox groupBoxTip;
        private System.Windows.Forms.PictureBox pictureBoxTip;
        private System.Windows.Forms.Label labelDescription;
        private JumpLinkLabel labelTip;
    }
}
