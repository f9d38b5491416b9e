/*
 * Runs the playback page: a main player renders into a WinForms panel, a muted second player shows
 * hover previews above the progress slider, and DispatcherTimers poll
 * Application.Current.Properties for commands posted by other code. The 100 ms timer starts the
 * record in 再生項目 once 再生指示キック is raised. The 20 ms timer turns S_* key flags into actions. The 500
 * ms timer steps 選択行, raises play counts and sets the kick again. The slider holds a 0 to 1
 * fraction: user changes seek and save a resume point, while player position events write it under
 * flg進捗バー自動操作中 so they do not seek back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Declarations;
using Declarations.Events;
using Declarations.Media;
using Declarations.Players;
using GreatPlayer;
using GreatPlayer.Models;
using Implementation;
using MessageBox = System.Windows.MessageBox;
using Path = System.IO.Path;

namespace GreatPlayer.Views
{
    public partial class PagePlayer : Page
    {
        /// <summary>
        /// Pixel height given to row 1 of MainGrid when the control bar shows; the hide path sets
        /// that row to 0, and the auto-hide test treats the bottom this many pixels of MainGrid as
        /// the bar area.
        /// </summary>
        private int G_コントロールの高さ = 120;

        /// <summary>
        /// Compared with FFなんとか's 再生時間 and the 総再生長 field: a file at or over this length gets its
        /// position saved and offered back, while shorter files are neither recorded nor asked
        /// about.
        /// </summary>
        private readonly int Resume_Limit = 10 * 60 * 1000; //10分　600,000ミリ秒

        private int 今の音量 = 50;
        private string 今の再生項目 = "";
        /// <summary>
        /// A and B points as fractions of the progress slider, which runs 0 to 1 like the player's
        /// Position; B defaults to 0.999 so a fresh range spans nearly the whole file. Both are
        /// saved with the resume record and restored when the user accepts a resume.
        /// </summary>
        public double posA = 0, posB = 0.999;
        private bool プライマリーディスプレイか = true;
        private bool マウスがプライマリーディスプレイ上にあるか = true;
        /// <summary>
        /// True only while InitializeComponent runs, so the volume slider's XAML value is not
        /// written to the database by Sld音量_ValueChanged.
        /// </summary>
        private bool 初期化中 = true;
        /// <summary>
        /// 100 ms poll that starts new playback, checks the AB end and refreshes icons; see タイマー動作.
        /// </summary>
        private readonly DispatcherTimer MyTimer = new DispatcherTimer();
        /// <summary>
        /// 20 ms poll that turns the S_* key flags into actions; see キータイマー動作.
        /// </summary>
        private readonly DispatcherTimer MyKeyTimer = new DispatcherTimer();

        /// <summary>
        /// 500 ms timer that turns the 次を再生指令 and 前を再生指令 requests into one track change per tick,
        /// so several presses within one tick collapse into a single move.
        /// </summary>
        private readonly DispatcherTimer 連打対応Timerクリップ = new DispatcherTimer();
        /// <summary>
        /// Time label at the top of the hover popup; ポップアップの初期準備 replaces it with each popup it
        /// builds.
        /// </summary>
        private TextBlock PUTextBlock { get; set; } = new TextBlock();

        /// <summary>
        /// Every 200 ms shows the control bar if the pointer moved since the last tick.
        /// </summary>
        private readonly DispatcherTimer MenuTimerXY = new DispatcherTimer
        {
            Interval = new TimeSpan(0, 0, 0, 0, 200),
            IsEnabled = true
        };

        /// <summary>
        /// Works with MenuTimerXY: movement shows the bar within 200 ms, and the next 2 s tick
        /// hides it again unless the pointer is over the bar's area.
        /// </summary>
        private readonly DispatcherTimer MenuTimerOpenClose = new DispatcherTimer
        {
            Interval = new TimeSpan(0, 0, 2),
            IsEnabled = true
        };

        /// <summary>
        /// Set while the progress slider handles a wheel step; MouseEnter and MouseMove on the
        /// slider skip the preview popup while it is true.
        /// </summary>
        private bool マウスをホイール中 = false;
        private bool _DragPosition;
        private const string APP_NAME = "GreatPlayerPRO";

        /// <summary>
        /// When true, the end of a file raises 次を再生指令 so the next row plays; toggled by
        /// Btn連続再生_Click.
        /// </summary>
        private bool 連続再生モード = true;

        /// <summary>
        /// The player is built before any timer starts, since the first ticks call into m_player;
        /// the background comes from the shared バックグランド property.
        /// </summary>
        public PagePlayer()
        {
            // The flag brackets InitializeComponent only; the volume restore in プレイヤーの初期設定 runs
            // after it is cleared, so if that restore changes the slider, Sld音量_ValueChanged
            // writes it to the database.
            初期化中 = true;
            InitializeComponent();
            初期化中 = false;
            posA = 0;
            posB = 0.999;

            // Casting a null property gives a null background rather than an error; any other
            // non-ImageBrush value would throw here.
            MainGrid.Background = (ImageBrush)(Application.Current.Properties["バックグランド"]);

            //プレーヤーの初期設定
            プレイヤーの初期設定();

            // Presets are keyed by their Index so CmbEQ選択_SelectionChanged can fetch one by the
            // combo box's SelectedIndex.
            m_presets = Equalizer.Presets.ToDictionary(key => key.Index);
            CmbEQ選択.ItemsSource = m_presets.Values.ToList();
            CmbEQ選択.Text = "Name";
            // A click on the track jumps the thumb straight to that point, which
            // Sld進捗_ValueChanged turns into a seek.
            Sld進捗.IsMoveToPointEnabled = true;

            //Timer初期設定1
            MyTimer.Tick += タイマー動作;
            MyTimer.Interval = new TimeSpan(0, 0, 0, 0, 100); //10分の1秒ごとに実行
            MyTimer.Start();

            //Timer初期設定2
            MyKeyTimer.Tick += キータイマー動作;
            MyKeyTimer.Interval = new TimeSpan(0, 0, 0, 0, 20); //早い対応が必要
            MyKeyTimer.Start();

            //Timerクリップの初期処理
            連打対応Timerクリップ.Interval = new TimeSpan(0, 0, 0, 0, 500); //めやす500ミリ秒
            連打対応Timerクリップ.Tick += 連打対応Timer_Tickクリップ;
            連打対応Timerクリップ.Start();

            //Timer初期設定3
            MenuTimerXY.Tick += MenuTimerXY_Tick;
            // MenuTimerXY and MenuTimerOpenClose are already enabled by their initializers; Start
            // keeps them running now that the handlers are attached.
            MenuTimerXY.Start();

            //Timer初期設定４
            MenuTimerOpenClose.Tick += TimerMenuOpenClose_Tick;
            MenuTimerOpenClose.Start();

            //再生ビューに入った時点でメニューが出たまま
            MainGrid.RowDefinitions[1].Height = new GridLength(G_コントロールの高さ);
        }

        /// <summary>
        /// Releases the main player, its media and the factory in that order, dependants before the
        /// factory that made them, and nulls each field so the m_player null checks in the handlers
        /// turn later events into no-ops. The preview player and the equalizer are not released
        /// here.
        /// </summary>
        public void MyDispose()
        {
            SafeDispose(m_player);
            m_player = null;

            SafeDispose(m_media);
            m_media = null;

            SafeDispose(m_factory);
            m_factory = null;
        }

        /// <summary>
        /// Row 1 of MainGrid holds the control bar; setting its height to G_コントロールの高さ shows it and
        /// 0 hides it, with nothing collapsed or removed.
        /// </summary>
        private void メニューを表示にする()
        {
            MainGrid.RowDefinitions[1].Height = new GridLength(G_コントロールの高さ);
        }

        private void メニューを非表示にする()
        {
            MainGrid.RowDefinitions[1].Height = new GridLength(0);
        }

        /// <summary>
        /// Runs from MenuTimerXY only when the Ctrl自動非表示 property is the boolean true and the page
        /// is visible. It compares the pointer's screen position with the one from the previous
        /// tick and shows the bar on any change; it never hides it.
        /// </summary>
        private void マウスを動かすとメニュー表示()
        {
            if (!(Application.Current.Properties["Ctrl自動非表示"] is true) || !IsVisible) { return; }
            // The screen position, since the video panel is a WinForms window that WPF gets no
            // mouse moves from.
            マウスの位置X = System.Windows.Forms.Control.MousePosition.X;
            マウスの位置Y = System.Windows.Forms.Control.MousePosition.Y;
            マウスの移動 = マウスの位置X != マウスの位置OldX || マウスの位置Y != マウスの位置OldY;
            マウスの位置OldX = マウスの位置X;
            マウスの位置OldY = マウスの位置Y;
            if (マウスの移動) { メニューを表示にする(); }
        }

        /// <summary>
        /// Converts the screen position last saved by マウスを動かすとメニュー表示 into MainGrid coordinates, so
        /// it can be up to 200 ms old. The bar stays only when the point lies inside the bottom
        /// G_コントロールの高さ pixels: with MainGrid 1000 high, y from 880 to 1000 keeps it, y of 500 hides
        /// it.
        /// </summary>
        private void マウスの位置によってメニューの表示非表示()
        {
            if (!(Application.Current.Properties["Ctrl自動非表示"] is true) || !IsVisible) { return; }
            Point p = MainGrid.PointFromScreen(new Point(マウスの位置X, マウスの位置Y));
            if (p.X >= 0 && p.X <= MainGrid.ActualWidth && p.Y >= MainGrid.ActualHeight - G_コントロールの高さ && p.Y <= MainGrid.ActualHeight) { メニューを表示にする(); }
            else { メニューを非表示にする(); }
        }
        private void MenuTimerXY_Tick(object sender, EventArgs e)
        {
            マウスを動かすとメニュー表示();
        }

        private void TimerMenuOpenClose_Tick(object sender, EventArgs e)
        {
            マウスの位置によってメニューの表示非表示();
        }

        private IMediaPlayerFactory m_factory;
        public IVideoPlayer m_player;
        private IMediaFromFile m_media;
        private volatile bool m_isDrag;
        private Equalizer m_equalizer;
        private readonly Dictionary<int, Preset> m_presets;
        private bool flg進捗バー自動操作中 = false;
        private bool modeAB;
        private double マウスの位置X;
        private double マウスの位置Y;
        private double マウスの位置OldX;
        private double マウスの位置OldY;
        private bool マウスの移動;
        public bool 次を再生指令;
        public bool 前を再生指令;
        private long 総再生長;
        private Popup popup;
        private const string db_BGV = "T_BGV";

        /// <summary>
        /// Creates the factory and a disk player, makes the player the page's DataContext, wires
        /// the player events and sends the video to the WinForms panel MyPanel. The volume is
        /// restored only when the 今の音量 property is present, and it must then hold an int.
        /// </summary>
        private void プレイヤーの初期設定()
        {
            string strf = Path.Combine(Directory.GetCurrentDirectory(), "libvlc", "win-x64");
            m_factory = new MediaPlayerFactory(true, false);
            m_player = m_factory.CreatePlayer<IDiskPlayer>();
            m_player.MouseInputEnabled = true;
            m_player.KeyInputEnabled = true;

            this.DataContext = m_player;
            m_player.Events.PlayerPositionChanged += Events_PlayerPositionChanged;
            m_player.Events.TimeChanged += this.Events_TimeChanged;
            m_player.Events.MediaEnded += this.Events_MediaEnded;
            m_player.Events.PlayerStopped += this.Events_PlayerStopped;
            m_player.Events.MediaChanged += this.Events_MediaChanged;
            m_player.WindowHandle = MyPanel.Handle;
            // 音量の復帰
            if (Application.Current.Properties["今の音量"] != null)
            {
                今の音量 = (int)(Application.Current.Properties["今の音量"]);
                Sld音量.Value = 今の音量;
                m_player.Volume = 今の音量;
            }
        }

        /// <summary>
        /// Stops itself while working and restarts at the end. Each request saves the resume point,
        /// leaves AB mode, closes the preview and moves 選択行. It then replaces that row's database
        /// record by a copy with the play time set to now and I_PlayCount one higher, copies those
        /// two values onto the in-memory row, and raises 再生指示キック for タイマー動作 to start it.
        /// </summary>
        private void 連打対応Timer_Tickクリップ(object sender, EventArgs e)
        {
            連打対応Timerクリップ.Stop();

            //パターン1
            if (次を再生指令)
            {
                次を再生指令 = false;
                位置を記録する();
                AB間再生解除();
                if (popup != null) { popup.IsOpen = false; }

                // Both properties must hold ints. At the last row (選択行 == 要素数 - 1) nothing moves
                // and the request is simply consumed: with 要素数 5, 選択行 3 moves to 4, and a second
                // request then stays at 4.
                int 選択行 = (int)Application.Current.Properties["選択行"];
                int 要素数 = (int)Application.Current.Properties["要素数"];
                if (選択行 < (要素数 - 1))
                {
                    ++選択行;
                    Application.Current.Properties["選択行"] = 選択行;
                    // Without a list in 要素行 the raised index is kept but nothing is queued; the
                    // timer restarts and the method returns.
                    if (Application.Current.Properties["要素行"] == null)
                    {
                        連打対応Timerクリップ.Start();
                        return;
                    }
                    //update on DB
                    //しかるべきタイミングで直接　再生カウント　操作
                    var threePic = (ObservableCollection<フォトズテーブル>)Application.Current.Properties["要素行"];
                    var recordToBeDelete = threePic[選択行];
                    //Modified Dec 29 2022
                    new フォトズテーブル().アイテムの削除(recordToBeDelete);
                    フォトズテーブル recordToBeInsert = new フォトズテーブル // データを追加
                    {
                        S_Path = recordToBeDelete.S_Path,
                        S_Alias = Path.GetFileName(recordToBeDelete.S_Path),
                        MyColor = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0)),
                        I_ColorA = recordToBeDelete.I_ColorA, I_ColorR = recordToBeDelete.I_ColorR, I_ColorG = recordToBeDelete.I_ColorG, I_ColorB = recordToBeDelete.I_ColorB,
                        I_TargetDB = recordToBeDelete.I_TargetDB,
                        I_Heart = recordToBeDelete.I_Heart,
                        S_Keyword = recordToBeDelete.S_Keyword,
                        S_RegisterDateTime = recordToBeDelete.S_RegisterDateTime,
                        I_PlaylistsNo = recordToBeDelete.I_PlaylistsNo,
                        I_Order = recordToBeDelete.I_Order,  //最初からOrderが保存指定なっていなかった。
                        S_PlayDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                        I_PlayCount = recordToBeDelete.I_PlayCount + 1
                    };
                    //Modified Dec 29 2022
                    new フォトズテーブル().アイテムの追加(recordToBeInsert);
                    // The row object stays in the 要素行 collection; only the two changed values are
                    // copied onto it.
                    recordToBeDelete.S_PlayDateTime = recordToBeInsert.S_PlayDateTime;
                    recordToBeDelete.I_PlayCount = recordToBeInsert.I_PlayCount;

                    // threePic[選択行] is the object just updated, so 再生項目 holds the new count and
                    // time.
                    Application.Current.Properties["再生項目"] = threePic[選択行];
                    Application.Current.Properties["再生指示キック"] = true;
                }
            }
            //パターン2
            if (前を再生指令)
            {
                前を再生指令 = false;
                位置を記録する();
                AB間再生解除();
                if (popup != null) { popup.IsOpen = false; }

                int 選択行 = (int)Application.Current.Properties["選択行"];
                // At row 0 the index stays 0 and that row plays again, with its count raised like
                // any other.
                if (選択行 > 0) { --選択行; }
                Application.Current.Properties["選択行"] = 選択行;

                // フォトズテーブル
                var threePic = (ObservableCollection<フォトズテーブル>)Application.Current.Properties["要素行"];
                // Any exception, such as a missing 要素行 list or an index past its end, ends this
                // branch silently at the step that threw.
                try
                {
                    var recordToBeDelete = threePic[選択行];
                    new フォトズテーブル().アイテムの削除(recordToBeDelete);
                    // フォトズテーブル
                    フォトズテーブル recordToBeInsert = new フォトズテーブル // データを追加
                    {
                        S_Path = recordToBeDelete.S_Path,
                        S_Alias = Path.GetFileName(recordToBeDelete.S_Path),
                        MyColor = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0)),
                        I_ColorA = recordToBeDelete.I_ColorA, I_ColorR = recordToBeDelete.I_ColorR, I_ColorG = recordToBeDelete.I_ColorG, I_ColorB = recordToBeDelete.I_ColorB,
                        I_TargetDB = recordToBeDelete.I_TargetDB,
                        I_Heart = recordToBeDelete.I_Heart,
                        S_Keyword = recordToBeDelete.S_Keyword,
                        S_RegisterDateTime = recordToBeDelete.S_RegisterDateTime,
                        I_PlaylistsNo = recordToBeDelete.I_PlaylistsNo,
                        I_Order = recordToBeDelete.I_Order,  //最初からOrderが保存指定なっていなかった。
                        S_PlayDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                        I_PlayCount = recordToBeDelete.I_PlayCount + 1
                    };
                    new フォトズテーブル().アイテムの追加(recordToBeInsert);
                    recordToBeDelete.S_PlayDateTime = recordToBeInsert.S_PlayDateTime;	//Dec 28
                    recordToBeDelete.I_PlayCount = recordToBeInsert.I_PlayCount;

                    Application.Current.Properties["再生項目"] = threePic[選択行];
                    Application.Current.Properties["再生指示キック"] = true;
                }
                catch { }
            }

            連打対応Timerクリップ.Start();
        }

        /// <summary>
        /// Preview player, its factory and its media; ポップアップの初期準備 reassigns all three for each
        /// file.
        /// </summary>
        private IMediaPlayerFactory MPU_factory { get; set; }
        private IVideoPlayer MPU_player { get; set; }
        private IMediaFromFile MPU_media { get; set; }
        /// <summary>
        /// Builds a muted preview player for the file in 今の再生項目 and starts it. Its MediaEnded
        /// handler calls back here through the dispatcher, so each time such a preview ends, a new
        /// player and media are built and started for the same file.
        /// </summary>
        private void MPUファイル再生準備()
        {
            /// グリッドビューの音声は無音

            string your_path = Path.Combine(Directory.GetCurrentDirectory(), "libvlc", "win-x64");

            MPU_player = m_factory.CreatePlayer<IDiskPlayer>(); //for MPU
            MPU_factory = new MediaPlayerFactory(true, false); //for MPU
            MPU_media = MPU_factory.CreateMedia<IMediaFromFile>(今の再生項目);

            //MPUが終了した時に、MPUファイル再生準備()呼び出す
            MPU_player.Events.MediaEnded += Events_MPU_MediaEnded;

            MPU_player.Open(MPU_media);
            MPU_media.Parse(true);

            MPU_player.Mute = true;//グリッドビューの音声は無音

            MPU_player.Play();
        }
        private void Events_MPU_MediaEnded(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
                MPUファイル再生準備();
            }));
        }

        /// <summary>
        /// Builds the hover preview for one file: a popup above Sld進捗 with a time label over a 320
        /// by 180 WinForms panel, and a second player from m_factory rendering into it. The preview
        /// opens m_media, the media the main player opened in ファイル再生準備, so this must run after that
        /// call. The popup starts closed; MouseEnter and MouseMove on the slider open it. An empty
        /// path returns before anything changes.
        /// </summary>
        private void ポップアップの初期準備(string 今の再生項目)
        {
            if (今の再生項目 == "") return;

            //ポップアップの初期表示
            if (popup != null) { popup.IsOpen = false; }
            // The old popup is closed just above before the field points at a new one, so it
            // cannot stay on screen with no reference left to it.
            popup = new Popup
            {
                IsOpen = false,
                StaysOpen = true,
                AllowsTransparency = false,
                PopupAnimation = PopupAnimation.None,
                Focusable = true
            };

            var MP = new StackPanel();

            var Myhost = new System.Windows.Forms.Integration.WindowsFormsHost
            {
                Width = 320,
                Height = 180
            };

            var MPUのPanel = new System.Windows.Forms.Panel
            {
                Width = 320,
                Height = 180
            };
            MPUのPanel.BackColor = System.Drawing.Color.Black;
            Myhost.Child = MPUのPanel;

            // The previous file's preview player is released before the new one is made.
            SafeDispose(MPU_player);
            MPU_player = m_factory.CreatePlayer<IDiskPlayer>(); //for MPU
            // MPU_factory and MPU_media become aliases of the main player's factory and media, not
            // new objects.
            MPU_factory = m_factory;
            MPU_media = m_media;

            // Handlers go onto the media object, and ファイル再生準備 makes a new media per file, so they
            // are added again each time this runs for that media.
            MPU_media.Events.DurationChanged += this.Events_DurationChanged;
            MPU_media.Events.StateChanged += this.Events_StateChanged;

            // The preview reaching its end just stops; the end-of-media logic is the main
            // player's alone.


            MPU_player.Open(MPU_media);
            MPU_media.Parse(true);

            MPU_player.Mute = true;//グリッドビューの音声は無音

            // The preview draws into the hosted WinForms panel, not a WPF element.
            MPU_player.WindowHandle = MPUのPanel.Handle;

            PUTextBlock = new TextBlock()
            {
                Foreground = Brushes.White
            };
            MP.Children.Add(PUTextBlock);
            MP.Children.Add(Myhost);

            popup.PlacementTarget = Sld進捗;
            popup.Placement = PlacementMode.Top;
            // Pointer at x = 400 over the slider gives 400 - 160 = 240, centring the 320-wide
            // preview on the pointer; 320 / 2 is integer division and gives 160.
            double x = Mouse.GetPosition(Sld進捗).X;
            popup.HorizontalOffset = x - 320 / 2; //画像横幅の半分だけずらすとマウスカーソルの位置に表示される
            popup.VerticalOffset = 0; //プレビューウインドウを進捗バーにくっつける
            popup.Child = MP;

            // The preview starts playing here; タイマー動作 pauses it on its next tick.
            MPU_player.Play();
        }
        /// <summary>
        /// Encodes any BitmapSource as PNG and writes it to filePath. FileMode.OpenOrCreate does
        /// not truncate; the callers in this class only call it when the target does not exist yet.
        /// Freeze makes the frame read-only before it goes to the encoder.
        /// </summary>
        public void SaveWebPBitmapSourceToFile(BitmapSource bitmapSource, string filePath)
        {
            var myBitmapFrame = BitmapFrame.Create(bitmapSource);
            myBitmapFrame.Freeze();

            //frame(ビットマップ)をエンコードする。画像は.pngになる
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(myBitmapFrame);

            //encode(pngとして保存)する
            using (var fs = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite))
            {
                encoder.Save(fs);
            }
        }
        /// <summary>
        /// Loads a file into the main player without starting it: resets the AB range and red bar,
        /// shows the keyword memo of the 再生項目 record, swaps .webp input for a .png copy, opens a
        /// new media and disposes the previous one. It reapplies the slider volume and posts the
        /// title through タイトル and タイトルの変更. The parameter shadows the field of the same name, so the
        /// .png swap changes only this call's path.
        /// </summary>
        private void ファイル再生準備(string 今の再生項目)
        {
            posA = 0;
            posB = 0.999;
            レッドバーの調整();
            if (m_player == null) return;

            var record = (フォトズテーブル)Application.Current.Properties["再生項目"];
            LblMemo.Content = "";
            if (record != null)
            {
                string KW = new キーワードテーブル().GetKeywords(record.S_Path);
                LblMemo.Content = KW;
            }
            /////WebPは扱えないので
            /////WebpをPngにして再生する
            string ext = System.IO.Path.GetExtension(今の再生項目);
            // The test is case-sensitive, so only lower-case .webp converts. Get_thumbnail_name
            // gives a path ending in .bmp whose last four characters are replaced:
            // C:\Pics\cat.webp becomes str_work_area\C\Pics\cat.png, written once and reused on
            // later plays.
            if (ext == ".webp")
            {

                //Webpをbitmapにする
                var imageSource_H2 = new BitmapImage();
                imageSource_H2.BeginInit();
                imageSource_H2.UriSource = new Uri(@今の再生項目, UriKind.Absolute);
                imageSource_H2.EndInit();

                var 名称 = this.Get_thumbnail_name(今の再生項目);
                今の再生項目 = 名称.Substring(0, 名称.Length - 4) + ".png";
                if (System.IO.File.Exists(今の再生項目) == false)
                {
                    SaveWebPBitmapSourceToFile(imageSource_H2, 今の再生項目);
                }
            }

            m_player.Pause();
            IMediaFromFile 前のメディア = m_media;
            m_media = m_factory.CreateMedia<IMediaFromFile>(今の再生項目);
            m_player.Open(m_media);
            // The players keep their own hold on the media they play.
            SafeDispose(前のメディア);
            // This local shadows the field 今の音量, which is left unchanged here.
            int 今の音量 = (int)Sld音量.Value;
            Application.Current.Properties["今の音量"] = 今の音量;
            m_player.Volume = 今の音量;
            string AFilePath = Path.GetDirectoryName(今の再生項目);
            string AFileName = Path.GetFileName(今の再生項目);
            Application.Current.Properties["タイトル"] = $"{AFileName} ({AFilePath})";
            Application.Current.Properties["タイトルの変更"] = true; //あとで呼び出し側でクリアする
        }

        /// <summary>
        /// Shows the pause icon while the player runs and the play icon otherwise; タイマー動作 calls it
        /// every 100 ms, so the icon follows state changes made anywhere.
        /// </summary>
        private void 再生一時停止ボタンの表示()
        {
            if (m_player.IsPlaying)
            {
                Ico再生一時停止.Source = new BitmapImage(new Uri("pack://application:,,,/Images/PauseHS.png"));
                return;
            }

            Ico再生一時停止.Source = new BitmapImage(new Uri("pack://application:,,,/Images/PlayHS.png"));
        }

        /// <summary>
        /// Reverses 画面最大化: shows the control bar and the navigation UI again.
        /// </summary>
        public void 画面通常化()
        {
            MainGrid.RowDefinitions[1].Height = new GridLength(G_コントロールの高さ);
            this.ShowsNavigationUI = true;
            //プレビュー画面 ポインターの表示
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Acts on key flags held in Application.Current.Properties, then clears every one, so each
        /// press acts once. Each S_* key read here must already exist as a bool, since each is cast
        /// directly. While the main window shows PageDVD the flags are left set and only the timer
        /// restarts. Flags are tested in a fixed order and several can act in one tick: S_CSG and
        /// S_CSN together end at speed 1.
        /// </summary>
        private void キータイマー動作(object sender, EventArgs e)
        {
            MyKeyTimer.Stop();
            // While the window shows the DVD page, that page's own key timer takes the keys.
            if (Application.Current.MainWindow.Content is PageDVD) { MyKeyTimer.Start(); return; }

            // Escape shows the bar and raises 通常化 rather than calling 画面通常化.
            if ((bool)Application.Current.Properties["S_ESC"])
            {
                MainGrid.RowDefinitions[1].Height = new GridLength(G_コントロールの高さ);
                Application.Current.Properties["通常化"] = true;
            }

            if ((bool)Application.Current.Properties["S_F11"]) { Btn画面最大化_Click(null, null); } //F11
            if ((bool)Application.Current.Properties["S_CP"]) { Btn再生一時停止_Click(null, null); }//再生一時停止
            // Track changes only raise requests; the 500 ms timer performs them.
            if ((bool)Application.Current.Properties["S_CB"]) { 前を再生指令 = true; }//後へ
            if ((bool)Application.Current.Properties["S_CF"]) { 次を再生指令 = true; }//次へ
            if ((bool)Application.Current.Properties["S_右1"]) { Btn1秒後ろへ_Click(null, null); }//右カーソル＝1秒
            if ((bool)Application.Current.Properties["S_右10"]) { Btn10秒後ろへ_Click(null, null); }
            if ((bool)Application.Current.Properties["S_左1"]) { Btn1秒前へ_Click(null, null); }//左カーソル＝1秒
            if ((bool)Application.Current.Properties["S_左10"]) { Btn10秒前へ_Click(null, null); }
            if ((bool)Application.Current.Properties["S_CSB"]) { Btn10秒前へ_Click(null, null); }//前へ
            if ((bool)Application.Current.Properties["S_CSF"]) { Btn10秒後ろへ_Click(null, null); }//次へ
            // Speed moves by 0.1 per flag and S_CSN resets it to 1; Sld再生速度_ValueChanged passes
            // each change to the player.
            if ((bool)Application.Current.Properties["S_CSG"]) { if (Sld再生速度.Value - 0.1 <= 2.5) { Sld再生速度.Value = Sld再生速度.Value + 0.1; } }
            if ((bool)Application.Current.Properties["S_CSN"]) { Sld再生速度.Value = 1; }
            if ((bool)Application.Current.Properties["S_CSS"]) { if (Sld再生速度.Value + 0.1 >= 0.1) { Sld再生速度.Value = Sld再生速度.Value - 0.1; } }
            if ((bool)Application.Current.Properties["S_CS"]) { Btn停止_Click(null, null); }//停止
            if ((bool)Application.Current.Properties["S_F7"]) { Btn消音_Click(null, null); }//消音
            // F8 lowers and F9 raises the volume by 1 through the slider, whose handler applies it
            // to the player and saves it.
            if ((bool)Application.Current.Properties["S_F8"]) { if (Sld音量.Value + 1 >= 0) { Sld音量.Value = Sld音量.Value - 1; } }
            if ((bool)Application.Current.Properties["S_F9"]) { if (Sld音量.Value - 1 <= 100) { Sld音量.Value = Sld音量.Value + 1; } }
            if ((bool)Application.Current.Properties["S_SF2"]) { BtnA_Click(null, null); }//A位置
            if ((bool)Application.Current.Properties["S_SF3"]) { BtnB_Click(null, null); }//B位置
            if ((bool)Application.Current.Properties["S_SF4"]) { BtnBEQA_Click(null, null); }//A位置をB位置に
            if ((bool)Application.Current.Properties["S_SF5"]) { BtnAB間連続再生_Click(null, null); }//AB間操作
            if ((bool)Application.Current.Properties["S_CT"]) { Btn連続再生_Click(null, null); }//連続再生
            if ((bool)Application.Current.Properties["S_F1"]) { BtnBuncho_Click(null, null); }
            if ((bool)Application.Current.Properties["S_CC"]) { Btnカメラ_Click(null, null); }//カメラ
            if ((bool)Application.Current.Properties["S_CM"]) { BtnInputKeywords_Click(null, null); }//キーワードとメモ
            if ((bool)Application.Current.Properties["S_CK"]) { Btnお気に入り度_Click(null, null); }//お気に入り
            if ((bool)Application.Current.Properties["S_F12"])
            {
                // Opens the two documents with their default programs, from paths relative to the
                // current directory.
                System.Diagnostics.Process.Start(@"Documents\キーボードショートカットキーの一覧.pdf");
                System.Diagnostics.Process.Start(@"Documents\ゲームパッド操作の⼀覧.pdf");
            }

            // The reset runs after all actions, so any flag raised while an action's dialog
            // (Btnカメラ_Click, BtnInputKeywords_Click) was open is cleared here without acting.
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

            MyKeyTimer.Start();
        }
        /// <summary>
        /// Plays the 再生項目 record at once, without the timer's kick and without touching play
        /// counts. It converts .webp and returns quietly if the file is missing or not a movie,
        /// image or music file per ファイル判別. It then prepares the player and preview and offers a
        /// resume for long files with a saved non-zero position. Accepting restores the position
        /// and A/B; declining sets A and B to 0. A 再生項目 record is required.
        /// </summary>
        public void ダイレクト再生()
        {
            var record = (フォトズテーブル)Application.Current.Properties["再生項目"];

            string エクステンション = record.S_Path;
            今の再生項目 = record.S_Path; // 再生されるファイル

            /////WebPは扱えないので
            /////WebpをPngにして再生する
            string ext = System.IO.Path.GetExtension(今の再生項目);
            if (ext == ".webp")
            {

                //Webpをbitmapにする
                var imageSource_H2 = new BitmapImage();
                imageSource_H2.BeginInit();
                imageSource_H2.UriSource = new Uri(@今の再生項目, UriKind.Absolute);
                imageSource_H2.EndInit();

                var 名称 = this.Get_thumbnail_name(今の再生項目);
                今の再生項目 = 名称.Substring(0, 名称.Length - 4) + ".png";
                if (System.IO.File.Exists(今の再生項目) == false)
                {
                    SaveWebPBitmapSourceToFile(imageSource_H2, 今の再生項目);
                }
            }

            bool MediaExists = File.Exists(今の再生項目);
            if (MediaExists == false) return;

            bool 妥当なファイルover = ファイル判別.Is_Movie(今の再生項目);
            妥当なファイルover = 妥当なファイルover || ファイル判別.Is_Image(今の再生項目);
            妥当なファイルover = 妥当なファイルover || ファイル判別.Is_Music(今の再生項目);
            if (妥当なファイルover == false) return;

            // Speed returns to 1 for each new file and reaches the player through
            // Sld再生速度_ValueChanged.
            Sld再生速度.Value = 1; //通常時はこれで良い。
            ファイル再生準備(今の再生項目);
            ポップアップの初期準備(今の再生項目);

            //レジューム位置 確認や記録
            bool レジューム設定 = !new DBレジューム操作().IsExists(今の再生項目);
            bool OKDialog = false;
            double dbPosition = 0;

            // レジューム設定 above negates IsExists, so it is true when no record exists and only the
            // false case reads a saved item. 総再生長 comes from FFなんとか here, before the player knows
            // the length, and is compared with Resume_Limit.
            var s = new GreatPlayer.Models.FFなんとか(今の再生項目);
            総再生長 = (long)s.再生時間;
            if (総再生長 >= Resume_Limit)
            {
                if (レジューム設定 == false)
                {
                    DBレジューム各項目 myItem = new DBレジューム操作().GetDBレジューム各項目(今の再生項目);
                    if ((myItem.Position) != 0)
                    {
                        m_player.Pause();
                        //プレビュー画面 ポインターの表示
                        this.Cursor = System.Windows.Input.Cursors.Arrow;

                        MessageBoxResult dlgRes = MessageBox.Show(
                                "前回再生した位置から再生しますか？",
                                        APP_NAME,
                                        MessageBoxButton.YesNo,
                                        MessageBoxImage.Question);

                        if (dlgRes == MessageBoxResult.Yes)
                        {
                            OKDialog = true;
                            dbPosition = myItem.Position;
                            posA = myItem.A;
                            posB = myItem.B;
                        }
                        else
                        {
                            posA = 0;
                            posB = 0;
                        }
                    }
                    else
                    {
                        posA = 0;
                        posB = 0;
                    }
                }
                else
                {
                    posA = 0;
                    posB = 0;
                }
            }

            // The slider is set after Play, and the change goes through Sld進捗_ValueChanged, which
            // seeks and saves the resume point: a saved 0.42 resumes 42% into the file.
            m_player.Play();
            //プレビューボタンの表示だけの目的。
            if (Parent != null) ((StartWindow)this.Parent).プレビューボタンの再生直後();
            if (OKDialog)
            {
                Sld進捗.Value = dbPosition;
                OKDialog = false;
            }
            else
            {
                Sld進捗.Value = 0;
            }
        }

        /// <summary>
        /// Stops itself first and restarts near the end, so the resume dialog's nested message loop
        /// cannot run it again meanwhile. Each tick needs a 再生項目 record; while its file is missing
        /// or of an unknown kind the tick only restarts. After 再生指示キック it records the play,
        /// prepares the file and preview, then offers a resume or, with 番号 set, jumps to a sixth of
        /// the slider. Every tick checks the AB end, reapplies volume, refreshes icons and pauses a
        /// running preview.
        /// </summary>
        private void タイマー動作(object sender, EventArgs e)
        {
            MyTimer.Stop();

            //受け取った情報の取得
            var record = (フォトズテーブル)Application.Current.Properties["再生項目"];

            今の再生項目 = record.S_Path;

            ////ファイルを物理的に削除してしまった場合
            if (File.Exists(今の再生項目) == false)
            {
                MyTimer.Start();
                return;
            }
            ////とんでもないファイルは再生しない
            bool 妥当なファイルover = ファイル判別.Is_Movie(今の再生項目);
            妥当なファイルover = 妥当なファイルover || ファイル判別.Is_Image(今の再生項目);
            妥当なファイルover = 妥当なファイルover || ファイル判別.Is_Music(今の再生項目);
            if (妥当なファイルover == false)
            {
                MyTimer.Start();
                return;
            }


            //指示キックがTrueなら最初の処理
            if ((bool)Application.Current.Properties["再生指示キック"])
            {
                Application.Current.Properties["再生指示キック"] = false;
                m_player.Pause();

                ///////DB処理
                var api = new 再生情報テーブル();
                api.再生しました(record.S_Path);//記録用

                //スキン修正 2019/2/10
                int iHeart = record.I_Heart;
                BitmapImage myImage = new BitmapImage();
                // Heart values 1, 0 and -1 map to red, transparent and black; any other value
                // leaves an empty BitmapImage.
                if (iHeart == 1)
                {
                    myImage = new BitmapImage(new Uri("pack://application:,,,/Images/red_heart.png"));
                }
                else if (iHeart == 0)
                {
                    myImage = new BitmapImage(new Uri("pack://application:,,,/Images/透明.ico"));
                }
                else if (iHeart == -1)
                {
                    myImage = new BitmapImage(new Uri("pack://application:,,,/Images/black_heart.png"));
                }
                IcoHeart.Source = myImage;

                // レジューム化対応   ---------------------------------------------------------

                bool レジューム設定 = !new DBレジューム操作().IsExists(今の再生項目);

                ファイル再生準備(今の再生項目);
                ポップアップの初期準備(今の再生項目);

                //レジューム位置 確認や記録
                bool OKDialog = false;
                double dbPosition = 0;

                Sld再生速度.Value = 1; //通常時はこれで良い。

                var s = new GreatPlayer.Models.FFなんとか(今の再生項目);
                総再生長 = (long)s.再生時間;
                // With 番号 set the resume dialog is skipped and the slider goes to Maximum / 6 ×
                // 番号: Maximum 1 and 番号 3 give 0.5, the middle of the file.
                if (Application.Current.Properties["番号"] == null)
                {
                    if (総再生長 >= Resume_Limit)
                    {
                        if (レジューム設定 == false)
                        {
                            DBレジューム各項目 myItem = new DBレジューム操作().GetDBレジューム各項目(今の再生項目);
                            if ((myItem.Position) != 0)
                            {
                                m_player.Pause();
                                //プレビュー画面 ポインターの表示
                                this.Cursor = System.Windows.Input.Cursors.Arrow;

                                MessageBoxResult dlgRes = MessageBox.Show(
                                        "前回再生した位置から再生しますか？",
                                                APP_NAME,
                                                MessageBoxButton.YesNo,
                                                MessageBoxImage.Question);

                                if (dlgRes == MessageBoxResult.Yes)
                                {
                                    OKDialog = true;
                                    dbPosition = myItem.Position;
                                    posA = myItem.A;
                                    posB = myItem.B;
                                }
                                else
                                {
                                    // The flag keeps this reset to 0 from seeking and from saving
                                    // position 0 through Sld進捗_ValueChanged.
                                    flg進捗バー自動操作中 = true;
                                    Sld進捗.Value = 0;
                                    posA = 0;
                                    posB = 0;
                                    flg進捗バー自動操作中 = false;
                                }
                            }
                            else
                            {
                                // A saved record with position 0 still restores its A and B here,
                                // where ダイレクト再生 and Page_Drop set them to 0.
                                posA = myItem.A;
                                posB = myItem.B;
                            }

                        }
                    }
                }
                else
                {
                    OKDialog = true;
                    int 番号値 = (int)Application.Current.Properties["番号"];
                    dbPosition = Sld進捗.Maximum / 6 * 番号値;
                    posA = posB = 0;
                    位置を記録する();
                }
                m_player.Play();
                //プレビューボタンの表示だけの目的。
                if (Parent != null) ((StartWindow)this.Parent).プレビューボタンの再生直後();
                if (OKDialog)
                {
                    Sld進捗.Value = dbPosition;
                    OKDialog = false;
                }

                //---------------------------------------------------------------------------
            }

            //AB間再生の終了判定
            if (modeAB && Sld進捗.Value >= posB)
            {
                // AB playback ends, rather than loops, once the slider reaches posB: the mode is
                // cleared and a running player is paused through Btn再生一時停止_Click, which also saves
                // the position.
                modeAB = false;
                BtnAB間連続再生.Content = "AB間再生開始";
                if (m_player.IsPlaying)
                {
                    Btn再生一時停止_Click(null, null);
                }
            }

            // Volume is reapplied from the slider and stored on every tick.
            int 今の音量 = (int)Sld音量.Value;
            Application.Current.Properties["今の音量"] = 今の音量;
            m_player.Volume = 今の音量;

            出音消音の表示の制御();
            再生一時停止ボタンの表示();
            お気に入り度でハートの表示の制御(record);
            // A preview started by Sld進捗_MouseMove is paused again within 100 ms, so the popup
            // mostly shows a still frame.
            if (MPU_player != null && MPU_player.IsPlaying) MPU_player.Pause();

            MyTimer.Start();
            //再生位置の更新処理
            var dn = Application.Current.Properties["番号"];
            if (dn != null)
            {
                int d = (int)dn;
                Sld進捗.Value = Sld進捗.Maximum / 6 * d;
                Application.Current.Properties["番号"] = null;
            }
        }
        /// <summary>
        /// Muted shows 音量.ico and unmuted shows 消音.ico.
        /// </summary>
        private void 出音消音の表示の制御()
        {
            if (m_player.Mute)
            {
                Ico消音出音.Source = new BitmapImage(new Uri("pack://application:,,,/Images/音量.ico"));
                return;
            }

            if (!m_player.Mute)
            {
                Ico消音出音.Source = new BitmapImage(new Uri("pack://application:,,,/Images/消音.ico"));
            }
        }

        /// <summary>
        /// Same heart mapping as the kick branch of タイマー動作, run every tick from the current record,
        /// so an icon set by Btnお気に入り度_Click holds only until the next tick unless the record's
        /// I_Heart matches it. A record with an empty S_Path leaves the icon as it is.
        /// </summary>
        private void お気に入り度でハートの表示の制御(フォトズテーブル target) {
            フォトズテーブル myItem = target;
            if (myItem.S_Path == "") return;

            //スキン対応
            BitmapImage myImage = new BitmapImage();
            if (myItem.I_Heart == 1)
            {
                myImage = new BitmapImage(new Uri("pack://application:,,,/Images/red_heart.png"));
            }
            else if (myItem.I_Heart == 0)
            {
                myImage = new BitmapImage(new Uri("pack://application:,,,/Images/透明.ico"));
            }
            else if (myItem.I_Heart == -1)
            {
                myImage = new BitmapImage(new Uri("pack://application:,,,/Images/black_heart.png"));
            }
            IcoHeart.Source = myImage;
        }

        /// <summary>
        /// True when any tablet device reports itself as a touch device; false when none does.
        /// </summary>
        public bool HasTouchInput()
        {
            foreach (TabletDevice tabletDevice in Tablet.TabletDevices)
            {
                if (tabletDevice.Type == TabletDeviceType.Touch)
                    return true;
            }
            return false;
        }



        private void Events_MediaChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Goes through the dispatcher because the handler changes WPF controls; resets the slider
        /// and time labels.
        /// </summary>
        private void Events_PlayerStopped(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
                InitControls();
            }));
        }

        /// <summary>
        /// At the end of a file the resume record is removed, so the next play starts from the top,
        /// and DBレジューム操作's リンク切れの削除 runs. On the dispatcher the controls reset and the same file is
        /// loaded again without playing. In 連続再生モード 次を再生指令 is raised so the 500 ms timer moves to
        /// the next row; otherwise the reloaded file waits and its length is shown.
        /// </summary>
        private void Events_MediaEnded(object sender, EventArgs e)
        {
            //再生が終わったら記録を消す
            位置を削除する(今の再生項目);

            new DBレジューム操作().リンク切れの削除();

            Dispatcher.BeginInvoke((Action)(() =>
            {
                InitControls();

                if (連続再生モード)
                {
                    Application.Current.Properties["ビデオ画面に遷移指令"] = true;
                    ファイル再生準備(今の再生項目);
                    ポップアップの初期準備(今の再生項目);
                    次を再生指令 = true;
                }
                else
                {
                    ファイル再生準備(今の再生項目);
                    ポップアップの初期準備(今の再生項目);

                    総再生長 = m_player.Length;
                    if (総再生長 != -1) Lbl総再生長.Content = TimeSpan.FromMilliseconds(総再生長).ToString().Substring(0, 8);
                }
            }));
        }
        /// <summary>
        /// Resets the slider and labels under flg進捗バー自動操作中, so the reset neither seeks nor saves a
        /// resume point. A Length of -1 is treated as unknown and shown as 00:00:00. 5,025,000 ms
        /// formats as 01:23:45; Substring(0, 8) drops any fraction.
        /// </summary>
        private void InitControls()
        {
            flg進捗バー自動操作中 = true;
            Sld進捗.Value = 0;
            this.Lbl今の進捗.Content = "00:00:00";
            総再生長 = m_player.Length;
            if (総再生長 != -1) Lbl総再生長.Content = TimeSpan.FromMilliseconds(総再生長).ToString().Substring(0, 8);
            else Lbl総再生長.Content = "00:00:00";

            flg進捗バー自動操作中 = false;
        }

        /// <summary>
        /// Milliseconds as the player reports them; the code here treats -1 as unknown.
        /// </summary>
        public long 再生長の取得()
        {
            return m_player.Length;
        }
        public long 今の再生位置の取得()
        {
            return m_player.Time;
        }

        /// <summary>
        /// Turns a thumbnail's time in seconds into a slider fraction using 総再生長 in milliseconds:
        /// 90 s in a 600,000 ms file gives 90,000 / 600,000 = 0.15. A negative time means none is
        /// chosen, and a fraction of 1 or more is ignored. The slider change then seeks through
        /// Sld進捗_ValueChanged.
        /// </summary>
        public void 選択サムネイルにジャンプ()
        {
            double v = (double)System.Windows.Application.Current.Properties["選択サムネイルの秒数"];
            if (v < 0)
            {
                return;
            }
            double 進捗率 = (v * 1000 / this.総再生長);

            if (進捗率 < 1)
            {
                this.Sld進捗.Value = 進捗率;
            }
        }


        [STAThread]
        public string GetMovieDurationText()
        {
            if (m_player.Length >= 0)
            {
                return TimeSpan.FromMilliseconds(m_player.Length).ToString().Substring(0, 8);
            }
            else
            {
                return "";
            }
        }


        /// <summary>
        /// Updates the elapsed and total labels on the dispatcher from the player's own Time and
        /// Length rather than from the event arguments.
        /// </summary>
        private void Events_TimeChanged(object sender, MediaPlayerTimeChanged e)
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
                Lbl今の進捗.Content = TimeSpan.FromMilliseconds(m_player.Time).ToString().Substring(0, 8);
                総再生長 = m_player.Length;
                if (総再生長 != -1) Lbl総再生長.Content = TimeSpan.FromMilliseconds(総再生長).ToString().Substring(0, 8);
            }));
        }




        /// <summary>
        /// Turns every slider change not made under flg進捗バー自動操作中 into a resume save and a seek.
        /// That includes code paths that set Sld進捗.Value directly, such as the step buttons, AB
        /// start and resume, which is how they seek. A value of 0.25 sets Position to 0.25, a
        /// quarter into the file.
        /// </summary>
        private void Sld進捗_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (m_player == null) { return; }
            if (flg進捗バー自動操作中) { return; }//手動だけここに飛びたい

            //ジャンプしたときの強制記録
            位置を記録する();

            // A drag in progress stays one until DragCompleted, so position events do not pull
            // the thumb back meanwhile.
            m_player.Position = (float)this.Sld進捗.Value;
        }


        /// <summary>
        /// Removes the resume record for the given path.
        /// </summary>
        public void 位置を削除する(string 今の再生項目)
        {
            var api = new DBレジューム操作();
            api.DB削除(今の再生項目);
        }

        /// <summary>
        /// Refreshes 総再生長 from FFなんとか and, for files at or over Resume_Limit, saves the slider
        /// fraction with posA and posB. If reading the length throws, the value from the last
        /// successful read is used. Called before most seeks, pauses, stops and track changes.
        /// </summary>
        public void 位置を記録する()
        {
            try
            {
                var s = new GreatPlayer.Models.FFなんとか(今の再生項目);
                総再生長 = (long)s.再生時間;
            }
            catch { }

            if (総再生長 >= Resume_Limit)
            {
                DBレジューム各項目 myItem = new DBレジューム各項目()
                {
                    Path = 今の再生項目,
                    Position = this.Sld進捗.Value,
                    A = posA,
                    B = posB
                };
                var api = new DBレジューム操作();
                api.レジュームリストの更新(true, 総再生長, myItem);
            }
        }

        /// <summary>
        /// Reapplies the shared バックグランド brush; a missing property leaves the current background.
        /// </summary>
        public void 色変化()
        {
            //今の壁紙名取得
            if (Application.Current.Properties["バックグランド"] != null)
            {
                MainGrid.Background = (ImageBrush)(Application.Current.Properties["バックグランド"]);
            }
        }

        /// <summary>
        /// Clears AB mode without pausing or moving; posA and posB keep their values.
        /// </summary>
        public void AB間再生解除()
        {
            modeAB = false;
            BtnAB間連続再生.Content = "AB間再生開始";
        }

        /// <summary>
        /// Mirrors the player's position into the slider on the dispatcher, skipped while the thumb
        /// is dragged. The flag pair around the assignment keeps it from becoming a seek and a
        /// resume save in Sld進捗_ValueChanged. m_isDrag is read in the handler itself, before the
        /// dispatch, which is why it is volatile.
        /// </summary>
        private void Events_PlayerPositionChanged(object sender, MediaPlayerPositionChanged e)
        {
            if (m_player == null) { return; }

            if (m_isDrag == false)
            {
                Dispatcher.BeginInvoke((Action)(() =>
                {
                    flg進捗バー自動操作中 = true;
                    Sld進捗.Value = e.NewPosition;
                    flg進捗バー自動操作中 = false;
                }));
            }
        }

        private void Events_StateChanged(object sender, MediaStateChange e)
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
            }));
        }

        /// <summary>
        /// Subscribed on each media in ポップアップの初期準備, but shows the main player's Length once it is
        /// known.
        /// </summary>
        private void Events_DurationChanged(object sender, MediaDurationChange e)
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
                総再生長 = m_player.Length;
                if (総再生長 != -1) Lbl総再生長.Content = TimeSpan.FromMilliseconds(総再生長).ToString().Substring(0, 8);
            }));
        }

        /// <summary>
        /// Toggles play and pause. The resume point is saved first, so even a plain pause keeps the
        /// position for files at or over Resume_Limit. Both branches tell the StartWindow parent
        /// about the new state and reapply the slider volume. The key timer and AB code call it
        /// with null arguments.
        /// </summary>
        public void Btn再生一時停止_Click(object sender, RoutedEventArgs e)
        {
            if (m_player == null) { return; }

            位置を記録する();

            総再生長 = m_player.Length;
            if (総再生長 != -1) Lbl総再生長.Content = TimeSpan.FromMilliseconds(総再生長).ToString().Substring(0, 8);

            if (m_player.IsPlaying)
            {
                m_player.Pause();

                ////再生一時停止ボタンの表示
                if (Parent != null) ((StartWindow)this.Parent).プレビューボタンの一時停止直後();

                int iVolべ = (int)Sld音量.Value;
                Application.Current.Properties["今の音量"] = iVolべ;
                m_player.Volume = iVolべ;
            }
            else
            {
                m_player.Play();

                ////再生一時停止ボタンの表示
                if (Parent != null) ((StartWindow)this.Parent).プレビューボタンの再生直後();

                int iVol = (int)Sld音量.Value;
                Application.Current.Properties["今の音量"] = iVol;
                m_player.Volume = iVol;
            }
        }

        /// <summary>
        /// Applies the slider value to the player and unmutes it; outside 初期化中 it also writes the
        /// volume with the int in 今の壁紙 through DB操作's DB登録, so each F8/F9 step and wheel notch
        /// reaches the database.
        /// </summary>
        private void Sld音量_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (m_player != null)
            {
                今の音量 = (int)e.NewValue;
                m_player.Volume = 今の音量;
                m_player.Mute = false;
            }

            if (!初期化中)
            {
                //音量 保存処理
                今の音量 = (int)e.NewValue;
                Application.Current.Properties["今の音量"] = 今の音量;
                int 今の壁紙 = (int)Application.Current.Properties["今の壁紙"];
                new GreatPlayer.Models.DB操作().DB登録(
                        イベント状態: false,
                        Val: 今の音量,
                        今の壁紙);
            }
        }

        /// <summary>
        /// Toggles mute and updates the icon at once rather than waiting for the timer.
        /// </summary>
        private void Btn消音_Click(object sender, RoutedEventArgs e)
        {
            m_player.ToggleMute();
            出音消音の表示の制御();
        }

        private void Btn停止_Click(object sender, RoutedEventArgs e)
        {
            MV_Stop();
            ////再生一時停止ボタンの表示
            if (Parent != null) ((StartWindow)this.Parent).プレビューボタンの一時停止直後();
        }

        /// <summary>
        /// Saves the resume point before stopping; the player's PlayerStopped event then resets the
        /// slider and labels through InitControls.
        /// </summary>
        public void MV_Stop()
        {
            位置を記録する();
            m_player.Stop();
        }

        /// <summary>
        /// Seeks once at the drop point and lets position events move the slider again.
        /// </summary>
        private void Sld進捗_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            m_player.Position = (float)Sld進捗.Value;
            m_isDrag = false;
        }

        /// <summary>
        /// From here until DragCompleted, Events_PlayerPositionChanged leaves the slider alone.
        /// </summary>
        private void Sld進捗_DragStarted(object sender, DragStartedEventArgs e)
        {
            m_isDrag = true;
        }
        /// <summary>
        /// Null-tolerant Dispose used for every player, media, factory and equalizer release in
        /// this class.
        /// </summary>
        private static void SafeDispose(IDisposable disposable)
        {
            if (disposable != null) disposable.Dispose();
        }

        /// <summary>
        /// Leaving the slider hides the preview; the preview player keeps its state.
        /// </summary>
        private void Sld進捗_MouseLeave(object sender, MouseEventArgs e)
        {
            if (popup != null)
            {
                popup.IsOpen = false;
            }
        }

        /// <summary>
        /// Only raises the request; the 500 ms timer performs the move, so clicks within one tick
        /// count once.
        /// </summary>
        public void Btn次へ_Click(object sender, RoutedEventArgs e)
        {
            次を再生指令 = true;
        }


        /// <summary>
        /// Only raises the request; the 500 ms timer moves back one row, or replays row 0.
        /// </summary>
        public void Btn後ろへ_Click(object sender, RoutedEventArgs e)
        {
            前を再生指令 = true;
        }

        /// <summary>
        /// Passes the speed to the player as a float: 1.5 from Btn時短_Click plays one and a half
        /// times as fast.
        /// </summary>
        private void Sld再生速度_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (m_player != null)
            {
                m_player.PlaybackRate = (float)Sld再生速度.Value;
            }
        }

        private void BtnBuncho_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Properties["ブログの表示"] = true;
        }

        /// <summary>
        /// Only raises 最大化; 画面最大化 is the public method that hides the bar.
        /// </summary>
        public void Btn画面最大化_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Properties["最大化"] = true;
        }

        /// <summary>
        /// Hides the control bar and the navigation UI; 画面通常化 reverses it.
        /// </summary>
        public void 画面最大化()
        {
            MainGrid.RowDefinitions[1].Height = new GridLength(0);
            this.ShowsNavigationUI = false;
            //プレビュー画面 ポインターの表示
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// PNG encoder over an OpenOrCreate stream, which writes from the start of an existing file
        /// without truncating it.
        /// </summary>
        public void SaveBitmapSourceToFile(BitmapSource bitmapSource, string filePath)
        {
            BitmapFrame myBitmapFrame = BitmapFrame.Create(bitmapSource);
            myBitmapFrame.Freeze();

            BitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(myBitmapFrame);

            using (var fs = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite))
            {
                encoder.Save(fs);
            }
        }
        /// <summary>
        /// Writes PNG with FileMode.Create, which truncates an existing file; if that throws it
        /// tries once more with OpenOrCreate, and an exception from the retry propagates.
        /// </summary>
        public void SaveBitmapSourceToFile2(BitmapSource bitmapSource, string filePath)
        {
            BitmapFrame myBitmapFrame = BitmapFrame.Create(bitmapSource);
            myBitmapFrame.Freeze();
            BitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(myBitmapFrame);

            //すでに消していても、保存する上で支障がありうるので例外処理にする
            try
            {
                using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                {
                    encoder.Save(fs);
                    fs.Dispose();
                }
            }
            catch
            {
                using (var fs = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite))
                {
                    encoder.Save(fs);
                    fs.Dispose();
                }
            }
        }

        /// <summary>
        /// For a movie: pauses, saves the resume point and writes a snapshot to the desktop; on Yes
        /// a second snapshot goes to the thumbnail path from Get_thumbnail_name and the playlist is
        /// flagged for redraw. For an image: copies the file to the desktop, overwriting a file of
        /// the same name, unless it already is that file. Nothing happens without a 再生項目 record.
        /// </summary>
        private void Btnカメラ_Click(object sender, RoutedEventArgs e)
        {

            object record = Application.Current.Properties["再生項目"];
            if (record == null) return;
            //ブロック１
            string Path = ((フォトズテーブル)record).S_Path;
            bool b動画 = ファイル判別.Is_Movie(Path);
            if (b動画 == true)
            {
                if (m_player.IsPlaying)
                {
                    m_player.Pause();
                    //レジューム保存
                    位置を記録する();
                    Ico再生一時停止.Source = new BitmapImage(new Uri("pack://application:,,,/Images/PlayHS.png"));
                }

                //デスクトップに保存
                string 保存場所 = Environment.GetFolderPath(Environment.SpecialFolder.Desktop)
                            + "\\" + "Copy_" + System.DateTime.Now.ToString("yyyy_MM_dd HH_mm_ss") + ".png";
                // The name carries the time to the second (Copy_ then yyyy_MM_dd HH_mm_ss then
                // .png), so two shots in the same second share a name.
                m_player.TakeSnapShot(0, 保存場所);

                MessageBoxResult DR = MessageBox.Show(
                                "この画像を、サムネイルの画像にしますか？",
                                APP_NAME,
                                MessageBoxButton.YesNo,
                                MessageBoxImage.Question);
                if (DR == MessageBoxResult.Yes)
                {
                    //サムネイルのファイル名、取得するためのメソッド
                    string name = Get_thumbnail_name(Path);
                    m_player.TakeSnapShot(0, name);
                    //プレイリスト画面で、サムネイルを再描画する。2024-08-01
                    Application.Current.Properties["プレイリストの再描画"] = true;
                }
            }

            ////ブロック２
            bool b画像 = ファイル判別.Is_Image(Path);
            if (b画像 == true)
            {
                if (m_player.IsPlaying)
                {
                    m_player.Pause();
                    Ico再生一時停止.Source = new BitmapImage(new Uri("pack://application:,,,/Images/PlayHS.png"));
                }

                string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop)
                       + "\\" + System.IO.Path.GetFileName(Path);
                if (Path != desktopPath)
                {
                    System.IO.File.Copy(Path, desktopPath, true);
                }
                return;
            }
        }
        /// <summary>
        /// Maps a media path to a .bmp under str_work_area that mirrors its drive and folders,
        /// creating the folders. C:\Videos\a.mp4 gives str_work_area\C\Videos\a.bmp; a UNC path
        /// \\srv\share\b.mkv gives str_work_area\_srv\share\b.bmp. For C:\a.mp4 the folder part has
        /// no backslash, Substring throws on -1 and the catch leaves it empty. The file name needs
        /// a dot.
        /// </summary>
        private string Get_thumbnail_name(string str)
        {
            int x = str.IndexOf(":");
            string Drive_letter = str.Substring(0, 1);
            string Movie_Path = str.Substring(3);
            if (x > 0)
            {
                Drive_letter = str.Substring(0, x); //Drive_letter = C
                Movie_Path = str.Substring(x + 2);
            }

            if (str.Substring(0, 2) == @"\\")
            {
                str = str.Substring(2);
                Drive_letter = "_" + str.Substring(0, str.IndexOf(@"\"));
                Movie_Path = str.Substring(str.IndexOf(@"\") + 1);
            }
            string movie_File = str.Substring(str.LastIndexOf(@"\") + 1);
            movie_File = movie_File.Substring(0, movie_File.LastIndexOf("."));

            //パスのみ取得する
            try
            {
                Movie_Path = Movie_Path.Substring(0, Movie_Path.LastIndexOf(@"\"));
            }
            catch
            {
                //root直下のファイル
                Movie_Path = "";
            }

            //格納先作成
            System.IO.Directory.CreateDirectory(str_work_area + @"\" + Drive_letter + @"\" + Movie_Path);

            //作成したパスに格納
            return str_work_area + @"\" + Drive_letter + @"\" + Movie_Path + @"\" + movie_File + ".bmp";
        }

        /// <summary>
        /// Root for thumbnails and converted .webp images: a T_BGV folder under the user's roaming
        /// application data.
        /// </summary>
        private readonly string str_work_area = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\T_BGV";

        /// <summary>
        /// Flips 連続再生モード and its button label; Events_MediaEnded reads the mode.
        /// </summary>
        private void Btn連続再生_Click(object sender, RoutedEventArgs e)
        {
            if (連続再生モード)
            {
                連続再生モード = false;
                Btn連続再生.Content = "連続再生OFF";
            }
            else
            {
                連続再生モード = true;
                Btn連続再生.Content = "連続再生ON";
            }
        }

        /// <summary>
        /// Edits the current record's keyword memo in a Visual Basic InputBox prefilled with the
        /// stored keywords. InputBox returns an empty string for both a cleared box and Cancel, so
        /// an empty answer asks whether to delete: Yes stores an empty memo, No stores the old text
        /// again. The save casts 再生項目 to フォトズテーブル, so a current record is needed to get that far.
        /// メモ内容 receives the previous text.
        /// </summary>
        private void BtnInputKeywords_Click(object sender, RoutedEventArgs e)
        {
            string prompt = "キーワードメモ";
            string title = APP_NAME;
            string defaultResponse = "";
            object record = Application.Current.Properties["再生項目"];
            if (record != null) defaultResponse = new キーワードテーブル().GetKeywords(((フォトズテーブル)record).S_Path);
            // -1 for both positions lets the InputBox choose its own placement.
            int xPos = -1;
            int yPos = -1;
            string Answer = Microsoft.VisualBasic.Interaction.InputBox(prompt, title, defaultResponse, xPos, yPos);
            if (Answer == "")
            {
                var dr = MessageBox.Show(
                                "キーワードを削除しますか？",
                                title, MessageBoxButton.YesNo,
                                MessageBoxImage.Question);
                if (dr == MessageBoxResult.Yes)
                    Answer = "";
                else Answer = defaultResponse;
            }

            string a = ((フォトズテーブル)record).S_Path;
            string b = ((フォトズテーブル)record).S_Alias;
            var api = new キーワードテーブル();
            api.キーワードの追加(a, b, Answer);

            LblMemo.Content = Answer;
            Application.Current.Properties["メモ入力表示"] = true;
            Application.Current.Properties["メモ内容"] = defaultResponse;
            return;
        }

        /// <summary>
        /// Maps -1, 0 and 1 to black, transparent and red hearts and any other value to
        /// transparent. Freezing makes the image read-only and usable from any thread.
        /// </summary>
        private BitmapImage ハートの絵を返す(int iHeart)
        {
            BitmapImage myImage = new BitmapImage();

            switch (iHeart)
            {
                case -1:
                    myImage = new BitmapImage(new Uri("pack://application:,,,/Images/black_heart.png"));
                    break;
                case 0:
                    myImage = new BitmapImage(new Uri("pack://application:,,,/Images/透明.ico"));
                    break;
                case 1:
                    myImage = new BitmapImage(new Uri("pack://application:,,,/Images/red_heart.png"));
                    break;
                default:
                    myImage = new BitmapImage(new Uri("pack://application:,,,/Images/透明.ico"));
                    break;
            }
            myImage.Freeze();
            return myImage;
        }

        /// <summary>
        /// Computes the next heart value: 0 becomes 1, and 1 or anything else, -1 included, becomes
        /// 0. Only the icon changes here and お気に入り度の設定 is raised; the record's I_Heart is not
        /// written. A 再生項目 record is required.
        /// </summary>
        private void Btnお気に入り度_Click(object sender, RoutedEventArgs e)
        {
            object record = Application.Current.Properties["再生項目"];
            フォトズテーブル myItem = (フォトズテーブル)record;
            int iHeart = 0;
            switch (myItem.I_Heart)
            {
                case 0:
                    iHeart = 1;
                    break;
                case 1:
                    iHeart = 0;
                    break;
                default:
                    iHeart = 0;
                    break;
            }
            IcoHeart.Source = ハートの絵を返す(iHeart);

            Application.Current.Properties["お気に入り度の設定"] = true;
        }

        /// <summary>
        /// Replaces the equalizer with one built from the preset whose Index equals the combo box's
        /// SelectedIndex, so list order must match the preset indices, and applies it to the main
        /// player. Index 0 shows black text, any other index red.
        /// </summary>
        private void CmbEQ選択_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SafeDispose(m_equalizer);
            m_equalizer = new Equalizer(m_presets[CmbEQ選択.SelectedIndex]);
            if (m_equalizer != null)
            {
                m_player.SetEqualizer(m_equalizer);
                if (CmbEQ選択.SelectedIndex == 0)
                {
                    CmbEQ選択.Foreground = new SolidColorBrush(Colors.Black);
                }
                else
                {
                    CmbEQ選択.Foreground = new SolidColorBrush(Colors.Red);
                }
            }
        }


        /// <summary>
        /// Sets A from the slider, saves it in the resume record and redraws the red bar.
        /// </summary>
        public void BtnA_Click(object sender, RoutedEventArgs e)
        {
            posA = Sld進捗.Value;

            位置を記録する();

            レッドバーの調整();
        }

        /// <summary>
        /// Sets B from the slider, saves it in the resume record and redraws the red bar.
        /// </summary>
        public void BtnB_Click(object sender, RoutedEventArgs e)
        {
            posB = Sld進捗.Value;

            位置を記録する();

            レッドバーの調整();
        }

        /// <summary>
        /// Starts a new range where the old one ended: A takes B, B resets to 0.999 and the slider
        /// jumps to A, which seeks. A 0.2 and B 0.4 become A 0.4 and B 0.999, with playback at 0.4.
        /// </summary>
        public void BtnBEQA_Click(object sender, RoutedEventArgs e)
        {
            posA = posB;
            posB = 0.999;

            位置を記録する();

            Sld進捗.Value = posA;

            レッドバーの調整();
        }

        private void Btn時短_Click(object sender, RoutedEventArgs e)
        {
            Sld再生速度.Value = 1.5;
        }

        private void Btn標準速_Click(object sender, RoutedEventArgs e)
        {
            Sld再生速度.Value = 1;
        }

        /// <summary>
        /// Passes the chosen file on through 特別パス with 特別プレイリストを作成する raised; nothing plays here,
        /// and Cancel changes nothing.
        /// </summary>
        private void Btn開く_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();

            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string filePath = ofd.FileName;

                Application.Current.Properties["特別プレイリストを作成する"] = true;
                Application.Current.Properties["特別パス"] = filePath;
            }
        }

        private void Btnプレイリストを開く_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Properties["メイン画面に遷移指令"] = true;
        }

        /// <summary>
        /// Writes all three settings as one row with ID 0, stored as 1 or 0, so the joystick and
        /// iTunes properties must hold bools.
        /// </summary>
        private void CkbAutoHide_Checked(object sender, RoutedEventArgs e)
        {
            Application.Current.Properties["Ctrl自動非表示"] = true;

            DB2項目 target = new DB2項目
            {
                ID = 0,
                IntJoyStick = ((bool)Application.Current.Properties["ジョイスティックの使用可能の設定"]) ? 1 : 0,
                IntITunesAuto = ((bool)Application.Current.Properties["iTunesへの自動登録の設定"]) ? 1 : 0,
                IntBtmCtrlAuto = ((bool)Application.Current.Properties["Ctrl自動非表示"]) ? 1 : 0
            };
            new DB2操作().DBデータUPSERT(target);
        }

        /// <summary>
        /// Same upsert as the Checked handler, with auto-hide stored as 0.
        /// </summary>
        private void CkbAutoHide_Unchecked(object sender, RoutedEventArgs e)
        {
            Application.Current.Properties["Ctrl自動非表示"] = false;
            DB2項目 target = new DB2項目
            {
                ID = 0,
                IntJoyStick = ((bool)Application.Current.Properties["ジョイスティックの使用可能の設定"]) ? 1 : 0,
                IntITunesAuto = ((bool)Application.Current.Properties["iTunesへの自動登録の設定"]) ? 1 : 0,
                IntBtmCtrlAuto = ((bool)Application.Current.Properties["Ctrl自動非表示"]) ? 1 : 0

            };
            new DB2操作().DBデータUPSERT(target);
        }

        private void GoToPlaylists_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Properties["メイン画面に遷移指令"] = true;
        }

        //shift押されてるか を判定するプロパティ
        private bool IsShiftKeyPressed
        {
            // True while either Shift key is down; the wheel handlers multiply their step by 5
            // then.
            get
            {
                return ((Keyboard.GetKeyStates(Key.LeftShift) & KeyStates.Down) == KeyStates.Down || (Keyboard.GetKeyStates(Key.RightShift) & KeyStates.Down) == KeyStates.Down);
            }
        }

        //---------------音量の増減
        private void Sld音量_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A notch of Delta 120 gives a step of -1 and -120 gives +1, so rolling the wheel away
            // from the user lowers the volume; Shift makes the step 5. A step that would leave 0
            // to 100 is dropped, not clamped: at 98, a Shift step of +5 would reach 103, so the
            // value stays 98.
            double 今の値 = Math.Round(Sld音量.Value, 1);
            double 変更値 = 1;
            if (IsShiftKeyPressed) { 変更値 *= 5; }
            double 増減値 = 変更値 * Math.Round(-e.Delta / 120.0, 1); //はみ出るときは、０か１００

            if (今の値 + 増減値 > 100) return;
            if (今の値 + 増減値 < 0) return;

            Sld音量.Value = 今の値 + 増減値;
        }

        /// <summary>
        /// Pauses both players, hides the preview and moves the slider by 0.1 of the file per
        /// notch, 0.5 with Shift, with the same direction rule as the volume wheel; the change
        /// seeks through Sld進捗_ValueChanged. A popup and preview player must already exist, as both
        /// are used directly.
        /// </summary>
        private void Sld進捗_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            マウスをホイール中 = true;
            MPU_player.Pause(); //ポップアップの中のやつ臨時で止める

            popup.IsOpen = false;

            //音を一旦止め、スライダーを動かす
            if (m_player.IsPlaying)
            {
                m_player.Pause();
                Ico再生一時停止.Source = new BitmapImage(new Uri(@"..\Images\PauseHS.png", UriKind.Relative));
            }

            // At 0.43 the value rounds to 0.4, and one notch toward the user gives 0.5; a step
            // below 0 is dropped.
            double 今の値 = Math.Round(Sld進捗.Value, 1);
            double 変更値 = 0.1;
            if (IsShiftKeyPressed) { 変更値 *= 5; }
            double 増減値 = 変更値 * Math.Round(-e.Delta / 120.0, 1);

            if (今の値 + 増減値 > m_player.Length) { マウスをホイール中 = false; return; }
            if (今の値 + 増減値 < 0) { マウスをホイール中 = false; return; }
            Sld進捗.Value = 今の値 + 増減値;

            マウスをホイール中 = false;
        }

        /// <summary>
        /// Steps speed by 0.1, or 0.5 with Shift, rounded to one decimal, and drops steps that
        /// would leave 0.1 to 2.5: at 2.3, a Shift step of +0.5 would reach 2.8, so nothing
        /// changes.
        /// </summary>
        private void Sld再生速度_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            double 今の値 = Math.Round(Sld再生速度.Value, 1);
            double 変更値 = 0.1;
            if (IsShiftKeyPressed) { 変更値 *= 5; }
            double 増減値 = Math.Round(変更値 * Math.Round(-e.Delta / 120.0, 1), 1);

            if (今の値 + 増減値 > 2.5) return;//2.5超えない
            if (今の値 + 増減値 < 0.1) return;//0.1未満ない

            Sld再生速度.Value = 今の値 + 増減値;
        }

        /// <summary>
        /// Places the preview at the pointer, seeks the preview player to the matching time, then
        /// pauses it so the popup shows that moment. Time is 総再生長 × x / slider width: 600,000 ms at
        /// x = 200 on an 800-wide slider gives 150,000 ms, labelled 00:02:30. Any exception, such
        /// as no popup or preview player yet, is swallowed.
        /// </summary>
        private void Sld進捗_MouseEnter(object sender, MouseEventArgs e)
        {
            //再生位置にカーソルを移動したらタイムラインを表示（ホイール中は表示しない。）
            if (マウスをホイール中) { return; }
            try
            {
                MPU_player.Play(); //ポップアップの中のやつ

                double x = e.GetPosition(Sld進捗).X;
                popup.HorizontalOffset = x - 320 / 2;  //ウインドウ横幅の半分だけずらすとマウスカーソルの位置に表示される
                Int64 outtt = (Int64)(総再生長 * x / Sld進捗.ActualWidth);
                MPU_player.Time = outtt; //再生位置はマウスカーソルの位置
                PUTextBlock.Text = TimeSpan.FromMilliseconds(outtt).ToString().Substring(0, 8);

                MPU_player.Pause(); //ポップアップの中のやつ
                if (popup != null) popup.IsOpen = true;//タイムラインを表示
            }
            catch { }

        }

        /// <summary>
        /// Opens the popup, building it first if none exists, then seeks the preview to the
        /// pointer's time by the same formula as MouseEnter and plays it; タイマー動作 pauses it again
        /// within 100 ms. With no 再生項目 nothing happens; with an empty path an existing popup is
        /// opened but not moved.
        /// </summary>
        private void Sld進捗_MouseMove(object sender, MouseEventArgs e)
        {
            //ポップアップの処理
            if (マウスをホイール中) { return; }

            //受け取った情報の取得
            object record = Application.Current.Properties["再生項目"];
            if (record == null) return;

            string 再生パス = ((フォトズテーブル)record).S_Path;

            if (popup != null) popup.IsOpen = true;

            if (再生パス == "") return;
            if (popup == null)
            {
                ポップアップの初期準備(再生パス);
            }

            double x = e.GetPosition(Sld進捗).X;
            popup.HorizontalOffset = x - 320 / 2;  //ウインドウ横幅の半分だけずらすとマウスカーソルの位置に表示される
            Int64 outtt = (Int64)(総再生長 * x / Sld進捗.ActualWidth);
            MPU_player.Time = outtt; //再生位置はマウスカーソルの位置
            PUTextBlock.Text = TimeSpan.FromMilliseconds(outtt).ToString().Substring(0, 8);

            MPU_player.Play(); //ポップアップの中のやつ
        }

        /// <summary>
        /// Starting sets AB mode, moves the slider to A, which seeks, and plays; タイマー動作 ends the
        /// mode once the slider reaches B. Stopping clears the mode and pauses a running player
        /// through Btn再生一時停止_Click.
        /// </summary>
        public void BtnAB間連続再生_Click(object sender, RoutedEventArgs e)
        {
            if (modeAB == false)
            {
                BtnAB間連続再生.Content = "AB間再生中";

                modeAB = !modeAB;
                Sld進捗.Value = posA; //再生開始点
                m_player.Play();

                //再生一時停止ボタンの表示
                if (Parent != null) ((StartWindow)this.Parent).プレビューボタンの再生直後();
                Ico再生一時停止.Source = new BitmapImage(new Uri(@"..\Images\PauseHS.png", UriKind.Relative));

                return;
            }

            BtnAB間連続再生.Content = "AB間再生開始";

            modeAB = !modeAB;
            if (m_player.IsPlaying)
            {
                Btn再生一時停止_Click(null, null);
            }
        }
        // -------------------------------------------

        private void ViewSlices_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Properties["スライス画面に遷移指令"] = true;
        }

        /// <summary>
        /// Converts 10 s to a fraction of the file: with 総再生長 600,000 ms, X = 10,000 / 600,000 ≈
        /// 0.0167. A result at or below 0 becomes 0; with 総再生長 0, X is infinite and the value also
        /// goes to 0.
        /// </summary>
        public void Btn10秒前へ_Click(object sender, RoutedEventArgs e)
        {
            double X = 10000 / (double)総再生長;

            //　Decrease　マイナス勘定
            if (((Sld進捗.Value) - X) > 0)
            {
                Sld進捗.Value = (Sld進捗.Value) - X;
            }
            else
            {
                // Stepping back past the start clamps to 0 and seeks there like any other step.
                Sld進捗.Value = 0;
            }
        }

        /// <summary>
        /// One-second version of the step back, with the same clamp at 0.
        /// </summary>
        private void Btn1秒前へ_Click(object sender, RoutedEventArgs e)
        {
            double X = 1000 / (double)総再生長;

            //　Decrease　マイナス勘定
            if (((Sld進捗.Value) - X) > 0)
            {
                Sld進捗.Value = (Sld進捗.Value) - X;
            }
            else
            {
                Sld進捗.Value = 0;
            }
        }

        /// <summary>
        /// Steps forward only when the result stays below 1; near the end the press is ignored
        /// instead of clamped. At 0.999 in a 600,000 ms file, 0.999 + 0.00167 is at least 1, so
        /// nothing moves.
        /// </summary>
        private void Btn1秒後ろへ_Click(object sender, RoutedEventArgs e)
        {
            double X = 1000 / (double)総再生長;

            if (((Sld進捗.Value) + X) < 1)
            {
                Sld進捗.Value = (Sld進捗.Value) + X;
            }
        }

        /// <summary>
        /// Ten-second step forward, ignored when the result would reach 1.
        /// </summary>
        public void Btn10秒後ろへ_Click(object sender, RoutedEventArgs e)
        {
            double X = 10000 / (double)総再生長;

            if (((Sld進捗.Value) + X) < 1)
            {
                Sld進捗.Value = (Sld進捗.Value) + X;
            }
        }

        /// <summary>
        /// Sets the red bar to the slider's full width on resize; the next レッドバーの調整 narrows it
        /// again to the A–B span.
        /// </summary>
        private void Page_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (Sld進捗.ActualWidth > 0) { RglActive.Width = Sld進捗.ActualWidth; }
        }

        /// <summary>
        /// Places the red bar from A to B by pixel arithmetic on the slider's width: left edge 468
        /// + posA × width + 4, right edge the same with posB. With width 800, A 0.25 and B 0.999
        /// the left edge is 672 and the width 1271.2 - 672 = 599.2. When B lies before A the width
        /// is 0.
        /// </summary>
        private void レッドバーの調整()
        {
            double X = 468 + (posA * Sld進捗.ActualWidth) + 4;
            double Top = RglActive.Margin.Top;
            double Right = RglActive.Margin.Right;
            double Bottom = RglActive.Margin.Bottom;
            RglActive.Margin = new Thickness(X, Top, Right, Bottom);

            double Z = 468 + (posB * Sld進捗.ActualWidth) + 4;

            if (Z >= X)
            {
                RglActive.Width = Z - X;
            }
            else
            {
                RglActive.Width = 0;
            }
        }

        private void Page_DragEnter(object sender, System.Windows.DragEventArgs e)
        {
        }

        /// <summary>
        /// Accepts only file drops, as a copy; setting Handled stops the event from routing
        /// further.
        /// </summary>
        private void Page_DragOver(object sender, System.Windows.DragEventArgs e)
        {
            if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
            {
                e.Effects = System.Windows.DragDropEffects.Copy; //コピーでドラッグが動作
            }
            else
            {
                e.Effects = System.Windows.DragDropEffects.None; //ドラッグを無視する
            }

            e.Handled = true;
        }

        /// <summary>
        /// Plays the first dropped file directly, like ダイレクト再生, after wrapping its path in a new
        /// フォトズテーブル that replaces 再生項目; the other files are ignored. The player is paused before
        /// the drop type is checked, so a drop without files also leaves playback paused.
        /// </summary>
        private void Page_Drop(object sender, System.Windows.DragEventArgs e)
        {
            //再生中のファイルを一時停止
            m_player.Pause();

            if (!e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop)) return;

            //ドロップされたファイルの一覧を取得
            String[] Filenames= (String[])e.Data.GetData(System.Windows.DataFormats.FileDrop);
            List<string> files = new List<string>();
            foreach(string file in Filenames) files.Add(file);

            e.Handled = true;

            string Record = files[0];
            今の再生項目 = Record;
            // Only S_Path is filled in, so this record carries no database values such as play
            // count or keywords.
            Application.Current.Properties["再生項目"] = new フォトズテーブル { S_Path = Record };


            /////WebPは扱えないので
            /////WebpをPngにして再生する
            string ext = System.IO.Path.GetExtension(今の再生項目);
            if (ext == ".webp")
            {

                //Webpをbitmapにする
                var imageSource_H2 = new BitmapImage();
                imageSource_H2.BeginInit();
                imageSource_H2.UriSource = new Uri(@今の再生項目, UriKind.Absolute);
                imageSource_H2.EndInit();

                var 名称 = this.Get_thumbnail_name(今の再生項目);
                今の再生項目 = 名称.Substring(0, 名称.Length - 4) + ".png";
                if (System.IO.File.Exists(今の再生項目) == false)
                {
                    SaveWebPBitmapSourceToFile(imageSource_H2, 今の再生項目);
                }
            }

            bool MediaExists = File.Exists(今の再生項目);
            if (MediaExists == false) return;

            bool 妥当なファイルover = ファイル判別.Is_Movie(今の再生項目);
            妥当なファイルover = 妥当なファイルover || ファイル判別.Is_Image(今の再生項目);
            妥当なファイルover = 妥当なファイルover || ファイル判別.Is_Music(今の再生項目);
            if (妥当なファイルover == false) return;

            Sld再生速度.Value = 1;
            ファイル再生準備(今の再生項目);
            ポップアップの初期準備(今の再生項目);

            //レジューム位置 確認や記録
            bool レジューム設定 = !new DBレジューム操作().IsExists(今の再生項目);
            bool OKDialog = false;
            double dbPosition = 0;

            var s = new GreatPlayer.Models.FFなんとか(今の再生項目);
            総再生長 = (long)s.再生時間;
            if (総再生長 >= Resume_Limit)
            {
                if (レジューム設定 == false)
                {
                    DBレジューム各項目 myItem = new DBレジューム操作().GetDBレジューム各項目(今の再生項目);
                    if ((myItem.Position) != 0)
                    {
                        m_player.Pause();
                        //プレビュー画面 ポインターの表示
                        this.Cursor = System.Windows.Input.Cursors.Arrow;

                        MessageBoxResult dlgRes = MessageBox.Show(
                                "前回再生した位置から再生しますか？",
                                        APP_NAME,
                                        MessageBoxButton.YesNo,
                                        MessageBoxImage.Question);

                        if (dlgRes == MessageBoxResult.Yes)
                        {
                            OKDialog = true;
                            dbPosition = myItem.Position;
                            posA = myItem.A;
                            posB = myItem.B;
                        }
                        else
                        {
                            posA = 0;
                            posB = 0;
                        }
                    }
                    else
                    {
                        posA = 0;
                        posB = 0;
                    }
                }
                else
                {
                    posA = 0;
                    posB = 0;
                }
            }

            m_player.Play();
            //プレビューボタンの表示だけの目的。
            if (Parent != null) ((StartWindow)this.Parent).プレビューボタンの再生直後();
            if (OKDialog)
            {
                Sld進捗.Value = dbPosition;
                OKDialog = false;
            }
            else
            {
                Sld進捗.Value = 0;
            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
