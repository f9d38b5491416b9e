/*
 * Drives the two main views of the page, a list of photo records (表示要素 shown in TestListView) and
 * a grid of movie-slice rows (スライス要素 shown in DG1), and keeps them and the stored tables in step.
 * Switching tabs rebuilds one collection from the other, and grid edits are written back by
 * deleting the selected playlist's stored records and re-adding the rows in grid order. Mouse
 * handlers hit-test rows to set the shared rowIndex field, which the copy, cut, paste, delete and
 * heart handlers then act on. Playback is requested only by writing items and flags into
 * Application.Current.Properties for other code to read.
 */
namespace GreatPlayer.Views {
    using GreatPlayer.Models;
    using LibVLCSharp.Shared;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Web;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Imaging;

    public partial class PageMain : Page {
        /// <summary>
        /// Returns null while the playlist ListView is still generating containers, and also when
        /// the item at index has no realized container, for example when it is scrolled out of a
        /// virtualized view.
        /// </summary>
        private ListViewItem GetPlaylistsItem(int index) {
            if (this.TestPlaylists.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated) {
                return null;
            }

            var lvitem = this.TestPlaylists.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
            return lvitem;
        }

        /// <summary>
        /// Auto-scrolls the playlist list during a drag so the row under the pointer comes into
        /// view; a result of -1 (pointer over no row) is ignored by the range check.
        /// </summary>
        private void LvPlaylists_DragOver(object sender, DragEventArgs e) {
            int rowIndex = this.GetPlaylistsCurrentRowIndex(pos => e.GetPosition(pos));
            if (rowIndex >= 0 && rowIndex <= this.プレイリスツリスト.Count - 1) {
                this.TestPlaylists.ScrollIntoView(this.プレイリスツリスト[rowIndex]);
            }
        }
        /// <summary>
        /// Linear scan that stops at the first row whose container reports the pointer inside it;
        /// rows without a generated container never match, so the result is -1 when nothing
        /// matches.
        /// </summary>
        private int GetPlaylistsCurrentRowIndex(GetPosition pos) {
            int curIndex = -1;
            for (int i = 0; i < this.プレイリスツリスト.Count; i++) {
                var itm = this.GetPlaylistsRowItem(i);
                if (this.GetMouseTargetRow(itm, pos)) {
                    curIndex = i;
                    break;
                }
            }
            return curIndex;
        }
        /// <summary>
        /// Null when containers are not generated yet or the row at index is not realized; callers
        /// treat null as "pointer not over this row".
        /// </summary>
        private ListViewItem GetPlaylistsRowItem(int index) {
            if (this.TestPlaylists.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated) {
                return null;
            }

            var lvitem = this.TestPlaylists.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
            return lvitem;
        }

        /// <summary>
        /// Only file-system drops are handled; any other data format leaves the playlists
        /// untouched.
        /// </summary>
        private void LvPlaylists_Drop(object sender, DragEventArgs e) {
            if (e.Data.GetDataPresent(DataFormats.FileDrop)) {
                // Placeholder name; both branches below overwrite it, so a dropped path that is
                // neither a folder nor a file creates nothing.
                string プレイリスツ名 = "あたらしいプレイリスト";
                var 中身はなに配列 = e.Data.GetData(DataFormats.FileDrop) as string[];
                // Each dropped path produces its own playlist, so dropping three folders creates
                // three playlists.
                foreach (var 中身はなに in 中身はなに配列) {
                    if (Directory.Exists(中身はなに)) {
                        // Path.GetFileNameWithoutExtension on a folder path drops anything after
                        // the last dot, so a folder "Best.Hits" yields a playlist named "Best".
                        プレイリスツ名 = Path.GetFileNameWithoutExtension(中身はなに);
                        this.タイトルを指定してプレイリスト追加(プレイリスツ名);
                        // Directory.GetFiles is not recursive, so only files directly inside the
                        // folder are considered.
                        string[] a = Directory.GetFiles(中身はなに);
                        IEnumerable<フォトズテーブル> フォトズ列 = a.Select(
                            f => new フォトズテーブル() { S_Alias = Path.GetFileNameWithoutExtension(f), S_Path = f, MyColor = new SolidColorBrush(Colors.Black), }
                        );
                        List<フォトズテーブル> list = フォトズ列.ToList<フォトズテーブル>();
                        // Cleared before counting, so 順番カウント always starts at 0 and the kept files
                        // get orders 0, 1, 2, ... in GetFiles order.
                        this.仮想表示要素.Clear();
                        int 順番カウント = this.仮想表示要素.Count;
                        foreach (フォトズテーブル フォトズテーブル in list) {
                            // Movies, images and music are all kept with the same handling; any
                            // other file type is skipped without taking an order number.
                            if (ファイル判別.Is_Movie(フォトズテーブル.S_Path) || ファイル判別.Is_Image(フォトズテーブル.S_Path)) {
                                フォトズテーブル.I_Order = 順番カウント;
                                順番カウント += 1;
                                this.仮想表示要素.Add(フォトズテーブル);
                            } else if (ファイル判別.Is_Music(フォトズテーブル.S_Path)) {
                                フォトズテーブル.I_Order = 順番カウント;
                                順番カウント += 1;
                                this.仮想表示要素.Add(フォトズテーブル);
                            }
                        }

                        // Points the selection at the first entry before the whole virtual
                        // collection is saved.
                        this.選択インデックス = 0;
                        this.仮想フォトズの全保存();
                    } else if (File.Exists(中身はなに)) {
                        プレイリスツ名 = Path.GetFileNameWithoutExtension(中身はなに);
                        this.タイトルを指定してプレイリスト追加(プレイリスツ名);
                        this.仮想表示要素.Clear();
                        int 順番カウント = this.仮想表示要素.Count;

                        // An unsupported file type still creates the playlist, but it is saved
                        // with no entries.
                        if (ファイル判別.Is_Movie(中身はなに) || ファイル判別.Is_Image(中身はなに)) {
                            this.仮想表示要素.Add(new フォトズテーブル {
                                S_Alias = Path.GetFileNameWithoutExtension(中身はなに),
                                S_Path = 中身はなに,
                                I_Order = 順番カウント++,
                                MyColor = new SolidColorBrush(Colors.Black),
                            });
                        } else if (ファイル判別.Is_Music(中身はなに)) {
                            this.仮想表示要素.Add(new フォトズテーブル {
                                S_Alias = Path.GetFileNameWithoutExtension(中身はなに),
                                S_Path = 中身はなに,
                                I_Order = 順番カウント++,
                                MyColor = new SolidColorBrush(Colors.Black),
                            });
                        }
                        this.仮想フォトズの全保存();
                        this.プレイリスツの全保存();
                        Application.Current.Properties["CURSOR"] = Cursors.Arrow;
                    }
                }
            }
        }

