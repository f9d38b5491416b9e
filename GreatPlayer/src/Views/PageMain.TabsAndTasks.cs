/*
 * Loads rows into the page's shared 表示要素 and all表示要素 collections from three sources: a selected
 * playlist, the play-count ranking, or the files of a folder. Each source fills the collections
 * from a background task that adds one row per awaited dispatcher round trip and checks its own
 * cancellation token between rows. The folder and ranking fills first call a タスクが終わっていなければ終了させる
 * variant, which cancels, awaits and clears every other task field, and then stop their own task;
 * the playlist fill stops only タスクP. The tab handler swaps menus and context menus for each tab
 * and replays the last search or keyword view. Helpers save row order, drop rows whose file is
 * missing, pick a heart image and pump the dispatcher.
 */
using GreatPlayer.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Application = System.Windows.Application;
using Cursors = System.Windows.Input.Cursors;
using MessageBox = System.Windows.MessageBox;
using Path = System.IO.Path;

namespace GreatPlayer.Views
{
    public partial class PageMain : Page
    {
/// <summary>
/// Cancels and awaits タスクC, R, H, SA, SK, P and E in that order, then nulls each task and its token
/// source; タスクK is the one field left alone. Each block has its own try, so an exception from one
/// task's shutdown does not skip the ones after it.
/// </summary>
async Task タスクが終わっていなければ終了させるK()
{
    try
    {
        if (タスクC != null)
        {
            // Cancel(true) lets the first exception from a registered callback escape at once; the
            // outer catch absorbs it, which also skips the field reset below.
            トークンソースC.Cancel(true);
            // A cancelled task usually ends with OperationCanceledException, so the await is
            // wrapped on its own and the fields below are still cleared.
            try { await タスクC; } catch { }
            トークンソースC = null;
            タスクC = null;
        }
    }
    catch { }
    try
    {
        if (タスクR != null)
        {
            トークンソースR.Cancel(true);
            try { await タスクR; } catch { }
            トークンソースR = null;
            タスクR = null;
        }
    }
    catch { }
    try
    {
        if (タスクH != null)
        {
            トークンソースH.Cancel(true);
            try { await タスクH; } catch { }
            トークンソースH = null;
            タスクH = null;
        }
    }
    catch { }
    try
    {
        if (タスクSA != null)
        {
            トークンソースSA.Cancel(true);
            try { await タスクSA; } catch { }
            トークンソースSA = null;
            タスクSA = null;
        }
    }
    catch { }
    try
    {
        if (タスクSK != null)
        {
            トークンソースSK.Cancel(true);
            try { await タスクSK; } catch { }
            トークンソースSK = null;
            タスクSK = null;
        }
    }
    catch { }
    try
    {
        if (タスクP != null)
        {
            // The token source is checked before Cancel, but the task and source fields are
            // cleared whether or not it existed, so a task with no source is forgotten without
            // being awaited.
            if (トークンソースP != null)//キーワードによる検索をしたり、
                //お気に入りの検索をして、スライス表示しているときは
                //かぶるとエラーになる
            {
                トークンソースP.Cancel(true);
                try { await タスクP; } catch {}
                
            }
            トークンソースP = null;
            タスクP = null;
        }
    }
    catch { }
    try
    {
        if (タスクE != null)
        {
            トークンソースE.Cancel(true);
            try { await タスクE; } catch {}
            トークンソースE = null;
            タスクE = null;
        }
    }
    catch { }
}

/// <summary>
/// Same cancel, await and clear sequence over R, H, SA, SK, P, K and E. タスクC is the one left
/// running, because 再生回数TOP100表示_Click stops it itself right after this call.
/// </summary>
async Task タスクが終わっていなければ終了させるC()
{
    try
    {
        if (タスクR != null)
        {
            トークンソースR.Cancel(true);
            try { await タスクR; } catch { }
            トークンソースR = null;
            タスクR = null;
        }
    }
    catch { }
    try
    {
        if (タスクH != null)
        {
            トークンソースH.Cancel(true);
            try { await タスクH; } catch { }
            トークンソースH = null;
            タスクH = null;
        }
    }
    catch { }
    try
    {
        if (タスクSA != null)
        {
            トークンソースSA.Cancel(true);
            try { await タスクSA; } catch { }
            トークンソースSA = null;
            タスクSA = null;
        }
    }
    catch { }
    try
    {
        if (タスクSK != null)
        {
            トークンソースSK.Cancel(true);
            try { await タスクSK; } catch { }
            トークンソースSK = null;
            タスクSK = null;
        }
    }
    catch { }
    try
    {
        if (タスクP != null)
        {
            if (トークンソースP != null)//キーワードによる検索をしたり、
                //お気に入りの検索をして、スライス表示しているときは
                //かぶるとエラーになる
            {
                トークンソースP.Cancel(true);
                try { await タスクP; } catch { }
            }
            トークンソースP = null;
            タスクP = null;
        }
    }
    catch { }
    // タスクK is handled like タスクP: cancelled and awaited only when its token source exists, but
    // always cleared.
    try
    {
        if (タスクK != null)
        {
            if (トークンソースK != null)//キーワードによる検索をしたり、
                //お気に入りの検索をして、スライス表示しているときは
                //かぶるとエラーになる
            {
                トークンソースK.Cancel(true);
                try { await タスクK; } catch { }
                
            }
            トークンソースK = null;
            タスクK = null;
        }
    }
    catch { }
    try
    {
        if (タスクE != null)
        {
            トークンソースE.Cancel(true);
            try { await タスクE; } catch {}
            トークンソースE = null;
            タスクE = null;
        }
    }
    catch { }

}

/// <summary>
/// Stops C, R, H, SA, SK, P and K. タスクE is skipped because エクスプローラーのフォトの表示 cancels and awaits it
/// itself after this call.
/// </summary>
async Task タスクが終わっていなければ終了させるE()
{
    try
    {
        if (タスクC != null)
        {
            トークンソースC.Cancel(true);
            try { await タスクC; } catch { }
            トークンソースC = null;
            タスクC = null;
        }
    }
    catch { }
    try
    {
        if (タスクR != null)
        {
            トークンソースR.Cancel(true);
            try { await タスクR; } catch { }
            トークンソースR = null;
            タスクR = null;
        }
    }
    catch { }
    try
    {
        if (タスクH != null)
        {
            トークンソースH.Cancel(true);
            try { await タスクH; } catch { }
            トークンソースH = null;
            タスクH = null;
        }
    }
    catch { }
    try
    {
        if (タスクSA != null)
        {
            トークンソースSA.Cancel(true);
            try { await タスクSA; } catch { }
            トークンソースSA = null;
            タスクSA = null;
        }
    }
    catch { }
    try
    {
        if (タスクSK != null)
        {
            トークンソースSK.Cancel(true);
            try { await タスクSK; } catch { }
            トークンソースSK = null;
            タスクSK = null;
        }
    }
    catch { }
    try
    {
        if (タスクP != null)
        {
            if (トークンソースP != null)//キーワードによる検索をしたり、
                //お気に入りの検索をして、スライス表示しているときは
                //かぶるとエラーになる
            {
                トークンソースP.Cancel(true);
                try { await タスクP; } catch { }
                
            }
            トークンソースP = null;
            タスクP = null;
        }
    }
    catch { }
    try
    {
        if (タスクK != null)
        {
            if (トークンソースK != null)//キーワードによる検索をしたり、
                //お気に入りの検索をして、スライス表示しているときは
                //かぶるとエラーになる
            {
                トークンソースK.Cancel(true);
                try { await タスクK; } catch { }
                
            }
            トークンソースK = null;
            タスクK = null;
        }
    }
    catch { }
}

/// <summary>
/// Stops C, R, H, SA, SK, K and E. タスクP is skipped here; TabControlMain_SelectionChanged stops it
/// separately, using the タスクPが完了した flag and a fixed delay.
/// </summary>
async Task タスクが終わっていなければ終了させるP()
{
    try
    {
        if (タスクC != null)
        {
            トークンソースC.Cancel(true);
            try { await タスクC; } catch { }
            トークンソースC = null;
            タスクC = null;
        }
    }
    catch { }
    try
    {
        if (タスクR != null)
        {
            トークンソースR.Cancel(true);
            try { await タスクR; } catch { }
            トークンソースR = null;
            タスクR = null;
        }
    }
    catch { }
    try
    {
        if (タスクH != null)
        {
            トークンソースH.Cancel(true);
            try { await タスクH; } catch { }
            トークンソースH = null;
            タスクH = null;
        }
    }
    catch { }
    try
    {
        if (タスクSA != null)
        {
            トークンソースSA.Cancel(true);
            try { await タスクSA; } catch { }
            トークンソースSA = null;
            タスクSA = null;
        }
    }
    catch { }
    try
    {
        if (タスクSK != null)
        {
            トークンソースSK.Cancel(true);
            try { await タスクSK; } catch { }
            トークンソースSK = null;
            タスクSK = null;
        }
    }
    catch { }
    try
    {
        if (タスクK != null)
        {
            if (トークンソースK != null)//キーワードによる検索をしたり、
                //お気に入りの検索をして、スライス表示しているときは
                //かぶるとエラーになる
            {
                トークンソースK.Cancel(true);
                try { await タスクK; } catch { }
                
            }
            トークンソースK = null;
            タスクK = null;
        }
    }
    catch { }
    try
    {
        if (タスクE != null)
        {
            トークンソースE.Cancel(true);
            try { await タスクE; } catch {}
            トークンソースE = null;
            タスクE = null;
        }
    }
    catch { }
}

