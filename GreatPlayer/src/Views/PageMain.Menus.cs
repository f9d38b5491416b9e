/*
 * Builds the menus and context menus of the main page, switches the wallpaper, clears stored data,
 * rebuilds the keyword list, runs keyword searches and saves playlists. Each menu builder makes
 * new items through メニュー and wires their Click events to handlers on this page; several handlers
 * only set a flag in Application.Current.Properties for other code to act on. Wallpaper state is
 * shared through the application properties "今の壁紙", "バックグランド" and "バックグランド2", and view state
 * through プレイリスツリスト, 表示要素 and キーワードリスト. Keyword listing and search read rows from キーワードテーブル and
 * keep only rows whose file exists and is a movie or an image; search also keeps only paths found
 * in some playlist of a theme in cmbテーマ. Saving rewrites the playlist store of ターゲットDB from
 * プレイリスツリスト and then redisplays it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GreatPlayer.Models;
using Application = System.Windows.Application;

namespace GreatPlayer.Views
{
    public partial class PageMain : Page
    {
        //壁紙を黄色に
        void 壁紙を黄色にする(object obj, RoutedEventArgs e)
        {
            // The stored volume is read first so that DB登録 can be called with that same value
            // together with the new wallpaper number 12. The number is also kept in the
            // application properties as the current wallpaper.
            int ボリューム = new DB操作().GetDB各項目().Volume;
            Application.Current.Properties["今の壁紙"] = 12;
            new DB操作().DB登録(false, ボリューム, 12);

            // The pack URI points at an image resource built into the application, so no file on
            // disk is needed.
            string uriPath = "pack://application:,,,/Images/黄色の模様.jpg";
            ImageBrush imageBrush = new ImageBrush();
            imageBrush.ImageSource = new BitmapImage(new Uri(uriPath));
            imageBrush.Stretch = System.Windows.Media.Stretch.UniformToFill;
            // Freezing makes the brush read-only, which lets WPF skip change tracking and share
            // it. It is also kept under "バックグランド" so other code can reuse the same brush.
            imageBrush.Freeze();
            this.Background = imageBrush;
            Application.Current.Properties["バックグランド"] = imageBrush;

            // A second brush is made from the same image with Stretch.None, so the splitter shows
            // the pattern at its natural size instead of scaled to fill. It is kept under
            // "バックグランド2".
            ImageBrush imageBrush2 = new ImageBrush();
            imageBrush2.ImageSource = new BitmapImage(new Uri(uriPath));
            imageBrush2.Stretch = System.Windows.Media.Stretch.None;
            imageBrush2.Freeze();

            MyGridSplitter.Background = imageBrush2;
            Application.Current.Properties["バックグランド2"] = imageBrush2;
        }

        //壁紙を白色に
        void 壁紙を白色にする(object obj, RoutedEventArgs e)
        {
            // Same steps as the yellow wallpaper, but with wallpaper number 13 and the white
            // pattern image.
            int ボリューム = new DB操作().GetDB各項目().Volume;
            Application.Current.Properties["今の壁紙"] = 13;
            new DB操作().DB登録(false, ボリューム, 13);

            string uriPath = "pack://application:,,,/Images/白色の模様.jpg";
            ImageBrush imageBrush = new ImageBrush();
            imageBrush.ImageSource = new BitmapImage(new Uri(uriPath));
            imageBrush.Stretch = System.Windows.Media.Stretch.UniformToFill;
            imageBrush.Freeze();
            this.Background = imageBrush;
            Application.Current.Properties["バックグランド"] = imageBrush;

            ImageBrush imageBrush2 = new ImageBrush();
            imageBrush2.ImageSource = new BitmapImage(new Uri(uriPath));
            imageBrush2.Stretch = System.Windows.Media.Stretch.None;
            imageBrush2.Freeze();

            MyGridSplitter.Background = imageBrush2;
            Application.Current.Properties["バックグランド2"] = imageBrush2;
        }


        //全データの削除
        void 全データの削除(object obj, RoutedEventArgs e)
        {
            // Stores 0, 1 and 2 are cleared one by one, then the store of each theme in cmbテーマ;
            // キーワード以外の全データの削除 does the same.
            new プレイリスツテーブル().プレイリスツテーブルの全削除(0);
            new プレイリスツテーブル().プレイリスツテーブルの全削除(1);
            new プレイリスツテーブル().プレイリスツテーブルの全削除(2);
            // The in-memory playlist collection is emptied so the list on screen matches the
            // emptied stores.
            プレイリスツリスト.Clear();


            new フォトズテーブル().フォトズテーブルの全削除(0);
            new フォトズテーブル().フォトズテーブルの全削除(1);
            new フォトズテーブル().フォトズテーブルの全削除(2);
            // A theme whose ITargetDB is 0, 1 or 2 has that store cleared a second time here.
            // Every item in cmbテーマ is cast to PlaylistTheme.
            foreach (PlaylistTheme theme in cmbテーマ.Items)
            {
                new プレイリスツテーブル().プレイリスツテーブルの全削除(theme.ITargetDB);
                new フォトズテーブル().フォトズテーブルの全削除(theme.ITargetDB);
            }

            // 表示要素 holds the photo rows on screen. It is emptied before the playback information
            // table is cleared.
            表示要素.Clear();
            new 再生情報テーブル().テーブルの全削除();

            // The keyword table and キーワードリスト are cleared last. These two steps are the only ones
            // that キーワード以外の全データの削除 leaves out.
            new キーワードテーブル().キーワードテーブルの全削除();

            キーワードリスト.Clear();
        }

        //全データの削除でキーワードだけを残す
        void キーワード以外の全データの削除(object obj, RoutedEventArgs e)
        {
            // Runs the same steps as 全データの削除 up to the playback information table, so keywords and
            // their list stay as they are.
            new プレイリスツテーブル().プレイリスツテーブルの全削除(0);
            new プレイリスツテーブル().プレイリスツテーブルの全削除(1);
            new プレイリスツテーブル().プレイリスツテーブルの全削除(2);
            プレイリスツリスト.Clear();


            new フォトズテーブル().フォトズテーブルの全削除(0);
            new フォトズテーブル().フォトズテーブルの全削除(1);
            new フォトズテーブル().フォトズテーブルの全削除(2);
            foreach (PlaylistTheme theme in cmbテーマ.Items)
            {
                new プレイリスツテーブル().プレイリスツテーブルの全削除(theme.ITargetDB);
                new フォトズテーブル().フォトズテーブルの全削除(theme.ITargetDB);
            }

            表示要素.Clear();
            new 再生情報テーブル().テーブルの全削除();


        }

        //プレイリストが変更されたらフォト群を描画する
        public void プレイリストが変更されたらフォト群を描画する()
        {
            // Calls the selection-changed handler directly with a null sender and null args, so
            // that handler must not use either of them. It redraws the photos for the current
            // playlist selection.
            TestPlaylists_SelectionChanged(null, null);
        }

        //プレイリツスのコンテキストメニュー
        private ContextMenu プレイリスツのコンテキストメニュー()
        {
            // A new menu is built on each call. メニュー makes each item from a caption and an icon
            // file name, and the letter after "_" in a caption becomes its access key.
            ContextMenu contextMenu = new ContextMenu();
            contextMenu.Background = new SolidColorBrush(Colors.PaleGoldenrod);


            MenuItem menuItem2_0_1 = メニュー("新規作成してエクスプローラーでコピーしたフォルダやファイルの貼り付け(_E)", "img貼り付け.png");
            MenuItem menuItem2_0_1_2 = メニュー("新規作成してコピーしたフォトの貼り付け(_P)", "img貼り付け.png");
            MenuItem menuItem2_0_2 = メニュー("プレイリストの新規作成(_A)", "img新規フォルダ.ico");
            MenuItem menuItem2_0_3 = メニュー("プレイリストの削除(_D)", "img削除.ico");
            MenuItem menuItem2_0_4 = メニュー("プレイリストの色の変更(_C)", "imgフォントカラー.png");
            MenuItem menuItem2_0_5 = メニュー("プレイリストの名前の変更(_R)", "imgリネーム.png");
            MenuItem menuItem2_0_6 = メニュー("プレイリストにハートを付ける外す(_H)", "red_Heart.ico");
            MenuItem menuItem2_0_7 = メニュー("プレイリストのフォルダ同期(_S)", "更新マーク.png");
            MenuItem menuItem2_0_8 = メニュー("プレイリストの並び替え(_N)", "SortHS.png");
            MenuItem menuItem2_0_9 = メニュー("プレイリストの切り取り(_X)", "img切り取り.png");
            MenuItem menuItem2_0_10 = メニュー("プレイリストのコピー(_C)", "imgコピー.png");
            MenuItem menuItem2_0_11 = メニュー("プレイリストの貼り付け(_V)", "img貼り付け.png");

            // Each handler is wired before its item is added, so the menu is complete when it is
            // returned.
            menuItem2_0_1.Click += 新規作成後エクスプローラー貼り付け;
            menuItem2_0_1_2.Click += 新規作成後フォト貼り付け;


            menuItem2_0_2.Click += プレイリストの新規作成;
            menuItem2_0_3.Click += プレイリストの削除;
            menuItem2_0_4.Click += プレイリストの色の変更;
            menuItem2_0_5.Click += プレイリスト名前の変更;
            menuItem2_0_6.Click += プレイリストにハート;
            menuItem2_0_7.Click += フォルダの同期;
            menuItem2_0_8.Click += プレイリスツの並び替え;
            menuItem2_0_9.Click += プレイリストの切り取り;
            menuItem2_0_10.Click += プレイリストのコピー;
            menuItem2_0_11.Click += プレイリストの貼り付け;



            // The order of these Add calls sets the display order, from the two paste-as-new items
            // down to paste.
            contextMenu.Items.Add(menuItem2_0_1);
            contextMenu.Items.Add(menuItem2_0_1_2);
            contextMenu.Items.Add(menuItem2_0_2);
            contextMenu.Items.Add(menuItem2_0_3);
            contextMenu.Items.Add(menuItem2_0_4);
            contextMenu.Items.Add(menuItem2_0_5);
            contextMenu.Items.Add(menuItem2_0_6);
            contextMenu.Items.Add(menuItem2_0_7);
            contextMenu.Items.Add(menuItem2_0_8);
            contextMenu.Items.Add(menuItem2_0_9);
            contextMenu.Items.Add(menuItem2_0_10);
            contextMenu.Items.Add(menuItem2_0_11);

            return contextMenu;
        }

        //プレイリストの時のフォトのコンテキストメニュー
        private ContextMenu プレイリスツの時のフォトのコンテキストメニュー()
        {
            // The photo menu used while a playlist is shown. Its Add calls set the order: paste
            // from Explorer, cut, copy, paste, delete, colour, heart, MP3, slices, open folder.
            ContextMenu contextMenu = new ContextMenu();
            contextMenu.Background = new SolidColorBrush(Colors.PaleGoldenrod);

            MenuItem menuItem = メニュー("フォトの編集(_E)", "imgPhoto.ico");
            MenuItem menuItem2 = メニュー("エクスプローラーでコピーしたフォルダやファイルの貼り付け(_E)", "img貼り付け.png");
            MenuItem menuItem2_2 = メニュー("フォトの切り取り(_T)", "img切り取り.png");
            MenuItem menuItem3 = メニュー("フォトのコピー(_C)", "imgコピー.png");
            MenuItem menuItem5 = メニュー("フォトの貼り付け(_P)", "img貼り付け.png");
            MenuItem menuItem4 = メニュー("フォトの削除", "img削除.ico");
            MenuItem menuItem8 = メニュー("フォトの色の変更(_C)", "imgフォントカラー.png");
            MenuItem menuItem6 = メニュー("フォトにハートを付ける外す(_H)", "red_Heart.ico");
            MenuItem menuItem7 = メニュー("MP3出力する(_M)", "MP3.ico");
            MenuItem menuItem9 = メニュー("フォトのスライスを表示する(_S)", "FindHS.png");
            MenuItem menuItem10 = メニュー("フォルダーの場所を開く(_O)", "imgフォルダ.ico");

            menuItem2.Click += エクスプローラー貼り付け;
            menuItem2_2.Click += フォトの切り取り;
            menuItem3.Click += フォトのコピー;
            menuItem5.Click += フォトの貼り付け;
            menuItem4.Click += フォトの削除;
            menuItem8.Click += フォトの色の変更;
            menuItem6.Click += フォトにハートを付ける外す;
            menuItem7.Click += MP3出力する;
            menuItem9.Click += フォトのスライスを表示する;
            menuItem10.Click += フォルダーの場所を開く;

            contextMenu.Items.Add(menuItem2);
            contextMenu.Items.Add(menuItem2_2);
            contextMenu.Items.Add(menuItem3);
            contextMenu.Items.Add(menuItem5);
            contextMenu.Items.Add(menuItem4);
            contextMenu.Items.Add(menuItem8);
            contextMenu.Items.Add(menuItem6);
            contextMenu.Items.Add(menuItem7);
            contextMenu.Items.Add(menuItem9);
            contextMenu.Items.Add(menuItem10);
            return contextMenu;
        }

        //フォルダーの場所を開く
        void フォルダーの場所を開く(object obj, RoutedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected. Returning here keeps -1 from being
            // used as an index into 表示要素.
            if (TestListView.SelectedIndex == -1)
            {
                return;
            }

            int targetIndex = TestListView.SelectedIndex;


            // Assumes the list view rows line up with 表示要素 by index. For example, a path of
            // C:\a\b.jpg gives the folder C:\a.
            string folderPath = Path.GetDirectoryName(表示要素[targetIndex].S_Path);

            // The folder path is wrapped in double quotes so that a path with spaces reaches
            // Explorer as one argument.
            System.Diagnostics.Process.Start("EXPLORER.EXE", "\"" + folderPath + "\"");
        }

        //エクスプローラーの時のフォトのコンテキストメニュー
        private ContextMenu エクスプローラーの時のフォトのコンテキストメニュー()
        {
            // The photo menu used in the Explorer view offers copy, heart and slices. The heart
            // item uses the handler for the Explorer screen.
            ContextMenu contextMenu = new ContextMenu();
            contextMenu.Background = new SolidColorBrush(Colors.PaleGoldenrod);

            MenuItem menuItem = メニュー("フォトの編集(_E)", "imgPhoto.ico");
            MenuItem menuItem2 = メニュー("フォトのコピー(_C)", "imgコピー.png");
            MenuItem menuItem3 = メニュー("フォトにハートを付ける外す(_H)", "red_Heart.ico");
            MenuItem menuItem4 = メニュー("フォトのスライスを表示する(_S)", "FindHS.png");

            menuItem2.Click += フォトのコピー;
            menuItem3.Click += ハートを記録する_エクスプローラー画面;
            menuItem4.Click += フォトのスライスを表示する;

            contextMenu.Items.Add(menuItem2);
            contextMenu.Items.Add(menuItem3);
            contextMenu.Items.Add(menuItem4);

            return contextMenu;
        }

        //エクスプローラーの時のメイン
        private Menu エクスプローラーの時のメニュー()
        {
            // Builds a menu bar with three top menus: file (exit), photo operations and help. Each
            // one holds the sub-items added below.
            Menu mainMenu = new Menu();
            mainMenu.Background = new SolidColorBrush(Colors.PaleGoldenrod);

            MenuItem m = メニュー("ファイル(_F)", "File.ico");
            MenuItem m_removal = メニュー("終了(_X)", "img削除.ico");

            // Exit goes through プログラムの終了, which only sets a flag and does not close anything
            // itself.
            m_removal.Click += プログラムの終了;
            m.Items.Add(m_removal);

            MenuItem m2 = メニュー("フォトの編集(_E)", "imgPhoto.ico");
            MenuItem m3 = メニュー("フォトのコピー(_C)", "imgコピー.png");
            MenuItem m4 = メニュー("フォトにハートを付ける外す(_H)", "red_Heart.ico");
            MenuItem m5 = メニュー("フォトのスライスを表示する(_S)", "FindHS.png");

            m3.Click += フォトのコピー;
            // The heart handler here is the one for the Explorer screen. The search and keyword
            // menus use their own handlers.
            m4.Click += ハートを記録する_エクスプローラー画面;
            m5.Click += フォトのスライスを表示する;

            m2.Items.Add(m3);
            m2.Items.Add(m4);
            m2.Items.Add(m5);

            MenuItem m6 = メニュー("ヘルプ(_H)", "imgヘルプ.png");
            MenuItem m7 = メニュー("WEB詳細説明書(_W)", "imgヘルプ.png");
            MenuItem m8 = メニュー("説明ブログ(_B)", "imgヘルプ.png");


            // Both help entries are added in this menu. The search and keyword menus add only the
            // blog entry.
            m6.Items.Add(m7);
            m6.Items.Add(m8);

            m7.Click += WEB詳細説明書の表示;
            m8.Click += ヘルプの表示;

            mainMenu.Items.Add(m);
            mainMenu.Items.Add(m2);
            mainMenu.Items.Add(m6);

            return mainMenu;
        }

        //検索の時のメニュー
        private Menu 検索の時のメニュー()
        {
            // Same layout as the Explorer menu bar, except that the heart item uses the handler
            // for the search screen.
            Menu mainMenu = new Menu();
            mainMenu.Background = new SolidColorBrush(Colors.PaleGoldenrod);

            MenuItem m = メニュー("ファイル(_F)", "File.ico");
            MenuItem m_removal = メニュー("終了(_X)", "img削除.ico");

            m_removal.Click += プログラムの終了;
            m.Items.Add(m_removal);

            MenuItem m2 = メニュー("フォトの編集(_E)", "imgPhoto.ico");
            MenuItem m3 = メニュー("フォトのコピー(_C)", "imgコピー.png");
            MenuItem m4 = メニュー("フォトにハートを付ける外す(_H)", "red_Heart.ico");
            MenuItem m5 = メニュー("フォトのスライスを表示する(_S)", "FindHS.png");

            m3.Click += フォトのコピー;
            // Uses the full-width underscore variant of the heart handler, the one for the search
            // screen.
            m4.Click += ハートを記録する＿検索画面;
            m5.Click += フォトのスライスを表示する;

            m2.Items.Add(m3);
            m2.Items.Add(m4);
            m2.Items.Add(m5);

            MenuItem m6 = メニュー("ヘルプ(_H)", "imgヘルプ.png");
            MenuItem m7 = メニュー("WEB詳細説明書(_W)", "imgヘルプ.png");
            MenuItem m8 = メニュー("説明ブログ(_B)", "imgヘルプ.png");

            m7.Click += WEB詳細説明書の表示;
            m8.Click += ヘルプの表示;

            // Only the blog entry appears under help in this menu bar.
            m6.Items.Add(m8);

            mainMenu.Items.Add(m);
            mainMenu.Items.Add(m2);
            mainMenu.Items.Add(m6);

            return mainMenu;
        }

        //検索の時のフォトのコンテキストメニュー
        private ContextMenu 検索の時のフォトのコンテキストメニュー()
        {
            // The photo menu used on the search screen, with copy, heart (search screen handler)
            // and slices.
            ContextMenu contextMenu = new ContextMenu();
            contextMenu.Background = new SolidColorBrush(Colors.PaleGoldenrod);

            MenuItem menuItem = メニュー("フォトの編集(_E)", "imgPhoto.ico");
            MenuItem menuItem2 = メニュー("フォトのコピー(_C)", "imgコピー.png");
            MenuItem menuItem3 = メニュー("フォトにハートを付ける外す(_H)", "red_Heart.ico");
            MenuItem menuItem4 = メニュー("フォトのスライスを表示する(_S)", "FindHS.png");

            menuItem2.Click += フォトのコピー;
            menuItem3.Click += ハートを記録する＿検索画面;
            menuItem4.Click += フォトのスライスを表示する;

            contextMenu.Items.Add(menuItem2);
            contextMenu.Items.Add(menuItem3);
            contextMenu.Items.Add(menuItem4);

            return contextMenu;
        }

        //キーワードの時のメニュー
        private Menu キーワードの時のメニュー()
        {
            // Same layout as the search menu bar, but the heart item uses the handler for the
            // keyword screen.
            Menu mainMenu = new Menu();
            mainMenu.Background = new SolidColorBrush(Colors.PaleGoldenrod);

            MenuItem m = メニュー("ファイル(_F)", "File.ico");
            MenuItem m_removal = メニュー("終了(_X)", "img削除.ico");

            m_removal.Click += プログラムの終了;
            m.Items.Add(m_removal);

            MenuItem m2 = メニュー("フォトの編集(_E)", "imgPhoto.ico");
            MenuItem m3 = メニュー("フォトのコピー(_C)", "imgコピー.png");
            MenuItem m4 = メニュー("フォトにハートを付ける外す(_H)", "red_Heart.ico");
            MenuItem m5 = メニュー("フォトのスライスを表示する(_S)", "FindHS.png");

            m3.Click += フォトのコピー;
            m4.Click += ハートを記録する＿キーワード画面;
            m5.Click += フォトのスライスを表示する;

            m2.Items.Add(m3);
            m2.Items.Add(m4);
            m2.Items.Add(m5);

            MenuItem m6 = メニュー("ヘルプ(_H)", "imgヘルプ.png");
            MenuItem m7 = メニュー("WEB詳細説明書(_W)", "imgヘルプ.png");
            MenuItem m8 = メニュー("説明ブログ(_B)", "imgヘルプ.png");

            m7.Click += WEB詳細説明書の表示;
            m8.Click += ヘルプの表示;

            // Only the blog entry appears under help here as well.
            m6.Items.Add(m8);

            mainMenu.Items.Add(m);
            mainMenu.Items.Add(m2);
            mainMenu.Items.Add(m6);

            return mainMenu;
        }

        //キーワードの時のフォトのコンテキストメニュー
        private ContextMenu キーワードーの時のフォトのコンテキストメニュー()
        {
            // The photo menu used on the keyword screen, with copy, heart (keyword screen handler)
            // and slices.
            ContextMenu contextMenu = new ContextMenu();
            contextMenu.Background = new SolidColorBrush(Colors.PaleGoldenrod);

            MenuItem menuItem = メニュー("フォトの編集(_E)", "imgPhoto.ico");
            MenuItem menuItem2 = メニュー("フォトのコピー(_C)", "imgコピー.png");
            MenuItem menuItem3 = メニュー("フォトにハートを付ける外す(_H)", "red_Heart.ico");
            MenuItem menuItem4 = メニュー("フォトのスライスを表示する(_S)", "FindHS.png");

            menuItem2.Click += フォトのコピー;
            menuItem3.Click += ハートを記録する＿キーワード画面;
            menuItem4.Click += フォトのスライスを表示する;

            contextMenu.Items.Add(menuItem2);
            contextMenu.Items.Add(menuItem3);
            contextMenu.Items.Add(menuItem4);

            return contextMenu;
        }

        //キーワードリストの新新表示
        public void キーワードリストの新新表示()
        {
            // Collects every word from the memos of the keyword table and turns them into the rows
            // of キーワードリスト.
            List<string> list = new List<string>();

            foreach (ファイル item in new キーワードテーブル().全文())
            {
                // A row whose file no longer exists, or is neither a movie nor an image, adds no
                // words.
                if (File.Exists(item.パス))
                {
                    if (ファイル判別.Is_Movie(item.パス) || ファイル判別.Is_Image(item.パス))
                    {
                        foreach (var item2 in item.メモ.Split(new[] { " ", "　" }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            list.Add(item2);
                        }
                    }
                }
            }

            // The words are sorted and then deduplicated, so b, a, b becomes a, b. The query is
            // lazy and only runs in the loop below, after the clear.
            var work = list.OrderBy(x => x).Distinct();
            キーワードリスト.Clear();

            foreach (var item in work)
            {
                // Each keyword is shown as a playlist-style row. S_Alias holds the word, the text
                // is black and the heart icon is transparent.
                BitmapImage image = new BitmapImage(new Uri("pack://application:,,,/Images/透明.ico"));

                プレイリスツテーブル キーワード行 = new プレイリスツテーブル()
                {
                    S_Alias = item,
                    MyColor = new SolidColorBrush(Colors.Black),
                    MyHeart = image
                };

                キーワードリスト.Add(キーワード行);
            }
        }

        //検索
        private ObservableCollection<一行の要素> 検索(string 検索文字列)
        {
            // Returns the keyword-table rows that match every search word, whose file exists and
            // is a movie or an image, and that appear in some playlist. The rows are sorted by
            // memo.
            ObservableCollection<一行の要素> 結果 = new ObservableCollection<一行の要素>();
            ObservableCollection<一行の要素> 見つかった要素 = new ObservableCollection<一行の要素>();
            List<ファイル> list = new List<ファイル>();
            // The words of the search string, split at half- and full-width spaces, must all be in
            // the memo: "cat dog" finds a memo with "dog" and "cat" anywhere in it.
            string[] 検索語 = 検索文字列.Split(new[] { " ", "　" }, StringSplitOptions.RemoveEmptyEntries);

            foreach (ファイル item in new キーワードテーブル().全文())
            {
                // IndexOf(string) compares with the current culture and is case-sensitive. An
                // empty or all-space search string gives no words, and All is then true, so every
                // existing movie or image row passes.
                if (検索語.All(語 => item.メモ.IndexOf(語) >= 0))
                {
                    if (File.Exists(item.パス))
                    {
                        if (ファイル判別.Is_Movie(item.パス) || ファイル判別.Is_Image(item.パス))
                        {
                            list.Add(item);
                        }
                    }
                }
            }

            // Each match is copied into a display row with its path, memo, heart value and file
            // name.
            foreach (ファイル item in list)
            {
                一行の要素 要素 = new 一行の要素();

                要素.FilePath = item.パス;
                要素.メモ = item.メモ;
                要素.お気に入り度 = item.ハート;
                要素.FileName = item.ファイルネーム;

                見つかった要素.Add(要素);
            }

            // Sorting by memo happens before the playlist filter. For each candidate, プレイリストに存在するか
            // queries every playlist again.
            foreach (一行の要素 item in 見つかった要素.OrderBy(x => x.メモ))
            {
                if (プレイリストに存在するか(item))
                {
                    結果.Add(item);
                }

            }
            return 結果;
        }

        //プレイリストに存在するか
        private bool プレイリストに存在するか(一行の要素 ans)
        {
            // Searches each theme in cmbテーマ, then each playlist in that theme's store, then the
            // photos of that playlist, and returns true on the first exact path match. It returns
            // false when nothing matches, including when cmbテーマ is empty.
            string ans2 = ans.FilePath;

            for (int n = 0; n < cmbテーマ.Items.Count; n++)
            {
                // Every item in cmbテーマ is cast to PlaylistTheme; its ITargetDB chooses which store
                // to read.
                int dd = ((PlaylistTheme)cmbテーマ.Items[n]).ITargetDB;

                foreach (プレイリスツテーブル プレイリスト列 in new プレイリスツテーブル().プレイリストの一覧を得る(dd))
                {
                    // A playlist's photos are looked up by its S_RegisterDateTime string, which
                    // serves as the playlist's key.
                    foreach (フォトズテーブル フォト列 in new フォトズテーブル().プレイリスト名からフォトズの一覧を得る(プレイリスト列.S_RegisterDateTime))
                    {
                        // The == test is an exact, case-sensitive string comparison, so the same
                        // file written with different casing or separators does not match.
                        if (フォト列.S_Path == ans2)
                        {
                            return true;

                        }
                    }
                }
            }
            return false;
        }


        //プレイリストに存在するか
        private bool プレイリストに存在するか(フォトズテーブル ans)
        {
            // The same search as the overload above, matched on the S_Path of a フォトズテーブル row.
            string ans2 = ans.S_Path;

            for (int n = 0; n < cmbテーマ.Items.Count; n++)
            {
                int dd = ((PlaylistTheme)cmbテーマ.Items[n]).ITargetDB;

                foreach (プレイリスツテーブル プレイリスト列 in new プレイリスツテーブル().プレイリストの一覧を得る(dd))
                {
                    foreach (フォトズテーブル フォト列 in new フォトズテーブル().プレイリスト名からフォトズの一覧を得る(プレイリスト列.S_RegisterDateTime))
                    {
                        if (フォト列.S_Path == ans2)
                        {
                            return true;

                        }
                    }
                }
            }
            return false;
        }

        //プレイリストに存在するか
        private bool プレイリストに存在するか(キーワードテーブル ans)
        {
            // The same search again, matched on the S_Path of a キーワードテーブル row.
            string ans2 = ans.S_Path;

            for (int n = 0; n < cmbテーマ.Items.Count; n++)
            {
                int dd = ((PlaylistTheme)cmbテーマ.Items[n]).ITargetDB;

                foreach (プレイリスツテーブル プレイリスト列 in new プレイリスツテーブル().プレイリストの一覧を得る(dd))
                {
                    foreach (フォトズテーブル フォト列 in new フォトズテーブル().プレイリスト名からフォトズの一覧を得る(プレイリスト列.S_RegisterDateTime))
                    {
                        if (フォト列.S_Path == ans2)
                        {
                            return true;

                        }
                    }
                }
            }
            return false;
        }

        //あとから選択
        public void あとから選択(int index)
        {
            // An index below 0 or past the last playlist leaves the selection as it is.
            if (index < 0)
            {
                return;
            }
            if (index >= TestPlaylists.Items.Count)
            {
                return;
            }
            TestPlaylists.SelectedIndex = index;
        }

        //あとから選択0
        public void あとから選択0()
        {

            // With no playlists there is nothing to select, so the call does nothing.
            if (0 >= TestPlaylists.Items.Count)
            {
                return;
            }
            TestPlaylists.SelectedIndex = 0;
        }

        //プレイリスツの全保存
        public void プレイリスツの全保存()
        {
            // Saves only while the first tab is selected; on any other tab it returns without
            // writing.
            if (TabControlMain.SelectedIndex != 0)
            {
                return;
            }
            // The playlist rows of store ターゲットDB are deleted, then each entry of プレイリスツリスト is
            // added back in list order, so the store ends up matching the in-memory collection and
            // its order.
            if (ターゲットDB == 0)
            {
                new プレイリスツテーブル().プレイリスツテーブルの削除(ターゲットDB);
            }
            else
            {
                new プレイリスツテーブル().プレイリスツテーブルの削除(ターゲットDB);
            }
            foreach (プレイリスツテーブル item in プレイリスツリスト)
            {
                new プレイリスツテーブル().プレイリスツアイテムの追加(ターゲットDB, item);
            }
            // After the write, the playlists of ターゲットDB are redisplayed from the store.
            全プレイリスト表示(ターゲットDB);
        }

        //プレイリストの新規作成
        public void プレイリストの新規作成(object obj, RoutedEventArgs e)
        {
            SolidColorBrush mySolidColorBrush = new SolidColorBrush();
            // ARGB 255, 0, 0, 0 is opaque black, the same colour the I_Color fields below record.
            mySolidColorBrush.Color = System.Windows.Media.Color.FromArgb(255, 0, 0, 0);

            BitmapImage image = new BitmapImage(new Uri("pack://application:,,,/Images/透明.ico"));

            // S_RegisterDateTime uses the current time down to milliseconds, with a colon before
            // the milliseconds. It is the key later used to find the playlist's photos.
            プレイリスツテーブル 新プレイリスト = new プレイリスツテーブル()
            {
                MyColor = mySolidColorBrush,
                MyHeart = image,
                I_TargetDB = 0,
                I_PlaylistsNo = 0,
                S_RegisterDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                I_Order = 0,
                S_Alias = "新しいプレイリスト",
                I_Heart = 0,
                I_ColorA = 255,
                I_ColorR = 0,
                I_ColorG = 0,
                I_ColorB = 0
            };
            // The new playlist goes to the top of the list and the whole list is saved at once,
            // which also sets its position in the store.
            プレイリスツリスト.Insert(0, 新プレイリスト);
            プレイリスツの全保存();

            // The new playlist is selected after the save and redisplay, and 選択インデックス is set to
            // the same index.
            TestPlaylists.SelectedIndex = 0;

            選択インデックス = 0;
        }


        //プログラムの終了
        private void プログラムの終了(object obj, RoutedEventArgs e)
        {
            // Exit only raises a flag in the application properties; other code has to see it and
            // close the program.
            Application.Current.Properties["プログラムの終了指示"] = true;
        }
        //WEB詳細説明書の表示
        private void WEB詳細説明書の表示(object obj, RoutedEventArgs e)
        {
            // Like exit, these help handlers only set a flag and leave the real work to whatever
            // reads it.
            Application.Current.Properties["WEB詳細説明書の表示"] = true;
        }
        //ブログの表示
        private void ヘルプの表示(object obj, RoutedEventArgs e)
        {
            Application.Current.Properties["ブログの表示"] = true;
        }
        //説明書の表示
        private void 説明書の表示(object obj, RoutedEventArgs e)
        {
            Application.Current.Properties["説明書の表示"] = true;
        }
        //ショートカットの表示
        private void ショートカットの表示(object obj, RoutedEventArgs e)
        {
            // The relative paths resolve against the current working directory, and each PDF opens
            // in its associated viewer. This handler opens both lists.
            System.Diagnostics.Process.Start(@"Documents\キーボードショートカットキーの一覧.pdf");
            System.Diagnostics.Process.Start(@"Documents\ゲームパッド操作の⼀覧.pdf");
        }
        //キーボードコマンドの表示
        private void キーボードコマンドの表示(object obj, RoutedEventArgs e)
        {
            // Opens only the keyboard shortcut list.
            System.Diagnostics.Process.Start(@"Documents\キーボードショートカットキーの一覧.pdf");
        }
        //ジョイパッドコマンドの表示
        private void ジョイパッドコマンドの表示(object obj, RoutedEventArgs e)
        {
            // Opens only the game pad operation list.
            System.Diagnostics.Process.Start(@"Documents\ゲームパッド操作の⼀覧.pdf");
        }
    }

}
