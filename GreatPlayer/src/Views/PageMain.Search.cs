/*
 * Fills the page's shared list view with rows chosen by several searches: recently played items,
 * heart-marked items, a word search on aliases, a word search on keyword memos, and an entry
 * picked from the keyword list. It also adds files to a playlist from a folder, a file dialog, a
 * single passed path or a folder sync. Every search handler runs the same sequence: stop its own
 * earlier loader task and token (R, H, SA, SK or K), gather rows whose files exist into a local
 * collection, clear 表示要素 and all表示要素, then add the rows one by one from a background loop through
 * the dispatcher. The handlers share state through Application.Current.Properties keys for the
 * chosen search, icon drawing and whether the playlist tab is selected.
 */
using LibVLCSharp.Shared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using GreatPlayer.Models;
using static GreatPlayer.Models.プレイリスツテーブル;
using WinForms = System.Windows.Forms;
using Microsoft.Win32;
using 再生DB = System.Data.DataSet;
using System.Runtime.CompilerServices;
using HtmlAgilityPack;
using static System.Windows.Media.Brushes;

namespace GreatPlayer.Views
{
	/// <summary>
	/// PageMain.xaml の相互作用ロジック
	/// </summary>
	public partial class PageMain : Page
	{
        // 最近再生されたフォトズの表示
        public async void 最近再生されたTOP100の表示_Click(object sender, RoutedEventArgs e)
        {
            // Switches to the first tab and clears the heart-view flags, so code that reads them
            // treats the list as not being the heart view.
            TbcMain.SelectedIndex = 0;
            ハートが付いたフォトズの表示をクリックした = false;
            ムービースライス表示完了 = false;

            var 新要素行 = new ObservableCollection<フォトズテーブル>();

            // Records which search filled the list: 1 here, 2 for hearts, 3 for alias text and 4
            // for keyword memos.
            Application.Current.Properties["検索で何が選ばれたか"] = 1;

            // The earlier loader is stopped in two steps. First the helper is awaited, then any
            // task still held is cancelled and awaited with its exception swallowed. Clearing both
            // fields afterwards lets the new run start from a null task.
            await タスクが終わっていなければ終了させるR();
            if (タスクR != null)
            {
                トークンソースR.Cancel(true);
                try
                {
                    await タスクR;
                }
                catch
                {
                }

                トークンソースR = null;
                タスクR = null;
            }

            // このページで使う３つのメソッド1番目
            List<再生情報テーブル> 取得した再生情報 = 最近再生されたTOP100の取得();

            // A row is kept only when a favourite-level record exists for its path and the file is
            // still on disk. A row with no record is dropped even if the file exists.
            新要素行.Clear();
            foreach (再生情報テーブル item in 取得した再生情報)
            {
                // Each play record is converted to the display row type so that its heart fields
                // can be set before display.
                フォトズテーブル work = (フォトズテーブル)item;

                var ハートの探りに使用する = new フォトズテーブル().お気に入りレベルの取得(item.S_Path);
                if (ハートの探りに使用する.Count > 0)
                {
                    // Any stored level above zero is shown as one heart. For example, level 3
                    // gives I_Heart 1, and level 0 gives I_Heart 0.
                    if (ハートの探りに使用する[0].I_Heart > 0)
                    {
                        work.I_Heart = 1;
                        work.MyHeart = ハートの絵を返す(1);
                    }
                    else
                    {
                        work.I_Heart = 0;
                        work.MyHeart = ハートの絵を返す(0);
                    }

                    if (File.Exists(work.S_Path))
                    {
                        DoEvents();
                        新要素行.Add(work);
                    }
                }
            }

            // A fresh token source is created only after the old one was cancelled and cleared, so
            // the new loop cannot be stopped by the earlier cancel.
            トークンソースR = new CancellationTokenSource();
            トークンR = トークンソースR.Token;
            // Marks the playlist tab as not selected, because the list now shows search results
            // instead of a playlist.
            if (System.Windows.Application.Current != null)
                System.Windows.Application.Current.Properties["プレイリストタブが選択されているか"] = false;

            DoEvents();
            表示要素.Clear();

            DoEvents();
            all表示要素.Clear();

            // Turns icon drawing on for the rows about to be added. The loader turns it off again
            // if it sees a cancel.
            System.Windows.Application.Current.Properties["アイコンを描画する"] = true;

            DoEvents();
            表示要素.Clear();

            try
            {
                // Each added row is followed by a 1 ms delay, so the UI gets time to render
                // between rows.
                int WaitTime = 1;
                // The loop runs on the thread pool, but every change to the bound collections and
                // the list view is posted to the UI thread through the dispatcher.
                タスクR = Task.Run(async () =>
                {
                    int cnt = 0;
                    while (cnt < 新要素行.Count)
                    {
                        // Cancellation is checked before each row. A cancel ends the loop with
                        // OperationCanceledException, which leaves the rows already added in
                        // place.
                        トークンR.ThrowIfCancellationRequested();

                        // The posted action is awaited before cnt is incremented. Because of that,
                        // the closure reads the same cnt that was checked. For example, with 3
                        // rows it posts indexes 0, 1 and 2, and never 3.
                        await Dispatcher.BeginInvoke(
                            new Action(
                                () =>
                                {
                                    try
                                    {
                                        // A cancel can arrive between posting and running. In that
                                        // case the row is skipped and icon drawing is switched
                                        // off.
                                        if (トークンR.IsCancellationRequested == false)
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
                                        // Any failure while adding a row clears the task and token
                                        // fields. The loop itself keeps going.
                                        トークンソースR = null;
                                        タスクR = null;
                                    }
                                }
                            )
                        );

                        // Scrolls to each row as it arrives, so the view follows the growing list.
                        await TestListView.Dispatcher.BeginInvoke(
                            new Action(
                                () =>
                                {
                                    TestListView.ScrollIntoView(新要素行[cnt]);
                                }
                            )
                        );

                        await Task.Delay(TimeSpan.FromMilliseconds(WaitTime));
                        cnt++;
                    }
                }, トークンR);
                // ContinueWith with no options runs however the loop ended: finished, cancelled or
                // faulted. It runs on the UI context captured here and always clears the task and
                // token, then scrolls back to the first gathered row.
                await タスクR.ContinueWith((引数タスクR) =>
                {
                    トークンソースR = null;
                    タスクR = null;

                    TestListView.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (新要素行.Count > 0)
                        {
                            TestListView.ScrollIntoView(新要素行[0]);
                        }
                    }));
                }, TaskScheduler.FromCurrentSynchronizationContext());

            }
            catch (OperationCanceledException)
            {
                トークンソースR = null;
                タスクR = null;
            }
            catch (ArgumentOutOfRangeException)
            {
                トークンソースR = null;
                タスクR = null;
            }

            // Runs after the load has ended and returns the view to its top. On an empty result
            // nothing is scrolled.
            if (表示要素.Count > 0)
            {
                TestListView.ScrollIntoView(表示要素[0]);
            }
        }

        // ハートがフュッタフォトズの表示
        public async void ハートが付いたフォトズの表示_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the other searches, this handler clears the heart flag only at the end,
            // setting it to true after loading.
            TbcMain.SelectedIndex = 0;

            var 新要素行 = new ObservableCollection<フォトズテーブル>();

            Application.Current.Properties["検索で何が選ばれたか"] = 2;

            await タスクが終わっていなければ終了させるH();
            if (タスクH != null)
            {
                トークンソースH.Cancel(true);
                try
                {
                    await タスクH;
                }
                catch
                {
                }

                トークンソースH = null;
                タスクH = null;
            }

            // このページで使う３つのメソッド２番目
            List<フォトズテーブル> firstWork = new フォトズテーブル().ハートが付いたフォトズの一覧を得る(0);
            // A null list ends the handler before anything is cleared, so the previous rows stay
            // on screen.
            if (firstWork == null)
                return;

            // The heart list goes through ハートの重複を除く before display. A null result also returns
            // early with the old view kept.
            List<フォトズテーブル> Work = ハートの重複を除く(firstWork);

            新要素行.Clear();

            if (Work == null)
                return;

            Application.Current.Properties["アイコンを描画する"] = true;

            foreach (var item in Work)
            {
                // Every row from this list is shown with one heart, whatever level it stored. Rows
                // whose files no longer exist are skipped.
                item.I_Heart = 1;
                item.MyHeart = ハートの絵を返す(1);

                if (File.Exists(item.S_Path))
                {
                    DoEvents();
                    新要素行.Add(item);
                }
            }

            // The rest follows the same loader sequence as the recently played handler, but with
            // the H task, token source and token.
            トークンソースH = new CancellationTokenSource();
            トークンH = トークンソースH.Token;

            System.Windows.Application.Current.Properties["プレイリストタブが選択されているか"] = false;

            DoEvents();
            表示要素.Clear();

            DoEvents();
            all表示要素.Clear();

            System.Windows.Application.Current.Properties["アイコンを描画する"] = true;

            DoEvents();
            表示要素.Clear();

            try
            {
                int WaitTime = 1;
                タスクH = Task.Run(async () =>
                {
                    int cnt = 0;
                    while (cnt < 新要素行.Count)
                    {
                        トークンH.ThrowIfCancellationRequested();

                        await Dispatcher.BeginInvoke(
                            new Action(
                                () =>
                                {
                                    try
                                    {
                                        if (トークンH.IsCancellationRequested == false)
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
                                        トークンソースH = null;
                                        タスクH = null;
                                    }
                                }
                            )
                        );

                        await TestListView.Dispatcher.BeginInvoke(
                            new Action(
                                () =>
                                {
                                    TestListView.ScrollIntoView(新要素行[cnt]);
                                }
                            )
                        );

                        await Task.Delay(TimeSpan.FromMilliseconds(WaitTime));
                        cnt++;
                    }
                }, トークンH);

                await タスクH.ContinueWith((引数タスクH) =>
                {
                    トークンソースH = null;
                    タスクH = null;

                    TestListView.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (新要素行.Count > 0)
                        {
                            TestListView.ScrollIntoView(新要素行[0]);
                        }
                    }));
                }, TaskScheduler.FromCurrentSynchronizationContext());



            }
            catch (OperationCanceledException)
            {
                トークンソースH = null;
                タスクH = null;
            }
            catch (ArgumentOutOfRangeException)
            {
                トークンソースH = null;
                タスクH = null;
            }

            if (表示要素.Count > 0)
            {
                TestListView.ScrollIntoView(表示要素[0]);
            }

            // The heart-view flag is set only once the load has ended. The other search handlers
            // set it false at their start.
            ハートが付いたフォトズの表示をクリックした = true;
            ムービースライス表示完了 = false;

        }

        /// <summary>
        /// Repeats the heart-list load with the same H task and token fields, but without switching
        /// tabs. Calling it while a heart load is running cancels that load first.
        /// </summary>
        private async void ハートが付いたフォトズの表示からのムービースライスの作成()
        {

            var 新要素行 = new ObservableCollection<フォトズテーブル>();

            Application.Current.Properties["検索で何が選ばれたか"] = 2;

            await タスクが終わっていなければ終了させるH();
            if (タスクH != null)
            {
                トークンソースH.Cancel(true);
                try
                {
                    await タスクH;
                }
                catch
                {
                }

                トークンソースH = null;
                タスクH = null;
            }

            // このページで使う３つのメソッド２番目
            var 第一作業 = new フォトズテーブル().ハートが付いたフォトズの一覧を得る(0);
            // A null source list returns before the view is touched.
            if (第一作業 == null)
                return;


            var Work = ハートの重複を除く(第一作業);

            新要素行.Clear();

            if (Work == null)
                return;

            Application.Current.Properties["アイコンを描画する"] = true;

            foreach (var item in Work)
            {
                item.I_Heart = 1;
                item.MyHeart = ハートの絵を返す(1);

                if (File.Exists(item.S_Path))
                {
                    DoEvents();
                    新要素行.Add(item);
                }
            }

            トークンソースH = new CancellationTokenSource();
            トークンH = トークンソースH.Token;

            System.Windows.Application.Current.Properties["プレイリストタブが選択されているか"] = false;

            DoEvents();
            表示要素.Clear();

            DoEvents();
            all表示要素.Clear();

            System.Windows.Application.Current.Properties["アイコンを描画する"] = true;

            DoEvents();
            表示要素.Clear();

            try
            {
                int WaitTime = 1;
                タスクH = Task.Run(async () =>
                {
                    int cnt = 0;
                    while (cnt < 新要素行.Count)
                    {
                        トークンH.ThrowIfCancellationRequested();

                        await Dispatcher.BeginInvoke(
                            new Action(
                                () =>
                                {
                                    try
                                    {
                                        if (トークンH.IsCancellationRequested == false)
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
                                        トークンソースH = null;
                                        タスクH = null;
                                    }
                                }
                            )
                        );

                        await TestListView.Dispatcher.BeginInvoke(
                            new Action(
                                () =>
                                {
                                    TestListView.ScrollIntoView(新要素行[cnt]);
                                }
                            )
                        );

                        await Task.Delay(TimeSpan.FromMilliseconds(WaitTime));
                        cnt++;
                    }
                }, トークンH);

                await タスクH.ContinueWith((引数タスクH) =>
                {
                    トークンソースH = null;
                    タスクH = null;

                    TestListView.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (新要素行.Count > 0)
                        {
                            TestListView.ScrollIntoView(新要素行[0]);
                        }
                    }));
                }, TaskScheduler.FromCurrentSynchronizationContext());



            }
            catch (OperationCanceledException)
            {
                トークンソースH = null;
                タスクH = null;
            }
            catch (ArgumentOutOfRangeException)
            {
                トークンソースH = null;
                タスクH = null;
            }

            if (表示要素.Count > 0)
            {
                TestListView.ScrollIntoView(表示要素[0]);
            }

            // Leaves the heart-view flag true and the slice-done flag false, the same as the click
            // handler.
            ハートが付いたフォトズの表示をクリックした = true;
            ムービースライス表示完了 = false;

        }


        #region 文字列で検索

        /// <summary>
        /// Reduces the list to one row for each S_Path, using DistinctByKey keyed on the path.
        /// </summary>
        private List<フォトズテーブル> 文字列検索で重複を除く(List<フォトズテーブル> data)
        {
            return data.DistinctByKey(d => d.S_Path).ToList();
        }


        //  文字列検索下
        public async void Btn文字列検索_Click(object sender, RoutedEventArgs e)
        {
            // Resets the tab and both heart-view flags before searching, as the recently played
            // handler does.
            TbcMain.SelectedIndex = 0;
            ハートが付いたフォトズの表示をクリックした = false;
            ムービースライス表示完了 = false;


            var 新要素行 = new ObservableCollection<フォトズテーブル>();

            // Value 3 marks the alias text search in the shared properties.
            Application.Current.Properties["検索で何が選ばれたか"] = 3;

            await タスクが終わっていなければ終了させるSA();
            if (タスクSA != null)
            {
                トークンソースSA.Cancel(true);
                try
                {
                    await タスクSA;
                }
                catch
                {
                }

                トークンソースSA = null;
                タスクSA = null;
            }

            //// 文字列検索下使用
            var work = Txb検索文字列.Text;
            // Blank or whitespace-only input skips the search entirely. 新要素行 stays empty, so the
            // list is cleared and nothing is loaded.
            if (work.Trim() != "")
            {
                List<string> SearchWords = new List<string>();

                if (work != null)
                {
                    work = work.Replace('\u3000', ' ');
                    // Runs of spaces give empty entries from Split. Contains("") is true, so an
                    // empty word filters nothing out.
                    SearchWords = work.Split(' ').ToList();
                }

                // Starts from every row of the table, and each word then narrows the query
                // further.
                IEnumerable<フォトズテーブル> data = new フォトズテーブル().フォトズテーブルの全取得().Select(a => a);
                if (SearchWords.Count() > 0)
                {
                    foreach (string Word in SearchWords)
                    {
                        // Each Where is chained onto the last one, so a row must contain every
                        // word in its alias, ignoring case. Each pass of the foreach captures its
                        // own Word, so earlier filters keep their own words.
                        data = data.Where(a => a.S_Alias.ToLower().Contains(Word.ToLower()));
                    }
                }

                // Keeps one row per path and materialises the filtered query with ToList before
                // the file checks run.
                data = data.DistinctByKey(d => d.S_Path).ToList();

                新要素行.Clear();
                foreach (var item in data)
                {
                    // Only rows whose file still exists reach the loader.
                    if (File.Exists(item.S_Path))
                    {
                        DoEvents();
                        新要素行.Add(item);
                    }
                }
            }

            // From here the SA task and token run the same paced loader used by the other
            // searches.
            トークンソースSA = new CancellationTokenSource();
            トークンSA = トークンソースSA.Token;

            System.Windows.Application.Current.Properties["プレイリストタブが選択されているか"] = false;

            DoEvents();
            表示要素.Clear();

            DoEvents();
            all表示要素.Clear();

            System.Windows.Application.Current.Properties["アイコンを描画する"] = true;

            DoEvents();
            表示要素.Clear();

            try
            {
                int WaitTime = 1;
                タスクSA = Task.Run(async () =>
                {
                    int cnt = 0;
                    while (cnt < 新要素行.Count)
                    {
                        トークンSA.ThrowIfCancellationRequested();

                        await Dispatcher.BeginInvoke(
                            new Action(
                                () =>
                                {
                                    try
                                    {
                                        if (トークンSA.IsCancellationRequested == false)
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
                                        トークンソースSA = null;
                                        タスクSA = null;
                                    }
                                }
                            )
                        );

                        await TestListView.Dispatcher.BeginInvoke(
                            new Action(
                                () =>
                                {
                                    TestListView.ScrollIntoView(新要素行[cnt]);
                                }
                            ));

                        await Task.Delay(TimeSpan.FromMilliseconds(WaitTime));
                        cnt++;
                    }
                }, トークンSA);

                await タスクSA.ContinueWith((引数タスクSA) =>
                {
                    トークンソースSA = null;
                    タスクSA = null;

                    TestListView.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (新要素行.Count > 0)
                        {
                            TestListView.ScrollIntoView(新要素行[0]);
                        }
                    }));
                }, TaskScheduler.FromCurrentSynchronizationContext());



            }
            catch (OperationCanceledException)
            {
                トークンソースSA = null;
                タスクSA = null;
            }
            catch (ArgumentOutOfRangeException)
            {
                トークンソースSA = null;
                タスクSA = null;
            }

            if (表示要素.Count > 0)
            {
                TestListView.ScrollIntoView(表示要素[0]);
            }

        }

        #endregion


        #region キーワードで検索
        public async void Btnキーワード文字列検索_Click(object sender, RoutedEventArgs e)
        {

            // Resets the tab and the heart-view flags before the keyword search.
            TbcMain.SelectedIndex = 0;
            ハートが付いたフォトズの表示をクリックした = false;
            ムービースライス表示完了 = false;

            var 新要素行 = new ObservableCollection<フォトズテーブル>();

            // Value 4 marks the keyword memo search.
            Application.Current.Properties["検索で何が選ばれたか"] = 4;

            await タスクが終わっていなければ終了させるSK();
            if (タスクSK != null)
            {
                トークンソースSK.Cancel(true);
                try
                {
                    await タスクSK;
                }
                catch
                {
                }

                トークンソースSK = null;
                タスクSK = null;
            }

            //// キーワード検索下使用
            var work = Txbキーワード検索文字列.Text;
            // Blank input skips the search, leaving an empty result that clears the list.
            if (work.Trim() != "")
            {
                List<string> SearchWords = new List<string>();

                if (work != null)
                {
                    // Full-width spaces are treated as word separators, as in the alias search.
                    work = work.Replace('\u3000', ' ');
                    SearchWords = work.Split(' ').ToList();
                }

                // Searches the keyword table rows, matching on the memo text instead of the alias.
                IEnumerable<ファイル> data = new キーワードテーブル().全文().Select(a => a);
                if (SearchWords.Count() > 0)
                {
                    foreach (string Word in SearchWords)
                    {
                        // Every word must appear in the memo, ignoring case. The filters are
                        // chained, so all of them must match.
                        data = data.Where(a => a.メモ.ToLower().Contains(Word.ToLower()));
                    }
                }

                // Keeps one row per path before the rows are converted.
                data = data.DistinctByKey(d => d.パス).ToList();
                IEnumerable<ファイル> newdatas = data;

                Application.Current.Properties["アイコンを描画する"] = true;

                新要素行.Clear();

                
                
                foreach (var item in newdatas)
                {
                    // Builds a display row from the keyword row: its path, alias and memo. The
                    // text colour is set to black.
                    var newData = new フォトズテーブル();
                    
                    newData.S_Path = item.パス;
                    newData.S_Alias = item.エイリアス;
                    newData.S_Keyword = item.メモ;

                    newData.MyColor = Brushes.Black;

                    var ハートの探りに使用する = new フォトズテーブル().お気に入りレベルの取得(item.パス);

                    // A keyword row is shown only if a favourite-level record exists for its path,
                    // the row passes プレイリストに存在するか, and the file exists.
                    if (ハートの探りに使用する.Count > 0)
                    {
                        // Only a stored level of exactly 1 shows a heart here. Level 2, for
                        // example, gives I_Heart 0, while the recently played handler would show
                        // it as hearted.
                        if (ハートの探りに使用する[0].I_Heart == 1)
                        {
                            newData.I_Heart = 1;
                            newData.MyHeart = ハートの絵を返す(1);
                        }
                        else
                        {
                            newData.I_Heart = 0;
                            newData.MyHeart = ハートの絵を返す(0);
                        }

                        if (プレイリストに存在するか(newData))
                        {
                            if (File.Exists(newData.S_Path))
                            {
                                DoEvents();
                                新要素行.Add(newData);
                            }
                        }
                    }
                }
            }

            // The SK task and token drive the same paced loader as the other searches.
            トークンソースSK = new CancellationTokenSource();
            トークンSK = トークンソースSK.Token;

            System.Windows.Application.Current.Properties["プレイリストタブが選択されているか"] = false;

            DoEvents();
            表示要素.Clear();

            DoEvents();
            all表示要素.Clear();

            System.Windows.Application.Current.Properties["アイコンを描画する"] = true;

            DoEvents();
            表示要素.Clear();

            try
            {
                int WaitTime = 1;
                タスクSK = Task.Run(async () =>
                {
                    int cnt = 0;
                    while (cnt < 新要素行.Count)
                    {
                        トークンSK.ThrowIfCancellationRequested();

                        await Dispatcher.BeginInvoke(
                            new Action(
                                () =>
                                {
                                    try
                                    {
                                        if (トークンSK.IsCancellationRequested == false)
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
                                        トークンソースSK = null;
                                        タスクSK = null;
                                    }
                                }
                            )
                        );

                        await TestListView.Dispatcher.BeginInvoke(
                            new Action(
                                () =>
                                {
                                    TestListView.ScrollIntoView(新要素行[cnt]);
                                }
                            )
                        );

                        await Task.Delay(TimeSpan.FromMilliseconds(WaitTime));
                        cnt++;
                    }
                }, トークンSK);
                await タスクSK.ContinueWith((引数タスクSK) =>
                {
                    トークンソースSK = null;
                    タスクSK = null;

                    TestListView.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (新要素行.Count > 0)
                        {
                            TestListView.ScrollIntoView(新要素行[0]);
                        }
                    }));
                }, TaskScheduler.FromCurrentSynchronizationContext());



            }
            catch (OperationCanceledException)
            {
                トークンソースSK = null;
                タスクSK = null;
            }
            catch (ArgumentOutOfRangeException)
            {
                トークンソースSK = null;
                タスクSK = null;
            }

            if (表示要素.Count > 0)
            {
                TestListView.ScrollIntoView(表示要素[0]);
            }
        }

        #endregion

        #region キーワードリスト

        // キーワードリスト操作
        public void 選択キーワードの表示(int キーワード選択インデックス)
        {
            // -1 means nothing is selected, so no display is attempted.
            if (キーワード選択インデックス == -1)
            {
                return;
            } 

            // Any failure reading the entry is swallowed and leaves the view unchanged, including
            // an index past the end of キーワードリスト.
            try
            {
                // The entry's S_Alias is used as the keyword text for the search.
                string キーワード = キーワードリスト[キーワード選択インデックス].S_Alias;

                表示Fromキーワード(キーワード);

            }
            catch
            {
            }
        }


        /// <summary>
        /// Shows the rows found for a keyword. チェンジフラグKeyWordLists is held true while the load is
        /// set up and is reset in the finally block.
        /// </summary>
        private async void 表示Fromキーワード(string キーワード)
        {
            チェンジフラグKeyWordLists = true;

            // A running keyword load is cancelled and awaited first. Icon drawing is switched off
            // so the cancelled load stops drawing.
            if (タスクK != null)
            {
                トークンソースK.Cancel(true);
                Application.Current.Properties["アイコンを描画する"] = false;
                try
                {
                    await タスクK;
                }
                catch
                {
                }
                トークンソースK = null;
                タスクK = null;
            }

            トークンソースK = new CancellationTokenSource();
            トークンK = トークンソースK.Token;

            // Reads the selection from the KeyWordLists control itself, not from the caller's
            // index. -1 there returns before the lists are cleared.
            選択インデックスK = KeyWordLists.SelectedIndex;

            if (選択インデックスK == -1)
            {
                return;
            }

            表示要素.Clear();

            all表示要素.Clear();
            DoEvents();

            Application.Current.Properties["アイコンを描画する"] = true;

            var 検索リスト = new List<一行の要素>();
            // The rows come from 検索 with the keyword. Rows whose FilePath no longer exists are
            // then dropped.
            var mediaFiles = 検索(キーワード);

            
            // 存在しないファイルの行を除く
            foreach (var clm in mediaFiles)
            {
                if (File.Exists(clm.FilePath))
                {
                    検索リスト.Add(clm);
                }
            }


            // The rows passed to the display step are those of files that exist, with duplicates
            // removed by Distinct, which uses the row type's own equality.
            var 重複なしmediaFiles = 検索リスト.Select(x => x).Distinct();


            try
            {
                // Counting the rows runs the deferred Distinct query once to get the loop bound.
                // The loop then hands the same lazy sequence and the current index to
                // キーワード検索した情報を表示する for each row.
                int databaseSongs = 重複なしmediaFiles.Count();
                int WaitTime = 1;
                タスクK = Task.Run(async () =>
                {
                    int cnt = 0;
                    while (cnt < databaseSongs)
                    {
                        // A cancel before a row ends the loop and keeps the rows already shown.
                        トークンK.ThrowIfCancellationRequested();
                        await キーワード検索した情報を表示する(重複なしmediaFiles, cnt);
                        await Task.Delay(TimeSpan.FromMilliseconds(WaitTime));
                        cnt++;
                    }
                }, トークンK);

                // 表示完了フラグの立ち下げ runs on the UI context after the loop ends, whether it finished,
                // was cancelled or faulted.
                await タスクK.ContinueWith(表示完了フラグの立ち下げ, TaskScheduler.FromCurrentSynchronizationContext());

            }
            catch (OperationCanceledException)
            {
                トークンソースK = null;
                タスクK = null;
            }
            catch (ArgumentOutOfRangeException)
            {
                トークンソースK = null;
                タスクK = null;
            }
            finally
            {
                // Always clears the change flag when the try block exits, even on the caught
                // exceptions.
                チェンジフラグKeyWordLists = false;
            }

        }

        #endregion



        /// <summary>
        /// Adds every file in one chosen folder. Directory.GetFiles lists only the top level,
        /// without filtering by extension.
        /// </summary>
        private void フォルダの追加(object sender, RoutedEventArgs e)
        {
            var Work = new WinForms.FolderBrowserDialog();

            Work.Description = "追加するフォルダを選択してください。";

            // With no playlist selected, a playlist is created and index 0 is selected before the
            // dialog opens. This happens even if the dialog is then cancelled.
            if (選択インデックス == -1)
            {
                プレイリスト追加();
                選択インデックス = 0;
            }

            if (Work.ShowDialog() == WinForms.DialogResult.OK)
            {
                // All paths in the folder are passed on. Which files become rows is decided by
                // ファイルのパスからフォトズの追加.
                var files = Directory.GetFiles(Work.SelectedPath);

                ファイルのパスからフォトズの追加(files);
            }
        }

        private void ファイルの追加(object sender, RoutedEventArgs e)
        {
            //プレイリスト選択・追加
            WinForms.OpenFileDialog openFileDialog1 = new WinForms.OpenFileDialog();
            // Several files can be picked at once, and all chosen names are passed on together.
            openFileDialog1.Multiselect = true;
            openFileDialog1.Title = "追加するファイルを選択してください。";

            // The same rule as for folders applies: a playlist is created and selected first if
            // none is selected.
            if (選択インデックス == -1)
            {
                プレイリスト追加();
                選択インデックス = 0;
            }

            if (openFileDialog1.ShowDialog() == WinForms.DialogResult.OK)
            {
                ファイルのパスからフォトズの追加(openFileDialog1.FileNames);
            }

        }



        // 特別ファイルの追加
        public void 特別ファイルの追加(string ファイルパス)
        {
            // Always creates a playlist and selects index 0 before adding the single path,
            // whatever was selected before.
            プレイリスト追加();
            選択インデックス = 0;

            var Work = new List<string>();
            Work.Add(ファイルパス);

            // The user is told before the add, then asked whether to sync the folder afterwards.
            System.Windows.MessageBox.Show("再生ファイルを追加します", APP_NAME, MessageBoxButton.OK, MessageBoxImage.Information);

            ファイルのパスからフォトズの追加(Work.ToArray());

            // フォルダ同期
            if (System.Windows.MessageBox.Show("フォルダ同期しますか？", APP_NAME, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // The sync handler ignores its sender and event arguments, so passing null for
                // both is enough.
                フォルダの同期(null, null);
            }
        }

        // フォルダ同期
        private void フォルダの同期(object sender, RoutedEventArgs e)
        {
            // Adds the paths returned by 差分の一覧です when it is given the playlist's current file
            // list.
            IEnumerable<string> 差分 = 差分の一覧です(プレイリストのファイルの一覧です());
            ファイルのパスからフォトズの追加(差分.ToArray());
        }


    }
}