        /// <summary>
        /// Pumps the calling thread's dispatcher until everything queued above Background priority
        /// has run. The callback that ends the nested frame is queued at Background, so input,
        /// layout and render work ahead of it is processed before PushFrame returns. Any exception
        /// from pushing the frame is swallowed.
        /// </summary>
        private void DoEvents()
        {
            DispatcherFrame frame = new DispatcherFrame();
            DispatcherOperationCallback callback = new DispatcherOperationCallback(
            delegate (Object obj)
            {
                ((DispatcherFrame)obj).Continue = false;
                return null;
            });
            try
            {
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, callback, frame);
                Dispatcher.PushFrame(frame);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns a new collection holding only the rows whose S_Path exists on disk, in their
        /// original order. The input collection is not changed, and an empty input yields an empty
        /// result.
        /// </summary>
        private ObservableCollection<フォトズテーブル> リンク切れを切る(ObservableCollection<フォトズテーブル> 要素行)
        {
            ObservableCollection<フォトズテーブル> new要素行 = new ObservableCollection<フォトズテーブル>();

            foreach (フォトズテーブル 一行の要素1 in 要素行)
            {
                if (File.Exists(一行の要素1.S_Path))
                {
                    new要素行.Add(一行の要素1);
                }
            }

            return new要素行;
        }
        /// <summary>
        /// Rewrites the stored rows of the selected playlist. It does nothing unless the first main
        /// tab is active and the playlist list is non-empty, and it shows an error when 選択インデックス is
        /// -1. Rows are taken from 表示要素 when TbcMain is on its first tab and from スライス要素 on its
        /// second. Each row is stamped with the playlist's S_RegisterDateTime and a fresh I_Order;
        /// for example, three shown rows get orders 0, 1 and 2.
        /// </summary>
        public void フォトズの全保存()
        {
            if (TabControlMain.SelectedIndex != 0)
            {
                return;
            }

            if (プレイリスツリスト.Count == 0)
            {
                return;
            }

            if (選択インデックス == -1)
            {
                MessageBox.Show("!エラーが発生しました!");
                return;
            }

            // The cleanup runs before the list is built, keyed by the playlist's registration
            // string. With TbcMain on any other tab, the cleanup still runs and アイテムの追加 then
            // receives an empty list.
            new フォトズテーブル().アイテムのごみ掃除(プレイリスツリスト[選択インデックス].S_RegisterDateTime);
            List<フォトズテーブル> フォトズリスト = new List<フォトズテーブル>();

            int Order = 0;
            if (TbcMain.SelectedIndex == 0)
            {
                foreach (フォトズテーブル フォトズiiii in 表示要素)
                {
                    フォトズテーブル フォトズ行 = フォトズiiii;
                    フォトズ行.S_Path = フォトズiiii.S_Path;
                    フォトズ行.S_RegisterDateTime = プレイリスツリスト[選択インデックス].S_RegisterDateTime;
                    フォトズ行.I_Order = Order++;
                    フォトズリスト.Add(フォトズ行);
                }
            }
            else if (TbcMain.SelectedIndex == 1)
            {
                foreach (一行の要素 一行の要素111 in スライス要素)
                {
                    // Slice rows are cast to フォトズテーブル, and their path is taken from FilePath
                    // instead of S_Path.
                    フォトズテーブル フォトズ行 = (フォトズテーブル)一行の要素111;
                    フォトズ行.S_Path = 一行の要素111.FilePath;
                    フォトズ行.S_RegisterDateTime = プレイリスツリスト[選択インデックス].S_RegisterDateTime;
                    フォトズ行.I_Order = Order++;
                    フォトズリスト.Add(フォトズ行);
                }
            }
            new フォトズテーブル().アイテムの追加(フォトズリスト);
        }

        /// <summary>
        /// Same guards and the same cleanup-then-add sequence as フォトズの全保存, but it always reads
        /// 仮想表示要素 and ignores which TbcMain tab is selected.
        /// </summary>
        private void 仮想フォトズの全保存()
        {
            if (TabControlMain.SelectedIndex != 0)
            {
                return;
            }

            if (プレイリスツリスト.Count == 0)
            {
                return;
            }

            if (選択インデックス == -1)
            {
                MessageBox.Show("!エラーが発生しました!");
                return;
            }

            new フォトズテーブル().アイテムのごみ掃除(プレイリスツリスト[選択インデックス].S_RegisterDateTime);
            List<フォトズテーブル> フォトズリスト = new List<フォトズテーブル>();

            int Order = 0;
            foreach (フォトズテーブル フォトズi in 仮想表示要素)
            {
                フォトズテーブル フォトズ行 = フォトズi;
                フォトズ行.S_Path = フォトズi.S_Path;
                フォトズ行.S_RegisterDateTime = プレイリスツリスト[選択インデックス].S_RegisterDateTime;
                フォトズ行.I_Order = Order++;
                フォトズリスト.Add(フォトズ行);
            }
            new フォトズテーブル().アイテムの追加(フォトズリスト);
        }
        /// <summary>
        /// Maps a heart value to a packed image: -1 gives the black heart, 1 the red heart, and 0
        /// or any other value the transparent icon. Freezing makes the bitmap immutable, so WPF
        /// allows it to be read from threads other than the one that created it.
        /// </summary>
        private BitmapImage ハートの絵を返す(int iHeart)
        {
            BitmapImage bitmapImage = new BitmapImage();
            switch (iHeart)
            {
                case -1:
                    bitmapImage = new BitmapImage(new Uri("pack://application:,,,/Images/black_heart.png"));
                    break;
                case 0:
                    bitmapImage = new BitmapImage(new Uri("pack://application:,,,/Images/透明.ico"));
                    break;
                case 1:
                    bitmapImage = new BitmapImage(new Uri("pack://application:,,,/Images/red_heart.png"));
                    break;
                default:
                    bitmapImage = new BitmapImage(new Uri("pack://application:,,,/Images/透明.ico"));
                    break;
            }

            bitmapImage.Freeze();

            return bitmapImage;
        }

        /// <summary>
        /// Clears スライス要素, then reconfigures the page for the newly selected tab. Tab 0 restores the
        /// playlist view, tab 1 replays the last search, and tab 2 shows the selected keyword and
        /// then prunes the keyword list.
        /// </summary>
        private async void TabControlMain_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            スライス要素.Clear();

            switch (TabControlMain.SelectedIndex)
            {
                case 0:
                    //以下はタスク止め

                    await タスクが終わっていなければ終了させるP();

                    // タスクP is cancelled here rather than awaited. The fixed 300 ms delay gives it
                    // time to stop before Dispose, and Dispose is skipped while its status is
                    // WaitingForActivation.
                    if (タスクP != null && !タスクPが完了した)///タスクが走っているときだけタスクを止める
                    {
                        トークンソースP.Cancel(true); // Cancel the task.
                        await Task.Delay(TimeSpan.FromMilliseconds(300)); // Wait for a while
                        if (タスクP != null)
                        {
                            if (タスクP.Status != TaskStatus.WaitingForActivation)
                            {
                                タスクP.Dispose();
                            }
                        }
                        タスクP = null;
                    }

                    // Stored in Application.Current.Properties, so the flag is visible to any code
                    // in the application, not just this page.
                    System.Windows.Application.Current.Properties["プレイリストタブが選択されているか"] = true;
                    Txb検索.Clear();
                    Lbl検索.Visibility = Visibility.Visible;
                    Txb検索.Visibility = Visibility.Visible;
                    Btn枠内検索.Visibility = Visibility.Visible;


                    MainMenu.Children.Clear();
                    MainMenu.Children.Add(プレイリスツの時のメニュー());

                    ContextMenu cm = プレイリスツの時のフォトのコンテキストメニュー();
                    // Each context menu is set to null before the new menu is assigned, so every
                    // tab switch builds and attaches a fresh menu.
                    TestListView.ContextMenu = null;
                    TestListView.ContextMenu = cm;

                    DG1.ContextMenu = null;
                    DG1.ContextMenu = プレイリスツの時のムービースライスのコンテキストメニュー();

                    ContextMenu PlaylistsCtViewCm = プレイリスツのコンテキストメニュー();
                    TestPlaylists.ContextMenu = null;
                    TestPlaylists.ContextMenu = PlaylistsCtViewCm;

                    表示要素.Clear();

                    // チェンジフラグTestPlaylists stays true while TestPlaylists_SelectionChanged is
                    // filling the view, so the redraw is skipped then, and the two fills do not
                    // run over each other. The DoEvents calls let the UI process each Clear before
                    // the next step.
                    if (!チェンジフラグTestPlaylists)
                    {
                        DoEvents();
                        表示要素.Clear();
                        DoEvents();
                        all表示要素.Clear();
                        DoEvents();
                        プレイリストが変更されたらフォト群を描画する();
                    }
                    break;

                case 1:
                    System.Windows.Application.Current.Properties["プレイリストタブが選択されているか"] = false;
                    Txb検索.Clear();
                    Lbl検索.Visibility = Visibility.Hidden;
                    Txb検索.Visibility = Visibility.Hidden;
                    Btn枠内検索.Visibility = Visibility.Hidden;

                    MainMenu.Children.Clear();
                    MainMenu.Children.Add(検索の時のメニュー());

                    ContextMenu cm1 = 検索の時のフォトのコンテキストメニュー();
                    TestListView.ContextMenu = null;
                    TestListView.ContextMenu = cm1;

                    DG1.ContextMenu = null;
                    DG1.ContextMenu = 検索の時のムービースライスのコンテキストメニュー();

                    表示要素.Clear();

                    // The value is the int that each search handler stores, for example 0 from
                    // 再生回数TOP100表示_Click. A missing key or a non-int value fails the pattern test,
                    // and numbers outside 0 to 6 match no case; either way the search view is left
                    // empty. The handlers are called with null sender and args.
                    object obj = Application.Current.Properties["検索で何が選ばれたか"];


                    // 値が数値の場合の処理
                    if (obj is int listNum)
                    {
                        switch (listNum)
                        {
                            case 0:
                                再生回数TOP100表示_Click(null, null);
                                break;
                            case 1:
                                最近再生されたTOP100の表示_Click(null, null);
                                break;
                            case 2:
                                ハートが付いたフォトズの表示_Click(null, null);
                                break;
                            case 3:
                                Btn文字列検索_Click(null, null);
                                break;
                            case 4:
                                Btnキーワード文字列検索_Click(null, null);
                                break;
                            case 5:
                                Btn文字列検索OR_Click(null, null);
                                break;
                            case 6:
                                Btnキーワード文字列検索OR_Click(null, null);
                                break;
                        }
                    }

                    break;

                case 2:
                    System.Windows.Application.Current.Properties["プレイリストタブが選択されているか"] = false;

                    Txb検索.Clear();
                    Lbl検索.Visibility = Visibility.Hidden;
                    Txb検索.Visibility = Visibility.Hidden;
                    Btn枠内検索.Visibility = Visibility.Hidden;

                    MainMenu.Children.Clear();
                    MainMenu.Children.Add(キーワードの時のメニュー());

                    ContextMenu cm2 = キーワードーの時のフォトのコンテキストメニュー();
                    TestListView.ContextMenu = null;
                    TestListView.ContextMenu = cm2;

                    DG1.ContextMenu = null;
                    DG1.ContextMenu = キーワードーの時のムービースライスのコンテキストメニュー();

                    表示要素.Clear();
                    // The keyword view is redrawn only when no keyword change is in progress, but
                    // キーワードのお掃除 runs on every visit to this tab.
                    if (!チェンジフラグKeyWordLists)
                    {
                        選択キーワードの表示(キーワード選択インデックス);
                    }


                    キーワードのお掃除();
                    break;
            }

        }
        /// <summary>
        /// Copies キーワードリスト into a snapshot first, because the list itself is cleared before the
        /// kept entries are added back. An entry is kept when a search on its S_Alias returns at
        /// least one result. For example, aliases with 3, 0 and 1 hits leave the first and third
        /// entries in their original order. Clear and Add act on the same collection instance, so
        /// anything bound to it sees the change.
        /// </summary>
        private void キーワードのお掃除()
        {
            ObservableCollection<プレイリスツテーブル> rawUsers = new ObservableCollection<プレイリスツテーブル>();
            foreach (プレイリスツテーブル ブレイリスツ in キーワードリスト)
            {
                rawUsers.Add(ブレイリスツ);
            }

            ObservableCollection<プレイリスツテーブル> ユーザー群 = new ObservableCollection<プレイリスツテーブル>();

            foreach (プレイリスツテーブル rawUser in rawUsers)
            {
                if (検索(rawUser.S_Alias).Count > 0)
                {
                    ユーザー群.Add(rawUser);
                }
            }
            キーワードリスト.Clear();
            foreach (プレイリスツテーブル ユーザー in ユーザー群)
            {
                キーワードリスト.Add(ユーザー);
            }
        }