        /// <summary>
        /// Dates are brought to one representation in both tables before the query, so the
        /// recent-songs lookup compares like values.
        /// </summary>
        private ObservableCollection<フォトズテーブル> 最近追加されたTOP100の取得() {
            ObservableCollection<フォトズテーブル> フォトズテーブルの読み込み = new ObservableCollection<フォトズテーブル>();
            new フォトズテーブル().登録日時の表現を統一する();
            new プレイリスツテーブル().登録日時の表現を統一する();
            var 最近追加された曲リスト = new フォトズテーブル().最近追加された曲の取得();
            // Starts at the smaller of 30 and the list size. The count is decremented after each
            // add and the loop stops once it reaches zero. So 40 songs yield 30 items, while 5
            // songs yield all 5.
            int フォトズカウンタ = 30;
            if (最近追加された曲リスト.Count < 30) {
                フォトズカウンタ = 最近追加された曲リスト.Count;
            }
            foreach (フォトズテーブル フォトズ引数 in 最近追加された曲リスト) {
                フォトズテーブルの読み込み.Add(フォトズ引数);
                フォトズカウンタ -= 1;
                if (フォトズカウンタ <= 0) {
                    break;
                }
            }
            return フォトズテーブルの読み込み;
        }
        /// <summary>
        /// The artist name is percent-encoded with the page's エンコーディング; the fixed parameter strings
        /// are appended unchanged after it.
        /// </summary>
        private string SearchUrlFrom歌手名(string 歌手名) {
            string 歌手名URL = HttpUtility.UrlEncode(歌手名, エンコーディング);
            string 空白 = "%8C%9F%26%23160%3B%26%23160%3B%26%23160%3B%8D%F5";
            return うたまっぷホームページURL + "searchkasi.php?searchname=artist" + "&word=" + 歌手名URL + "&act=search&search_by_keyword=" + 空白 + "&sortname=1&pattern=1";
        }

        /// <summary>
        /// Same null rules as the playlist helpers: no container before generation finishes or for
        /// a row that is not realized.
        /// </summary>
        private DataGridRow GetRowItem(int index) {
            if (this.DG1.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated) {
                return null;
            }
            var lvitem = this.DG1.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
            return lvitem;
        }

        /// <summary>
        /// The exact-type test rejects any visual that is not a DataGridRow, including null; bounds
        /// and pointer are both taken in the row's own coordinates so Contains compares like with
        /// like.
        /// </summary>
        private bool GetMouseTargetRowDG(Visual theTarget, GetPosition position) {
            if (theTarget == null || theTarget.GetType() != typeof(DataGridRow)) {
                return false;
            }
            System.Windows.Rect rect = VisualTreeHelper.GetDescendantBounds(theTarget);
            Point point = position((IInputElement)theTarget);
            return rect.Contains(point);
        }
        /// <summary>
        /// Returns the first grid row under the pointer, or -1; this value becomes the rowIndex
        /// used by the context-menu handlers.
        /// </summary>
        private int GetCurrentRowIndexDG(GetPosition pos) {
            int curIndex = -1;
            for (int i = 0; i < this.DG1.Items.Count; ++i) {
                System.Windows.Controls.DataGridRow itm = GetRowItem(i);
                if (GetMouseTargetRowDG(itm, pos)) {
                    curIndex = i;
                    break;
                }
            }
            return curIndex;
        }

