/*
 * Command and drag handlers for the main page's playlist list and its media item list. They work
 * on two shared observable collections: プレイリスツリスト holds the playlists, and 表示要素 holds the items of
 * the selected playlist. Most handlers read the selection from TestPlaylists or TestListView and
 * record it in 選択インデックス or フォトズ選択インデックス. They then edit the bound record in place and persist it
 * through プレイリスツの全保存 or フォトズの全保存, so the screen and the database change together. Copy, cut and
 * paste go through the copyPhotos buffer, while Explorer paste and the two import commands bring
 * in outside data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;

namespace GreatPlayer.Views {
    /// <summary>
    /// PageMain.xaml の相互作用ロジック
    /// </summary>
    public partial class PageMain : Page {

        #region private
        /// <summary>
        /// Imports playlists and their items from the T_Player PRO database (Models.DB) into the
        /// current target database, after the user confirms. Playlists are imported first, then
        /// their items in one batch, because the items are looked up by each imported playlist's
        /// S_RegisterDateTime.
        /// </summary>
        private void ティープレイヤーのデータのインポート(object obj, RoutedEventArgs e) {
            if (MessageBox.Show("T_Player PRO のプレイリストをインポートします。", APP_NAME, MessageBoxButton.OKCancel) == MessageBoxResult.OK) {
                // The wait cursor is published through the application-wide "CURSOR" property and
                // reset to Arrow at the end. On Cancel, neither assignment runs.
                Application.Current.Properties["CURSOR"] = Cursors.Wait;
                var 取り込んだプレイリスト = new List<Models.プレイリスツテーブル>();
                foreach (Models.Playlist _play in new Models.DB().プレイリストの一覧を得る()) {
                    Models.プレイリスツテーブル プレイリスト = (Models.プレイリスツテーブル)_play;
                    // Imported rows are tagged with target database 0 before they are stored.
                    プレイリスト.I_TargetDB = 0;

                    // The heart image follows I_Heart: 1 shows a red heart, 0 a transparent icon
                    // and -1 a black heart. Any other value keeps the empty BitmapImage created
                    // here.
                    System.Windows.Media.Imaging.BitmapImage Heart = new System.Windows.Media.Imaging.BitmapImage( );
                    if (プレイリスト.I_Heart == 1) {
                        Heart = new System.Windows.Media.Imaging.BitmapImage( new Uri( "pack://application:,,,/Images/red_heart.png" ) );
                    }
                    else if (プレイリスト.I_Heart == 0) {
                        Heart = new System.Windows.Media.Imaging.BitmapImage( new Uri( "pack://application:,,,/Images/透明.ico" ) );
                    }
                    else if (プレイリスト.I_Heart == -1) {
                        Heart = new System.Windows.Media.Imaging.BitmapImage( new Uri( "pack://application:,,,/Images/black_heart.png" ) );
                    }
                    プレイリスト.MyHeart = Heart;
                    プレイリスト.MyColor = _play.Color;

                    // Each playlist is added both to the on-screen list and, through
                    // プレイリスツアイテムの追加, to ターゲットDB. It is also remembered for the item pass below.
                    プレイリスツリスト.Add(プレイリスト);
                    取り込んだプレイリスト.Add(プレイリスト);
                    new Models.プレイリスツテーブル().プレイリスツアイテムの追加(ターゲットDB, プレイリスト);
                }
                var data = new List<Models.フォトズテーブル>();
                // Items are gathered only for the playlists this import brought in.
                foreach (Models.プレイリスツテーブル プレイリスト in 取り込んだプレイリスト) {
                    foreach (Models.フォトズテーブル フォト in new Models.DB().プレイリストの一覧を得る(プレイリスト.S_RegisterDateTime)) {
                        data.Add(フォト);
                    }
                }
                // All gathered items are written in a single call rather than one per playlist.
                new Models.フォトズテーブル().アイテムの追加(data);
                MessageBox.Show("T_Player PRO のプレイリストがインポートされました。", APP_NAME, MessageBoxButton.OK);
                Application.Current.Properties["CURSOR"] = Cursors.Arrow;
            }
        }
        /// <summary>
        /// Imports T_VIDEO_LIBRARY data from Models.DBV in three steps: playlists, then every
        /// custom item row, then the old keyword table. Unlike the T_Player PRO import, items are
        /// not filtered by playlist, since all rows returned by カスタムの全文 are taken.
        /// </summary>
        private void ティービデオライブラリーのデータのインポート(object obj, RoutedEventArgs e) {
            if (MessageBox.Show("T_VIDEO_LIBRARY のプレイリストをインポートします。", APP_NAME, MessageBoxButton.OKCancel) == MessageBoxResult.OK) {
                Application.Current.Properties["CURSOR"] = Cursors.Wait;
                foreach (Models.大マイプレイリスト _big in new Models.DBV().大プレイリストの全文()) {
                    // The source row is cast to Playlist first and then to プレイリスツテーブル, going
                    // through the same conversion the T_Player PRO import uses.
                    Models.プレイリスツテーブル プレイリスト = (Models.プレイリスツテーブル)(Models.Playlist)_big;
                    プレイリスト.I_TargetDB = 0;

                    System.Windows.Media.Imaging.BitmapImage Heart = new System.Windows.Media.Imaging.BitmapImage( );
                    if (プレイリスト.I_Heart == 1) {
                        Heart = new System.Windows.Media.Imaging.BitmapImage( new Uri( "pack://application:,,,/Images/red_heart.png" ) );
                    }
                    else if (プレイリスト.I_Heart == 0) {
                        Heart = new System.Windows.Media.Imaging.BitmapImage( new Uri( "pack://application:,,,/Images/透明.ico" ) );
                    }
                    else if (プレイリスト.I_Heart == -1) {
                        Heart = new System.Windows.Media.Imaging.BitmapImage( new Uri( "pack://application:,,,/Images/black_heart.png" ) );
                    }
                    プレイリスト.MyHeart = Heart;
                    // The source has no colour here, so every imported playlist is shown in black.
                    プレイリスト.MyColor = new System.Windows.Media.SolidColorBrush( System.Windows.Media.Colors.Black );

                    プレイリスツリスト.Add(プレイリスト);
                    new Models.プレイリスツテーブル().プレイリスツアイテムの追加(ターゲットDB, プレイリスト);
                }
                var data = new List<Models.フォトズテーブル>();
                foreach (Models.マイプレイリスト fS in new Models.DBV().カスタムの全文()) {
                    Models.フォトズテーブル フォト = (Models.フォトズテーブル)fS;
                    // Items are tagged with target database 0, matching the playlists above.
                    フォト.I_TargetDB = 0;
                    data.Add(フォト);
                }
                new Models.フォトズテーブル().アイテムの追加(data);
                // Keywords from the old store are read by ImportOld and then written into the
                // keyword table in a separate call.
                var anss = new Models.キーワードテーブル().ImportOld();
                new Models.キーワードテーブル().キーワードテーブルに書き込み(anss);
                MessageBox.Show("T_VIDEO_LIBRARY のプレイリストがインポートされました。", APP_NAME, MessageBoxButton.OK);
                Application.Current.Properties["CURSOR"] = Cursors.Arrow;
            }
        }
        #endregion

        #region プレイリストを表示する

        #region プレイリスト
        /// <summary>
        /// Lets the user pick a colour for the selected playlist through the Windows Forms
        /// ColorDialog, then saves all playlists. Nothing happens when no playlist is selected or
        /// the dialog is cancelled.
        /// </summary>
        private void プレイリストの色の変更(object sender, RoutedEventArgs e) {
            if (TestPlaylists.SelectedIndex == -1) {
                return;
            }
            選択インデックス = TestPlaylists.SelectedIndex;


            var dialog = new System.Windows.Forms.ColorDialog();
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                var item = プレイリスツリスト[TestPlaylists.SelectedIndex];
                // The System.Drawing colour from the dialog is rebuilt as a WPF Color component by
                // component. MyColor drives the display, and the four I_Color fields keep the ARGB
                // bytes for storage.
                var color = System.Windows.Media.Color.FromArgb(dialog.Color.A, dialog.Color.R, dialog.Color.G, dialog.Color.B);
                item.MyColor = new System.Windows.Media.SolidColorBrush(color);
                item.I_ColorA = dialog.Color.A;
                item.I_ColorR = dialog.Color.R;
                item.I_ColorG = dialog.Color.G;
                item.I_ColorB = dialog.Color.B;

                プレイリスツの全保存();
            }
        }

        /// <summary>
        /// Renames the selected playlist through a Visual Basic InputBox that is pre-filled with
        /// the current alias.
        /// </summary>
        private void プレイリスト名前の変更(object sender, RoutedEventArgs e) {
            int idx = TestPlaylists.SelectedIndex;
            if (idx == -1) {
                return;
            }
            選択インデックス = idx;

            Models.プレイリスツテーブル レコード = プレイリスツリスト[idx];
            string Folder = レコード.S_Alias;

            string dlgFolder = Microsoft.VisualBasic.Interaction.InputBox("プレイリストの名前を入力してください", "お願い", Folder);
            // InputBox returns an empty string when cancelled, so cancelling and clearing the name
            // both leave the alias unchanged.
            if (dlgFolder == "") {
                return;
            }

            レコード.S_Alias = dlgFolder;
            プレイリスツの全保存();
        }

        /// <summary>
        /// Toggles the selected playlist's heart between 1 (red heart) and 0 (transparent), then
        /// saves all playlists. A value of -1 or any other value is left as it is, but the list is
        /// still saved.
        /// </summary>
        private void プレイリストにハート(object sender, RoutedEventArgs e) {
            int idx = TestPlaylists.SelectedIndex;
            if (idx == -1) {
                return;
            }

            選択インデックス = idx;

            Models.プレイリスツテーブル レコード = プレイリスツリスト[idx];

            if (レコード.I_Heart == 1) {
                レコード.I_Heart = 0;
                レコード.MyHeart = new System.Windows.Media.Imaging.BitmapImage( new Uri( "pack://application:,,,/Images/透明.ico" ) );
            }
            else if (レコード.I_Heart == 0) {
                レコード.I_Heart = 1;
                レコード.MyHeart = new System.Windows.Media.Imaging.BitmapImage( new Uri( "pack://application:,,,/Images/red_heart.png" ) );
            }
            プレイリスツの全保存();
        }

        #region 新規作成後……
        /// <summary>
        /// Returns the files that sit in the same folders as the given playlist files but are not
        /// yet in the playlist. For example, input {C:\a\1.mp4} with C:\a holding 1.mp4 and 2.mp4
        /// gives {C:\a\2.mp4}. Only the top level of each folder is read.
        /// </summary>
        private IEnumerable<string> 差分の一覧です(IEnumerable<string> in_ファイル一覧) {
            var フォルダの一覧 = プレイリストのフォルダの一覧です( in_ファイル一覧 );
            var ファイルの一覧 = new List<string>();
            // A folder that no longer exists has nothing to add.
            foreach (var フォルダ in フォルダの一覧.Where( Directory.Exists )) {
                ファイルの一覧.AddRange( Directory.GetFiles( フォルダ ) );
            }
            // The identity Select followed by Distinct drops paths that were listed twice. Like
            // the membership test below, this uses ordinal, case-sensitive string equality.
            var ss = ファイルの一覧.Select( ( x, index ) => x).Distinct();
            var anss = new List<string>();
            foreach(var s in ss) {
                bool ok = true;
                // Every candidate is compared against the whole input list, so the cost grows with
                // folder size times playlist size.
                foreach (var r in in_ファイル一覧) {
                    if (s == r) {
                        ok = false;
                    }
                }
                if (ok) {
                    anss.Add( s );
                }
            }
            return anss;
        }
        /// <summary>
        /// Maps each file path to its directory through Path.GetDirectoryName and returns each
        /// directory once.
        /// </summary>
        private IEnumerable<string> プレイリストのフォルダの一覧です(IEnumerable<string> in_ファイル一覧) {
            var _out = new List<string>();
            foreach (var file in in_ファイル一覧) {
                var フォルダ名 = Path.GetDirectoryName(file);
                _out.Add(フォルダ名);
            }
            return _out.Select((x, index) =>
            {
                return x;
            }).Distinct();
        }

        /// <summary>
        /// Collects the distinct item paths of the playlist selected in TestPlaylists, found by its
        /// S_RegisterDateTime. It expects a playlist to be selected; with none, item is null.
        /// </summary>
        private IEnumerable<string> プレイリストのファイルの一覧です() {
            var files = new List<string>();
            var item = (Models.プレイリスツテーブル)TestPlaylists.SelectedItem;
            var timestamp = item.S_RegisterDateTime;
            var fotoz = new Models.フォトズテーブル().プレイリスト名からフォトズの一覧を得る( timestamp );
            foreach (var _foto in fotoz) {
                files.Add( _foto.S_Path );
            }
            return files.Select((x, index) =>
            {
                return x;
            }).Distinct();
        }
        #endregion

        /// <summary>
        /// Sorts playlists by alias. The list is rebuilt from the rows in ターゲットDB rather than from
        /// the items on screen, and the result is then saved back.
        /// </summary>
        private void プレイリスツの並び替え(object sender, RoutedEventArgs e) {
            if (プレイリスツリスト.Count == 0) {
                return;
            }

            // プレイリスツの並び替え
            var anss = new Models.プレイリスツテーブル().プレイリストの一覧を得る(ターゲットDB).OrderBy(x => x.S_Alias);

            プレイリスツリスト.Clear();
            foreach (Models.プレイリスツテーブル obj in anss) {
                プレイリスツリスト.Add(obj);
            }
            プレイリスツの全保存();
        }

        private void 新規作成後エクスプローラー貼り付け(object sender, RoutedEventArgs e) {
            // The clipboard's file drop list is copied into a plain List<string> so that an empty
            // list can be detected before pasting.
            var files = Clipboard.GetFileDropList();
            var _files = new List<string>();
            foreach (var f in files) {
                _files.Add(f);
            }
            if (_files.Count == 0) {
                return;
            }

            貼り付け(ターゲットDB, _files);
        }

        /// <summary>
        /// Creates a playlist with the given title, places it at the top of the list, selects it
        /// and saves all playlists.
        /// </summary>
        private void タイトルを指定してプレイリスト追加(string タイトル) {
            // The item list is cleared first, because the new playlist starts with no items.
            表示要素.Clear();
            var newRecord = new Models.プレイリスツテーブル
            {
                S_RegisterDateTime = System.DateTime.Now.ToString( "yyyy-MM-dd HH:mm:ss:fff" ),
                MyColor = new System.Windows.Media.SolidColorBrush( System.Windows.Media.Colors.Black ),
                S_Alias = タイトル,
                I_Order = プレイリスツリスト.Count,
            };
            if (プレイリスツリスト.Count == 0) {
                プレイリスツリスト.Add( newRecord );
            }
            else {
                プレイリスツリスト.Insert( 0, newRecord );
            }
            // DoEvents lets the list display the new row before selection index 0 is set and the
            // list is saved.
            DoEvents();

            選択インデックス = 0;
            プレイリスツの全保存();
        }

        /// <summary>
        /// Pastes the paths held in the copyPhotos buffer through 貼り付け into ターゲットDB. It returns
        /// early when the buffer is empty.
        /// </summary>
        private void 新規作成後フォト貼り付け(object sender, RoutedEventArgs e) {
            var files = new List<string>();
            foreach (var file in copyPhotos) {
                files.Add(file.S_Path);
            }
            if (files.Count == 0) {
                return;
            }
            貼り付け(ターゲットDB, files);
        }
        #endregion

        #region フォト
        /// <summary>
        /// Adds files and folders from the clipboard's file drop list to the current item list.
        /// Dropped folders contribute only their top-level files, and only movie, image or music
        /// files are kept.
        /// </summary>
        private void エクスプローラー貼り付け(object sender, RoutedEventArgs e) {
            // Without any playlist or a selection, a new playlist is created and treated as
            // selected, so the pasted items have somewhere to go.
            if (プレイリスツリスト.Count == 0 || 選択インデックス == -1) {
                プレイリストの新規作成(null, null);
                選択インデックス = 0;
            }

            var files = Clipboard.GetFileDropList();
            if (files == null) {
                return;
            }

            foreach (string file in files) {
                if (Directory.Exists( file )) {
                    var fot = Directory.GetFiles( file ).Select( f => new Models.フォトズテーブル
                    {
                        S_Alias = Path.GetFileName( f ),
                        S_Path = f,
                    } ).ToList();

                    // New items are numbered on from the current count. For example, with 4 items
                    // shown, the first pasted file gets I_Order 4 and the next gets 5.
                    var next = 表示要素.Count;


                    foreach (var f in fot) {
                        if (Models.ファイル判別.Is_Movie( f.S_Path ) || Models.ファイル判別.Is_Image( f.S_Path )) {
                            // DoEvents keeps the UI responsive while many files from one folder
                            // are added.
                            DoEvents();
                            f.I_Order = next++;
                            f.MyColor = System.Windows.Media.Brushes.Black;
                            f.MyHeart = ハートの絵を返す( 0 );
                            表示要素.Add( f );
                        }
                        else if (Models.ファイル判別.Is_Music( f.S_Path )) {
                            DoEvents();
                            f.I_Order = next++;
                            f.MyColor = System.Windows.Media.Brushes.Black;
                            f.MyHeart = ハートの絵を返す( 0 );
                            表示要素.Add( f );
                        }
                    }
                    // Saving and scrolling happen once per dropped entry, and the scroll brings
                    // the last added item into view.
                    フォトズの全保存();
                    if (表示要素.Count > 0) {
                        var a = 表示要素[表示要素.Count - 1];
                        TestListView.ScrollIntoView( a );
                    }
                }
                if (File.Exists( file )) {
                    // A single dropped file gets the next order number. It gets a black colour,
                    // but no heart image is assigned in this branch.
                    var next = 表示要素.Count;
                    if (Models.ファイル判別.Is_Movie( file ) || Models.ファイル判別.Is_Image( file )) {
                        DoEvents();
                        表示要素.Add( new Models.フォトズテーブル
                        {
                            S_Alias = Path.GetFileName( file ),
                            S_Path = file,
                            I_Order = next++,
                            MyColor = new System.Windows.Media.SolidColorBrush( System.Windows.Media.Colors.Black ),
                        } );
                    }
                    else if (Models.ファイル判別.Is_Music( file )) {
                        DoEvents();
                        表示要素.Add( new Models.フォトズテーブル
                        {
                            S_Alias = Path.GetFileName( file ),
                            S_Path = file,
                            I_Order = next++,
                            MyColor = new System.Windows.Media.SolidColorBrush( System.Windows.Media.Colors.Black ),
                        } );
                    }
                    フォトズの全保存();
                    if (表示要素.Count > 0) {
                        var a = 表示要素[表示要素.Count - 1];
                        TestListView.ScrollIntoView( a );
                    }
                }
            }
        }

        /// <summary>
        /// Cut is copy followed by delete. The order matters: the copy reads
        /// TestListView.SelectedItems before the delete removes those items.
        /// </summary>
        private void フォトの切り取り(object sender, RoutedEventArgs e) {
            フォトのコピー(sender, e);
            フォトの削除(sender, e);
        }

        /// <summary>
        /// Fills copyPhotos with new records built from the selected items, replacing whatever the
        /// buffer held before. Later edits to the list rows therefore do not change the buffer's
        /// records.
        /// </summary>
        private void フォトのコピー(object sender, RoutedEventArgs e) {
            if (TestListView.SelectedIndex == -1) {
                return;
            }

            copyPhotos.Clear();
            foreach (Models.フォトズテーブル _item in TestListView.SelectedItems) {
                var コピー = new Models.フォトズテーブル
                {
                    S_Alias = _item.S_Alias,
                    S_Path = _item.S_Path,
                    S_RegisterDateTime = _item.S_RegisterDateTime,
                    I_ColorA = _item.I_ColorA,
                    I_ColorR = _item.I_ColorR,
                    I_ColorG = _item.I_ColorG,
                    I_ColorB = _item.I_ColorB,
                    MyColor = _item.MyColor,

                    I_Heart = _item.I_Heart,
                    MyHeart = _item.MyHeart
                };

                copyPhotos.Add(コピー);
            }
        }

        /// <summary>
        /// Removes every selected item from 表示要素 and saves the list.
        /// </summary>
        private void フォトの削除(object sender, RoutedEventArgs e) {
            System.Collections.IList list = TestListView.SelectedItems;
            if (list.Count == 0) {
                return;
            }

            var reces = new List<int>();
            foreach (object _item in list) {
                int idx = 表示要素.IndexOf((Models.フォトズテーブル)_item);
                reces.Add(idx);
            }
            // Indices are removed from highest to lowest so that each removal leaves the remaining
            // indices valid. For example, for selected rows 2 and 5, row 5 is removed first, and
            // row 2 still points at the right item.
            reces = reces.OrderByDescending(x => x).ToList();
            foreach (int idx in reces) {
                表示要素.RemoveAt(idx);
            }
            DoEvents();
            フォトズの全保存();
        }

        /// <summary>
        /// Appends a fresh record for each buffered item, so the same buffer can be pasted more
        /// than once without two rows sharing one object. When no playlist is selected, one is
        /// created first.
        /// </summary>
        private void フォトの貼り付け(object sender, RoutedEventArgs e) {
            if (copyPhotos.Count == 0) {
                return;
            }

            if (選択インデックス == -1) {
                プレイリスト追加();
                選択インデックス = 0;
            }

            foreach (Models.フォトズテーブル _item in copyPhotos) {
                var travelItem = new Models.フォトズテーブル
                {
                    S_Alias = _item.S_Alias,
                    S_Path = _item.S_Path,
                    S_RegisterDateTime = _item.S_RegisterDateTime,
                    I_ColorA = _item.I_ColorA,
                    I_ColorR = _item.I_ColorR,
                    I_ColorG = _item.I_ColorG,
                    I_ColorB = _item.I_ColorB,
                    MyColor = _item.MyColor,

                    I_Heart = _item.I_Heart,
                    MyHeart = _item.MyHeart
                };
                DoEvents();
                表示要素.Add( travelItem );
                // Each pasted item is scrolled into view as it is added, and the whole list is
                // saved once after the loop.
                TestListView.ScrollIntoView( travelItem );
            }
            フォトズの全保存();
        }

        /// <summary>
        /// Sets the colour of the item at TestListView.SelectedIndex from a ColorDialog. The change
        /// is saved only while the first tab of TabControlMain is selected; otherwise only the
        /// on-screen record changes.
        /// </summary>
        private void フォトの色の変更(object sender, RoutedEventArgs e) {
            if (TestListView.SelectedIndex == -1) {
                return;
            }

            var dialog = new System.Windows.Forms.ColorDialog();
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                var color = System.Windows.Media.Color.FromArgb(dialog.Color.A, dialog.Color.R, dialog.Color.G, dialog.Color.B);
                var item = 表示要素[TestListView.SelectedIndex];
                item.MyColor = new System.Windows.Media.SolidColorBrush(color);
                item.I_ColorA = color.A;
                item.I_ColorR = color.R;
                item.I_ColorG = color.G;
                item.I_ColorB = color.B;

                if (TabControlMain.SelectedIndex == 0) {
                    フォトズの全保存();
                }
            }
        }
        #endregion

        #region フォトのスライスを表示する
        #region Image image1
        /// <summary>
        /// Shows a slice image of the selected item in imgVideoSlice, for movie files only. The
        /// item is also stored under the application property "フォトのスライスの再生項目" for later use.
        /// </summary>
        private void フォトのスライスを表示する(object sender, RoutedEventArgs e) {
            int idx = TestListView.SelectedIndex;
            if (idx == -1) return;

            フォトズ選択インデックス = idx;
            if (フォトズ選択インデックス < 0) return;

            Models.フォトズテーブル d = 表示要素[フォトズ選択インデックス];
            string Path = d.S_Path;

            if (!Models.ファイル判別.Is_Movie(Path)) {
                return;
            }

            imgVideoSlice.Source = new Models.動画サムネイル().スライス(Path);

            Application.Current.Properties["フォトのスライスの再生項目"] = d;
        }
        #endregion
        #endregion

        /// <summary>
        /// Handles the item heart. When the navigation content is PageMain, it cycles the heart (0
        /// becomes 1, every other value becomes 0) and rewrites the item's database row. In any
        /// other page, it copies the item's current heart onto the playing item in "再生項目" when the
        /// path and timestamp match.
        /// </summary>
        private void フォトにハートを付ける外す(object sender, RoutedEventArgs e) {
            // プレイリストばかりでなくメインウインドウの表示要素にハートを付けるためだ。

            string wname = string.Empty;
            Page pageContent = NavigationService.GetNavigationService(this).Content as Page;
            if (pageContent != null) {
                wname = pageContent.GetType().Name;
            }

            int idx = TestListView.SelectedIndex;
            if (idx == -1) {
                return;
            }
            Models.フォトズテーブル フォト = 表示要素[idx];

            if (wname == "PageMain") {
                switch (フォト.I_Heart) {
                    case 0:
                        フォト.I_Heart = 1;
                        フォト.MyHeart = ハートの絵を返す( 1 );
                       break;
                    case 1:
                        フォト.I_Heart = 0;
                        フォト.MyHeart = ハートの絵を返す( 0 );
                        break;
                    case -1:
                        フォト.I_Heart = 0;
                        フォト.MyHeart = ハートの絵を返す( 0 );
                        break;
                    default:
                        フォト.I_Heart = 0;
                        フォト.MyHeart = ハートの絵を返す( 0 );
                        break;
                }
                // The row is stored again by deleting it and then adding it back, which writes the
                // new heart.
                new Models.フォトズテーブル().アイテムの削除(フォト);
                new Models.フォトズテーブル().アイテムの追加(フォト);

                return;
            }

            // In this branch the item's own heart is not changed; its current values are only
            // mirrored onto the playing item.
            var item = (Models.フォトズテーブル)Application.Current.Properties["再生項目"];
            if (フォト.S_Path == item.S_Path && フォト.S_RegisterDateTime == item.S_RegisterDateTime) {
                item.I_Heart = フォト.I_Heart;
                item.MyHeart = フォト.MyHeart;
                Application.Current.Properties["再生項目"] = item;
            }
        }
        #endregion

        #region ListView への D&D
        /// <summary>
        /// Projects each item in 表示要素 into a 一行の要素 that carries its timestamp, path and alias as
        /// the file name.
        /// </summary>
        private ObservableCollection<Models.一行の要素> Photosの変換() {
            var _photos = new ObservableCollection<Models.一行の要素>();
            foreach (Models.フォトズテーブル photoRec in 表示要素) {
                _photos.Add(new Models.一行の要素
                {
                    S_RegisterDateTime = photoRec.S_RegisterDateTime,
                    FilePath = photoRec.S_Path,
                    FileName = photoRec.S_Alias,
                });
            }
            return _photos;
        }

        /// <summary>
        /// Accepts a path when its lower-cased extension is in the fixed media list. For example,
        /// "Clip.MKV" gives ".mkv" and passes, while a path without an extension gives "" and
        /// fails.
        /// </summary>
        private bool フィルター通過(string フルパス) {
            switch (Path.GetExtension(フルパス).ToLower()) {
                case ".ifo":
                case ".avi":
                case ".flv":
                case ".iso":
                case ".m4v":
                case ".m4a":
                case ".mkv":
                case ".mp4":
                case ".mpg":
                case ".mp3":
                case ".wmv":
                case ".wma":
                case ".vob":
                case ".ogg":
                case ".wav":
                case ".mpeg":
                case ".webm":
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Runs ffmpeg to write the audio of InputFile as an mp3 in a subfolder of 出力場所. For
        /// example, idx 7 and file name "song" give 出力場所\作成サブフォルダ名\[007]song.mp3, because the
        /// brackets in the format "[000]" are literal.
        /// </summary>
        private void ファイル変換(int idx, Models.一行の要素 InputFile, string 作成サブフォルダ名) {
            // Get mp3 (codec copy) ----------------------------------------------------------
            // .\ffmpeg.exe -i xxx.mkv -vn -codec copy 出力ファイル名.mp3
            string flPath = 出力場所 + @"\" + 作成サブフォルダ名 + @"\" + idx.ToString( "[000]" ) + InputFile.FileName + ".mp3";
            // -y lets ffmpeg overwrite an existing output, -vn drops the video stream, and the
            // paths are quoted so that spaces survive.
            string arg = " -y -vn -i \"" + InputFile.FilePath + "\" \"" + flPath + "\" -c copy";

            using (System.Diagnostics.Process p = new System.Diagnostics.Process()) {
                p.StartInfo = new System.Diagnostics.ProcessStartInfo()
                {
                    FileName = FFMpeg,
                    Arguments = arg,
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                };
                p.Start();
                // The call blocks until ffmpeg exits, so conversions run one after another on the
                // calling thread.
                p.WaitForExit();
            }
        }
        /// <summary>
        /// Takes the distinct S_Path values of the given rows, turns each path back into a row
        /// through the explicit conversion, and returns the rows ordered by alias.
        /// </summary>
        private List<Models.フォトズテーブル> ハートの重複を除く(List<Models.フォトズテーブル> data) {
            var _out = new List<Models.フォトズテーブル>();
            var 重複なし行 = new List<Models.フォトズテーブル>();
            var 重複なしパス = new List<string>();
            var 全パス = new List<string>();

            foreach (var rec in data) {
                全パス.Add( rec.S_Path );
            }
            foreach (var s in 全パス.Distinct()) {
                重複なしパス.Add( s );
            }

            foreach (var s in 重複なしパス) {
                重複なし行.Add((Models.フォトズテーブル)s);
            }

            foreach (var s in 重複なし行.OrderBy(x => x.S_Alias)) {
                _out.Add(s);
            }

            return _out;
        }

        /// <summary>
        /// Returns up to 100 recently played records whose file still exists. Missing files are
        /// skipped without using up the quota. For example, with 150 records of which 3 among the
        /// first 103 are missing, the first 103 are scanned and 100 are returned.
        /// </summary>
        private List<Models.再生情報テーブル> 最近再生されたTOP100の取得() {
            var data = new Models.再生情報テーブル().最近再生されたTOP100の取得();
            int cnt = 100;
            // The limit is the smaller of 100 and the record count, so an empty result ends with
            // an empty list.
            if (data.Count < 100) {
                cnt = data.Count;
            }
            var _out = new List<Models.再生情報テーブル>();
            foreach (Models.再生情報テーブル rec in data) {
                if (System.IO.File.Exists( rec.S_Path ) == false) {
                    continue;
                }
                _out.Add( rec );
                cnt--;
                if (cnt <= 0) {
                    break;
                }
            }
            return _out;
        }
        /// <summary>
        /// Same trimming as the recently played list, but over records ordered by play count: at
        /// most 100 entries, and only existing files.
        /// </summary>
        private List<Models.再生情報テーブル> 再生回数TOP100の取得() {
            var data = new Models.再生情報テーブル().再生回数TOP順の取得();
            int cnt = 100;
            if (data.Count < 100) {
                cnt = data.Count;
            }
            var _out = new List<Models.再生情報テーブル>();
            foreach (Models.再生情報テーブル rec in data) {
                if (!System.IO.File.Exists( rec.S_Path ))
                    continue;
                _out.Add( rec );
                cnt--;
                if (cnt <= 0) {
                    break;
                }
            }
            return _out;
        }

        private void 格納フォルダを開く_Click(object sender, RoutedEventArgs e) {
            // Passes the output folder path to Process.Start.
            System.Diagnostics.Process.Start(出力場所);
        }

        /// <summary>
        /// Returns the index of the first item row under the pointer, or -1 if none. The pointer
        /// position is read relative to each row through the supplied position delegate.
        /// </summary>
        private int GetPhotosCurrentRowIndex(GetPosition pos) {
            int curIndex = -1;
            for (int i = 0; i < 表示要素.Count; i++) {
                ListViewItem itemUnderDragCursor = GetPhotosRowItem(i);
                if (GetMouseTargetRow(itemUnderDragCursor, pos)) {
                    curIndex = i;
                    break;
                }
            }
            return curIndex;
        }

        private ListViewItem GetPhotosRowItem(int index) {
            // Containers exist only after the generator has finished; until then null is returned,
            // and the hit test treats that as no row.
            if (TestListView.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated) {
                return null;
            }
            return TestListView.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
        }

        private bool GetMouseTargetRow(Visual theTarget, GetPosition position) {
            // Only an exact ListViewItem counts; null and any other type give false.
            if (theTarget == null || theTarget.GetType() != typeof( ListViewItem )) {
                return false;
            }
            // The row's bounds and the pointer point are both in the row's own coordinates, so
            // Contains tests whether the pointer is over that row.
            Rect rect = VisualTreeHelper.GetDescendantBounds(theTarget);
            Point point = position((IInputElement)theTarget);
            return rect.Contains(point);
        }

        /// <summary>
        /// Finds the container of the element inside the items control and returns its DataContext,
        /// or null when there is no container.
        /// </summary>
        private object GetItemData(ItemsControl itemsControl, DependencyObject item) {
            FrameworkElement container = GetItemContainer(itemsControl, item);
            return container != null ? container.DataContext : null;
        }

        private FrameworkElement GetItemContainer(ItemsControl itemsControl, DependencyObject item) {
            if (itemsControl == null || item == null) {
                return null;
            }
            return itemsControl.ContainerFromElement(item) as FrameworkElement;
        }

        /// <summary>
        /// Returns the index of data in itemsControl.Items, or null for null data or no match. The
        /// loop does not stop early, so the last match wins. For example, items [a, b, a] searched
        /// for a give 2.
        /// </summary>
        private int? GetItemIndex(ItemsControl itemsControl, object data) {
            if (data == null) {
                return null;
            }

            int dataIndex = -1;
            int index = -1;
            foreach (object item in itemsControl.Items) {
                index++;
                if (data.Equals(item)) {
                    dataIndex = index;
                }
            }

            if (dataIndex == -1) {
                return null;
            }
            else {
                return dataIndex;
            }
        }

        #endregion

        #region Drag & Drop to Another Grid

        /// <summary>
        /// While dragging over the item list with the playlist tab selected, this scrolls the row
        /// under the pointer into view, so a drag near the edge moves through the list.
        /// </summary>
        private void TestListView_DragOver(object sender, DragEventArgs e) {
            if (Application.Current == null) {
                return;
            }
            // This application property must hold a bool, because the cast is unconditional.
            if (!(bool)Application.Current.Properties["プレイリストタブが選択されているか"]) {
                return;
            }

            int currentRowIndex = GetPhotosCurrentRowIndex(e.GetPosition);
            // 現在位置のオブジェクトを保有しているかを判定します。
            if (currentRowIndex < 0) {
                // データを保有していない領域の場合は何もせず終了します。
                return;
            }
            if (currentRowIndex > 表示要素.Count - 1) {
                // データを保有していない領域の場合は何もせず終了します。
                return;
            }

            TestListView.ScrollIntoView(表示要素[currentRowIndex]);
        }

        /// <summary>
        /// Playlist counterpart of GetPhotosCurrentRowIndex: the index of the first playlist row
        /// under the pointer, or -1.
        /// </summary>
        private int GetPlaylistsCurrentIndex(GetPosition pos) {
            int curIndex = -1;
            for (int i = 0; i < プレイリスツリスト.Count; i++) {
                ListViewItem itemUnderDragCursor = GetPlaylistsItem(i);
                if (GetMouseTarget(itemUnderDragCursor, pos)) {
                    curIndex = i;
                    break;
                }
            }
            return curIndex;
        }


        #region ListView への D&D
        /// <summary>
        /// Pressing on a playlist row selects it by position and starts a move drag with the
        /// playlist record as the data.
        /// </summary>
        private void LvPlaylists_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            選択インデックス = GetPlaylistsCurrentIndex(e.GetPosition);
            if (選択インデックス < 0) {
                return;
            }
            var dragData = プレイリスツリスト[選択インデックス];
            if (dragData == null) {
                return;
            }

            DragDropEffects effects = DragDropEffects.Move;
            // DoDragDrop blocks until the drop ends. When a target accepted the drop, the dragged
            // playlist is selected again.
            if (DragDrop.DoDragDrop(TestPlaylists, dragData, effects) != DragDropEffects.None) {
                TestPlaylists.SelectedItem = dragData;
            }
        }

        #endregion
        #endregion
    }
}
