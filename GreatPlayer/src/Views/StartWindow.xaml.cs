/*
 * Runs the application's main navigation window and acts as a hub between its pages. The
 * constructor creates the database tables and folders, seeds Application.Current.Properties with
 * defaults, builds one instance of each page and navigates to the main page. It then starts two
 * 250 ms DispatcherTimers. One reads a game pad and routes stick and button input to handlers on
 * whichever page is shown. The other polls boolean request flags that pages leave in the shared
 * property bag, then navigates, changes window style or redraws lists and clears the flags it
 * acted on. Taskbar thumbnail buttons mirror pagePlayer's play, pause and mute state, key releases
 * only raise S_ flags for the pages to read, and closing writes volume and wallpaper back to the
 * database.
 */
using GreatPlayer.Models;
using Microsoft.WindowsAPICodePack.Taskbar;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Windows.Navigation;

namespace GreatPlayer.Views
{
    public partial class StartWindow : NavigationWindow
    {
        // ウィンドウ生成前の処理は、コンストラクタに記述します。

        /// <summary>
        /// アプリケーション名
        /// </summary>
        const String APP_NAME = "GreatPlayer PRO 2.5.0";

        /// <summary>
        /// ビデオ用WMPデフォールトデータベース（短縮形）
        /// </summary>
        readonly string db_WMP = "GreatPlayer";

        /// <summary>
        /// Assigned once in the constructor and also published under the "PageSlices" key, so other
        /// code can reach the same instance this window navigates to.
        /// </summary>
        public readonly PageSlices pageSlices;   // ページのインスタンスを作成

        /// <summary>
        /// Each page is built once and the same instance is navigated to every time, so a page
        /// keeps its state between visits; pageDVD is the only one not published in
        /// Application.Current.Properties.
        /// </summary>
        PagePlayer pagePlayer;   // ページのインスタンスを作成
        PageMain pageMain;   // ページのインスタンスを作成
        PageDVD pageDVD;   // ページのインスタンスを作成

        /// <summary>
        /// Drives the flag-polling handler Tim最大化終了監視_Tick. The handler stops this timer on entry
        /// and starts it again before every exit, so any new exit path added there must also
        /// restart it or polling ends.
        /// </summary>
        readonly System.Windows.Threading.DispatcherTimer Tim最大化終了監視 = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// One reader reused on every tick; GetPosEx refreshes its stick and button properties for
        /// the slot in padIndex.
        /// </summary>
        readonly JoyStick操作.Xbox360_JoyPad pad = new JoyStick操作.Xbox360_JoyPad();
        /// <summary>
        /// Drives プレイヤーのジョイパッド操作 every 250 ms; the pad is polled, not event driven, so a held stick
        /// or button repeats its action about four times a second.
        /// </summary>
        readonly System.Windows.Threading.DispatcherTimer dt = new System.Windows.Threading.DispatcherTimer();

        /// <summary>
        /// The six thumbnail buttons stay null until CreateThumbnailToolbar runs on Loaded; the
        /// show/hide helpers check for null so pages may call them before that.
        /// </summary>
        private Microsoft.WindowsAPICodePack.Taskbar.ThumbnailToolBarButton thumbnailToolbarButton音量;
        private Microsoft.WindowsAPICodePack.Taskbar.ThumbnailToolBarButton thumbnailToolbarButton消音;
        private Microsoft.WindowsAPICodePack.Taskbar.ThumbnailToolBarButton thumbnailToolbarButtonGoToPrevious;
        private Microsoft.WindowsAPICodePack.Taskbar.ThumbnailToolBarButton thumbnailToolbarButtonGoToNext;
        private Microsoft.WindowsAPICodePack.Taskbar.ThumbnailToolBarButton thumbnailToolbarButtonPlay;
        private Microsoft.WindowsAPICodePack.Taskbar.ThumbnailToolBarButton thumbnailToolbarButtonPause;

        /// <summary>
        /// Stays 0 in this class, so only the first game pad slot is read.
        /// </summary>
        private uint padIndex = 0;

        /// <summary>
        /// Folder under the roaming AppData directory; the constructor creates it when it does not
        /// exist.
        /// </summary>
        readonly string db_folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\GreatPlayer";
        readonly string db_file = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\GreatPlayer\GreatPlayer.db";

        /// <summary>
        /// Order matters: tables must exist before 全パラメーターの初期設定 reads settings from them, the
        /// property bag must be seeded before the timers start casting its values, and the pages
        /// must exist before the property keys are pointed at them.
        /// </summary>
        public StartWindow()
        {
            // ロード時に呼び出されるイベントを登録
            Loaded += this.CreateThumbnailToolbar;

            // Both table-creation calls come first because 全パラメーターの初期設定 reads volume, wallpaper
            // and the pad, iTunes and control-bar settings through DB操作 and DB2操作 right after.
            new DB操作().DBテーブル作成();
            new DB2操作().DBテーブル作成();
            全パラメーターの初期設定();

            // Check if directory does not exist, create it
            if (!Directory.Exists(db_folder))
            {
                // Directory.CreateDirectory also succeeds when the folder already exists; the
                // Exists check only skips the call.
                Directory.CreateDirectory(db_folder);
            }

            // Creates the work folders and constructs the table objects listed in that method.
            全テーブルと全ワークエリアの作成();
            new 全てのテーブルの作成();
   
            InitializeComponent();

            // Pages are created after the property bag is seeded, so their constructors see the
            // defaults rather than missing keys.
            pageMain = new PageMain();
            pagePlayer = new PagePlayer();
            pageDVD = new PageDVD();
            pageSlices = new PageSlices();   // ページのインスタンスを作成

            // Replaces the nulls written by 全パラメーターの初期設定 with the real instances.
            Application.Current.Properties["PageMain"] = pageMain;
            Application.Current.Properties["PagePlayer"] = pagePlayer;
            Application.Current.Properties["PageSlices"] = pageSlices;

            // Starting here means the flag handler can first run only once the constructor has
            // returned and the dispatcher is processing messages.
            this.Tim最大化終了監視.Interval = TimeSpan.FromMilliseconds(250);
            this.Tim最大化終了監視.Tick += this.Tim最大化終了監視_Tick;
            this.Tim最大化終了監視.Start();

            dt.Interval = TimeSpan.FromMilliseconds(250);
            // The lambda ignores the timer's sender and arguments and calls the pad handler with
            // nulls, which that handler does not use.
            dt.Tick += (s, ev) =>
            {
                this.プレイヤーのジョイパッド操作(null, null);
            };
            dt.Start();

            Title = APP_NAME;

            // First navigation; later navigations also reuse the same page instances.
            Navigate(pageMain);

            // The version is packed as Major×1,000,000 + Minor×1,000 + Patch. For example, this
            // program's 2.5.0 gives 2,005,000. Only a strictly greater packed value shows the
            // notice, and each part must stay below 1,000 for the comparison to order correctly.
            VersionInfo g = GetVersionInfo();
            // Worked example: a published 2.5.1 packs to 2,005,001, which is greater than
            // 2,005,000 and shows the notice, while 2.4.999 packs to 2,004,999 and shows nothing.
            // GetVersionInfo runs synchronously here, so any delay in it delays the window.
            long G値 = g.Major * 1000000 + g.Minor * 1000 + g.Patch;
            if (2005000 < G値)
            {
                // The warning is modal and blocks the constructor until it is dismissed; the
                // download page then opens in the default browser through the shell.
                _ = MessageBox.Show("新作にアップデートしてください", APP_NAME, MessageBoxButton.OK, MessageBoxImage.Warning);
                _ = Process.Start(@"https://www.vector.co.jp/soft/winnt/art/se523146.html#GreatPlayer%20PRO");
            }

            // Gives the window keyboard focus so that NavigationWindow_KeyUp receives key releases
            // without a click first.
            Focus();
        }

