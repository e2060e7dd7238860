namespace GalvaLio
{
    partial class GalvaLio
    {
        private System.Windows.Forms.PictureBox pictureBoxLogo;
        private System.Windows.Forms.PictureBox pictureStatus;
        private System.Windows.Forms.PictureBox splitter;
        private System.Windows.Forms.ContextMenuStrip menuTools;
        private System.Windows.Forms.ToolStripMenuItem settingItem;
        private System.Windows.Forms.ToolStripMenuItem helpItem;
        private System.Windows.Forms.ToolStripMenuItem aboutItem;
        private System.Windows.Forms.Timer timerStatus;
        private System.Windows.Forms.PictureBox buttonSettings;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenuStrip menuSearch;
        private System.Windows.Forms.Button buttonSearch;
        private System.Windows.Forms.ContextMenuStrip menuLocation;
        private System.Windows.Forms.ToolStripMenuItem location;
        private System.Windows.Forms.ToolStripSeparator toolStripBar1;
        private System.Windows.Forms.ToolStripSeparator toolStripBar2;
        private System.Windows.Forms.ToolStripMenuItem imHere;
        private GUITest.ToolbarButton comboLocation;
        private System.Windows.Forms.Timer timerLocation;
        private System.Windows.Forms.Timer timerRanking;
        private System.Windows.Forms.Button buttonSearchTop;
        private System.ComponentModel.BackgroundWorker backgroundStatus;
        private System.ComponentModel.BackgroundWorker backgroundLocation;
        private System.ComponentModel.BackgroundWorker backgroundRanking;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Timer timerChevron;
        private GUITest.ToolbarButton buttonChevron;
        private System.Windows.Forms.ContextMenuStrip menuChevron;
        private System.Windows.Forms.ToolStripMenuItem chevronLocation;
        private System.Windows.Forms.ToolStripMenuItem chevronSearch;
        private System.Windows.Forms.ToolStripMenuItem chevronTools;
        private System.Windows.Forms.ToolStripMenuItem chevronSettings;
        private System.Windows.Forms.ToolStripMenuItem chevronHelp;
        private System.Windows.Forms.ToolStripMenuItem chevronAbout;
        private System.Windows.Forms.ToolStripMenuItem chevronLocation2;
        private System.Windows.Forms.ToolStripSeparator chevronBar1;
        private System.Windows.Forms.ToolStripSeparator chevronBar2;
        private System.Windows.Forms.ToolStripMenuItem chevronImHere;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false。</param>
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GalvaLio));
            this.menuTools = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.settingItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutItem = new System.Windows.Forms.ToolStripMenuItem();
            this.timerStatus = new System.Windows.Forms.Timer(this.components);
            this.menuSearch = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuLocation = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.location = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripBar1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripBar2 = new System.Windows.Forms.ToolStripSeparator();
            this.imHere = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonSettings = new System.Windows.Forms.PictureBox();
            this.splitter = new System.Windows.Forms.PictureBox();
            this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
            this.buttonSearch = new System.Windows.Forms.Button();
            this.pictureStatus = new System.Windows.Forms.PictureBox();
            this.timerLocation = new System.Windows.Forms.Timer(this.components);
            this.timerRanking = new System.Windows.Forms.Timer(this.components);
            this.buttonSearchTop = new System.Windows.Forms.Button();
            this.backgroundStatus = new System.ComponentModel.BackgroundWorker();
            this.backgroundLocation = new System.ComponentModel.BackgroundWorker();
            this.backgroundRanking = new System.ComponentModel.BackgroundWorker();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.menuChevron = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.chevronLocation = new System.Windows.Forms.ToolStripMenuItem();
            this.chevronLocation2 = new System.Windows.Forms.ToolStripMenuItem();
            this.chevronBar1 = new System.Windows.Forms.ToolStripSeparator();
            this.chevronBar2 = new System.Windows.Forms.ToolStripSeparator();
            this.chevronImHere = new System.Windows.Forms.ToolStripMenuItem();
            this.chevronSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.chevronTools = new System.Windows.Forms.ToolStripMenuItem();
            this.chevronSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.chevronHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.chevronAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonChevron = new GUITest.ToolbarButton();
            this.comboLocation = new GUITest.ToolbarButton();
            this.timerChevron = new System.Windows.Forms.Timer(this.components);
            this.menuTools.SuspendLayout();
            this.menuLocation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.buttonSettings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureStatus)).BeginInit();
            this.menuChevron.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuTools
            // 
            resources.ApplyResources(this.menuTools, "menuTools");
            this.menuTools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.settingItem,
            this.helpItem,
            this.aboutItem});
            this.menuTools.Name = "contextMenuStrip1";
            this.toolTip.SetToolTip(this.menuTools, resources.GetString("menuTools.ToolTip"));
            this.menuTools.Opening += new System.ComponentModel.CancelEventHandler(this.menuTools_Opening);
            this.menuTools.Closing += new System.Windows.Forms.ToolStripDropDownClosingEventHandler(this.menu_Closing);
            // 
            // settingItem
            // 
            resources.ApplyResources(this.settingItem, "settingItem");
            this.settingItem.Name = "settingItem";
            this.settingItem.Padding = new System.Windows.Forms.Padding(0);
            this.settingItem.MouseUp += new System.Windows.Forms.MouseEventHandler(this.settingsItem_MouseUp);
            // 
            // helpItem
            // 
            resources.ApplyResources(this.helpItem, "helpItem");
            this.helpItem.Name = "helpItem";
            this.helpItem.Padding = new System.Windows.Forms.Padding(0);
            this.helpItem.MouseUp += new System.Windows.Forms.MouseEventHandler(this.helpItem_MouseUp);
            // 
            // aboutItem
            // 
            resources.ApplyResources(this.aboutItem, "aboutItem");
            this.aboutItem.Name = "aboutItem";
            this.aboutItem.Padding = new System.Windows.Forms.Padding(0);
            this.aboutItem.MouseUp += new System.Windows.Forms.MouseEventHandler(this.aboutItem_MouseUp);
            // 
            // timerStatus
            // 
            this.timerStatus.Interval = 60000;
            this.timerStatus.Tick += new System.EventHandler(this.timerStatus_Tick);
            // 
            // menuSearch
            // 
            resources.ApplyResources(this.menuSearch, "menuSearch");
            this.menuSearch.Name = "menuSearch";
            this.toolTip.SetToolTip(this.menuSearch, resources.GetString("menuSearch.ToolTip"));
            this.menuSearch.Closing += new System.Windows.Forms.ToolStripDropDownClosingEventHandler(this.menu_Closing);
            // 
            // menuLocation
            // 
            resources.ApplyResources(this.menuLocation, "menuLocation");
            this.menuLocation.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.location,
            this.toolStripBar1,
            this.toolStripBar2,
            this.imHere});
            this.menuLocation.Name = "menuLocation";
            this.toolTip.SetToolTip(this.menuLocation, resources.GetString("menuLocation.ToolTip"));
            this.menuLocation.Closing += new System.Windows.Forms.ToolStripDropDownClosingEventHandler(this.menu_Closing);
            // 
            // location
            // 
            resources.ApplyResources(this.location, "location");
            this.location.Name = "location";
            this.location.Padding = new System.Windows.Forms.Padding(0);
            this.location.MouseUp += new System.Windows.Forms.MouseEventHandler(this.locationItem_MouseUp);
            // 
            // toolStripBar1
            // 
            resources.ApplyResources(this.toolStripBar1, "toolStripBar1");
            this.toolStripBar1.Name = "toolStripBar1";
            // 
            // toolStripBar2
            // 
            resources.ApplyResources(this.toolStripBar2, "toolStripBar2");
            this.toolStripBar2.Name = "toolStripBar2";
            // 
            // imHere
            // 
            resources.ApplyResources(this.imHere, "imHere");
            this.imHere.Name = "imHere";
            this.imHere.Padding = new System.Windows.Forms.Padding(0);
            this.imHere.MouseUp += new System.Windows.Forms.MouseEventHandler(this.imHere_MouseUp);
            // 
            // buttonSettings
            // 
            resources.ApplyResources(this.buttonSettings, "buttonSettings");
            this.buttonSettings.Image = global::GalvaLio.Properties.Resources.btn_setting_normal;
            this.buttonSettings.Name = "buttonSettings";
            this.buttonSettings.TabStop = false;
            this.toolTip.SetToolTip(this.buttonSettings, resources.GetString("buttonSettings.ToolTip"));
            this.buttonSettings.MouseLeave += new System.EventHandler(this.buttonSetting_MouseLeave);
            this.buttonSettings.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonSetting_MouseDown);
            this.buttonSettings.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonSetting_MouseUp);
            this.buttonSettings.MouseEnter += new System.EventHandler(this.buttonSetting_MouseEnter);
            // 
            // splitter
            // 
            resources.ApplyResources(this.splitter, "splitter");
            this.splitter.Cursor = System.Windows.Forms.Cursors.SizeWE;
            this.splitter.Image = global::GalvaLio.Properties.Resources.kugiri_2;
            this.splitter.Name = "splitter";
            this.splitter.TabStop = false;
            this.toolTip.SetToolTip(this.splitter, resources.GetString("splitter.ToolTip"));
            this.splitter.MouseMove += new System.Windows.Forms.MouseEventHandler(this.splitter_MouseMove);
            this.splitter.MouseDown += new System.Windows.Forms.MouseEventHandler(this.splitter_MouseDown);
            this.splitter.MouseUp += new System.Windows.Forms.MouseEventHandler(this.splitter_MouseUp);
            // 
            // pictureBoxLogo
            // 
            resources.ApplyResources(this.pictureBoxLogo, "pictureBoxLogo");
            this.pictureBoxLogo.Image = global::GalvaLio.Properties.Resources.logo;
            this.pictureBoxLogo.Name = "pictureBoxLogo";
            this.pictureBoxLogo.TabStop = false;
            this.toolTip.SetToolTip(this.pictureBoxLogo, resources.GetString("pictureBoxLogo.ToolTip"));
            // 
            // buttonSearch
            // 
            resources.ApplyResources(this.buttonSearch, "buttonSearch");
            this.buttonSearch.Name = "buttonSearch";
            this.toolTip.SetToolTip(this.buttonSearch, resources.GetString("buttonSearch.ToolTip"));
            this.buttonSearch.UseVisualStyleBackColor = true;
            this.buttonSearch.Paint += new System.Windows.Forms.PaintEventHandler(this.buttonSearch_Paint);
            this.buttonSearch.MouseMove += new System.Windows.Forms.MouseEventHandler(this.buttonSearch_MouseMove);
            this.buttonSearch.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonSearch_MouseDown);
            // 
            // pictureStatus
            // 
            resources.ApplyResources(this.pictureStatus, "pictureStatus");
            this.pictureStatus.Image = global::GalvaLio.Properties.Resources.status_gray;
            this.pictureStatus.Name = "pictureStatus";
            this.pictureStatus.TabStop = false;
            this.toolTip.SetToolTip(this.pictureStatus, resources.GetString("pictureStatus.ToolTip"));
            // 
            // timerLocation
            // 
            this.timerLocation.Interval = 60000;
            this.timerLocation.Tick += new System.EventHandler(this.timerLocation_Tick);
            // 
            // timerRanking
            // 
            this.timerRanking.Interval = 300000;
            this.timerRanking.Tick += new System.EventHandler(this.timerRanking_Tick);
            // 
            // buttonSearchTop
            // 
            resources.ApplyResources(this.buttonSearchTop, "buttonSearchTop");
            this.buttonSearchTop.Name = "buttonSearchTop";
            this.toolTip.SetToolTip(this.buttonSearchTop, resources.GetString("buttonSearchTop.ToolTip"));
            this.buttonSearchTop.UseVisualStyleBackColor = true;
            this.buttonSearchTop.MouseLeave += new System.EventHandler(this.buttonSearchTop_MouseLeave);
            this.buttonSearchTop.MouseMove += new System.Windows.Forms.MouseEventHandler(this.buttonSearch_MouseMove);
            this.buttonSearchTop.Click += new System.EventHandler(this.buttonSearchTop_Click);
            // 
            // backgroundStatus
            // 
            this.backgroundStatus.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundStatus_DoWork);
            // 
            // backgroundLocation
            // 
            this.backgroundLocation.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundLocation_DoWork);
            // 
            // backgroundRanking
            // 
            this.backgroundRanking.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundRanking_DoWork);
            // 
            // menuChevron
            // 
            resources.ApplyResources(this.menuChevron, "menuChevron");
            this.menuChevron.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.chevronLocation,
            this.chevronSearch,
            this.chevronTools});
            this.menuChevron.Name = "menuChevron";
            this.toolTip.SetToolTip(this.menuChevron, resources.GetString("menuChevron.ToolTip"));
            this.menuChevron.Opening += new System.ComponentModel.CancelEventHandler(this.menuChevron_Opening);
            this.menuChevron.Closing += new System.Windows.Forms.ToolStripDropDownClosingEventHandler(this.menu_Closing);
            // 
            // chevronLocation
            // 
            resources.ApplyResources(this.chevronLocation, "chevronLocation");
            this.chevronLocation.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.chevronLocation2,
            this.chevronBar1,
            this.chevronBar2,
            this.chevronImHere});
            this.chevronLocation.Name = "chevronLocation";
            // 
            // chevronLocation2
            // 
            resources.ApplyResources(this.chevronLocation2, "chevronLocation2");
            this.chevronLocation2.Name = "chevronLocation2";
            this.chevronLocation2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.locationItem_MouseUp);
            // 
            // chevronBar1
            // 
            resources.ApplyResources(this.chevronBar1, "chevronBar1");
            this.chevronBar1.Name = "chevronBar1";
            // 
            // chevronBar2
            // 
            resources.ApplyResources(this.chevronBar2, "chevronBar2");
            this.chevronBar2.Name = "chevronBar2";
            // 
            // chevronImHere
            // 
            resources.ApplyResources(this.chevronImHere, "chevronImHere");
            this.chevronImHere.Name = "chevronImHere";
            this.chevronImHere.MouseUp += new System.Windows.Forms.MouseEventHandler(this.imHere_MouseUp);
            // 
            // chevronSearch
            // 
            resources.ApplyResources(this.chevronSearch, "chevronSearch");
            this.chevronSearch.Name = "chevronSearch";
            this.chevronSearch.MouseUp += new System.Windows.Forms.MouseEventHandler(this.chevronSearch_MouseUp);
            // 
            // chevronTools
            // 
            resources.ApplyResources(this.chevronTools, "chevronTools");
            this.chevronTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.chevronSettings,
            this.chevronHelp,
            this.chevronAbout});
            this.chevronTools.Name = "chevronTools";
            // 
            // chevronSettings
            // 
            resources.ApplyResources(this.chevronSettings, "chevronSettings");
            this.chevronSettings.Name = "chevronSettings";
            this.chevronSettings.MouseUp += new System.Windows.Forms.MouseEventHandler(this.settingsItem_MouseUp);
            // 
            // chevronHelp
            // 
            resources.ApplyResources(this.chevronHelp, "chevronHelp");
            this.chevronHelp.Name = "chevronHelp";
            this.chevronHelp.MouseUp += new System.Windows.Forms.MouseEventHandler(this.helpItem_MouseUp);
            // 
            // chevronAbout
            // 
            resources.ApplyResources(this.chevronAbout, "chevronAbout");
            this.chevronAbout.Name = "chevronAbout";
            this.chevronAbout.MouseUp += new System.Windows.Forms.MouseEventHandler(this.aboutItem_MouseUp);
            // 
            // buttonChevron
            // 
            resources.ApplyResources(this.buttonChevron, "buttonChevron");
            this.buttonChevron.Image = global::GalvaLio.Properties.Resources.more;
            this.buttonChevron.Name = "buttonChevron";
            this.toolTip.SetToolTip(this.buttonChevron, resources.GetString("buttonChevron.ToolTip"));
            this.buttonChevron.UseVisualStyleBackColor = true;
            this.buttonChevron.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonChevron_MouseDown);
            // 
            // comboLocation
            // 
            resources.ApplyResources(this.comboLocation, "comboLocation");
            this.comboLocation.AutoEllipsis = true;
            this.comboLocation.MinimumSize = new System.Drawing.Size(128, 23);
            this.comboLocation.Name = "comboLocation";
            this.toolTip.SetToolTip(this.comboLocation, resources.GetString("comboLocation.ToolTip"));
            this.comboLocation.UseVisualStyleBackColor = true;
            this.comboLocation.MouseDown += new System.Windows.Forms.MouseEventHandler(this.comboLocation_MouseDown);
            // 
            // timerChevron
            // 
            this.timerChevron.Tick += new System.EventHandler(this.timerChevron_Tick);
            // 
            // GalvaLio
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.buttonSettings);
            this.Controls.Add(this.buttonSearchTop);
            this.Controls.Add(this.pictureBoxLogo);
            this.Controls.Add(this.splitter);
            this.Controls.Add(this.pictureStatus);
            this.Controls.Add(this.buttonSearch);
            this.Controls.Add(this.buttonChevron);
            this.Controls.Add(this.comboLocation);
            this.MinimumSize = new System.Drawing.Size(431, 24);
            this.MinSize = new System.Drawing.Size(431, 24);
            this.Name = "GalvaLio";
            this.Title = resources.GetString("$this.Title");
            this.toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.Load += new System.EventHandler(this.Toolbar_Load);
            this.Resize += new System.EventHandler(this.Toolbar_Resize);
            this.menuTools.ResumeLayout(false);
            this.menuLocation.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.buttonSettings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureStatus)).EndInit();
            this.menuChevron.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
