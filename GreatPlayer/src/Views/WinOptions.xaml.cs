/*
 * Shows check boxes for three settings: joystick use, automatic iTunes registration and automatic
 * hiding of the controls. The constructor loads the stored values through DB2操作, where 1 means on,
 * copies them into three Application.Current.Properties entries and ticks the boxes from those
 * entries. Confirming writes the boxes back into the same entries, closes the window and upserts a
 * DB2項目 holding 1 or 0 per box. Cancel only closes, leaving the entries as loaded.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualBasic;
using GreatPlayer.Models;

namespace GreatPlayer.Views
{
    /// <summary>
    /// WinOptions.xaml の相互作用ロジック
    /// </summary>
    public partial class WinOptions : Window
    {
        public WinOptions()
        {
            InitializeComponent();

            var item = new DB2操作().GetDB各項目();
            // Any stored value other than 1 counts as off.
            Application.Current.Properties["ジョイスティックの使用可能の設定"] = item.IntJoyStick == 1 ? true : false;
            Application.Current.Properties["iTunesへの自動登録の設定"]= item.IntITunesAuto == 1 ? true : false;
            Application.Current.Properties["Ctrl自動非表示"]          = item.IntBtmCtrlAuto == 1 ? true : false;

            ChkJoySetting.IsChecked          = (bool)Application.Current.Properties["ジョイスティックの使用可能の設定"];
            ChkITunesSetting.IsChecked       = (bool)Application.Current.Properties["iTunesへの自動登録の設定"];
            ChkCtrlAutoHideSetting.IsChecked = (bool)Application.Current.Properties["Ctrl自動非表示"]          ;
        }

        private void Btn設定する_Click(object sender, RoutedEventArgs e)
        {
            if (ChkJoySetting.IsChecked == true) Application.Current.Properties["ジョイスティックの使用可能の設定"] = true;
            else Application.Current.Properties["ジョイスティックの使用可能の設定"] = false;

            if (ChkITunesSetting.IsChecked == true) Application.Current.Properties["iTunesへの自動登録の設定"] = true;
            else Application.Current.Properties["iTunesへの自動登録の設定"] = false;

            if (ChkCtrlAutoHideSetting.IsChecked == true) Application.Current.Properties["Ctrl自動非表示"] = true;
            else Application.Current.Properties["Ctrl自動非表示"] = false;

            this.Close();

            // Every save uses ID 0, and the check boxes can still be read after Close because the
            // window object remains alive.
            DB2項目 item = new DB2項目()
            {
                ID = 0 ,
                IntJoyStick = ChkJoySetting.IsChecked.Value == false ? 0 : 1,
                IntITunesAuto = ChkITunesSetting.IsChecked.Value == false ? 0 : 1,
                IntBtmCtrlAuto = ChkCtrlAutoHideSetting.IsChecked.Value == false ? 0 : 1
            };
            new DB2操作().DBデータUPSERT(item);
        }

        private void Btnキャンセル_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