        /// <summary>
        /// Saves only while the first main tab is selected; tab 1, or any other index, saves
        /// nothing.
        /// </summary>
        private void DG1の変更を保存()
        {
            switch (TabControlMain.SelectedIndex)
            {
                case 0:
                    フォトズの全保存();
                    break;
                case 1:
                    break;
            }
        }

        /// <summary>
        /// Loads the stored rows of the newly selected playlist and shows them one at a time. The
        /// read is synchronous on the UI thread, rows whose files are gone are dropped, and a
        /// background task then adds the rest in order. TbcMain is reset to its first tab before
        /// anything else, so the photo list is the view being filled.
        /// </summary>
        private async void TestPlaylists_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TbcMain.SelectedIndex = 0;
            TabMainOld = 0;
            ムービースライス表示完了 = false;

            if (TestPlaylists.SelectedIndex == -1)
            {
                return;
            }

            // Set before the first await, so a tab switch that happens during the load sees it and
            // skips its own redraw. It is cleared on completion and on cancellation.
            チェンジフラグTestPlaylists = true;

            if (タスクP != null && !タスクPが完了した)///タスクが走っているときだけタスクを止める
            {
                トークンソースP.Cancel(true); // Cancel the task.
                await Task.Delay(TimeSpan.FromMilliseconds(300)); // Wait for a while
                if (タスクP != null)
                {
                    if (タスクP.Status != TaskStatus.WaitingForActivation)///TaskStatusが、WaitingForActivation やCreateの時は
                                                                           //インスタンスを破棄することが出来ない
                    {
                        タスクP.Dispose();
                    }
                }
                タスクP = null;
            }
            // A new token source replaces the cancelled one before loading begins; the worker
            // below reads only トークンP.
            トークンソースP = new CancellationTokenSource();
            トークンP = トークンソースP.Token;