        /// <summary>
        /// Converts the click point into which of up to six slices in a row was hit.
        /// </summary>
        private int 選択された番号の取得(object sender, MouseButtonEventArgs e) {
            var DG1 = sender as DataGrid;
            // クリックされたポイントを取得
            Point position = e.GetPosition(DG1);
            //クリックされたポイントからスライスの選択番項目を割り出す
            int 番号 = (int)((position.X - 24.0) / 128.0);
            // Any column outside 0 to 5 falls back to the first slice.
            if (番号 < 0 || 番号 > 5) {
                番号 = 0;
            }
            // Rows repeat every 144 units after a 25 offset, and the top 63 of each band selects
            // slice 0: Y = 50 gives 25 % 144 = 25, so 0; Y = 100 gives 75, so the column result
            // stands. Y below 25 gives a negative remainder, which also selects 0.
            if ((position.Y - 25.0) % 144.0 < 63.0) {
                番号 = 0;
            }
            return 番号;
        }
        private void DG1_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e) {
            this.番号 = this.選択された番号の取得(sender, e);
            int selectedRow = this.DG1.SelectedIndex;
            // With no grid selection, the row stored earlier under "DG選択位置" is used instead.
            if (this.DG1.SelectedIndex == -1) {
                selectedRow = (int)Application.Current.Properties["DG選択位置"];
                番号 = this.番号;
            }
            Application.Current.Properties["選択行"] = selectedRow;
            if (selectedRow < 0) {
                return;
            }
            // Bounds checks guard the cast below against a stale stored row index.
            if (selectedRow >= this.スライス要素.Count) {
                return;
            }
            フォトズテーブル selectedRowObject = (フォトズテーブル)this.スライス要素[selectedRow];
            // On the first tab the record is removed and re-added so only one stored record keeps
            // this path, as the existing note says.
            if (this.TabControlMain.SelectedIndex == 0) {
                // (同じパスのものが残存しないように)いったん削除したものを再度登録し直す
                new フォトズテーブル().アイテムの削除(selectedRowObject);
                フォトズテーブル フォトズ = (フォトズテーブル)((フォトズテーブル)selectedRowObject).Clone();
                new フォトズテーブル().アイテムの追加(フォトズ);
                // Copies the play date and count back onto the grid row so it matches the record
                // handed to the player.
                selectedRowObject.S_PlayDateTime = フォトズ.S_PlayDateTime;
                selectedRowObject.I_PlayCount = フォトズ.I_PlayCount;

                // The heart image is built from I_Heart here so the item given to the player
                // already carries it.
                フォトズ.MyHeart = this.ハートの絵を返す(フォトズ.I_Heart);
                Application.Current.Properties["番号"] = 番号;
                Application.Current.Properties["再生項目"] = フォトズ;
                Application.Current.Properties["再生指示キック"] = true;
            } else if (this.TabControlMain.SelectedIndex != 0) {
                フォトズテーブル データベース用一行の要素 = (フォトズテーブル)((フォトズテーブル)selectedRowObject).Clone();
                selectedRowObject.S_PlayDateTime = データベース用一行の要素.S_PlayDateTime;
                selectedRowObject.I_PlayCount = データベース用一行の要素.I_PlayCount;

                データベース用一行の要素.MyHeart = this.ハートの絵を返す(データベース用一行の要素.I_Heart);
                if (new フォトズテーブル().既に登録されている(0, selectedRowObject.S_Path)) {
                    new フォトズテーブル().アイテムの更新(0, データベース用一行の要素);
                } else {
                    new フォトズテーブル().アイテムの追加(データベース用一行の要素);
                }
                Application.Current.Properties["番号"] = 番号;
                Application.Current.Properties["再生項目"] = データベース用一行の要素;
                Application.Current.Properties["再生指示キック"] = true;
            }

            // Every grid row is copied in full into a new collection, so the stored "要素行" list is
            // not affected by later edits to the grid.
            ObservableCollection<フォトズテーブル> 要素行同士 = new ObservableCollection<フォトズテーブル>();
            foreach (一行の要素 ストレージ用スライス行 in this.スライス要素) {
                var 保存用フォトズ = new GreatPlayer.Models.フォトズテーブル().フォトズテーブルの全コピー((フォトズテーブル)ストレージ用スライス行);
                要素行同士.Add(保存用フォトズ);
            }
            Application.Current.Properties["要素行"] = 要素行同士;
            Application.Current.Properties["要素数"] = 要素行同士.Count;
            // These flags are only raised here; acting on them is left to whatever reads the
            // application properties.
            Application.Current.Properties["ビデオ画面に遷移指令"] = true;
            Application.Current.Properties["OnDropエスケープ"] = false;
        }