        /// <summary>
        /// Attached to Loaded because WindowInteropHelper.Handle is only a real window handle once
        /// the window has been shown; before that the taskbar has nothing to attach buttons to.
        /// After the six buttons are added, プレビューボタンの再生直後 sets the first visible set: Pause, plus
        /// whichever sound button fits the player's current mute state.
        /// </summary>
        public void CreateThumbnailToolbar(object sender, EventArgs e)
        {
            // TaskbarManager.Instance is the library's process-wide singleton, so every button
            // added through it belongs to this one window handle.
            TaskbarManager tbm = TaskbarManager.Instance;

            // Icons are resolved from the directory of the executing assembly, not the working
            // directory; if an .ico file is missing, the Icon constructor throws and no buttons
            // are added.
            string assemblypath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            Icon icon1 = new Icon(Path.Combine(assemblypath, @"Views/ImagesIcons/SoundOn.ico"));
            thumbnailToolbarButton音量 = new ThumbnailToolBarButton(icon1, "音量のオン");

            Icon icon2 = new Icon(Path.Combine(assemblypath, @"Views/ImagesIcons/消音.ico"));
            thumbnailToolbarButton消音 = new ThumbnailToolBarButton(icon2, "音量のオフ");

            Icon icon3 = new Icon(Path.Combine(assemblypath, @"Views/ImagesIcons/Play.ico"));
            thumbnailToolbarButtonPlay = new ThumbnailToolBarButton(icon3, "曲の再生");

            Icon icon4 = new Icon(Path.Combine(assemblypath, @"Views/ImagesIcons/Pause.ico"));
            thumbnailToolbarButtonPause = new ThumbnailToolBarButton(icon4, "曲の一時停止");

            Icon icon5 = new Icon(Path.Combine(assemblypath, @"Views/ImagesIcons/GoToPrevious.ico"));
            thumbnailToolbarButtonGoToPrevious = new ThumbnailToolBarButton(icon5, "前の曲の再生");

            Icon icon6 = new Icon(Path.Combine(assemblypath, @"Views/ImagesIcons/GoToNext.ico"));
            thumbnailToolbarButtonGoToNext = new ThumbnailToolBarButton(icon6, "次の曲の再生");

            // The handlers take EventArgs, and contravariance lets those methods be used where
            // EventHandler<ThumbnailButtonClickedEventArgs> is expected.
            thumbnailToolbarButton音量.Click += new EventHandler<ThumbnailButtonClickedEventArgs>(this.ThumbnailToolbarButton音量_Click);
            thumbnailToolbarButton消音.Click += new EventHandler<ThumbnailButtonClickedEventArgs>(this.ThumbnailToolbarButton消音_Click);
            thumbnailToolbarButtonPlay.Click += new EventHandler<ThumbnailButtonClickedEventArgs>(this.ThumbnailToolbarButtonPlay_Click);
            thumbnailToolbarButtonPause.Click += new EventHandler<ThumbnailButtonClickedEventArgs>(this.ThumbnailToolbarButtonPause_Click);
            thumbnailToolbarButtonGoToPrevious.Click += new EventHandler<ThumbnailButtonClickedEventArgs>(this.ThumbnailToolbarButtonGoToPrevious_Click);
            thumbnailToolbarButtonGoToNext.Click += new EventHandler<ThumbnailButtonClickedEventArgs>(this.ThumbnailToolbarButtonGoToNext_Click);
            WindowInteropHelper wih = new WindowInteropHelper(this);
            // The buttons appear on the thumbnail in the order of these arguments; hidden ones
            // keep their slot order when shown again.
            tbm.ThumbnailToolBars.AddButtons(wih.Handle, thumbnailToolbarButton音量,
                                                        thumbnailToolbarButton消音,
                                                        thumbnailToolbarButtonPlay,
                                                        thumbnailToolbarButtonPause,
                                                        thumbnailToolbarButtonGoToPrevious,
                                                        thumbnailToolbarButtonGoToNext
                                                        );
            // Without this call, all six buttons, play and pause included, would be visible
            // together after load.
            プレビューボタンの再生直後();
        }
        /// <summary>
        /// Sets the thumbnail state for a playing video: Play hidden and Pause shown. Of the sound
        /// pair, 消音 is shown while sound is on and 音量 while muted, so exactly one button of each
        /// pair is visible. It reads pagePlayer.m_player, so pagePlayer must already be
        /// constructed.
        /// </summary>
        public void プレビューボタンの再生直後()
        {
            this.Playボタンを消す();
            this.Pauseボタンを出す();
            if (pagePlayer.m_player.Mute == false)
            {
                this.音量ボタンを消す();
                this.消音ボタンを出す();
            }
            else
            {
                this.消音ボタンを消す();
                this.音量ボタンを出す();
            }
        }

        /// <summary>
        /// Mirror of プレビューボタンの再生直後 for the paused state: Pause hidden and Play shown, with the
        /// sound pair chosen from m_player.Mute the same way.
        /// </summary>
        public void プレビューボタンの一時停止直後()
        {
            this.Pauseボタンを消す();
            this.Playボタンを出す();
            if (pagePlayer.m_player.Mute == false)
            {
                this.音量ボタンを消す();
                this.消音ボタンを出す();
            }
            else
            {
                this.消音ボタンを消す();
                this.音量ボタンを出す();
            }
        }
        /// <summary>
        /// Each show/hide helper only changes Visible and does nothing while its button is still
        /// null, that is, before Loaded has built the toolbar.
        /// </summary>
        public void  音量ボタンを出す()
        {
            { if (!(this.thumbnailToolbarButton音量 == null)) { this.thumbnailToolbarButton音量.Visible = true; } }
        }
        public void  音量ボタンを消す()
        {
            { if (!(this.thumbnailToolbarButton音量 == null)) { this.thumbnailToolbarButton音量.Visible = false; } }
        }
        public void   消音ボタンを出す()
        {
            { if (!(this.thumbnailToolbarButton消音 == null)) { this.thumbnailToolbarButton消音.Visible = true; } }
        }
        public void   消音ボタンを消す()
        {
            { if (!(this.thumbnailToolbarButton消音 == null)) { this.thumbnailToolbarButton消音.Visible = false; } }
        }
        public void    Playボタンを出す()
        {
            { if (!(this.thumbnailToolbarButtonPlay == null)) { this.thumbnailToolbarButtonPlay.Visible = true; } }
        }
        public void     Playボタンを消す()
        {
            { if (!(this.thumbnailToolbarButtonPlay == null)) { this.thumbnailToolbarButtonPlay.Visible = false; } }
        }
        public void     Pauseボタンを出す()
        {
            { if (!(this.thumbnailToolbarButtonPause == null)) { this.thumbnailToolbarButtonPause.Visible = true; } }
        }
        public void     Pauseボタンを消す()
        {
            { if (!(this.thumbnailToolbarButtonPause == null)) { this.thumbnailToolbarButtonPause.Visible = false; } }
        }

        /// <summary>
        /// Turns sound on and swaps the pair so the 消音 button is the one offered next; the buttons
        /// are changed before Mute is written.
        /// </summary>
        void ThumbnailToolbarButton音量_Click(object sender, EventArgs e)
        {
            this.音量ボタンを消す();
            this.消音ボタンを出す();
            pagePlayer.m_player.Mute = false;
        }
        /// <summary>
        /// Turns sound off and swaps the pair so the 音量 button is offered to turn it back on.
        /// </summary>
        void ThumbnailToolbarButton消音_Click(object sender, EventArgs e)
        {
            this.消音ボタンを消す();
            this.音量ボタンを出す();
            pagePlayer.m_player.Mute = true;
        }

        /// <summary>
        /// Play and Pause both call the page's single Btn再生一時停止_Click toggle; the only difference
        /// is which thumbnail button is left visible. The page handler receives null event
        /// arguments.
        /// </summary>
        public void ThumbnailToolbarButtonPlay_Click(object sender, EventArgs e)
        {
            this.Playボタンを消す();
            this.Pauseボタンを出す();

            pagePlayer.Btn再生一時停止_Click(sender, null);
        }

