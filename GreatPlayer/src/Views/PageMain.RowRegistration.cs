/*
 * Loads media files into the list view one row at a time. 重複なしmediaFilesを表に登録 starts a background
 * task that walks the files, stops at the first cancellation on トークンK, and awaits 一行を表に登録 for each
 * one. That method builds the row on the dispatcher, inserts a favorite record for a file that has
 * none, and appends the row to both 表示要素 and all表示要素. It then scrolls to the new row and pauses
 * for WaitTime. When the task ends, 表示完了フラグの立ち下げ clears the shared task and token-source fields
 * and scrolls back to the top.
 */
using GreatPlayer.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace GreatPlayer.Views
{
    /// <summary>
    /// PageMain.xaml の相互作用ロジック
    /// </summary>
    public partial class PageMain : Page
    {
        #region "フィールド"
        static readonly string うたまっぷホームページURL = "http://www.utamap.com/";
        private static readonly System.Text.Encoding エンコーディング = System.Text.Encoding.GetEncoding("Shift_JIS");

        #endregion

        #region "デリゲート"
        public delegate System.Windows.Point GetPosition(System.Windows.IInputElement element);

        public delegate void UpdateフォトズテーブルのクリアHandler();

        public delegate void Update表示要素選択Handler(string path);
        #endregion

        #region "ドラッグロジック ラッパー"
        private void 重複なしmediaFilesを表に登録(IEnumerable<一行の要素> 重複なしmediaFiles, int WaitTime)
        {
            // Each row is awaited before the next starts, so rows appear in input order and never
            // overlap.
            タスクK = Task.Run(async delegate
            {
                foreach (一行の要素 mediaFile in 重複なしmediaFiles)
                {
                    トークンK.ThrowIfCancellationRequested();

                    await 一行を表に登録(mediaFile, WaitTime);
                }
            });
            // The scheduler is taken from the calling thread, so this must be called on the UI
            // thread for the continuation to touch TestListView. ContinueWith has no options here,
            // so the continuation runs after success, cancellation or a fault alike.
            タスクK.ContinueWith(表示完了フラグの立ち下げ, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// The keyword results' step: shows the row at index, with no pause of its own (the caller
        /// waits between rows).
        /// </summary>
        private Task キーワード検索した情報を表示する(IEnumerable<一行の要素> 重複なしmediaFiles, int index)
        {
            // ElementAt walks the sequence again on each call and throws if index is past its end.
            // A WaitTime of 0 makes the final delay finish at once.
            return 一行を表に登録(重複なしmediaFiles.ElementAt(index), 0);
        }

        /// <summary>
        /// Shows one file as a row: its memo, its heart, and a registration of a file not known yet.
        /// </summary>
        private async Task 一行を表に登録(一行の要素 mediaFile, int WaitTime)
        {
            // Awaiting the dispatcher operation waits until this delegate has actually run on the
            // UI thread.
            await Dispatcher.BeginInvoke(new Action(delegate
            {
                try
                {
                    //トークンによる終了要求の検索
                    if (トークンK.IsCancellationRequested == false)
                    {
                        // A file that is neither movie nor image gets no row. Instead it clears
                        // the application-wide icon flag.
                        if (ファイル判別.Is_Movie(mediaFile.FilePath) || ファイル判別.Is_Image(mediaFile.FilePath))
                        {
                            一行の要素 一行 = new 一行の要素();
                            //ファイル名
                            一行.FileName = System.IO.Path.GetFileName(mediaFile.FilePath);


                            //メモ
                            一行.メモ = new DB操作().メモの内容(mediaFile.FilePath);

                            //現在のi_heart状況検索
                            var サーチ結果リスト = new フォトズテーブル().お気に入りレベルの取得(mediaFile.FilePath);

                            // An empty result means no favorite record exists, so a new one is
                            // inserted and the row starts at level 0.
                            if (サーチ結果リスト.Count == 0) //追加
                            {
                                フォトズテーブル フォトズテーブルオブジェクト = new フォトズテーブル
                                {
                                    S_Path = mediaFile.FilePath,
                                    S_RegisterDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),

                                };

                                //既に登録されているファイルのノイズ対策
                                if (!new フォトズテーブル().既に登録されている(0, mediaFile.FilePath))
                                {
                                    new フォトズテーブル().アイテムの追加(フォトズテーブルオブジェクト);
                                }
                                一行.お気に入り度 = 0;

                            }
                            else
                            {
                                // Only the first matching record is used.
                                フォトズテーブル foreachオブジェクト = サーチ結果リスト[0];
                                var 村内のフォトズテーブルIHert = foreachオブジェクト.I_Heart;
                                一行.お気に入り度 = 村内のフォトズテーブルIHert;
                            }


                            //パス
                            一行.FilePath = mediaFile.FilePath;

                            //ハート
                            if (一行.お気に入り度 > 0)
                            {
                                // The stored level is reduced to its sign, so 3 becomes 1 and -2
                                // becomes -1. ハートの絵を返す therefore only ever receives -1, 0 or 1.
                                一行.お気に入り度 = 1;
                            }
                            else if (一行.お気に入り度 == 0)
                            {
                                一行.お気に入り度 = 0;
                            }
                            else if (一行.お気に入り度 < 0)
                            {
                                一行.お気に入り度 = -1;
                            }
                            一行.ハート = ハートの絵を返す(一行.お気に入り度);

                            DoEvents();
                            // The same row object goes into both collections, so a later edit to
                            // it shows in each.
                            表示要素.Add(一行);

                            DoEvents();

                            all表示要素.Add(一行);
                        }
                        else
                        {
                            //アイコンを描画しない
                            System.Windows.Application.Current.Properties["アイコンを描画する"] = false;
                        }
                    }
                }
                catch
                {
                    // A row that fails ends the whole load, so it is not left running untracked.
                    トークンソースK?.Cancel();
                    トークンソースK = null;
                    タスクK = null;
                }
            }));
            // Keeps the newest row in view while loading. With 5 rows this scrolls to index 4.
            await TestListView.Dispatcher.BeginInvoke(new Action(delegate
            {
                if (表示要素.Count > 0)
                {
                    TestListView.ScrollIntoView(表示要素[表示要素.Count - 1]);
                }
            }));
            await Task.Delay(TimeSpan.FromMilliseconds(WaitTime));
            ムービースライス表示完了 = false;
        }

        /// <summary>
        /// After this runs, a new load can start with fresh task and token fields.
        /// </summary>
        private void 表示完了フラグの立ち下げ(Task task)
        {

            トークンソースK = null;
            タスクK = null;

            //一番上にスクロールバーを戻す
            TestListView.Dispatcher.BeginInvoke(new Action(delegate {
                if (表示要素.Count > 0)
                {
                    TestListView.ScrollIntoView(表示要素[0]);
                }
            }));
            選択インデックスK = -1;
        }
        #endregion

    }
}
