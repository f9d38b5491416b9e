/*
 * Builds the menu bar for the playlist screen and holds its simpler click handlers. The builder
 * creates each item with the メニュー helper from a caption and an icon file name, hooks its Click
 * event, and nests items under top-level entries. Most handlers it wires live in other parts of
 * PageMain. Screen changes are not done here: the video and DVD items only set flags in
 * Application.Current.Properties. Each wallpaper item saves its wallpaper index to the database
 * and application properties, then applies one image to both the page and MyGridSplitter.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GreatPlayer.Models;

namespace GreatPlayer.Views
{
    public partial class PageMain : Page
    {
        /// <summary>
        /// Returns a fresh Menu on every call, with new items and new handler subscriptions, so
        /// repeated calls do not share item instances. Captions use WPF access-key syntax: the
        /// character after the underscore, as in "(_V)", becomes the Alt shortcut for that item.
        /// </summary>
        private Menu プレイリスツの時のメニュー()
        {
            // The pale goldenrod brush is set on the Menu only; submenu popups keep their own
            // default look.
            var hs = new Menu{Background = new SolidColorBrush(Colors.PaleGoldenrod)};

            // A top-level item with a Click handler and no children acts as a plain button on the
            // bar, as mii and mij below do too.
            var mi1 = メニュー("ビデオ画面(_V)", "T_Player.ico");
            mi1.Click += ビデオ画面に遷移;
            // Has no Click handler of its own; it only opens the submenu filled in below.
            var mi2 = メニュー("ファイル(_F)", "File.ico");

            // The same プレイリストの新規作成 handler is wired to mi33 in the edit menu, so both entries
            // behave identically.
            var mi21 = メニュー("プレイリストの新規作成(_P)", "img新規フォルダ.ico");
            mi21.Click += プレイリストの新規作成;
            var mi22 = メニュー("ファイルの追加(_F)", "File.ico");
            mi22.Click += ファイルの追加;
            var mi23 = メニュー("フォルダの追加(_A)", "imgフォルダ.ico");
            mi23.Click += フォルダの追加;
            var mi24 = メニュー("設定フォルダを開く(_S)", "imgフォルダ.ico");
            mi24.Click += 設定フォルダを開く;
            var mi26 = メニュー("終了(_X)", "img削除.ico");
            mi26.Click += プログラムの終了;

            // Children show in the order they are added, not in variable order, so reordering
            // these calls reorders the submenu.
            mi2.Items.Add(mi21);
            mi2.Items.Add(mi22);
            mi2.Items.Add(mi23);
            mi2.Items.Add(mi24);
            mi2.Items.Add(mi26);

            // Playlist editing submenu; the variable suffixes skip from 39 to 3a, 3c and 3f, but
            // only the Add order below decides placement.
            var mi3 = メニュー("プレイリストの編集(_P)", "imgフォルダ.ico");
            // Combines creating a new playlist with pasting folders or files copied in Explorer,
            // through the 新規作成後エクスプローラー貼り付け handler.
            var mi31 = メニュー("新規作成してエクスプローラーでコピーしたフォルダやファイルの貼り付け(_E)", "img貼り付け.png");
            mi31.Click += 新規作成後エクスプローラー貼り付け;
            var mi32 = メニュー("新規作成してコピーしたフォトの貼り付け(_P)", "img貼り付け.png");
            mi32.Click += 新規作成後フォト貼り付け;
            var mi33 = メニュー("プレイリストの新規作成(_A)", "img新規フォルダ.ico");
            mi33.Click += プレイリストの新規作成;
            var mi34 = メニュー("プレイリストの削除(_D)", "img削除.ico");
            mi34.Click += プレイリストの削除;
            var mi35 = メニュー("プレイリストの色の変更(_L)", "imgフォントカラー.png");
            mi35.Click += プレイリストの色の変更;
            var mi36 = メニュー("プレイリストの名前の変更(_R)", "imgリネーム.png");
            mi36.Click += プレイリスト名前の変更;
            var mi37 = メニュー("プレイリストにハートを付ける外す(_H)", "red_Heart.ico");
            mi37.Click += プレイリストにハート;
            var mi38 = メニュー("プレイリストのフォルダ同期(_S)", "更新マーク.png");
            mi38.Click += フォルダの同期;
            var mi39 = メニュー("プレイリストの並び替え(_N)", "SortHS.png");
            mi39.Click += プレイリスツの並び替え;
            var mi3a = メニュー("プレイリストの切り取り(_X)", "img切り取り.png");
            mi3a.Click += プレイリストの切り取り;
            var mi3c = メニュー("プレイリストのコピー(_C)", "imgコピー.png");
            mi3c.Click += プレイリストのコピー;
            var mi3f = メニュー("プレイリストの貼り付け(_V)", "img貼り付け.png");
            mi3f.Click += プレイリストの貼り付け;

            // Twelve items are added here, one for each variable created above.
            mi3.Items.Add(mi31);
            mi3.Items.Add(mi32);
            mi3.Items.Add(mi33);
            mi3.Items.Add(mi34);
            mi3.Items.Add(mi35);
            mi3.Items.Add(mi36);
            mi3.Items.Add(mi37);
            mi3.Items.Add(mi38);
            mi3.Items.Add(mi39);
            mi3.Items.Add(mi3a);
            mi3.Items.Add(mi3c);
            mi3.Items.Add(mi3f);

            // Photo editing submenu, with eight items added below.
            var mi4 = メニュー("フォトの編集(_E)", "imgPhoto.ico");
            var mi41 = メニュー("エクスプローラーでコピーしたフォルダやファイルの貼り付け(_E)", "img貼り付け.png");
            mi41.Click += エクスプローラー貼り付け;
            var mi42 = メニュー("フォトの切り取り(_T)", "img切り取り.png");
            mi42.Click += フォトの切り取り;
            var mi43 = メニュー("フォトのコピー(_C)", "imgコピー.png");
            mi43.Click += フォトのコピー;
            var mi44 = メニュー("フォトの貼り付け(_P)", "img貼り付け.png");
            mi44.Click += フォトの貼り付け;
            // This caption has no underscore, so this item has no Alt access key, unlike its
            // neighbours.
            var mi45 = メニュー("フォトの削除", "img削除.ico");
            mi45.Click += フォトの削除;
            var mi46 = メニュー("フォトの色の変更(_L)", "imgフォントカラー.png");
            mi46.Click += フォトの色の変更;
            var mi47 = メニュー("フォトにハートを付ける外す(_H)", "red_Heart.ico");
            mi47.Click += フォトにハートを付ける外す;
            var mi48 = メニュー("フォトのスライスを表示する(_S)", "FindHS.png");
            mi48.Click += フォトのスライスを表示する;

            mi4.Items.Add(mi41);
            mi4.Items.Add(mi42);
            mi4.Items.Add(mi43);
            mi4.Items.Add(mi44);
            mi4.Items.Add(mi45);
            mi4.Items.Add(mi46);
            mi4.Items.Add(mi47);
            mi4.Items.Add(mi48);

            // The help submenu is built here but added to the bar last, after the DVD item, so it
            // sits at the right end.
            var mie = メニュー("ヘルプ(_H)", "imgヘルプ.png");
            var mie1 = メニュー("WEB詳細説明書(_W)", "imgヘルプ.png");
            mie1.Click += WEB詳細説明書の表示;
            var mie2 = メニュー("説明ブログ(_B)", "imgヘルプ.png");
            mie2.Click += ヘルプの表示;
            var mie3 = メニュー("説明書(_M)", "imgヘルプ.png");
            mie3.Click += 説明書の表示;
            var mie4 = メニュー("キーボードコマンド一覧の表示(_K)", "imgヘルプ.png");
            mie4.Click += キーボードコマンドの表示;
            var mie5 = メニュー("ジョイパッドコマンド一覧の表示(_J)", "imgヘルプ.png");
            mie5.Click += ジョイパッドコマンドの表示;
            var mie6 = メニュー("バージョン情報(_V)", "ICON_GreatPlayer.ico");
            mie6.Click += バージョン情報の表示;

            mie.Items.Add(mie1);
            mie.Items.Add(mie2);
            mie.Items.Add(mie3);
            mie.Items.Add(mie4);
            mie.Items.Add(mie5);
            mie.Items.Add(mie6);

            // Import submenu; it also holds the two bulk-delete entries, each wired to its own
            // handler.
            var mif = メニュー("インポート(_I)", "更新マーク.png");
            var mif1 = メニュー("T_Player PROのデータのインポート", "更新マーク.png");
            mif1.Click += ティープレイヤーのデータのインポート;
            var mif2 = メニュー("T_VIDEO_LIBRARYデータのインポート", "更新マーク.png");
            mif2.Click += ティービデオライブラリーのデータのインポート;
            var mif3 = メニュー("全データの削除", "img削除.ico");
            mif3.Click += 全データの削除;
            var mif4 = メニュー("メモ以外の全データの削除", "img削除.ico");
            mif4.Click += キーワード以外の全データの削除;
            mif.Items.Add(mif1);
            mif.Items.Add(mif2);
            mif.Items.Add(mif3);
            mif.Items.Add(mif4);

            // Wallpaper submenu. Each of its fourteen items uses the matching texture as its icon
            // and calls a handler that stores a fixed wallpaper index.
            var mig = メニュー("壁紙の設定(_K)", "花柄の繊維.jpg");
            var mig1 = メニュー("壁紙を花柄にする", "花柄の繊維.jpg");
            mig1.Click += 壁紙を花柄にする;
            var mig2 = メニュー("壁紙を金箔にする", "金箔の模様.jpg");
            mig2.Click += 壁紙を金箔にする;
            var mig3 = メニュー("壁紙を真珠にする", "真珠の模様.jpg");
            mig3.Click += 壁紙を真珠にする;
            var mig4 = メニュー("壁紙を黒にする", "黒の模様.jpg");
            mig4.Click += 壁紙を黒にする;
            var mig5 = メニュー("壁紙を灰色にする", "灰色の模様.jpg");
            mig5.Click += 壁紙を灰色にする;
            var mig6 = メニュー("壁紙を青色にする", "青色の模様.jpg");
            mig6.Click += 壁紙を青色にする;
            var mig7 = メニュー("壁紙を水色にする", "水色の模様.jpg");
            mig7.Click += 壁紙を水色にする;
            var mig8 = メニュー("壁紙を黄緑色にする", "黄緑色の模様.jpg");
            mig8.Click += 壁紙を黄緑色にする;
            var mig9 = メニュー("壁紙を緑色にする", "緑色の模様.jpg");
            mig9.Click += 壁紙を緑色にする;
            var mige = メニュー("壁紙を赤色にする", "赤色の模様.jpg");
            mige.Click += 壁紙を赤色にする;
            var mige1 = メニュー("壁紙をオレンジ色にする", "オレンジ色の模様.jpg");
            mige1.Click += 壁紙をオレンジ色にする;
            var mige2 = メニュー("壁紙をピンク色にする", "ピンク色の模様.jpg");
            mige2.Click += 壁紙をピンク色にする;
            var mige3 = メニュー("壁紙を黄色にする", "黄色の模様.jpg");
            mige3.Click += 壁紙を黄色にする;
            var mige4 = メニュー("壁紙を白色にする", "白色の模様.jpg");
            mige4.Click += 壁紙を白色にする;

            mig.Items.Add(mig1);
            mig.Items.Add(mig2);
            mig.Items.Add(mig3);
            mig.Items.Add(mig4);
            mig.Items.Add(mig5);
            mig.Items.Add(mig6);
            mig.Items.Add(mig7);
            mig.Items.Add(mig8);
            mig.Items.Add(mig9);
            mig.Items.Add(mige);
            mig.Items.Add(mige1);
            mig.Items.Add(mige2);
            mig.Items.Add(mige3);
            mig.Items.Add(mige4);

            // Lyric search submenu with two items: the site's home page, and a page built from the
            // selected playlist's alias.
            var mih = メニュー("歌詞検索(_L)", "辞典.ico");
            var mih1 = メニュー("うたまっぷホームページ(_U)", "辞典.ico");
            mih1.Click += うたまっぷホームページ;
            var mih2 = メニュー("プレイリストの歌手名のうたまっぷホームページ(_U)", "辞典.ico");
            mih2.Click += プレイリストの歌手名のうたまっぷホームページ;
            mih.Items.Add(mih1);
            mih.Items.Add(mih2);

            var mii = メニュー("オプションの設定(_O)", "imgオプション.ico");
            mii.Click += オプション画面の表示;

            var mij = メニュー("DVDの再生(_D)", "SimpleDVD.ico");
            mij.Click += DVDの再生;

            // Top-level order on the bar: video, file, playlist edit, photo edit, import,
            // wallpaper, lyrics, options, DVD, then help.
            hs.Items.Add(mi1);
            hs.Items.Add(mi2);
            hs.Items.Add(mi3);
            hs.Items.Add(mi4);
            hs.Items.Add(mif);
            hs.Items.Add(mig);
            hs.Items.Add(mih);
            hs.Items.Add(mii);
            hs.Items.Add(mij);
            hs.Items.Add(mie);
            return hs;
        }

        /// <summary>
        /// Does not navigate by itself. It only raises a flag in the application-wide property bag,
        /// so the switch to the video screen happens wherever that key is read.
        /// </summary>
        private void ビデオ画面に遷移(object obj, RoutedEventArgs e)
        {
            // The key string must match exactly the key the reading side checks; a typo would
            // silently do nothing.
            Application.Current.Properties["ビデオ画面に遷移指令"] = true;
        }
        /// <summary>
        /// Works like ビデオ画面に遷移: it only sets a flag, under its own key, in
        /// Application.Current.Properties.
        /// </summary>
        private void DVDの再生(object obj, RoutedEventArgs e)
        {
            Application.Current.Properties["DVDに飛ぶ"] = true;
        }
        /// <summary>
        /// ShowDialog blocks this handler until the options window closes; its result is not used.
        /// </summary>
        private void オプション画面の表示(object obj, RoutedEventArgs e)
        {
            var dlg = new WinOptions();
            dlg.ShowDialog();
        }
        private void プレイリストの歌手名のうたまっぷホームページ(object obj, RoutedEventArgs e)
        {
            // Reads the alias of the playlist at 選択インデックス; with no playlist chosen it does nothing.
            if (選択インデックス < 0 || 選択インデックス >= プレイリスツリスト.Count) { return; }
            // S_Alias is taken as the singer name for the search; SearchUrlFrom歌手名 turns it into
            // the URL that is opened.
            var 探す歌手名 = プレイリスツリスト[選択インデックス].S_Alias;
            System.Diagnostics.Process.Start(SearchUrlFrom歌手名(探す歌手名));
        }
        private void うたまっぷホームページ(object obj, RoutedEventArgs e)
        {
            // Opens the fixed address in うたまっぷホームページURL, with no input from the selection.
            System.Diagnostics.Process.Start(うたまっぷホームページURL);
        }
        private void バージョン情報の表示(object obj, RoutedEventArgs e)
        {
            // The version text is a literal here and APP_NAME supplies the caption, so a release
            // must update this string by hand.
            MessageBox.Show("Caltenex GreatPlayer PRO ver 2.5.0", APP_NAME, MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }
        /// <summary>
        /// Wallpaper index 0. Every wallpaper handler follows the same steps, differing only in
        /// index and file: read the stored volume, record the index in memory and the database,
        /// then build and apply two brushes.
        /// </summary>
        private void 壁紙を花柄にする(object obj, RoutedEventArgs e)
        {
            // Reads the current record only to get Volume, because DB登録 takes the volume along
            // with the wallpaper index and is given back the stored value here.
            var 音量 = new DB操作().GetDB各項目().Volume;
            // Keeps the chosen index in memory as well, under "今の壁紙", alongside the database copy.
            Application.Current.Properties["今の壁紙"] = 0;
            // Uses a new DB操作 instance rather than the one that did the read; the index passed
            // must equal the one stored just above.
            new DB操作().DB登録(false, 音量, 0);

            // A pack URI for a resource compiled into the application under Images; the file name
            // must match the resource exactly.
            var BGUrl = "pack://application:,,,/Images/花柄の繊維.jpg";
            // UniformToFill scales the image to cover the whole page while keeping its aspect
            // ratio, cropping any overflow.
            var target = new ImageBrush { ImageSource = new BitmapImage(new Uri(BGUrl)), Stretch = Stretch.UniformToFill };
            // Freezing makes the brush read-only, so the same instance can be kept in application
            // properties and reused elsewhere without being changed.
            target.Freeze();
            this.Background = target;
            // Stores the page brush under "バックグランド" so other code can apply the same wallpaper
            // without loading it again.
            Application.Current.Properties["バックグランド"] = target;

            // A second brush is needed because the splitter uses a different Stretch; Stretch.None
            // draws the image at its natural size without scaling.
            var target2 = new ImageBrush { ImageSource = new BitmapImage(new Uri(BGUrl)), Stretch = Stretch.None };
            target2.Freeze();
            this.MyGridSplitter.Background = target2;
            // The splitter brush is kept under its own key, "バックグランド2", separate from the page
            // brush.
            Application.Current.Properties["バックグランド2"] = target2;
        }
        /// <summary>
        /// Wallpaper index 1 (gold leaf texture); same steps as 壁紙を花柄にする.
        /// </summary>
        private void 壁紙を金箔にする(object obj, RoutedEventArgs e)
        {
            var 音量 = new DB操作().GetDB各項目().Volume;
            Application.Current.Properties["今の壁紙"] = 1;
            new DB操作().DB登録(false, 音量, 1);

            var BGUrl = "pack://application:,,,/Images/金箔の模様.jpg";
            var target = new ImageBrush { ImageSource = new BitmapImage(new Uri(BGUrl)), Stretch = Stretch.UniformToFill };
            target.Freeze();
            this.Background = target;
            Application.Current.Properties["バックグランド"] = target;

            var target2 = new ImageBrush { ImageSource = new BitmapImage(new Uri(BGUrl)), Stretch = Stretch.None };
            target2.Freeze();
            this.MyGridSplitter.Background = target2;
            Application.Current.Properties["バックグランド2"] = target2;
        }
        /// <summary>
        /// Index 2 (pearl texture).
        /// </summary>
        private void 壁紙を真珠にする(object obj, RoutedEventArgs e)
        {
            var 音量 = new DB操作().GetDB各項目().Volume;
            Application.Current.Properties["今の壁紙"] = 2;
            new DB操作().DB登録(false, 音量, 2);

            var BGUrl = "pack://application:,,,/Images/真珠の模様.jpg";
            var target = new ImageBrush { ImageSource = new BitmapImage(new Uri(BGUrl)), Stretch = Stretch.UniformToFill };
            target.Freeze();
            this.Background = target;
            Application.Current.Properties["バックグランド"] = target;

            var target2 = new ImageBrush { ImageSource = new BitmapImage(new Uri(BGUrl)), Stretch = Stretch.None };
            target2.Freeze();
            this.MyGridSplitter.Background = target2;
            Application.Current.Properties["バックグランド2"] = target2;
        }
        /// <summary>
        /// Index 3 (black texture).
        /// </summary>
        private void 壁紙を黒にする(object obj, RoutedEventArgs e)
        {
            var 音量 = new DB操作().GetDB各項目().Volume;
            Application.Current.Properties["今の壁紙"] = 3;
            new DB操作().DB登録(false, 音量, 3);

            var BGUrl = "pack://application:,,,/Images/黒の模様.jpg";
            var target = new ImageBrush { ImageSource = new BitmapImage(new Uri(BGUrl)), Stretch = Stretch.UniformToFill };
            target.Freeze();
            this.Background = target;
            Application.Current.Properties["バックグランド"] = target;

            var target2 = new ImageBrush { ImageSource = new BitmapImage(new Uri(BGUrl)), Stretch = Stretch.None };
            target2.Freeze();
            this.MyGridSplitter.Background = target2;
            Application.Current.Properties["バックグランド2"] = target2;
        }
        /// <summary>
        /// Index 4 (grey texture).
        /// </summary>
        private void 壁紙を灰色にする(object obj, RoutedEventArgs e)
        {
            var 音量 = new DB操作().GetDB各項目().Volume;
            Application.Current.Properties["今の壁紙"] = 4;
            new DB操作().DB登録(false, 音量, 4);

            var BGUrl = "pack://application:,,,/Images/灰色の模様.jpg";
            var target = new ImageBrush { ImageSource = new BitmapImage(new Uri(BGUrl)), Stretch = Stretch.UniformToFill };
            target.Freeze();
            this.Background = target;
            Application.Current.Properties["バックグランド"] = target;

            var target2 = new ImageBrush { ImageSource = new BitmapImage(new Uri(BGUrl)), Stretch = Stretch.None };
            target2.Freeze();
            this.MyGridSplitter.Background = target2;
            Application.Current.Properties["バックグランド2"] = target2;
        }
        /// <summary>
        /// Index 5 (blue texture).
        /// </summary>
        private void 壁紙を青色にする(object obj, RoutedEventArgs e)
        {
            var 音量 = new DB操作().GetDB各項目().Volume;
            Application.Current.Properties["今の壁紙"] = 5;
            new DB操作().DB登録(false, 音量, 5);

            var BGUrl = "pack://application:,,,/Images/青色の模様.jpg";
            var target = new ImageBrush { ImageSource = new BitmapImage(new Uri(BGUrl)), Stretch = Stretch.UniformToFill };
            target.Freeze();
            this.Background = target;
            Application.Current.Properties["バックグランド"] = target;

            var target2 = new ImageBrush { ImageSource = new BitmapImage(new Uri(BGUrl)), Stretch = Stretch.None };
            target2.Freeze();
            this.MyGridSplitter.Background = target2;
            Application.Current.Properties["バックグランド2"] = target2;
        }
        /// <summary>
        /// Index 6 (light blue texture).
        /// </summary>
        private void 壁紙を水色にする(object obj, RoutedEventArgs e)
        {
            var 音量 = new DB操作().GetDB各項目().Volume;
            Application.Current.Properties["今の壁紙"] = 6;
            new DB操作().DB登録(false, 音量, 6);

            var BGUrl = "pack://application:,,,/Images/水色の模様.jpg";
            var target = new ImageBrush { ImageSource = new BitmapImage(new Uri(BGUrl)), Stretch = Stretch.UniformToFill };
            target.Freeze();
            this.Background = target;
            Application.Current.Properties["バックグランド"] = target;

            var target2 = new ImageBrush { ImageSource = new BitmapImage(new Uri(BGUrl)), Stretch = Stretch.None };
            target2.Freeze();
            this.MyGridSplitter.Background = target2;
            Application.Current.Properties["バックグランド2"] = target2;
        }
        /// <summary>
        /// Index 7 (yellow-green texture).
        /// </summary>
        private void 壁紙を黄緑色にする(object obj, RoutedEventArgs e)
        {
            var 音量 = new DB操作().GetDB各項目().Volume;
            Application.Current.Properties["今の壁紙"] = 7;
            new DB操作().DB登録(false, 音量, 7);

            var BGUrl = "pack://application:,,,/Images/黄緑色の模様.jpg";
            var target = new ImageBrush { ImageSource = new BitmapImage(new Uri(BGUrl)), Stretch = Stretch.UniformToFill };
            target.Freeze();
            this.Background = target;
            Application.Current.Properties["バックグランド"] = target;

            var target2 = new ImageBrush { ImageSource = new BitmapImage(new Uri(BGUrl)), Stretch = Stretch.None };
            target2.Freeze();
            this.MyGridSplitter.Background = target2;
            Application.Current.Properties["バックグランド2"] = target2;
        }
        /// <summary>
        /// Index 8 (green texture).
        /// </summary>
        private void 壁紙を緑色にする(object obj, RoutedEventArgs e)
        {
            var 音量 = new DB操作().GetDB各項目().Volume;
            Application.Current.Properties["今の壁紙"] = 8;
            new DB操作().DB登録(false, 音量, 8);

            var BGUrl = "pack://application:,,,/Images/緑色の模様.jpg";
            var target = new ImageBrush { ImageSource = new BitmapImage(new Uri(BGUrl)), Stretch = Stretch.UniformToFill };
            target.Freeze();
            this.Background = target;
            Application.Current.Properties["バックグランド"] = target;

            var target2 = new ImageBrush { ImageSource = new BitmapImage(new Uri(BGUrl)), Stretch = Stretch.None };
            target2.Freeze();
            this.MyGridSplitter.Background = target2;
            Application.Current.Properties["バックグランド2"] = target2;
        }
        /// <summary>
        /// Index 9 (red texture).
        /// </summary>
        private void 壁紙を赤色にする(object obj, RoutedEventArgs e)
        {
            var 音量 = new DB操作().GetDB各項目().Volume;
            Application.Current.Properties["今の壁紙"] = 9;
            new DB操作().DB登録(false, 音量, 9);

            var BGUrl = "pack://application:,,,/Images/赤色の模様.jpg";
            var target = new ImageBrush { ImageSource = new BitmapImage(new Uri(BGUrl)), Stretch = Stretch.UniformToFill };
            target.Freeze();
            this.Background = target;
            Application.Current.Properties["バックグランド"] = target;

            var target2 = new ImageBrush { ImageSource = new BitmapImage(new Uri(BGUrl)), Stretch = Stretch.None };
            target2.Freeze();
            this.MyGridSplitter.Background = target2;
            Application.Current.Properties["バックグランド2"] = target2;
        }
        /// <summary>
        /// Index 10 (orange texture).
        /// </summary>
        private void 壁紙をオレンジ色にする(object obj, RoutedEventArgs e)
        {
            var 音量 = new DB操作().GetDB各項目().Volume;
            Application.Current.Properties["今の壁紙"] = 10;
            new DB操作().DB登録(false, 音量, 10);

            var BGUrl = "pack://application:,,,/Images/オレンジ色の模様.jpg";
            var target = new ImageBrush { ImageSource = new BitmapImage(new Uri(BGUrl)), Stretch = Stretch.UniformToFill };
            target.Freeze();
            this.Background = target;
            Application.Current.Properties["バックグランド"] = target;

            var target2 = new ImageBrush { ImageSource = new BitmapImage(new Uri(BGUrl)), Stretch = Stretch.None };
            target2.Freeze();
            this.MyGridSplitter.Background = target2;
            Application.Current.Properties["バックグランド2"] = target2;
        }
        /// <summary>
        /// Index 11 (pink texture). Indices run 0 to 11 in the order the handlers appear in this
        /// file. The yellow and white handlers wired in the menu are defined elsewhere in PageMain.
        /// </summary>
        private void 壁紙をピンク色にする(object obj, RoutedEventArgs e)
        {
            var 音量 = new DB操作().GetDB各項目().Volume;
            // The in-memory index and the database index must stay equal. Here both are 11,
            // matching this handler's place in the sequence.
            Application.Current.Properties["今の壁紙"] = 11;
            new DB操作().DB登録(false, 音量, 11);

            var BGUrl = "pack://application:,,,/Images/ピンク色の模様.jpg";
            var target = new ImageBrush { ImageSource = new BitmapImage(new Uri(BGUrl)), Stretch = Stretch.UniformToFill };
            target.Freeze();
            this.Background = target;
            Application.Current.Properties["バックグランド"] = target;

            var target2 = new ImageBrush { ImageSource = new BitmapImage(new Uri(BGUrl)), Stretch = Stretch.None };
            target2.Freeze();
            this.MyGridSplitter.Background = target2;
            Application.Current.Properties["バックグランド2"] = target2;
        }
    }
}