        /// <summary>
        /// Same toggle as the Play button, with the visibility swapped the other way before the
        /// page handler runs.
        /// </summary>
        public void ThumbnailToolbarButtonPause_Click(object sender, EventArgs e)
        {
            this.Pauseボタンを消す();
            this.Playボタンを出す();

            pagePlayer.Btn再生一時停止_Click(sender, null);
        }
        /// <summary>
        /// Forwards to the player page's previous-item handler with null event arguments.
        /// </summary>
        private void ThumbnailToolbarButtonGoToPrevious_Click(object sender, EventArgs e)
        {
            pagePlayer.Btn後ろへ_Click(sender, null);
        }

        /// <summary>
        /// Forwards to the player page's next-item handler with null event arguments.
        /// </summary>
        private void ThumbnailToolbarButtonGoToNext_Click(object sender, EventArgs e)
        {
            pagePlayer.Btn次へ_Click(sender, null);
        }

        /// <summary>
        /// Fetches the page, extracts the text after the "GreatPlayerPRO=" marker and parses it
        /// into a VersionInfo. Any exception from either step is swallowed and the
        /// default-constructed VersionInfo is returned, so a failed fetch shows the update notice
        /// only if that default packs above 2,005,000.
        /// </summary>
        private VersionInfo GetVersionInfo()
        {

            string url = @"http://player-site.example/99_blank.html";

            var g = new VersionInfo() { };
            try
            {
                var html = new スクレイピング().GetVersionInfoString(url, "GreatPlayerPRO=");
                g = new スクレイピング().getVersionInfo(html);
            }
            catch
            {
            }
            return g;
        }

