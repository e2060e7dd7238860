/*
 * Shows a single checkbox that mirrors the startUp flag of the shared PEConf object. OnAfterLoad
 * copies the flag into the checkbox, and OnBeforeSave copies the checkbox back. A change to the
 * checkbox reaches the configuration only when the save hook runs, and the remaining hooks do
 * nothing.
 */
using System.Windows.Forms;

using PlaceEngine.Plugin;

namespace PlaceEngine.Preference
{
    /// <summary>
    /// その他の設定ページです。
    /// </summary>
    public partial class PreferencePageOther : UserControl, IPreferencePage
    {
        public PreferencePageOther() {
            InitializeComponent();
        }
        
        #region IPreferencePageの実装
        
        /// <summary>
        /// 設定ファイルを読み込んだ際に呼ばれるメソッドです．
        /// 設定を画面に反映させます。
        /// </summary>
        public void OnAfterLoad() {
            checkBoxLaunchStartUp.Checked = PEConf.Instance.startUp;
        }

        /// <summary>
        /// 保存ボタン，もしくはOKボタンが押された時に呼ばれるメソッドです．
        /// 設定を保存します．
        /// </summary>
        public void OnBeforeSave() {
            PEConf.Instance.startUp = checkBoxLaunchStartUp.Checked;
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

    }
}
