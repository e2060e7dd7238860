namespace PlaceEngineServicePref.Preference.View
{
    partial class TabPageWiFi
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TabPageWiFi));
            this.labelExplain = new System.Windows.Forms.Label();
            this.labelScanLength = new System.Windows.Forms.Label();
            this.labelSec = new System.Windows.Forms.Label();
            this.numericUpDownWiFiScanLength = new System.Windows.Forms.NumericUpDown();
            this.groupBoxTip = new System.Windows.Forms.GroupBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.labelDescription = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWiFiScanLength)).BeginInit();
            this.groupBoxTip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // labelExplain
            // 
            resources.ApplyResources(this.labelExplain, "labelExplain");
            this.labelExplain.Name = "labelExplain";
            // 
            // labelScanLength
            // 
            resources.ApplyResources(this.labelScanLength, "labelScanLength");
            this.labelScanLength.Name = "labelScanLength";
            // 
            // labelSec
            // 
            resources.ApplyResources(this.labelSec, "labelSec");
            this.labelSec.Name = "labelSec";
            // 
            // numericUpDownWiFiScanLength
            // 
            resources.ApplyResources(this.numericUpDownWiFiScanLength, "numericUpDownWiFiScanLength");
            this.numericUpDownWiFiScanLength.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numericUpDownWiFiScanLength.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownWiFiScanLength.Name = "numericUpDownWiFiScanLength";
            this.numericUpDownWiFiScanLength.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // groupBoxTip
            // 
            this.groupBoxTip.Controls.Add(this.pictureBox1);
            this.groupBoxTip.Controls.Add(this.labelExplain);
            resources.ApplyResources(this.groupBoxTip, "groupBoxTip");
            this.groupBoxTip.Name = "groupBoxTip";
            this.groupBoxTip.TabStop = false;
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            this.labelDescription.Name = "labelDescription";
            // 
            // TabPageWiFi
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.groupBoxTip);
            this.Controls.Add(this.numericUpDownWiFiScanLength);
            this.Controls.Add(this.labelSec);
            this.Controls.Add(this.labelScanLength);
            this.Name = "TabPageWiFi";
            this.Load += new System.EventHandler(this.TabPageWiFi_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWiFiScanLength)).EndInit();
            this.groupBoxTip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelExplain;
        private System.Windows.Forms.Label labelScanLength;
        private System.Windows.Forms.Label labelSec;
        private System.Windows.Forms.NumericUpDown numericUpDownWiFiScanLength;
        private System.Windows.Forms.GroupBox groupBoxTip;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label labelDescription;
    }
}