        /// <summary>
        /// 全テーブルと全ワークエリアの作成
        /// </summary>
        private void 全テーブルと全ワークエリアの作成()
        {
            //フォルダの作成
            string Appdata = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // CreateDirectory returns the existing folder's info when it is already there, so this
            // runs unchanged on every start.
            DirectoryInfo d = System.IO.Directory.CreateDirectory(Appdata + @"\" + "T_BGV");
            DirectoryInfo d相対 = System.IO.Directory.CreateDirectory(Appdata + @"\" + "TalbeDex_Video_Library");

            // These instances are discarded at once; only what their constructors do matters here.
            new DB();

            new DBV();

            new プレイリスツテーブル();
            new フォトズテーブル();
            new キーワードテーブル();
        }

        /// <summary>
        /// プレイヤーのジョイパッド操作
        /// </summary>
        private void プレイヤーのジョイパッド操作(object sender, EventArgs e)
        {
            //アプリケーションが無いとき
            if (Application.Current == null) { return; }
            //ジョイスティックをを使わない設定の場合
            if (!(bool)Application.Current.Properties["ジョイスティックの使用可能の設定"]) { return; }

            // The enablement key is seeded in 全パラメーターの初期設定 before dt starts; if it were missing,
            // the (bool) unbox above would throw on every tick. A new JoyPad lists the connected
            // pads on each tick, and with none connected nothing else runs.
            var jp = new JoyStick操作.JoyPad();
            var q = jp.GetJoypads();

            //ジョイパッドが見つからなかった場合
            if (q.Length == 0) { return; }

            // Refreshes pad's stick and button values for slot padIndex before any of them is read
            // below.
            pad.GetPosEx(padIndex);
            var posEX = pad.JoyInfoEx;

            //DVD画面の場合
            if (this.Content == pageDVD)
            {


                // Only a stick pushed to its limit counts: ±0.999 is the threshold, so small tilts
                // do nothing. The checks are independent ifs, so several actions can fire in one
                // tick.
                if (pad.LeftStickX >= 0.999)
                {
                    pageDVD.Btn10秒後ろへ_Click(null, null);
                }
                if (pad.LeftStickX <= -0.999)
                {
                    pageDVD.Btn10秒前へ_Click(null, null);
                }
                // Each tick at full push changes the volume slider by 1.0, so holding the stick up
                // for two seconds lowers it by about 8 steps and holding it down raises it by the
                // same amount.
                if (pad.LeftStickY >= 0.999)
                {
                    if (pageDVD.Sld音量.Value + 1.0 >= 0.0)
                    {
                        pageDVD.Sld音量.Value = pageDVD.Sld音量.Value - 1.0;

                    }
                }
                if (pad.LeftStickY <= -0.999)
                {
                    if (pageDVD.Sld音量.Value - 1.0 <= 100.0)
                    {
                        pageDVD.Sld音量.Value = pageDVD.Sld音量.Value + 1.0;
                    }
                }
                // A together with full left returns to the main page. The full-left check above
                // also fired in this same tick, so the seek runs as well. The strict < here means
                // a reading of exactly -0.999 seeks and presses A instead of leaving the page.
                if (pad.ButtonA == true)
                {
                    if (pad.LeftStickX < -0.999)
                    {
                        this.Navigate(pageMain);
                    }
                    else
                    {
                        pageDVD.BtnA_Click(null, null);
                    }
                }
                if (pad.ButtonB == true)
                {
                    pageDVD.BtnB_Click(null, null);
                }
                if (pad.ButtonX == true)
                {
                    pageDVD.BtnBEQA_Click(null, null);
                }
                if (pad.ButtonY == true)
                {
                    pageDVD.BtnAB間連続再生_Click(null, null);
                }

                // Back restores row 1 of the page grid to 80 units and raises 通常化; the flag timer
                // then calls pagePlayer.画面通常化 and gives the window its border back.
                if (pad.ButtonBack == true)
                {
                    pageDVD.MainGrid.RowDefinitions[1].Height = new GridLength(80); //表示域復活（B1）

                    Application.Current.Properties["通常化"] = true;
                }
                // Start asks the page to go full screen through its own button handler rather than
                // through the 最大化 flag.
                if (pad.ButtonStart == true)
                {
                    pageDVD.Btn画面最大化_Click(null, null);
                }
            }
            //Playerページの場合
            else if (this.Content == pagePlayer)
            {
                // Same stick and button mapping as the DVD page, plus the two shoulder buttons
                // below.
                if (pad.LeftStickX >= 0.999)
                {
                    pagePlayer.Btn10秒後ろへ_Click(null, null);
                }
                if (pad.LeftStickX <= -0.999)
                {
                    pagePlayer.Btn10秒前へ_Click(null, null);
                }
                if (pad.LeftStickY >= 0.999)
                {
                    if (pagePlayer.Sld音量.Value + 1.0 >= 0.0)
                    {
                        pagePlayer.Sld音量.Value = pagePlayer.Sld音量.Value - 1.0;

                    }
                }
                if (pad.LeftStickY <= -0.999)
                {
                    if (pagePlayer.Sld音量.Value - 1.0 <= 100.0)
                    {
                        pagePlayer.Sld音量.Value = pagePlayer.Sld音量.Value + 1.0;
                    }
                }
                if (pad.ButtonA == true)
                {
                    if (pad.LeftStickX < -0.999)
                    {
                        this.Navigate(pageMain);
                    }
                    else
                    {
                        pagePlayer.BtnA_Click(null, null);
                    }
                }
                if (pad.ButtonB == true)
                {
                    pagePlayer.BtnB_Click(null, null);
                }
                if (pad.ButtonX == true)
                {
                    pagePlayer.BtnBEQA_Click(null, null);
                }
                if (pad.ButtonY == true)
                {
                    pagePlayer.BtnAB間連続再生_Click(null, null);
                }

                // Same restore path as on the DVD page: the row height is reset here and 通常化 is
                // finished by the flag timer.
                if (pad.ButtonBack == true)
                {
                    pagePlayer.MainGrid.RowDefinitions[1].Height = new GridLength(80); //表示域復活（B1）

                    Application.Current.Properties["通常化"] = true;
                }

                if (pad.ButtonStart == true)
                {
                    pagePlayer.Btn画面最大化_Click(null, null);
                }

                // The shoulder buttons only set request flags on pagePlayer and call no handler
                // here, so the page decides when to act on them.
                if (pad.ButtonLeftShoulder == true)
                {
                    pagePlayer.前を再生指令 = true;
                }
                if (pad.ButtonRightShoulder == true)
                {
                    pagePlayer.次を再生指令 = true;
                }
            }
            //Pageの場合
            else if (this.Content == pageMain)
            {
                // Tab indices 0 to 3 are handled separately. With A held, a full vertical push
                // moves between tabs in a ring: up goes 0→1→2→3→0 and down goes 0→3→2→1→0. Each
                // tab change returns at once, so the same push does not also move a list
                // selection.
                switch (pageMain.TabControlMain.SelectedIndex)
                {
                    //プレイリスト選択タブの場合
                    case 0:
                        // A with full right stops the DVD, clears the title and opens the player.
                        // There is no return here, so the full-right list step further down also
                        // runs in the same tick.
                        if (pad.ButtonA == true)
                        {
                            if (pad.LeftStickX >= 0.999)
                            {
                                this.Title = "";
                                pageDVD.DVD_Stop();
                                Navigate(pagePlayer);
                            }
                            if (pad.LeftStickY >= 0.999)
                            {
                                pageMain.TabControlMain.SelectedIndex = 1;
                                return;
                            }
                            if (pad.LeftStickY <= -0.999)
                            {
                                pageMain.TabControlMain.SelectedIndex = 3;
                                return;
                            }
                        }
                        // Y reuses the list's double-click handler to open the selected item.
                        if (pad.ButtonY == true)
                        {
                            pageMain.TestListView_PreviewMouseDoubleClick(null, null);
                        }

                        // A full horizontal push steps the TestListView selection. With nothing
                        // selected it first selects item 0; otherwise it moves by one and stops at
                        // either end. For example, with 5 items and index 4 selected, a right push
                        // leaves it at 4, and a left push from 0 stays at 0.
                        if (pageMain.TestListView.Items.Count > 0 && pad.LeftStickX >= 0.999)
                        {
                            if (pageMain.TestListView.SelectedIndex == -1)
                            {
                                // Any exception from setting the selection is ignored so that one
                                // tick cannot stop the polling.
                                try { pageMain.TestListView.SelectedIndex = 0; }
                                catch { }
                            }
                            else
                            {
                                if (pageMain.TestListView.SelectedIndex < pageMain.TestListView.Items.Count - 1)
                                {
                                    pageMain.TestListView.SelectedIndex += 1;
                                    pageMain.TestListView.ScrollIntoView(pageMain.TestListView.Items[pageMain.TestListView.SelectedIndex]);
                                }
                            }
                        }

                        if (pageMain.TestListView.Items.Count > 0 && pad.LeftStickX <= -0.999)
                        {
                            if (pageMain.TestListView.SelectedIndex == -1)
                            {
                                try { pageMain.TestListView.SelectedIndex = 0; }
                                catch { }
                            }
                            else
                            {
                                if (pageMain.TestListView.SelectedIndex > 0)
                                {
                                    pageMain.TestListView.SelectedIndex -= 1;
                                    pageMain.TestListView.ScrollIntoView(pageMain.TestListView.Items[pageMain.TestListView.SelectedIndex]);
                                }
                            }
                        }
                        // A vertical push without A steps through the playlists the same way, then
                        // makes sure a video row is selected and copies the playlist index into
                        // pageMain.選択インデックス.
                        if (pageMain.TestPlaylists.Items.Count > 0 && pad.LeftStickY >= 0.999)
                        {
                            if (pageMain.TestPlaylists.SelectedIndex == -1)
                            {
                                try { pageMain.TestPlaylists.SelectedIndex = 0; }
                                catch { }
                            }
                            else
                            {
                                if (pageMain.TestPlaylists.SelectedIndex < pageMain.TestPlaylists.Items.Count - 1)
                                {
                                    pageMain.TestPlaylists.SelectedIndex += 1;
                                    pageMain.TestPlaylists.ScrollIntoView(pageMain.TestPlaylists.Items[pageMain.TestPlaylists.SelectedIndex]);
                                }
                            }
                            if (pageMain.TestListView.SelectedIndex == -1)
                            {
                                try { pageMain.TestListView.SelectedIndex = 0; }
                                catch { }
                            }
                            pageMain.選択インデックス = pageMain.TestPlaylists.SelectedIndex;
                        }
                        // Downward counterpart: moves the playlist selection back by one, stops at
                        // 0 and again syncs pageMain.選択インデックス.
                        if (pageMain.TestPlaylists.Items.Count > 0 && pad.LeftStickY <= -0.999)
                        {
                            if (pageMain.TestPlaylists.SelectedIndex == -1)
                            {
                                try { pageMain.TestPlaylists.SelectedIndex = 0; }
                                catch { }
                            }
                            else
                            {
                                if (pageMain.TestPlaylists.SelectedIndex > 0)
                                {
                                    pageMain.TestPlaylists.SelectedIndex -= 1;
                                    pageMain.TestPlaylists.ScrollIntoView(pageMain.TestPlaylists.Items[pageMain.TestPlaylists.SelectedIndex]);
                                }
                            }
                            if (pageMain.TestListView.SelectedIndex == -1)
                            {
                                try { pageMain.TestListView.SelectedIndex = 0; }
                                catch { }
                            }
                            pageMain.選択インデックス = pageMain.TestPlaylists.SelectedIndex;
                        }

                        break;
                    //フォト選択タブの場合
                    case 1:
                        // Tab 1 moves between tabs and videos like tab 0 but has no second list,
                        // so a vertical push without A does nothing here.
                        if (pad.ButtonA == true)
                        {
                            if (pad.LeftStickX >= 0.999)
                            {
                                this.Title = "";
                                pageDVD.DVD_Stop();
                                Navigate(pagePlayer);
                            }
                            if (pad.LeftStickY >= 0.999)
                            {
                                pageMain.TabControlMain.SelectedIndex = 2;
                                return;
                            }
                            if (pad.LeftStickY <= -0.999)
                            {
                                pageMain.TabControlMain.SelectedIndex = 0;
                                return;
                            }
                        }
                        if (pad.ButtonY == true)
                        {
                            pageMain.TestListView_PreviewMouseDoubleClick(null, null);
                        }

                        if (pageMain.TestListView.Items.Count > 0 && pad.LeftStickX >= 0.999)
                        {
                            if (pageMain.TestListView.SelectedIndex == -1)
                            {
                                try { pageMain.TestListView.SelectedIndex = 0; }
                                catch { }
                            }
                            else
                            {
                                if (pageMain.TestListView.SelectedIndex < pageMain.TestListView.Items.Count - 1)
                                {
                                    pageMain.TestListView.SelectedIndex += 1;
                                    pageMain.TestListView.ScrollIntoView(pageMain.TestListView.Items[pageMain.TestListView.SelectedIndex]);
                                }
                            }
                        }

                        if (pageMain.TestListView.Items.Count > 0 && pad.LeftStickX <= -0.999)
                        {
                            if (pageMain.TestListView.SelectedIndex == -1)
                            {
                                try { pageMain.TestListView.SelectedIndex = 0; }
                                catch { }
                            }
                            else
                            {
                                if (pageMain.TestListView.SelectedIndex > 0)
                                {
                                    pageMain.TestListView.SelectedIndex -= 1;
                                    pageMain.TestListView.ScrollIntoView(pageMain.TestListView.Items[pageMain.TestListView.SelectedIndex]);
                                }
                            }
                        }
                        break;
                    //検索タブの場合
                    case 2:
                        // Tab 2 adds B and X, which run the two TOP100 listings on the main page.
                        if (pad.ButtonA == true)
                        {
                            if (pad.LeftStickX >= 0.999)
                            {
                                this.Title = "";
                                pageDVD.DVD_Stop();
                                Navigate(pagePlayer);
                            }
                            if (pad.LeftStickY >= 0.999)
                            {
                                pageMain.TabControlMain.SelectedIndex = 3;
                                return;
                            }
                            if (pad.LeftStickY <= -0.999)
                            {
                                pageMain.TabControlMain.SelectedIndex = 1;
                                return;
                            }
                        }
                        if (pad.ButtonB == true)
                        {
                            pageMain.再生回数TOP100表示_Click(null, null);
                        }
                        if (pad.ButtonX == true)
                        {
                            pageMain.最近再生されたTOP100の表示_Click(null, null);
                        }
                        if (pad.ButtonY == true)
                        {
                            pageMain.TestListView_PreviewMouseDoubleClick(null, null);
                        }

                        if (pageMain.TestListView.Items.Count > 0 && pad.LeftStickX >= 0.999)
                        {
                            if (pageMain.TestListView.SelectedIndex == -1)
                            {
                                try { pageMain.TestListView.SelectedIndex = 0; }
                                catch { }
                            }
                            else
                            {
                                if (pageMain.TestListView.SelectedIndex < pageMain.TestListView.Items.Count - 1)
                                {
                                    pageMain.TestListView.SelectedIndex += 1;
                                    pageMain.TestListView.ScrollIntoView(pageMain.TestListView.Items[pageMain.TestListView.SelectedIndex]);
                                }
                            }
                        }

                        if (pageMain.TestListView.Items.Count > 0 && pad.LeftStickX <= -0.999)
                        {
                            if (pageMain.TestListView.SelectedIndex == -1)
                            {
                                try { pageMain.TestListView.SelectedIndex = 0; }
                                catch { }
                            }
                            else
                            {
                                if (pageMain.TestListView.SelectedIndex > 0)
                                {
                                    pageMain.TestListView.SelectedIndex -= 1;
                                    pageMain.TestListView.ScrollIntoView(pageMain.TestListView.Items[pageMain.TestListView.SelectedIndex]);
                                }
                            }
                        }
                        break;
                    //キーワードタブの場合
                    case 3:
                        // On tab 3 a vertical push without A steps through KeyWordLists instead of
                        // the playlists.
                        if (pad.ButtonA == true)
                        {
                            if (pad.LeftStickX >= 0.999)
                            {
                                this.Title = "";
                                pageDVD.DVD_Stop();
                                Navigate(pagePlayer);
                            }
                            if (pad.LeftStickY >= 0.999)
                            {
                                pageMain.TabControlMain.SelectedIndex = 0;
                                return;
                            }
                            if (pad.LeftStickY <= -0.999)
                            {
                                pageMain.TabControlMain.SelectedIndex = 2;
                                return;
                            }
                        }
                        if (pad.ButtonY == true)
                        {
                            pageMain.TestListView_PreviewMouseDoubleClick(null, null);
                        }

                        if (pageMain.TestListView.Items.Count > 0 && pad.LeftStickX >= 0.999)
                        {
                            if (pageMain.TestListView.SelectedIndex == -1)
                            {
                                try { pageMain.TestListView.SelectedIndex = 0; }
                                catch { }
                            }
                            else
                            {
                                if (pageMain.TestListView.SelectedIndex < pageMain.TestListView.Items.Count - 1)
                                {
                                    pageMain.TestListView.SelectedIndex += 1;
                                    pageMain.TestListView.ScrollIntoView(pageMain.TestListView.Items[pageMain.TestListView.SelectedIndex]);
                                }
                            }
                        }

                        if (pageMain.TestListView.Items.Count > 0 && pad.LeftStickX <= -0.999)
                        {
                            if (pageMain.TestListView.SelectedIndex == -1)
                            {
                                try { pageMain.TestListView.SelectedIndex = 0; }
                                catch { }
                            }
                            else
                            {
                                if (pageMain.TestListView.SelectedIndex > 0)
                                {
                                    pageMain.TestListView.SelectedIndex -= 1;
                                    pageMain.TestListView.ScrollIntoView(pageMain.TestListView.Items[pageMain.TestListView.SelectedIndex]);
                                }
                            }
                        }
                        // Same stepping rule as the other lists: select item 0 first, then move by
                        // one and stop at the ends.
                        if (pageMain.KeyWordLists.Items.Count > 0 && pad.LeftStickY >= 0.999)
                        {
                            if (pageMain.KeyWordLists.SelectedIndex == -1)
                            {
                                try { pageMain.KeyWordLists.SelectedIndex = 0; }
                                catch { }
                            }
                            else
                            {
                                if (pageMain.KeyWordLists.SelectedIndex < pageMain.KeyWordLists.Items.Count - 1)
                                {
                                    pageMain.KeyWordLists.SelectedIndex += 1;
                                    pageMain.KeyWordLists.ScrollIntoView(pageMain.KeyWordLists.Items[pageMain.KeyWordLists.SelectedIndex]);
                                }
                            }
                        }
                        if (pageMain.KeyWordLists.Items.Count > 0 && pad.LeftStickY <= -0.999)
                        {
                            if (pageMain.KeyWordLists.SelectedIndex == -1)
                            {
                                try { pageMain.KeyWordLists.SelectedIndex = 0; }
                                catch { }
                            }
                            else
                            {
                                if (pageMain.KeyWordLists.SelectedIndex > 0)
                                {
                                    pageMain.KeyWordLists.SelectedIndex -= 1;
                                    pageMain.KeyWordLists.ScrollIntoView(pageMain.KeyWordLists.Items[pageMain.KeyWordLists.SelectedIndex]);
                                }
                            }
                        }
                        break;
                    // Any other tab index gets no pad handling.
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Element 0 of GetCommandLineArgs is the program itself, so a path exists only when there
        /// are more elements, and only the last one is used: for "GreatPlayer.exe a.mp4 b.mp4" the
        /// result is "b.mp4". An empty string means no argument.
        /// </summary>
        private String GetCommandLinePath()
        {
            string[] cmdLineArgs = Environment.GetCommandLineArgs();
            if (cmdLineArgs.Length > 1)
            {
                // 最後の文字列がファイルパスです
                return cmdLineArgs[cmdLineArgs.Length - 1];
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// When a path was passed on the command line, it is stored under 特別パス and played
        /// immediately after the window loads.
        /// </summary>
        private void NavigationWindow_Loaded(object sender, RoutedEventArgs e)
        {
            //起動パラメータの取得
            string パスの長さが最大値より後 = this.GetCommandLinePath();

            // An empty string is the no-argument signal from GetCommandLinePath.
            if (パスの長さが最大値より後 != "")
            {
                Application.Current.Properties["特別パス"] = パスの長さが最大値より後;

                this.特別ファイルの再生();
            }
        }
        /// <summary>
        /// 全パラメーターの初期設定
        /// </summary>
        private void 全パラメーターの初期設定()
        {
            // The page keys start as null and are filled in by the constructor once the pages
            // exist, so anything reading them earlier gets null.
            Application.Current.Properties["PageMain"] = null;
            Application.Current.Properties["PagePlayer"] = null;
            Application.Current.Properties["PageSlices"] = null;

            // Every key the flag timer or KeyUp code reads with a (bool) or (int) cast must be
            // seeded here; unboxing a missing key's null throws on the first tick.
            Application.Current.Properties["OnDropエスケープ"] = false;
            Application.Current.Properties["DG選択位置"] = -1;
            Application.Current.Properties["タイムスライスのクリア"] = false;
            Application.Current.Properties["スライス画面に遷移指令"] = false;
            Application.Current.Properties["選択サムネイルにジャンプ"] = false;

            Application.Current.Properties["選択サムネイルの秒数"] = 0;
            Application.Current.Properties["前の再生項目"] = new フォトズテーブル();

            Application.Current.Properties["CURSOR"] = Cursors.Arrow;

            Application.Current.Properties["DVDに飛ぶ"] = false;

            // Each GetDB各項目 call is a separate read through a new DB操作. These two values are later
            // unboxed as int in NavigationWindow_Closing, so they must be stored as int.
            Application.Current.Properties["今の音量"] = new DB操作().GetDB各項目().Volume;
            Application.Current.Properties["今の壁紙"] = new DB操作().GetDB各項目().Background;

            // Stored as bool: only a stored value of 1 enables the feature, and any other value
            // disables it.
            Application.Current.Properties["ジョイスティックの使用可能の設定"] = new DB2操作().GetDB各項目().IntJoyStick == 1;
            Application.Current.Properties["iTunesへの自動登録の設定"] = new DB2操作().GetDB各項目().IntITunesAuto == 1;
            Application.Current.Properties["Ctrl自動非表示"] = new DB2操作().GetDB各項目().IntBtmCtrlAuto == 1;
            Application.Current.Properties["全画面表示状態"] = false;

            Application.Current.Properties["フォトのスライスの再生項目"] = null;  //タイムスライスの各フォトに対応する違う再生項目

            Application.Current.Properties["特別プレイリストを作成する"] = false;
            // 特別ファイルの再生 calls ToString on this value, so it must not be null; an empty string
            // means no pending file.
            Application.Current.Properties["特別パス"] = "";

            Application.Current.Properties["内部エクスプローラーが初めて使用された"] = true;
            Application.Current.Properties["選択されたフルパス"] = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);

            Application.Current.Properties["アイコンを描画する"] = true;

            Application.Current.Properties["再生項目"] = new フォトズテーブル();

            // Starts empty; ObservableCollection notifies bound lists when items are added or
            // removed.
            Application.Current.Properties["要素行"] = new ObservableCollection<フォトズテーブル>();   // ビデオ項目の コレクションを作成

            Application.Current.Properties["タイトルの変更"] = false;

            Application.Current.Properties["特別プレイリストを作成する"] = false;

            Application.Current.Properties["WEB詳細説明書の表示"] = false;

            Application.Current.Properties["タイトル"] = APP_NAME;
            Application.Current.Properties["通常化"] = false;
            Application.Current.Properties["バックグランド"] = new ImageBrush();
            Application.Current.Properties["バックグランド2"] = new ImageBrush();
            // -1 is the no-selection value, matching the SelectedIndex convention the list
            // controls use.
            Application.Current.Properties["選択行"] = (-1);

            Application.Current.Properties["要素数"] = 0;
            Application.Current.Properties["ビデオ画面が選択されているか"] = false;
            Application.Current.Properties["ビデオ画面に遷移指令"] = false;
            Application.Current.Properties["メイン画面に遷移指令"] = false;

            // -1 matches the do-nothing case when the flag timer re-runs the last search.
            Application.Current.Properties["検索で何が選ばれたか"] = -1;
            // Passed as-is to 選択キーワードの表示 when a redraw happens on tab 2, including -1 before any
            // keyword was chosen.
            Application.Current.Properties["キーワード選択インデックス"] = -1;

            Application.Current.Properties["エクスプローラーで選択されたフルパス"] = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);

            Application.Current.Properties["プレイリストの再描画"] = false;

            Application.Current.Properties["再生指示キック"] = false;
            Application.Current.Properties["プログラムの終了指示"] = false;
            Application.Current.Properties["最大化"] = false;
            Application.Current.Properties["ブログの表示"] = false;
            Application.Current.Properties["説明書の表示"] = false;
            Application.Current.Properties["メモ入力表示"] = false;
            Application.Current.Properties["メモ内容"] = "";
            Application.Current.Properties["お気に入り度の設定"] = false;
            Application.Current.Properties["プレイリストタブが選択されているか"] = true;

            // One flag per shortcut. NavigationWindow_KeyUp only ever sets them to true, so
            // whatever acts on a flag must also set it back to false.
            Application.Current.Properties["S_右1"] = false;
            Application.Current.Properties["S_右10"] = false;
            Application.Current.Properties["S_左1"] = false;
            Application.Current.Properties["S_左10"] = false;
            Application.Current.Properties["S_ESC"] = false;
            Application.Current.Properties["S_F11"] = false;
            Application.Current.Properties["S_CP"] = false;
            Application.Current.Properties["S_CB"] = false;
            Application.Current.Properties["S_CF"] = false;
            Application.Current.Properties["S_CSB"] = false;
            Application.Current.Properties["S_CSF"] = false;
            Application.Current.Properties["S_CSG"] = false;
            Application.Current.Properties["S_CSN"] = false;
            Application.Current.Properties["S_CSS"] = false;
            Application.Current.Properties["S_CS"] = false;
            Application.Current.Properties["S_F7"] = false;
            Application.Current.Properties["S_F8"] = false;
            Application.Current.Properties["S_F9"] = false;
            Application.Current.Properties["S_SF2"] = false;
            Application.Current.Properties["S_SF3"] = false;
            Application.Current.Properties["S_SF4"] = false;
            Application.Current.Properties["S_SF5"] = false;
            Application.Current.Properties["S_CT"] = false;
            Application.Current.Properties["S_F1"] = false;
            Application.Current.Properties["S_CC"] = false;
            Application.Current.Properties["S_CM"] = false;
            Application.Current.Properties["S_CK"] = false;

            Application.Current.Properties["S_F12"] = false;

        }
        /// <summary>
        /// 最大化終了監視完了
        /// </summary>
        private void Tim最大化終了監視_Tick(object sender, EventArgs e)
        {
            // Applies the cursor that pages store under CURSOR, so a page can change the window
            // cursor through the property bag within about 250 ms.
            this.Cursor = (System.Windows.Input.Cursor)Application.Current.Properties["CURSOR"];

            // Stopped first so that no tick can run again while this one is still working, for
            // example while a MessageBox below pumps messages.
            Tim最大化終了監視.Stop();

            // Publishes which page is showing for other code that cannot see this window's
            // Content.
            if (this.Content == pagePlayer)
            {
                Application.Current.Properties["ビデオ画面が選択されているか"] = true;
            }
            else
            {
                Application.Current.Properties["ビデオ画面が選択されているか"] = false;
            }

            //DVDフレームに飛ばす場合
            if ((bool)Application.Current.Properties["DVDに飛ぶ"])
            {
                Application.Current.Properties["DVDに飛ぶ"] = false;

                this.Title = "DVD Player";
                pagePlayer.MV_Stop();   //ビデオを停止する。

                pageDVD.ShowsNavigationUI = false;  // ナビゲーションバーを表示しない
                NavigationService.Navigate(pageDVD);
            }

            //タイムスライスのクリアを行う場合
            if ((bool)Application.Current.Properties["タイムスライスのクリア"])
            {
                Application.Current.Properties["タイムスライスのクリア"] = false;
                pageSlices.要素のクリア();
            }

            //タイムスライス画面と遷移する場合
            if ((bool)Application.Current.Properties["スライス画面に遷移指令"])
            {
                Application.Current.Properties["スライス画面に遷移指令"] = false;

                pageDVD.DVD_Stop();   //DVDを停止する。

                pageSlices.ShowsNavigationUI = true;

                this.NavigationService.Navigate(pageSlices);
                if (Application.Current.Properties["前の再生項目"] != Application.Current.Properties["再生項目"])
                {
                    Application.Current.Properties["前の再生項目"] = Application.Current.Properties["再生項目"];

                    pageSlices.要素のクリア();

                    this.Cursor = Cursors.Wait;
                    this.Cursor = Cursors.Arrow;
                }
            }
            //ビデオ画面にジャンプする場合
            if ((bool)Application.Current.Properties["選択サムネイルにジャンプ"])
            {
                Application.Current.Properties["選択サムネイルにジャンプ"] = false;

                pageDVD.DVD_Stop();   //DVDを停止する。

                pagePlayer.ShowsNavigationUI = false;

                NavigationService.Navigate(pagePlayer);

                // Moves to the selected thumbnail after navigating, then records the position that
                // results.
                pagePlayer.選択サムネイルにジャンプ();
                pagePlayer.位置を記録する();

                Tim最大化終了監視.Start();
                return;
            }
            //ビデオ画面と遷移する場合
            else if ((bool)Application.Current.Properties["ビデオ画面に遷移指令"])
            {
                Application.Current.Properties["ビデオ画面に遷移指令"] = false;

                pageDVD.DVD_Stop();   //DVDを停止する。

                pagePlayer.ShowsNavigationUI = false;

                NavigationService.Navigate(pagePlayer);
                pagePlayer.位置を記録する();

                Tim最大化終了監視.Start();
                return;
            }
            //メイン画面と遷移する場合
            else if ((bool)Application.Current.Properties["メイン画面に遷移指令"])
            {
                // Only this branch shows the navigation bar; the player branches hide it.
                Application.Current.Properties["メイン画面に遷移指令"] = false;

                pageMain.ShowsNavigationUI = true;
                NavigationService.Navigate(pageMain);
                Tim最大化終了監視.Start();
                return;
            }

            //プログラムの終了指示　なら
            if ((bool)Application.Current.Properties["プログラムの終了指示"])
            {
                // Close does not end this method, so the checks below still run in this tick.
                this.Close();
            }

            // The bool? casts accept a null value as false. Going through Normal before Maximized
            // makes the maximized size be worked out again for the borderless style, so the window
            // covers the whole screen. The timer stays stopped while the ESC hint is open.
            if ((bool?)Application.Current.Properties["最大化"] == true)
            {
                pagePlayer.画面最大化();

                this.WindowStyle = WindowStyle.None;
                this.WindowState = WindowState.Normal;
                this.WindowState = WindowState.Maximized;
                this.Cursor = Cursors.None;
                Application.Current.Properties["全画面表示状態"] = true;
                Application.Current.Properties["最大化"] = false;
                MessageBox.Show("ESCキーで最大化表示をやめます。", APP_NAME, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            // Reverse of the full-screen branch; it also ends maximized, with the border back, and
            // the cursor visible again.
            if ((bool?)Application.Current.Properties["通常化"] == true)
            {
                pagePlayer.画面通常化();

                this.WindowStyle = WindowStyle.SingleBorderWindow;
                this.WindowState = WindowState.Normal;
                this.WindowState = WindowState.Maximized;
                this.Cursor = Cursors.Arrow;
                Application.Current.Properties["全画面表示状態"] = false;
                Application.Current.Properties["通常化"] = false;
            }
            // Opens the site page through the shell's default browser and clears the flag.
            if ((bool)Application.Current.Properties["ブログの表示"])
            {
                Process.Start(@"https://player-site.example/goodsindex2.html");
                Application.Current.Properties["ブログの表示"] = false;
            }
            //説明書の表示指示なら
            if ((bool)Application.Current.Properties["説明書の表示"])
            {
                // The PDF path is relative, so it is resolved against the process's current
                // directory, not the assembly folder used for the icons.
                Process.Start(@"Documents\説明書.pdf");
                Application.Current.Properties["説明書の表示"] = false;
            }
            //メモ入力表示指示ならメモ用の窓を表示する
            if ((bool)Application.Current.Properties["メモ入力表示"])
            {
                pageMain.キーワードリストの新新表示();
                Application.Current.Properties["メモ入力表示"] = false;
            }
            //お気に入り度の設定指示なら
            if ((bool)Application.Current.Properties["お気に入り度の設定"])
            {
                // Toggles the heart on the current 再生項目 for the selected playlist. Only on main
                // tab 0 is the photo view redrawn; the inner tab is switched to 0 first if it was
                // on 1, and other inner tabs get no redraw.
                Application.Current.Properties["お気に入り度の設定"] = false;

                フォトズテーブル クラス = (フォトズテーブル)Application.Current.Properties["再生項目"];
                new フォトズテーブル().ハートを付ける外す(クラス, pageMain.TestPlaylists.SelectedIndex);

                if (pageMain.TabControlMain.SelectedIndex == 0)
                {
                    if (pageMain.TbcMain.SelectedIndex == 0)
                    {
                        pageMain.プレイリストが変更されたらフォト群を描画する();
                    }
                    else if (pageMain.TbcMain.SelectedIndex == 1)
                    {
                        pageMain.TbcMain.SelectedIndex = 0;
                        pageMain.プレイリストが変更されたらフォト群を描画する();
                    }
                }
            }
            //プレイリストの再描画指示なら
            if ((bool)Application.Current.Properties["プレイリストの再描画"])
            {
                // Refreshes whatever list the main page currently shows so that it reflects
                // changed data; the flag is cleared before the work starts.
                Application.Current.Properties["プレイリストの再描画"] = false;

                if (pageMain.TabControlMain.SelectedIndex == 0)
                {
                    //プレイリスト
                    if (pageMain.TbcMain.SelectedIndex == 0)
                    {
                        pageMain.プレイリストが変更されたらフォト群を描画する();
                    }
                    else if (pageMain.TbcMain.SelectedIndex == 1)
                    {
                        pageMain.TbcMain.SelectedIndex = 0;
                        pageMain.プレイリストが変更されたらフォト群を描画する();
                    }
                }
                if (pageMain.TabControlMain.SelectedIndex == 1)
                {
                    // Re-runs the last search by its stored code; for example, 3 calls
                    // Btn文字列検索_Click again, and -1 or an unknown code does nothing.
                    switch ((int)Application.Current.Properties["検索で何が選ばれたか"])
                    {
                        //未選択
                        case -1:
                            break;
                        //再生回数TOP100
                        case 0:
                            pageMain.再生回数TOP100表示_Click(null, null);
                            break;
                        //最近再生されたTOP100
                        case 1:
                            pageMain.最近再生されたTOP100の表示_Click(null, null);
                            break;
                        //ハートの付いたフォト群
                        case 2:
                            pageMain.ハートが付いたフォトズの表示_Click(null, null);
                            break;
                        //題名文字列指定検索
                        case 3:
                            pageMain.Btn文字列検索_Click(null, null);
                            break;
                        //キーワード文字列指定検索
                        case 4:
                            pageMain.Btnキーワード文字列検索_Click(null, null);
                            break;
                        //題名および補足説明文字列指定検索OR
                        case 5:
                            pageMain.Btn文字列検索OR_Click(null, null);
                            break;
                        //キーワード文字列指定検索OR
                        case 6:
                            pageMain.Btnキーワード文字列検索OR_Click(null, null);
                            break;
                        default:
                            break;
                    }
                }
                if (pageMain.TabControlMain.SelectedIndex == 2)
                {
                    // Shows the stored keyword index again, which is -1 when none was chosen.
                    int n = (int)Application.Current.Properties["キーワード選択インデックス"];
                    pageMain.選択キーワードの表示(n);
                }
            }
            //タイトルの変更指示なら
            if ((bool)Application.Current.Properties["タイトルの変更"])
            {
                // The new title is taken from the タイトル key, which starts as the app name.
                this.Title = Application.Current.Properties["タイトル"].ToString();
                Application.Current.Properties["タイトルの変更"] = false;
            }

            //特別プレイリストを作成する　指示なら
            if ((bool)Application.Current.Properties["特別プレイリストを作成する"])
            {
                // 特別ファイルの再生 clears this flag itself, so it is not reset here.
                特別ファイルの再生();
            }

            if ((bool)Application.Current.Properties["WEB詳細説明書の表示"])
            {
                Process.Start(@"https://player-site.example/goods2002.html");
                Application.Current.Properties["WEB詳細説明書の表示"] = false;
            }

            // Reached only when none of the navigation branches returned; it keeps polling alive.
            Tim最大化終了監視.Start();
        }
        /// <summary>
        /// Plays a single file given by path: switches to the main page, adds the file, starts its
        /// first item and opens the player. The flag is cleared before playback starts, so the next
        /// tick does not add the file a second time.
        /// </summary>
        private void 特別ファイルの再生()
        {
            string パス = Application.Current.Properties["特別パス"].ToString();
            this.Navigate(pageMain);
            pageMain.特別ファイルの追加(パス);
            Application.Current.Properties["特別プレイリストを作成する"] = false;

            pageMain.TestListView_PreviewMouseDoubleClickFirst();
            this.Navigate(pagePlayer);
        }

        /// <summary>
        /// Before each navigation, the player's and DVD page's highlight colours are reset, A-B
        /// repeat is cancelled and the playback position is recorded; a failure while recording is
        /// ignored so that navigation still goes ahead.
        /// </summary>
        private void NavigationWindow_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            //緑色表示域の色を通常に戻す。
            pagePlayer.色変化();
            pagePlayer.AB間再生解除();
            pageDVD.色変化();
            try
            {
                pagePlayer.位置を記録する();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Records the playback position, then writes the current volume and wallpaper; both are
        /// unboxed as int, so a value of another type stored under those keys throws here.
        /// </summary>
        private void NavigationWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            pagePlayer.位置を記録する();
            int ボリューム = (int)Application.Current.Properties["今の音量"];
            int バックグラウンド = (int)Application.Current.Properties["今の壁紙"];
            new DB操作().DB登録(false, ボリューム, バックグラウンド);
        }

        /// <summary>
        /// Uses KeyUp, so each shortcut fires once, on release. Modifiers are compared with ==, so
        /// a combination must match exactly: Ctrl+Shift+B sets S_CSB but not S_CB. While the main
        /// page is shown only F1 and F12 are passed on, and all other pages are ignored.
        /// </summary>
        private void NavigationWindow_KeyUp(object sender, KeyEventArgs e)
        {
            if (this.Content == pagePlayer || this.Content == pageDVD)
            {
                    // Ctrl+Right asks for the larger step S_右10, and any other modifier state,
                    // Shift included, gives S_右1.
                    if (e.Key == Key.Right)
                    {
                        {
                            if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                            {
                                Application.Current.Properties["S_右10"] = true;
                            }
                            else
                            {
                                Application.Current.Properties["S_右1"] = true;
                            }
                        }
                    }
                    if (e.Key == Key.Left)
                    {
                        {
                            if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                            {
                                Application.Current.Properties["S_左10"] = true;
                            }
                            else
                            {
                                Application.Current.Properties["S_左1"] = true;
                            }
                        }
                    }
                    if (e.Key == Key.Escape)
                    {
                        {
                            Application.Current.Properties["S_ESC"] = true;
                        }
                    }
                    if (e.Key == Key.F11)
                    {
                        {
                            Application.Current.Properties["S_F11"] = true;
                        }
                    }

                    // Alt+Enter arrives as a system key, so SystemKey holds Enter. A borderless
                    // window means full screen is on, so it asks for ESC to leave it; otherwise it
                    // asks for F11 to enter it, which makes the combination a toggle.
                    if ((e.KeyboardDevice.Modifiers == ModifierKeys.Alt) && (e.SystemKey == Key.Enter))
                    {
                        {
                            if (this.WindowStyle == WindowStyle.None)
                            {
                                Application.Current.Properties["S_ESC"] = true;
                            }
                            else
                            {
                                Application.Current.Properties["S_F11"] = true;
                            }
                        }
                    }
                    if ((e.KeyboardDevice.Modifiers == ModifierKeys.Control) && (e.Key == Key.P))
                    {
                        {
                            Application.Current.Properties["S_CP"] = true;
                        }
                    }
                    if ((e.KeyboardDevice.Modifiers == ModifierKeys.Control) && (e.Key == Key.B))
                    {
                        {
                            Application.Current.Properties["S_CB"] = true;
                        }
                    }
                    if ((e.KeyboardDevice.Modifiers == ModifierKeys.Control) && (e.Key == Key.F))
                    {
                        {
                            Application.Current.Properties["S_CF"] = true;
                        }
                    }
                    // Ctrl+Shift+B, F, G, N and S each set their own S_CS flag and never the
                    // single-modifier one, because of the exact modifier match.
                    if (e.KeyboardDevice.Modifiers == (ModifierKeys.Control | ModifierKeys.Shift) && e.Key == Key.B)
                    {
                        {
                            Application.Current.Properties["S_CSB"] = true;
                        }
                    }
                    if (e.KeyboardDevice.Modifiers == (ModifierKeys.Control | ModifierKeys.Shift) && e.Key == Key.F)
                    {
                        {
                            Application.Current.Properties["S_CSF"] = true;
                        }
                    }
                    if (e.KeyboardDevice.Modifiers == (ModifierKeys.Control | ModifierKeys.Shift) && e.Key == Key.G)
                    {
                        {
                            Application.Current.Properties["S_CSG"] = true;
                        }
                    }
                    if (e.KeyboardDevice.Modifiers == (ModifierKeys.Control | ModifierKeys.Shift) && e.Key == Key.N)
                    {
                        {
                            Application.Current.Properties["S_CSN"] = true;
                        }
                    }
                    if (e.KeyboardDevice.Modifiers == (ModifierKeys.Control | ModifierKeys.Shift) && e.Key == Key.S)
                    {
                        {
                            Application.Current.Properties["S_CSS"] = true;
                        }
                    }
                    // Plain Ctrl+S only; with Shift also held, S_CSS above is set instead.
                    if ((e.KeyboardDevice.Modifiers == ModifierKeys.Control) && (e.Key == Key.S))
                    {
                        {
                            Application.Current.Properties["S_CS"] = true;
                        }
                    }
                    if (e.Key == Key.F7)
                    {
                        {
                            Application.Current.Properties["S_F7"] = true;
                        }
                    }
                    if (e.Key == Key.F8)
                    {
                        {
                            Application.Current.Properties["S_F8"] = true;
                        }
                    }
                    if (e.Key == Key.F9)
                    {
                        {
                            Application.Current.Properties["S_F9"] = true;
                        }
                    }
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.F2)
                    {
                        {
                            Application.Current.Properties["S_SF2"] = true;
                        }
                    }
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.F3)
                    {
                        {
                            Application.Current.Properties["S_SF3"] = true;
                        }
                    }
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.F4)
                    {
                        {
                            Application.Current.Properties["S_SF4"] = true;
                        }
                    }
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.F5)
                    {
                        {
                            Application.Current.Properties["S_SF5"] = true;
                        }
                    }
                    if ((e.KeyboardDevice.Modifiers == ModifierKeys.Control) && (e.Key == Key.T))
                    {
                        {
                            Application.Current.Properties["S_CT"] = true;
                        }
                    }

                    // F1 is checked without any modifier test, so Shift+F1 or Ctrl+F1 also sets
                    // S_F1.
                    if (e.Key == Key.F1)
                    {
                        Application.Current.Properties["S_F1"] = true;
                    }

                    if ((e.KeyboardDevice.Modifiers == ModifierKeys.Control) && (e.Key == Key.M))
                    {
                        {
                            Application.Current.Properties["S_CM"] = true;
                        }
                    }

                    if ((e.KeyboardDevice.Modifiers == ModifierKeys.Control) && (e.Key == Key.C))
                    {
                        {
                            Application.Current.Properties["S_CC"] = true;
                        }
                    }

                    if ((e.KeyboardDevice.Modifiers == ModifierKeys.Control) && (e.Key == Key.K))
                    {
                        {
                            Application.Current.Properties["S_CK"] = true;
                        }
                    }

                    if (e.Key == Key.F12)
                    {
                        {
                            Application.Current.Properties["S_F12"] = true;
                        }
                    }
            }
            else if (this.Content == pageMain)
            {
                    // From the main page only F1 and F12 are passed on; the playback shortcuts
                    // need the player or DVD page.
                    if (e.Key == Key.F1)
                    {
                        Application.Current.Properties["S_F1"] = true;
                    }

                    if (e.Key == Key.F12)
                    {
                        {
                            Application.Current.Properties["S_F12"] = true;
                        }
                    }
            }
        }

        /// <summary>
        /// Hands disposal of the player's resources to pagePlayer when the window is unloaded.
        /// </summary>
        private void NavigationWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            pagePlayer.MyDispose();
        }
    }
}
