/*
 * Lets the user edit per-site security rules, each a host plus one of three rule types, in a grid
 * bound to an in-memory DataTable. OnAfterLoad fills the table from the shared PEConf object.
 * OnBeforeSave rebuilds a SecurityRules set from the table and hands it back, so edits stay local
 * until saving. The rule column holds localized display strings, and two helpers convert between
 * those strings and SecurityRule.Type. Each grid or text change runs updateControls, which locks
 * the host cell of the SecurityRule.DefaultSite row and enables Add and Delete only when the
 * action is allowed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using PlaceEngine.Plugin;
using PlaceEngine.Properties;

namespace PlaceEngine.Preference
{
    /// <summary>
    /// セキュリティの設定ページです。
    /// </summary>
    public partial class PreferencePageSecurity : UserControl, IPreferencePage
    {
        /// <summary>
        /// 設定画面を作る．
        /// </summary>
        public PreferencePageSecurity()
        {
            InitializeComponent();
            this.textBoxSite.Text = "";
            // Replaces the designer's fixed words with the resource strings. Cell values written
            // by getTypeToDisplay then match a combo item, and getDisplayToType compares against
            // the same strings.
            this.ruleDataGridViewTextBoxColumn.Items.Clear();
            this.ruleDataGridViewTextBoxColumn.Items.AddRange(new object[] {
                        Resources.StringSecurityDispThrough,
                        Resources.StringSecurityDispNotify,
                        Resources.StringSecurityDispConfirm});
            
            }

        #region IPreferencePageの実装

        /// <summary>
        /// 設定ファイルを読み込んだ際に呼ばれるメソッドです．
        /// 設定を画面に反映させます。
        /// </summary>
        public void OnAfterLoad() {
            // Clearing first keeps a repeated load from duplicating rows.
            dataTableRule.Clear();
            foreach (SecurityRule rule in PEConf.Instance.GetSecurityRules()) {
                dataTableRule.Rows.Add(new object[] { rule.Site, getTypeToDisplay(rule.Rule) });
            }
            // Clears the selection left by the binding, so updateControls starts with Delete
            // disabled.
            dataGridViewRules.ClearSelection();
            this.updateControls(null, null);
        }

        /// <summary>
        /// 保存ボタン，もしくはOKボタンが押された時に呼ばれるメソッドです．
        /// 設定を保存します．
        /// </summary>
        public void OnBeforeSave() {
            // A fresh set is built each time, so rows removed in the grid are dropped from the
            // saved rules.
            SecurityRules rules = new SecurityRules();
            foreach (DataRow data in dataTableRule.Rows) {
                System.Type type0 = data[0].GetType();
                System.Type type1 = data[1].GetType();
                // Rows whose host or rule cell is DBNull are skipped rather than saved.
                if (type0 != typeof(System.DBNull) && type1 != typeof(System.DBNull)) {
                    string dataSite = (string)data[0];
                    SecurityRule.Type dataRule = getDisplayToType((string)data[1]);

                    rules.Set(dataSite, dataRule);
                }
            }
            PEConf.Instance.SetSecurityRules(rules);
        }

        /// <summary>
        /// ユーザーが，行った変更をキャンセルさせたときに呼ばれるメソッドです．
        /// </summary>
        public void OnCancel() {
        }

        public void OnSelected() {
        }

        public void OnClosed() { 
        }

        #endregion // IPreferencePageの実装

        #region 汎用メソッド

        /// <summary>
        /// 文字列を変換する．
        /// </summary>
        /// <param name="ruleStr">変換する文字列</param>
        /// <returns>変換結果</returns>
        private SecurityRule.Type getDisplayToType(String ruleStr) {
            // The comparison is ordinal and case-sensitive. Text matching none of the three
            // strings becomes SecurityRule.DefaultType.
            if (ruleStr == Resources.StringSecurityDispThrough) {
                return SecurityRule.Type.Through;
            } else if (ruleStr == Resources.StringSecurityDispNotify) {
                return SecurityRule.Type.Notify;
            } else if (ruleStr == Resources.StringSecurityDispConfirm) {
                return SecurityRule.Type.Confirm;
            } else {
                return SecurityRule.DefaultType;
            }
        }

        /// <summary>
        /// 文字列に変換する．
        /// </summary>
        /// <param name="type">変換するタイプ</param>
        /// <returns>変換結果</returns>
        private String getTypeToDisplay(SecurityRule.Type type) {
            switch (type) {
                case SecurityRule.Type.Through:
                    return Resources.StringSecurityDispThrough;
                case SecurityRule.Type.Notify:
                    return Resources.StringSecurityDispNotify;
                case SecurityRule.Type.Confirm:
                    return Resources.StringSecurityDispConfirm;
                default:
                    // Any other enum value is shown as the default type's text. This relies on
                    // DefaultType being one of the three cases; otherwise the call repeats without
                    // end.
                    return getTypeToDisplay(SecurityRule.DefaultType);
            }
        }

        #endregion


        #region イベント

        /// <summary>
        /// Runs on text changes, sorting and selection changes, and after every load, add and
        /// delete. The read-only marking runs before the button checks.
        /// </summary>
        private void updateControls(object sender, EventArgs e) {
            this.defaultCellReadOnly();
            this.updateButtonAddSiteEnabled();
            this.updateButtonDeleteSiteEnabled();
        }

        private void defaultCellReadOnly() {
            foreach (DataGridViewRow row in this.dataGridViewRules.Rows) {
                if (row.Cells.Count > 0 && row.Cells[0].Value != null && row.Cells[0].Value.GetType() != typeof(System.DBNull)) {
                    String host = (String)row.Cells[0].Value;
                    if (host == SecurityRule.DefaultSite) {
                        // Only the default site's host cell is locked, so its rule can still be
                        // changed.
                        row.Cells[0].ReadOnly = true;
                    }
                }
            }
        }

        private void updateButtonAddSiteEnabled() {
            String newSite = this.textBoxSite.Text;
            if (newSite == null || newSite == "") {
                this.buttonAddSite.Enabled = false;
                return;
            }
            foreach (DataGridViewRow row in this.dataGridViewRules.Rows) {
                if (row.Cells.Count > 0 && row.Cells[0].Value != null && row.Cells[0].Value.GetType() != typeof(System.DBNull)) {
                    String host = (String)row.Cells[0].Value;
                    // The match is exact and case-sensitive. With host "a.example" listed, typing
                    // "a.example" disables Add, but "A.example" enables it.
                    if (newSite == host) {
                        this.buttonAddSite.Enabled = false;
                        return;
                    }
            }
            }
            this.buttonAddSite.Enabled = true;
        }

        private void updateButtonDeleteSiteEnabled() {
            if (this.dataGridViewRules.SelectedCells == null || this.dataGridViewRules.SelectedCells.Count == 0) {
                this.buttonDeleteSite.Enabled = false;
                return;
            }
            // A single selected cell in the default site's row disables Delete for the whole
            // selection, even if other selected rows could be removed.
            foreach (DataGridViewCell cell in this.dataGridViewRules.SelectedCells) {
                DataGridViewRow row = cell.OwningRow;
                if (row.Cells.Count > 0 && row.Cells[0].Value != null && row.Cells[0].Value.GetType() != typeof(System.DBNull)) {
                    String host = (String)row.Cells[0].Value;
                    if (host == SecurityRule.DefaultSite) {
                        this.buttonDeleteSite.Enabled = false;
                        return;
                    }
                }
            }
            this.buttonDeleteSite.Enabled = true;
        }

        private void dataGridViewRules_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e) {
            // Cancels any grid-initiated deletion of the default site's row.
            if (e.Row.Cells[0].Value.GetType() != typeof(System.DBNull)) {
                String host = (String)e.Row.Cells[0].Value;
                if (host == SecurityRule.DefaultSite) {
                    e.Cancel = true;
                }
            }
        }

        private void buttonAddSite_Click(object sender, EventArgs e) {
            // The new site gets the default type's text. Clearing the box afterwards also fires
            // TextChanged.
            this.dataTableRule.Rows.Add(new object[] { this.textBoxSite.Text, getTypeToDisplay(SecurityRule.DefaultType) });
            this.textBoxSite.Text = "";
            this.updateControls(null, null);
        }

        private void buttonDeleteSite_Click(object sender, EventArgs e) {
            // Visits the owning row of each selected cell and leaves the default site's row in
            // place. Removal goes through the bound DataTable, and the grid follows the table.
            foreach (DataGridViewCell cell in this.dataGridViewRules.SelectedCells) {
                DataGridViewRow row = cell.OwningRow;
                if (row.Cells.Count > 0 && row.Cells[0].Value != null && row.Cells[0].Value.GetType() != typeof(System.DBNull)) {
                    String host = (String)row.Cells[0].Value;
                    if (host != SecurityRule.DefaultSite) {
                        this.dataTableRule.Rows.Remove(((DataRowView)row.DataBoundItem).Row);
                    }
                }
            }
            this.updateControls(null, null);
        }

        private void buttonDeleteAllSites_Click(object sender, EventArgs e) {
            // Count is re-read on each pass because removals shrink it.
            for (int i = 0; i < this.dataGridViewRules.Rows.Count; ++i) {
                DataGridViewRow row = this.dataGridViewRules.Rows[i];
                if (row.Cells.Count > 0 && row.Cells[0].Value != null && row.Cells[0].Value.GetType() != typeof(System.DBNull)) {
                    String host = (String)row.Cells[0].Value;
                    if (host != SecurityRule.DefaultSite) {
                        this.dataTableRule.Rows.Remove(((DataRowView)row.DataBoundItem).Row);
                        // A removal shifts later rows up by one, so the index steps back to check
                        // the same position again. For rows [default, x, y], i=1 removes x, y
                        // moves to index 1, and index 1 is checked next.
                        --i;
                    }
                }
            }
            this.updateControls(null, null);
        }
        #endregion
    }
}
