namespace PlaceEngine.Preference {
    partial class PreferencePageSecurity {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePageSecurity));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.buttonDeleteAllSites = new System.Windows.Forms.Button();
            this.buttonDeleteSite = new System.Windows.Forms.Button();
            this.buttonAddSite = new System.Windows.Forms.Button();
            this.textBoxSite = new System.Windows.Forms.TextBox();
            this.labelDescription = new System.Windows.Forms.Label();
            this.dataGridViewRules = new System.Windows.Forms.DataGridView();
            this.hostDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ruleDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.dataSetRule = new System.Data.DataSet();
            this.dataTableRule = new System.Data.DataTable();
            this.dataColumn1 = new System.Data.DataColumn();
            this.dataColumn2 = new System.Data.DataColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewRules)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetRule)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTableRule)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonDeleteAllSites
            // 
            resources.ApplyResources(this.buttonDeleteAllSites, "buttonDeleteAllSites");
            this.buttonDeleteAllSites.Name = "buttonDeleteAllSites";
            this.buttonDeleteAllSites.UseVisualStyleBackColor = true;
            this.buttonDeleteAllSites.Click += new System.EventHandler(this.buttonDeleteAllSites_Click);
            // 
            // buttonDeleteSite
            // 
            resources.ApplyResources(this.buttonDeleteSite, "buttonDeleteSite");
            this.buttonDeleteSite.Name = "buttonDeleteSite";
            this.buttonDeleteSite.UseVisualStyleBackColor = true;
            this.buttonDeleteSite.Click += new System.EventHandler(this.buttonDeleteSite_Click);
            // 
            // buttonAddSite
            // 
            resources.ApplyResources(this.buttonAddSite, "buttonAddSite");
            this.buttonAddSite.Name = "buttonAddSite";
            this.buttonAddSite.UseVisualStyleBackColor = true;
            this.buttonAddSite.Click += new System.EventHandler(this.buttonAddSite_Click);
            // 
            // textBoxSite
            // 
            resources.ApplyResources(this.textBoxSite, "textBoxSite");
            this.textBoxSite.Name = "textBoxSite";
            this.textBoxSite.TextChanged += new System.EventHandler(this.updateControls);
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            this.labelDescription.Name = "labelDescription";
            // 
            // dataGridViewRules
            // 
            this.dataGridViewRules.AllowUserToAddRows = false;
            this.dataGridViewRules.AllowUserToDeleteRows = false;
            this.dataGridViewRules.AllowUserToOrderColumns = true;
            this.dataGridViewRules.AutoGenerateColumns = false;
            this.dataGridViewRules.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewRules.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewRules.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewRules.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.hostDataGridViewTextBoxColumn,
            this.ruleDataGridViewTextBoxColumn});
            this.dataGridViewRules.DataMember = "dataTableRule";
            this.dataGridViewRules.DataSource = this.dataSetRule;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewRules.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.dataGridViewRules, "dataGridViewRules");
            this.dataGridViewRules.Name = "dataGridViewRules";
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewRules.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridViewRules.RowHeadersVisible = false;
            this.dataGridViewRules.RowTemplate.Height = 21;
            this.dataGridViewRules.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dataGridViewRules_UserDeletingRow);
            this.dataGridViewRules.Sorted += new System.EventHandler(this.updateControls);
            this.dataGridViewRules.SelectionChanged += new System.EventHandler(this.updateControls);
            // 
            // hostDataGridViewTextBoxColumn
            // 
            this.hostDataGridViewTextBoxColumn.DataPropertyName = "Host";
            this.hostDataGridViewTextBoxColumn.FillWeight = 10F;
            resources.ApplyResources(this.hostDataGridViewTextBoxColumn, "hostDataGridViewTextBoxColumn");
            this.hostDataGridViewTextBoxColumn.Name = "hostDataGridViewTextBoxColumn";
            // 
            // ruleDataGridViewTextBoxColumn
            // 
            this.ruleDataGridViewTextBoxColumn.DataPropertyName = "Rule";
            this.ruleDataGridViewTextBoxColumn.FillWeight = 5.076141F;
            resources.ApplyResources(this.ruleDataGridViewTextBoxColumn, "ruleDataGridViewTextBoxColumn");
            this.ruleDataGridViewTextBoxColumn.Items.AddRange(new object[] {
            "Through",
            "Notify",
            "Confirm"});
            this.ruleDataGridViewTextBoxColumn.Name = "ruleDataGridViewTextBoxColumn";
            this.ruleDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ruleDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // dataSetRule
            // 
            this.dataSetRule.DataSetName = "NewDataSet";
            this.dataSetRule.Tables.AddRange(new System.Data.DataTable[] {
            this.dataTableRule});
            // 
            // dataTableRule
            // 
            this.dataTableRule.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumn1,
            this.dataColumn2});
            this.dataTableRule.TableName = "dataTableRule";
            // 
            // dataColumn1
            // 
            this.dataColumn1.Caption = "Host";
            this.dataColumn1.ColumnName = "Host";
            // 
            // dataColumn2
            // 
            this.dataColumn2.Caption = "Rule";
            this.dataColumn2.ColumnName = "Rule";
            // 
            // PreferencePageSecurity
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonDeleteAllSites);
            this.Controls.Add(this.buttonDeleteSite);
            this.Controls.Add(this.buttonAddSite);
            this.Controls.Add(this.textBoxSite);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.dataGridViewRules);
            this.Name = "PreferencePageSecurity";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewRules)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetRule)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTableRule)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button buttonDeleteAllSites;
        private System.Windows.Forms.Button buttonDeleteSite;
        private System.Windows.Forms.Button buttonAddSite;
        private System.Windows.Forms.TextBox textBoxSite;
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.DataGridView dataGridViewRules;
        private System.Data.DataSet dataSetRule;
        private System.Data.DataTable dataTableRule;
        private System.Data.DataColumn dataColumn1;
        private System.Data.DataColumn dataColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn hostDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn ruleDataGridViewTextBoxColumn;
    }
}