            ObservableCollection<フォトズテーブル> 新要素行 = new ObservableCollection<フォトズテーブル>();
            int ループ数 = 0;

            // The selection is checked again because it can change during the 300 ms wait above.
            // The flag is reset so that an early return does not leave tab redraws blocked.
            if (TestPlaylists.SelectedIndex == -1)
            {
                チェンジフラグTestPlaylists = false;
                return;
            }

            選択インデックス = TestPlaylists.SelectedIndex;
            string 登録日時 = プレイリスツリスト[選択インデックス].S_RegisterDateTime;

            // Shows the wait cursor while the database read and the file existence checks run
            // synchronously on the UI thread.
            this.Cursor = Cursors.Wait;

            新要素行 = new フォトズテーブル().フォトズの一覧を得る(0, 登録日時);

            新要素行 = リンク切れを切る(新要素行);

            ループ数 = 新要素行.Count;

            this.Cursor = Cursors.Arrow;

            try
            {
                // Passing トークンP to Task.Run means a token already cancelled stops the task before
                // its body starts. Inside, every change to a collection or the view is marshalled
                // to the UI dispatcher.
                タスクP = Task.Run(async () =>
                    {
                        タスクPが完了した = false;
                        タスクPがキャンセルされた = false;

                        トークンP.ThrowIfCancellationRequested(); // Stop point
                        トークンP.ThrowIfCancellationRequested(); // Stop point

                        await TestListView.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            表示要素.Clear();
                            all表示要素.Clear();
                            
                    }));

