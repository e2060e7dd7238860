namespace PlaceEngine.Preference {
    partial class PreferencePageOther {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePageOther));
            this.checkBoxLaunchStartUp = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // checkBoxLaunchStartUp
            // 
            resources.ApplyResources(this.checkBoxLaunchStartUp, "checkBoxLaunchStartUp");
            this.checkBoxLaunchStartUp.Name = "checkBoxLaunchStartUp";
            this.checkBoxLaunchStartUp.UseVisualStyleBackColor = true;
            // 
            // PreferencePageOther
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBoxLaunchStartUp);
            this.Name = "PreferencePageOther";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox checkBoxLaunchStartUp;
    }
}