        private void DG1_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            // Remembers the pressed row in the shared rowIndex field; a press outside any row
            // starts no drag.
            rowIndex = this.GetCurrentRowIndexDG(pos => e.GetPosition(pos));
            if (rowIndex < 0) {
                return;
            }

            // DoDragDrop blocks until the drop finishes, so DG1_Drop runs while this handler is
            // still on the stack.
            DragDrop.DoDragDrop(DG1, DG1.SelectedItems, DragDropEffects.Move);
        }

        private void TestListView_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e) {
        }
        /// <summary>
        /// A right-click also sets rowIndex, so the context-menu command that follows acts on the
        /// row under the pointer.
        /// </summary>
        private void DG1_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e) {
            this.DG1_右クリック = true;
            rowIndex = this.GetCurrentRowIndexDG(new GetPosition(e.GetPosition));
        }
        /// <summary>
        /// Copies the grid's items into a list so the hovered row can be found by index and
        /// scrolled into view.
        /// </summary>
        private void DG1_DragOver(object sender, DragEventArgs e) {
            try {
                IEnumerable 配列列 = DG1.ItemsSource as IEnumerable;
                List<一行の要素> コレクション配列 = new List<一行の要素>();
                foreach (var 一行 in 配列列) {
                    コレクション配列.Add((一行の要素)一行);
                }
                var rowIndex = this.GetCurrentRowIndexDG(new GetPosition(e.GetPosition));

                // When the pointer is over no row the index is -1 and this lookup throws; the
                // empty catch absorbs it and no scroll happens.
                DG1.ScrollIntoView(コレクション配列[rowIndex]);
            } catch {
            }
        }

        public void DG1_Drop(object sender, DragEventArgs e) {
            // The grid is saved before scrolling, so the stored order reflects the order after the
            // move.
            this.一行の要素の全保存();
            // rowIndex is the row pressed when the drag started, not the drop target; after a
            // delete it may lie past the end.
            if (rowIndex != -1 && rowIndex < this.スライス要素.Count) {
                var 変更内容 = this.スライス要素[rowIndex];
                if (this.スライス要素.Count > 0) {
                    // BeginInvoke defers the scroll until the dispatcher has finished the current
                    // drop processing.
                    DG1.Dispatcher.BeginInvoke(
                        new Action(
                            () => {
                                DG1.ScrollIntoView(変更内容);
                            }
                        )
                    );
                }
            }
        }

        /// <summary>
        /// Writes the grid back to storage for the selected playlist, only on the first tab.
        /// </summary>
        public void 一行の要素の全保存() {
            this.DoEvents();
            if (this.TabControlMain.SelectedIndex != 0) {
                return;
            }
            int count1 = this.プレイリスツリスト.Count;
            // With no playlists there is no register date to key the cleanup on, so nothing is
            // saved.
            if (count1 == 0) {
                return;
            }
            // 選択番号エラーを検知する
            if (this.選択インデックス == -1) {
                MessageBox.Show("!エラーが発生しました!");
                return;
            }

            // Playlistsを一度削除して作り直す
            new フォトズテーブル().アイテムのごみ掃除(this.プレイリスツリスト[this.選択インデックス].S_RegisterDateTime);

            //##新たなものを作る ==> ファイル一覧リストセルリプレース
            List<フォトズテーブル> ストレージ用スライスリスト = new List<フォトズテーブル>();
            // Each grid row is cast to フォトズテーブル, so the stored list holds the rows in their
            // current order.
            foreach (一行の要素 一行のスライス行 in this.スライス要素) {
                フォトズテーブル スライス行 = (フォトズテーブル)一行のスライス行;
                ストレージ用スライスリスト.Add(スライス行);
            }
            new フォトズテーブル().アイテムの追加(ストレージ用スライスリスト);
            this.フォトズの全保存();
        }

        /// <summary>
        /// Rebuilds the slice grid from the photo list and then redisplays the selected keyword.
        /// </summary>
        private async void ムービースライスの作成をしキーワードを再表示する() {
            this.チェンジフラグTabMain = true;
            // An empty photo list resets rowIndex and returns at once.
            if (this.表示要素.Count == 0) {
                rowIndex = -1;
                return;
            }
            this.DoEvents();
            this.スライス要素.Clear();
            this.DoEvents();
            // Task.Run only posts the work back to the UI dispatcher, so the await finishes before
            // any row is built; the loop itself runs later on the UI thread, where creating UI
            // images and touching DG1 is allowed.
            await Task.Run(
                () => {
                    //// ムービースライス再作成
                    this.DG1.Dispatcher.BeginInvoke(
                        new Action(
                            () => {
                                for (int i = 0; i < this.表示要素.Count; i++) {
                                    //// ムービースライス追加
                                    フォトズテーブル selected = new フォトズテーブル();
                                    selected = this.表示要素[i];

                                    一行の要素 row = new 一行の要素 {
                                        S_RegisterDateTime = selected.S_RegisterDateTime,
                                        FilePath = selected.S_Path,
                                        FileName = selected.S_Alias,
                                        メモ = selected.S_Keyword,
                                        お気に入り度 = selected.I_Heart,
                                        ハート = this.ハートの絵を返す(selected.I_Heart),
                                    };

                                    // Each row gets its duration text and, for movies only, a
                                    // thumbnail; other file types keep no FileImage.
                                    row.再生時間時間表記文字 = new データベース操作().再生時間表記文字を追加する(row);
                                    if (ファイル判別.Is_Movie(row.FilePath)) {
                                        row.FileImage = new 動画サムネイル().スライス(row.FilePath);
                                    }
                                    this.スライス要素.Add(row);
                                    this.DoEvents();
                                    // Scrolling to each new row as it is added, with DoEvents
                                    // between, shows the grid filling in step by step; the final
                                    // scroll returns to the top.
                                    this.DG1.ScrollIntoView(row);
                                }
                                this.DoEvents();
                                if (this.DG1.Items.Count > 0) {
                                    this.DG1.ScrollIntoView(this.スライス要素[0]);
                                }
                                this.rowIndex = 0;
                                // The completion flag is left unset while the heart-filtered view
                                // is active.
                                if (this.ハートが付いたフォトズの表示をクリックした == false) {
                                this.ムービースライス表示完了 = true;
                                }
                                this.チェンジフラグTabMain = false;
                                this.選択キーワードの表示(this.キーワード選択インデックス);
                            }
                        )
                    );
                }
            ).ContinueWith(
                (Task 引数タスクE) => {
                }
            );
        }
        /// <summary>
        /// Replays whichever search last produced the results, chosen by the integer stored under
        /// "検索で何が選ばれたか".
        /// </summary>
        private void ムービースライスの作成をせずに検索画面を再表示する() {
            //検索画面は、スライスの作成を一時的に無視して、現在地を検索画面のままにするルートに乗せられるので
            //検索終了時の最後の項目を見て、
            object 検索で何が選ばれたか = Application.Current.Properties["検索で何が選ばれたか"];
            // A missing or non-integer value, or a code outside 0 to 6, replays nothing.
            if (検索で何が選ばれたか is int) {
                switch ((int)検索で何が選ばれたか) {
                    case 0:
                        this.再生回数TOP100表示_Click(null, null);
                        break;
                    case 1:
                        this.最近再生されたTOP100の表示_Click(null, null);
                        break;
                    case 2:
                        this.ハートが付いたフォトズの表示_Click(null, null);
                        break;
                    case 3:
                        this.Btn文字列検索_Click(null, null);
                        break;
                    case 4:
                        this.Btnキーワード文字列検索_Click(null, null);
                        break;
                    case 5:
                        this.Btn文字列検索OR_Click(null, null);
                        break;
                    case 6:
                        this.Btnキーワード文字列検索OR_Click(null, null);
                        break;
                }
            }
        }
        /// <summary>
        /// Same rebuild as the keyword variant, except each photo is cast to a row as-is, no
        /// duration text is computed, and no keyword redisplay follows.
        /// </summary>
        private async void ムービースライスの作成() {
            this.チェンジフラグTabMain = true;
            if (this.表示要素.Count == 0) {
                rowIndex = -1;
                return;
            }
            this.DoEvents();
            this.スライス要素.Clear();
            this.DoEvents();
            await Task.Run(
                () => {
                    //// ムービースライス再作成
                    this.DG1.Dispatcher.BeginInvoke(
                        new Action(
                            () => {
                                for (int i = 0; i < this.表示要素.Count; i++) {
                                    //// ムービースライス追加
                                    フォトズテーブル selected = new フォトズテーブル();
                                    一行の要素 row = (一行の要素)this.表示要素[i];

                                    if (ファイル判別.Is_Movie(row.FilePath)) {
                                        row.FileImage = new 動画サムネイル().スライス(row.FilePath);
                                    }
                                    this.スライス要素.Add(row);
                                    this.DoEvents();
                                    this.DG1.ScrollIntoView(row);
                                }
                                this.DoEvents();
                                if (this.DG1.Items.Count > 0) {
                                    this.DG1.ScrollIntoView(this.スライス要素[0]);
                                }
                                this.rowIndex = 0;
                                if (this.ハートが付いたフォトズの表示をクリックした == false) {
                                this.ムービースライス表示完了 = true;
                                }
                                this.チェンジフラグTabMain = false;
                            }
                        )
                    );
                }
            ).ContinueWith(
                (Task 引数タスクE) => {
                }
            );
        }
        /// <summary>
        /// Rebuilds the photo list from the grid rows, synchronously on the calling thread.
        /// </summary>
        private void フォトズの作成() {
            this.チェンジフラグTabMain = true;
            if (this.スライス要素.Count == 0) {
                rowIndex = -1;
                return;
            }
            this.DoEvents();
            //// フォトズ再作成
            this.表示要素.Clear();
            this.DoEvents();
            for (int i = 0; i < this.スライス要素.Count; i++) {
                //// フォトズ追加
                フォトズテーブル selected = new フォトズテーブル();
                // Every row is cloned before it is added, so edits in the photo list do not reach
                // the grid's row objects.
                フォトズテーブル add = (フォトズテーブル)((フォトズテーブル)((フォトズテーブル)スライス要素[i]).Clone()).Clone();
                this.表示要素.Add(add);
                this.DoEvents();
                this.TestListView.ScrollIntoView(add);
            }
            this.DoEvents();
            if (this.TestListView.Items.Count > 0) {
                this.TestListView.ScrollIntoView(this.TestListView.Items[0]);
            }
            this.rowIndex = 0;
            if (this.ハートが付いたフォトズの表示をクリックした == false) {
            this.ムービースライス表示完了 = true;
            }
            this.チェンジフラグTabMain = false;
        }

        /// <summary>
        /// TabMainOld holds the previous tab, so only real 0-to-1 and 1-to-0 switches rebuild a
        /// view; repeated events for the same tab do nothing.
        /// </summary>
        private void TbcMain_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (this.TabMainOld == 0 && this.TbcMain.SelectedIndex == 1) {
                this.TabMainOld = 1;
                this.ムービースライスの作成();
            }
            if (this.TabMainOld == 1 && this.TbcMain.SelectedIndex == 0) {
                this.TabMainOld = 0;
                this.フォトズの作成();
            }
        }
        /// <summary>
        /// The playlist-tab menu wires five commands: cut, copy, paste, delete and heart toggle.
        /// </summary>
        private ContextMenu プレイリスツの時のムービースライスのコンテキストメニュー() {
            var myContextMenu = new ContextMenu() { Background = new SolidColorBrush(Colors.PaleGoldenrod) };
            System.Windows.Controls.MenuItem menuItem0 = メニュー("ムービースライスの編集(_E)", "imgPhoto.ico");
            System.Windows.Controls.MenuItem menuItem1 = メニュー("ムービースライスの切り取り(_T)", "img切り取り.png");
            System.Windows.Controls.MenuItem menuItem2 = メニュー("ムービースライスのコピー(_C)", "imgコピー.png");
            System.Windows.Controls.MenuItem menuItem3 = メニュー("ムービースライスの貼り付け(_P)", "img貼り付け.png");
            System.Windows.Controls.MenuItem menuItem4 = メニュー("ムービースライスの削除", "img削除.ico");
            System.Windows.Controls.MenuItem menuItem5 = メニュー("ムービースライスにハートを付ける外す(_H)", "red_Heart.ico");
            menuItem1.Click += this.ムービースライスの切り取り;
            menuItem2.Click += this.ムービースライスのコピー;
            menuItem3.Click += this.ムービースライスの貼り付け;
            menuItem4.Click += this.ムービースライスの削除;
            menuItem5.Click += this.ムービースライスにハートを付ける外す;
            myContextMenu.Items.Add(menuItem1);
            myContextMenu.Items.Add(menuItem2);
            myContextMenu.Items.Add(menuItem3);
            myContextMenu.Items.Add(menuItem4);
            myContextMenu.Items.Add(menuItem5);
            return myContextMenu;
        }
        /// <summary>
        /// Explorer, search and keyword menus offer only copy and a heart toggle, each with its own
        /// handler that refreshes that screen.
        /// </summary>
        private ContextMenu エクスプローラーの時のムービースライスのコンテキストメニュー() {
            var myContextMenu = new ContextMenu() { Background = new SolidColorBrush(Colors.PaleGoldenrod) };
            System.Windows.Controls.MenuItem menuItem0 = メニュー("フォトの編集(_E)", "imgPhoto.ico");
            System.Windows.Controls.MenuItem menuItem1 = メニュー("ムービースライスのコピー(_C)", "imgコピー.png");
            System.Windows.Controls.MenuItem menuItem2 = メニュー("ムービースライスにハートを付ける外す(_H)", "red_Heart.ico");
            menuItem1.Click += this.フォトのコピー;
            menuItem2.Click += this.ムービースライス_ハートを記録する_エクスプローラー画面;
            myContextMenu.Items.Add(menuItem1);
            myContextMenu.Items.Add(menuItem2);
            return myContextMenu;
        }
        private ContextMenu 検索の時のムービースライスのコンテキストメニュー() {
            var myContextMenu = new ContextMenu() { Background = new SolidColorBrush(Colors.PaleGoldenrod) };
            System.Windows.Controls.MenuItem menuItem0 = メニュー("フォトの編集(_E)", "imgPhoto.ico");
            System.Windows.Controls.MenuItem menuItem1 = メニュー("ムービースライスのコピー(_C)", "imgコピー.png");
            System.Windows.Controls.MenuItem menuItem2 = メニュー("ムービースライスにハートを付ける外す(_H)", "red_Heart.ico");
            menuItem1.Click += this.フォトのコピー;
            menuItem2.Click += this.ムービースライス_ハートを記録する＿検索画面;
            myContextMenu.Items.Add(menuItem1);
            myContextMenu.Items.Add(menuItem2);
            return myContextMenu;
        }
        private ContextMenu キーワードーの時のムービースライスのコンテキストメニュー() {
            var myContextMenu = new ContextMenu() { Background = new SolidColorBrush(Colors.PaleGoldenrod) };
            System.Windows.Controls.MenuItem menuItem0 = メニュー("フォトの編集(_E)", "imgPhoto.ico");
            System.Windows.Controls.MenuItem menuItem1 = メニュー("ムービースライスのコピー(_C)", "imgコピー.png");
            System.Windows.Controls.MenuItem menuItem2 = メニュー("ムービースライスにハートを付ける外す(_H)", "red_Heart.ico");
            menuItem1.Click += this.フォトのコピー;
            menuItem2.Click += this.ムービースライス_ハートを記録する＿キーワード画面;
            myContextMenu.Items.Add(menuItem1);
            myContextMenu.Items.Add(menuItem2);
            return myContextMenu;
        }

        /// <summary>
        /// Copy runs before delete so it still reads the row at rowIndex before that row is
        /// removed.
        /// </summary>
        private void ムービースライスの切り取り(object sender, RoutedEventArgs e) {
            this.ムービースライスのコピー(sender, e);
            this.ムービースライスの削除(sender, e);
        }
        /// <summary>
        /// The clipboard is copyPhotos, cleared and refilled with one item, taken from TestListView
        /// at the same index as the grid row.
        /// </summary>
        private void ムービースライスのコピー(object sender, RoutedEventArgs e) {
            int 選択Index = rowIndex;
            if (選択Index == -1) {
                return;
            }
            this.copyPhotos.Clear();
            フォトズテーブル フォトズ = (フォトズテーブル)TestListView.Items[選択Index];
            // Only the listed fields are copied; the brush and heart image are shared by reference
            // with the source item.
            フォトズテーブル フォトズ引数 = new フォトズテーブル {
                S_Alias = フォトズ.S_Alias,
                S_Path = フォトズ.S_Path,
                S_RegisterDateTime = フォトズ.S_RegisterDateTime,
                S_Keyword = フォトズ.S_Keyword,
                I_ColorA = フォトズ.I_ColorA,
                I_ColorR = フォトズ.I_ColorR,
                I_ColorG = フォトズ.I_ColorG,
                I_ColorB = フォトズ.I_ColorB,
                MyColor = フォトズ.MyColor,
                I_Heart = フォトズ.I_Heart,
                MyHeart = フォトズ.MyHeart,
            };
            copyPhotos.Add(フォトズ引数);
        }
        /// <summary>
        /// Removes the grid row at rowIndex and saves; rowIndex is left as it is.
        /// </summary>
        private void ムービースライスの削除(object sender, RoutedEventArgs e) {
            int 選択Index = rowIndex;
            if (選択Index == -1) {
                return;
            }
            this.スライス要素.RemoveAt(選択Index);
            this.DG1の変更を保存();
        }
        /// <summary>
        /// Pasting with nothing copied does nothing; with no playlist selected one is created and
        /// selected first.
        /// </summary>
        private void ムービースライスの貼り付け(object sender, RoutedEventArgs e) {
            if (copyPhotos.Count == 0) {
                return;
            }
            if (this.選択インデックス == -1) {
                this.プレイリスト追加();
                this.選択インデックス = 0;
            }
            フォトズテーブル フォトズ = copyPhotos[0];
            // A fresh copy is made on each paste, so pasting twice yields two separate items.
            フォトズテーブル フォトズ0 = new フォトズテーブル {
                S_Alias = フォトズ.S_Alias,
                S_Path = フォトズ.S_Path,
                S_RegisterDateTime = フォトズ.S_RegisterDateTime,
                S_Keyword = フォトズ.S_Keyword,
                I_ColorA = フォトズ.I_ColorA,
                I_ColorR = フォトズ.I_ColorR,
                I_ColorG = フォトズ.I_ColorG,
                I_ColorB = フォトズ.I_ColorB,
                MyColor = フォトズ.MyColor,
                I_Heart = フォトズ.I_Heart,
                MyHeart = フォトズ.MyHeart,
            };
            this.DoEvents();
            // The pasted item is appended to both the photo list and the grid, with a duration
            // text and a movie thumbnail built for the grid row.
            this.表示要素.Add(フォトズ0);
            this.TestListView.ScrollIntoView(フォトズ0);
            一行の要素 貼り付け行 = new 一行の要素 {
                FilePath = フォトズ.S_Path,
                FileName = フォトズ.S_Alias,
                メモ = フォトズ.S_Keyword,
                お気に入り度 = フォトズ.I_Heart,
                ハート = this.ハートの絵を返す(フォトズ.I_Heart),
            };
            貼り付け行.再生時間時間表記文字 = new データベース操作().再生時間表記文字を追加する(貼り付け行);
            if (ファイル判別.Is_Movie(貼り付け行.FilePath)) {
                貼り付け行.FileImage = new 動画サムネイル().スライス(貼り付け行.FilePath);
            }
            this.スライス要素.Add(貼り付け行);
            this.フォトズの全保存();
        }
        /// <summary>
        /// Toggles the heart on the grid row at rowIndex: お気に入り度 1 becomes 0, and any other value
        /// becomes 1.
        /// </summary>
        private void ムービースライスにハートを付ける外す(object sender, RoutedEventArgs e) {
            // Cleared before the index check, so it is false even when no row is selected.
            this.ムービースライス表示完了 = false;
            int 選択Index = rowIndex;
            if (選択Index == -1) {
                return;
            }
            一行の要素 スライス = this.スライス要素[選択Index];
            if (スライス.お気に入り度 == 1) {
                スライス.お気に入り度 = 0;
                スライス.ハート = this.ハートの絵を返す(0);
            } else {
                スライス.お気に入り度 = 1;
                スライス.ハート = this.ハートの絵を返す(1);
            }
            // Changes are written to storage only on the first tab.
            if (this.TabControlMain.SelectedIndex == 0) {
                this.DG1の変更を保存();
            }
            フォトズテーブル フォトズ = (フォトズテーブル)Application.Current.Properties["再生項目"];
            // If the toggled row is the item currently handed to the player (same path and
            // register date), that item's heart is updated too so both show the same state.
            if (スライス.FilePath == フォトズ.S_Path && スライス.S_RegisterDateTime == フォトズ.S_RegisterDateTime) {
                フォトズ.I_Heart = スライス.お気に入り度;
                フォトズ.MyHeart = (BitmapImage)スライス.ハート;
                Application.Current.Properties["再生項目"] = フォトズ;
            }
        }
        /// <summary>
        /// Toggles I_Heart on the photo at rowIndex (1 becomes 0, anything else 1), stores it, and
        /// redraws the explorer view for the current folder.
        /// </summary>
        private void ムービースライス_ハートを記録する_エクスプローラー画面(object sender, RoutedEventArgs e) {
            this.ムービースライス表示完了 = false;
            int 選択Index = rowIndex;
            if (選択Index == -1) {
                return;
            }
            フォトズテーブル フォトズ = 表示要素[選択Index];
            if (フォトズ.I_Heart == 1) {
                フォトズ.I_Heart = 0;
                フォトズ.MyHeart = this.ハートの絵を返す(0);
            } else {
                フォトズ.I_Heart = 1;
                フォトズ.MyHeart = this.ハートの絵を返す(1);
            }
            new フォトズテーブル().ハートの書き換え(フォトズ);
            this.エクスプローラーのフォトの表示(this.選択されたフルパス);
        }
        /// <summary>
        /// The photo's I_Heart and the grid row's お気に入り度 are flipped separately, each by its own
        /// test, before the grid and keyword view are rebuilt.
        /// </summary>
        private void ムービースライス_ハートを記録する＿キーワード画面(object sender, RoutedEventArgs e) {
            int 選択Index = rowIndex;
            if (選択Index == -1) {
                return;
            }
            フォトズテーブル フォトズ = 表示要素[選択Index];
            if (フォトズ.I_Heart == 1) {
                フォトズ.I_Heart = 0;
                フォトズ.MyHeart = this.ハートの絵を返す(0);
            } else {
                フォトズ.I_Heart = 1;
                フォトズ.MyHeart = this.ハートの絵を返す(1);
            }
            new フォトズテーブル().ハートの書き換え(フォトズ);
            一行の要素 一行 = スライス要素[rowIndex];
            if (一行.お気に入り度 == 0) {
                一行.お気に入り度 = 1;
                一行.ハート = this.ハートの絵を返す(1);
            } else {
                一行.お気に入り度 = 0;
                一行.ハート = this.ハートの絵を返す(0);
            }
            this.ムービースライス表示完了 = false;
            this.ムービースライスの作成をしキーワードを再表示する();
        }
    }
}