                        トークンP.ThrowIfCancellationRequested(); // Stop point

                        for (int cnt = 0; cnt < ループ数; cnt++)
                        {
                            トークンP.ThrowIfCancellationRequested();

                            await TestListView.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // I_Order is set to the display position, so the third row added
                                // gets 2. Each BeginInvoke is awaited before cnt is incremented,
                                // so the lambda reads the intended cnt and not the loop's shared
                                // variable after it has moved on.
                                新要素行[cnt].I_Order = cnt;
                                表示要素.Add(新要素行[cnt]);
                                all表示要素.Add(新要素行[cnt]);

                            }));

                            トークンP.ThrowIfCancellationRequested();

                            await TestListView.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // Scrolling to each new row keeps the newest addition in view
                                // while the list grows.
                                TestListView.ScrollIntoView(新要素行[cnt]);
                            }));
                        }

                        // A short pause after the last row, before the view is scrolled back to
                        // the first one.
                        await Task.Delay(TimeSpan.FromMilliseconds(2.0));


                        if (新要素行.Count > 0)
                        {
                            await TestListView.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (新要素行.Count > 0)
                                {
                                    TestListView.ScrollIntoView(新要素行[0]);
                                }

                            }));
                        }

                    }, トークンP);

                // Awaiting a cancelled task throws an OperationCanceledException, which lands in
                // the catch below; a normal finish marks the task complete and clears the change
                // flag.
                await タスクP;
                タスクPが完了した = true;

                チェンジフラグTestPlaylists = false;
            }
            catch (OperationCanceledException Ex)
            {
                タスクPがキャンセルされた = true;
                チェンジフラグTestPlaylists = false;
            }
        }

        /// <summary>
        /// Lists the files directly inside the folder, without subfolders, and keeps those that
        /// ファイル判別 classifies as movie, image or music, in the order Directory.GetFiles returns
        /// them. A folder that does not exist gives an empty list.
        /// </summary>
        private List<string> 表示要素フルパスの一覧(string targetFolder)
        {
            List<string> Paths = new List<string>();

            if (!Directory.Exists(targetFolder))
            {
                return Paths;
            }

            foreach (string file in Directory.GetFiles(targetFolder, "*.*", SearchOption.TopDirectoryOnly))
            {
                if (GreatPlayer.Models.ファイル判別.Is_Movie(file) || GreatPlayer.Models.ファイル判別.Is_Image(file) || GreatPlayer.Models.ファイル判別.Is_Music(file))
                {
                    Paths.Add(file);
                }
                else
                {
                    //何もしない
                    continue;
                }
            }
            return Paths;
        }
        /// <summary>
        /// Shows the media files of one folder. It stops the other tasks, then cancels and awaits
        /// タスクE itself. Rows are built synchronously on the UI thread, and a background task then
        /// adds them one per dispatcher round trip with a 1 ms pause between rows.
        /// </summary>
        public async void エクスプローラーのフォトの表示(string フルパス)
        {
            ObservableCollection<フォトズテーブル> 新要素行 = new ObservableCollection<フォトズテーブル>();

            await タスクが終わっていなければ終了させるE();

            if (タスクE != null)
            {
                トークンソースE.Cancel(true); // Cancel the task.
                try
                {
                    await タスクE;
                }
                catch
                {

                }
                トークンソースE = null; // Dispose the CTS.
                タスクE = null;
            }

            

            新要素行.Clear();

            foreach (string file in 表示要素フルパスの一覧(フルパス))
            {
                int この行のハート値;

                // A file with no stored favourite level is registered with the current time,
                // unless a matching row already exists, and is shown with heart 0. Otherwise the
                // first stored row supplies the heart value.
                List<フォトズテーブル> フォトズテーブル表 = new フォトズテーブル().お気に入りレベルの取得(file);

                if (フォトズテーブル表.Count == 0)
                {
                    フォトズテーブル あるファイル = new フォトズテーブル()
                    {
                        S_Path = file,
                        S_RegisterDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff")
                    };

                    if (new フォトズテーブル().既に登録されている(0, file) == false)
                    {
                        new フォトズテーブル().アイテムの追加(あるファイル);
                    }
                    
                    この行のハート値 = 0;
                }
                else
                {
                    この行のハート値 = フォトズテーブル表[0].I_Heart;
                }

                // Display rows are new objects with a black brush, the bare file name as alias,
                // and the heart image matching their value.
                フォトズテーブル この行 = new フォトズテーブル()
                {
                    S_Path = file,
                    S_Alias = Path.GetFileName(file),
                    MyColor = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0)),
                    I_Heart = この行のハート値,
                    MyHeart = ハートの絵を返す(この行のハート値)
                };

                新要素行.Add(この行);
            }

            // The new token source is created only after the rows are built, so the worker below
            // watches a source that nothing has cancelled yet.
            トークンソースE = new CancellationTokenSource();
            トークンE = トークンソースE.Token;


            System.Windows.Application.Current.Properties["プレイリストタブが選択されているか"] = false;


            // DoEvents between the clears lets bound views process each removal before the next
            // step.
            DoEvents();
            表示要素.Clear();
            DoEvents();
            all表示要素.Clear();

            try { System.Windows.Application.Current.Properties["アイコンを描画する"] = true; }
            catch { }


            DoEvents();
            表示要素.Clear();
            all表示要素.Clear();

            try
            {
                int WaitTime = 1;
                タスクE = Task.Run(async () =>
                {
                    for (int cnt = 0; cnt < 新要素行.Count; cnt++)
                    {
                        トークンE.ThrowIfCancellationRequested(); // Stop point
                        await this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                // Cancellation is checked again on the UI thread, because a cancel
                                // can arrive between the worker's check and this lambda running.
                                // In that case no row is added and アイコンを描画する is set to false.
                                if (!トークンE.IsCancellationRequested)
                                {
                                    DoEvents();
                                    表示要素.Add(新要素行[cnt]);
                                    DoEvents();
                                    all表示要素.Add(新要素行[cnt]);

                                }
                                else
                                {
                                    System.Windows.Application.Current.Properties["アイコンを描画する"] = false;
                                }
                            }

                            catch
                            {
                                トークンソースE = null;
                                タスクE = null;
                            }
                        }));

                        await TestListView.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            TestListView.ScrollIntoView(新要素行[cnt]);
                        }));

                        // The 1 ms delay yields between rows so the dispatcher can render and
                        // handle input during a long fill.
                        await Task.Delay(TimeSpan.FromMilliseconds(WaitTime));
                    }
                }, トークンE);

                // The continuation runs on the UI context for every outcome of タスクE, because no
                // continuation options are given. Awaiting the continuation rather than タスクE means
                // the task's cancellation or fault is not rethrown here.
                await タスクE.ContinueWith(引数タスクE =>
                {
                    トークンソースE = null;
                    タスクE = null;

                    TestListView.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (新要素行.Count > 0)
                        {
                            TestListView.ScrollIntoView(新要素行[0]);
                        }
                    }));
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (OperationCanceledException ex)
            {
                トークンソースE = null;
                タスクE = null;

            }
            catch (ArgumentOutOfRangeException ex)
            {
                トークンソースE = null;
                タスクE = null;
            }

            // After the fill, the view is scrolled back to the first shown row, if any.
            if (表示要素.Count > 0)
            {
                TestListView.ScrollIntoView(表示要素[0]);
            }
        }

        /// <summary>
        /// Shows the play-count ranking. It records 0 as the last search choice, so that returning
        /// to the search tab replays this view, and resets the slice and hearts flags. The other
        /// tasks are stopped and タスクC is cancelled and awaited. The view is then filled the same
        /// way as the folder view, using タスクC and トークンC.
        /// </summary>
        public async void 再生回数TOP100表示_Click(object sender, RoutedEventArgs e)
        {
            TbcMain.SelectedIndex = 0;

            ハートが付いたフォトズの表示をクリックした = false;
            ムービースライス表示完了 = false;
            
            ObservableCollection<フォトズテーブル> 新要素行 = new ObservableCollection<フォトズテーブル>();

            System.Windows.Application.Current.Properties["検索で何が選ばれたか"] = 0;

            await タスクが終わっていなければ終了させるC();

            if (タスクC != null)
            {
                トークンソースC.Cancel(true); // Cancel the task.
                try
                {
                    await タスクC;
                }
                catch
                {

                }
                トークンソースC = null; // Dispose the CTS.
                タスクC = null;
            }

            List<再生情報テーブル> 再生履歴list = 再生回数TOP100の取得();

            新要素行.Clear();

            foreach (再生情報テーブル 一行の要素 in 再生履歴list)
            {
                // Each history row is cast to フォトズテーブル so that it can carry a heart value and
                // image.
                フォトズテーブル あるファイル = ((フォトズテーブル)一行の要素);

                List<フォトズテーブル> お気に入りレベル一覧 = new フォトズテーブル().お気に入りレベルの取得(一行の要素.S_Path);

                if (お気に入りレベル一覧.Count > 0)
                {
                    フォトズテーブル 一つのお気に入りレベル = お気に入りレベル一覧[0];

                    あるファイル.I_Heart = 一つのお気に入りレベル.I_Heart;
                    あるファイル.MyHeart = ハートの絵を返す(一つのお気に入りレベル.I_Heart);
                }
                else
                {
                    // Files with no stored favourite level get heart 0 and the transparent image.
                    あるファイル.I_Heart = 0;
                    あるファイル.MyHeart = ハートの絵を返す(0);
                }
                // The heart lookup runs for every history row, but only files that still exist are
                // shown, so the view can hold fewer rows than the ranking.
                if (File.Exists(あるファイル.S_Path))
                {
                    // Pumps the dispatcher on each kept row so the UI stays responsive during this
                    // synchronous loop.
                    DoEvents();
                    新要素行.Add(あるファイル);
                }
            }

            トークンソースC = new CancellationTokenSource();
            トークンC = トークンソースC.Token;

            // Returns before touching application properties when no Application instance exists.
            if (Application.Current == null)
            {
                return;
            }

            Application.Current.Properties["プレイリストタブが選択されているか"] = false;

            DoEvents();
            表示要素.Clear();
            DoEvents();
            all表示要素.Clear();
            Application.Current.Properties["アイコンを描画する"] = true;

            DoEvents();
            表示要素.Clear();

            try
            {
                int WaitTime = 1;
                タスクC = Task.Run(async () =>
                {
                    for (int cnt = 0; cnt < 新要素行.Count; cnt++)
                    {
                        トークンC.ThrowIfCancellationRequested(); // Stop point

                        await this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                // Checked again on the UI thread: a cancel that arrives after the
                                // worker's check stops further adds and sets アイコンを描画する to false.
                                if (!トークンC.IsCancellationRequested)
                                {
                                    DoEvents();
                                    表示要素.Add(新要素行[cnt]);
                                    DoEvents();
                                    all表示要素.Add(新要素行[cnt]);

                                }
                                else
                                {
                                    Application.Current.Properties["アイコンを描画する"] = false;
                                }
                            }

                            catch
                            {
                                // Any exception while adding a row clears タスクC and its token
                                // source.
                                トークンソースC = null;
                                タスクC = null;
                            }
                        }));

                        //ListView.ScrollIntoView を利用して、表示要素の一番上を調整
                        await TestListView.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            TestListView.ScrollIntoView(新要素行[cnt]);
                        }));

                        // A 1 ms pause between rows so the UI can render each one as it arrives.
                        await Task.Delay(TimeSpan.FromMilliseconds(WaitTime));


                    }
                }, トークンC);

                // Runs on the UI context whatever the outcome; it clears the task fields and
                // scrolls back to the first row.
                await タスクC.ContinueWith(引数タスクC =>
                {
                    トークンソースC = null;
                    タスクC = null;

                    TestListView.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (新要素行.Count > 0)
                        {
                            TestListView.ScrollIntoView(新要素行[0]);
                        }
                    }));

                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (OperationCanceledException ex)
            {
                トークンソースC = null;
                タスクC = null;
            }
            catch (ArgumentOutOfRangeException ex)
            {
                トークンソースC = null;
                タスクC = null;
            }

            // Scrolls to the first shown row once the fill has finished.
            if (表示要素.Count > 0)
            {
                TestListView.ScrollIntoView(表示要素[0]);
            }

        }
    }
}
