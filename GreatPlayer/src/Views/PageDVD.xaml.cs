/*
 * Plays an optical disc with LibVLCSharp. The drive combo box lists CD-ROM type drive letters, and
 * the play and DVD menu buttons build a MediaPlayer on the path "<letter>:\" and show it in the
 * player view. A 100 ms timer copies the player's position into the progress slider and time
 * labels, and ends A-B playback by pausing once the slider reaches B; the slider's change handler
 * seeks, but not while that timer is writing. Shortcut keys arrive as bool flags in
 * Application.Current.Properties, which a second timer polls, acts on and clears. Two more timers
 * show or hide the bottom control row when auto-hide is on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using GreatPlayer.Models;
using LibVLCSharp.Shared;
namespace GreatPlayer.Views
{
    public partial class PageDVD : Page
    {
        /// <summary>
        /// One LibVLC instance serves every MediaPlayer and Media this page creates.
        /// </summary>
        readonly LibVLC libVLC = new LibVLC();
        int MyVolume = 50;
        readonly string AppName;
        /// <summary>
        /// A and B repeat points as fractions of the media length, on the same 0 to 1 scale as
        /// Sld進捗.
        /// </summary>
        public double posA,posB;

        public PageDVD()
        {
            AppName = "GreatPlayer PRO";
            InitializeComponent();

            posA = 0.0;
            // B starts at 0.999, just below the slider's maximum of 1.
            posB = 999.0/1000;

            this.Title = "PageDVD";
            // Unlike 色変化, this cast runs without a null check, so the background property is read
            // as it stands.
            this.MainGrid.Background = (System.Windows.Media.ImageBrush)System.Windows.Application.Current.Properties["バックグランド"];

            Sld音量.Minimum = 0;
            Sld音量.Maximum = 100;

            // The volume left by another page carries over here; setting the slider also runs
            // Sld音量_ValueChanged, which writes the same value back.
            if (System.Windows.Application.Current.Properties["今の音量"] != null)
            {
                MyVolume = (int)System.Windows.Application.Current.Properties["今の音量"];
                Sld音量.Value = MyVolume;
            }
            //タイマースタート　タグ抽出用
            dt.Tick += dt_tick;
            dt.Start();
            //タイマースタート　マウス位置の移動中是非
            MenuTimerXY.Tick += MenuTimerXY_Tick;
            MenuTimerXY.Start();
            MenuTimerOpenClose.Tick += TimerMenuOpenClose_Tick;
            MenuTimerOpenClose.Start();

            MyKeyTimer.Tick += キータイマー動作;
            // Keyboard flags are polled every 100 ms.
            MyKeyTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            MyKeyTimer.Start();

        }

        /// <summary>
        /// Re-applies the shared background brush so the page can follow a later change, and leaves
        /// the current one when the property is null.
        /// </summary>
        public void 色変化()
        {
            if (System.Windows.Application.Current.Properties["バックグランド"] != null)
            {
                this.MainGrid.Background = (System.Windows.Media.ImageBrush)System.Windows.Application.Current.Properties["バックグランド"];
            }
        }

        
       

        // a-bリピートの変数
        bool modeAB = false;
        /// <summary>
        /// Reads the shortcut flags set elsewhere and runs the matching button handler for each
        /// flag that is true. Each key read must already hold a bool, since unboxing a missing key
        /// throws. The timer is stopped on entry and started at the end, so the next poll comes a
        /// full 100 ms after this one finishes.
        /// </summary>
        private void キータイマー動作(object sender, EventArgs e)
        {
            MyKeyTimer.Stop();
            // Keys act here only while the window shows this page; otherwise the file player's
            // timer takes them.
            if (Application.Current.MainWindow.Content != this) { MyKeyTimer.Start(); return; }
            

            

            // Escape brings the control row back at 80 px and raises 通常化 for other code to read.
            if ((bool)System.Windows.Application.Current.Properties["S_ESC"] == true) { MainGrid.RowDefinitions[1].Height = new GridLength(80.0); Application.Current.Properties["通常化"] = true; }
            if ((bool)System.Windows.Application.Current.Properties["S_F11"] == true) { this.Btn画面最大化_Click(null, null); }


            if ((bool)System.Windows.Application.Current.Properties["S_CP"] == true) { this.Btn再生一時停止_Click(null, null); }

            if ((bool)System.Windows.Application.Current.Properties["S_CSB"] == true) { this.Btn10秒前へ_Click(null, null); }
            if ((bool)System.Windows.Application.Current.Properties["S_CSF"] == true) { this.Btn10秒後ろへ_Click(null, null); }
            // Speed moves in 0.1 steps between 0.1 and 2.5; at 2.45 a step up would give 2.55, so
            // the value stays put. The new value reaches the player through Sld再生速度_ValueChanged.
            if ((bool)System.Windows.Application.Current.Properties["S_CSG"] == true)
            { if (Sld再生速度.Value + 0.1 <= 2.5) Sld再生速度.Value = Sld再生速度.Value + 0.1; }
            if ((bool)System.Windows.Application.Current.Properties["S_CSN"] == true) { this.Sld再生速度.Value = 1.0; }
            if ((bool)System.Windows.Application.Current.Properties["S_CSS"] == true)
            { if (Sld再生速度.Value - 0.1 >= 0.1) Sld再生速度.Value = Sld再生速度.Value - 0.1; }
            if ((bool)System.Windows.Application.Current.Properties["S_CS"] == true) { this.Btn停止_Click(null, null); }

            if ((bool)System.Windows.Application.Current.Properties["S_F7"] == true) { this.Btn消音_Click(null, null); }
            // F8 lowers the volume by one and F9 raises it by one, through the slider so the
            // player and the shared volume follow.
            if ((bool)System.Windows.Application.Current.Properties["S_F8"] == true)
            { if (Sld音量.Value + 1.0 >= 0) Sld音量.Value = Sld音量.Value - 1.0; }
            if ((bool)System.Windows.Application.Current.Properties["S_F9"] == true)
            { if (Sld音量.Value - 1.0 <= 100) Sld音量.Value = Sld音量.Value + 1.0; }

            if ((bool)System.Windows.Application.Current.Properties["S_SF2"] == true) { this.BtnA_Click(null, null); }
            if ((bool)System.Windows.Application.Current.Properties["S_SF3"] == true) { this.BtnB_Click(null, null); }
            if ((bool)System.Windows.Application.Current.Properties["S_SF4"] == true) { this.BtnBEQA_Click(null, null); }
            if ((bool)System.Windows.Application.Current.Properties["S_SF5"] == true) { this.BtnAB間連続再生_Click(null, null); }
            
            if ((bool)System.Windows.Application.Current.Properties["S_F1"] == true) { this.BtnMelretro_Click(null, null); }
            if ((bool)System.Windows.Application.Current.Properties["S_CC"] == true) { this.Btnカメラ_Click(null, null); }
            if ((bool)System.Windows.Application.Current.Properties["S_F12"] == true) { Process.Start(@"Documents\キーボードショートカットキーの一覧.pdf"); Process.Start(@"Documents\ゲームパッド操作の⼀覧.pdf"); }
            




            // Every flag is cleared, including ones this page does not act on, so a key pressed
            // while this page shows is used at most once. While another page shows, the early
            // return above leaves the flags for that page.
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



        private bool プライマリーディスプレイか=true;
        private bool マウスがプライマリーディスプレイ上にあるか=true;



        // タイムスタンプ
        readonly DispatcherTimer dt = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 0, 100), IsEnabled = true };
        /// <summary>
        /// Stays null until the first play, and most handlers return at once while it is null.
        /// </summary>
        MediaPlayer mediaPlayer;
        bool MyMute;
        bool MyPause;
        long MyLength;
        float MyPosition;

        // イベント処理多重呼出防止
        bool flgEscDt = false;

        /// <summary>
        /// The pointer is sampled every 200 ms, while the show or hide decision runs every 2
        /// seconds.
        /// </summary>
        readonly DispatcherTimer MenuTimerXY = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 0, 200), IsEnabled = true };
        readonly DispatcherTimer MenuTimerOpenClose = new DispatcherTimer { Interval = new TimeSpan(0, 0, 2), IsEnabled = true };
        readonly DispatcherTimer MyKeyTimer = new DispatcherTimer();

        // 現在のポインター X, Y座標値
        private double マウスの位置X;
        private double マウスの位置Y;
        // 前のポインター　X, Y座標値
        private double マウスの位置OldX;
        private double マウスの位置OldY;
        // マウスの位置が変わったか否か
        private bool マウスの移動;

        /// <summary>
        /// Position is a 0 to 1 fraction and Length is in milliseconds. Example: Length 5,025,000
        /// ms gives 5025 s, which is 1 h with 1425 s left, which is 23 min 45 s, shown as
        /// "01:23:45"; the current time is Length times Position, split the same way.
        /// </summary>
        private void dt_tick(object obj, EventArgs eventArgs)
        {
            //シーケンサーの表示と水色バーの位置を合わせる
            flgEscDt = true;
            if (mediaPlayer != null)
            {
                Sld進捗.Value = mediaPlayer.Position;
                //総再生時間
                long MyMax = mediaPlayer.Length / 1000;
                string MyMaxhour = ((int)(MyMax / (60 * 60))).ToString("00");
                long MyMaxama = (MyMax % (60 * 60));
                string MyMaxmin = ((int)(MyMaxama / 60)).ToString("00");
                string MyMaxsec = ((int)(MyMaxama % 60)).ToString("00");
                Lbl総再生長.Content = MyMaxhour + ":" + MyMaxmin + ":" + MyMaxsec;
                //今の再生時間
                float MyNow = ((mediaPlayer.Length) * (mediaPlayer.Position)) / 1000;
                string MyNowhour = ((int)(MyNow / (60 * 60))).ToString("00");
                float MyNowama = (MyNow % (60 * 60));
                string MyNowmin = ((int)(MyNowama / 60)).ToString("00");
                string MyNowsec = ((int)(MyNowama % 60)).ToString("00");
                Lbl今の進捗.Content = MyNowhour + ":" + MyNowmin + ":" + MyNowsec;
            }
            flgEscDt = false;

            // ABリピートの動作
            if ((modeAB == true) && (Sld進捗.Value >= posB))
            {
                modeAB = false;
                mediaPlayer.Pause();
                Ico再生一時停止.Source = new BitmapImage(new Uri(@"..\Images\PlayHS.png", UriKind.Relative));
                BtnAB間連続再生.Content = "AB間再生開始";
            }
        }

        // 再生-//一時停止UI
        private void Btn再生一時停止_Click(object sender, RoutedEventArgs e)
        {
            // LibVLC's Pause toggles between paused and playing, so both branches call it and
            // differ only in the icon shown afterwards.
            if ((mediaPlayer != null) && (mediaPlayer.State != VLCState.Stopped))
            {   // 一時停止
                if (mediaPlayer.IsPlaying == true)
                {
                    mediaPlayer.Pause();
                    Ico再生一時停止.Source = new BitmapImage(new Uri("pack://application:,,,/Images/PlayHS.png"));
                }
                else
                {   // 再生
                    mediaPlayer.Pause();
                    Ico再生一時停止.Source = new BitmapImage(new Uri("pack://application:,,,/Images/PauseHS.png"));
                }
            }
            else if ((mediaPlayer == null) || (mediaPlayer.State == VLCState.Stopped))
            {   // ストリーム冒頭から
                // A stopped or missing player always gets a fresh MediaPlayer and Media from the
                // selected drive letter; an empty selection gives the path ":\". The old player is
                // released once the view shows the new one, and the player keeps its own hold on
                // the media.
                Core.Initialize();
                MediaPlayer 前のプレイヤー = mediaPlayer;
                mediaPlayer = new MediaPlayer(libVLC);
                player.MediaPlayer = mediaPlayer;
                前のプレイヤー?.Dispose();
                using Media media = new Media(libVLC, CmbDVD選択.Text + ":\\", FromType.FromPath);
                mediaPlayer.Media = media;

                // The length is read right after the media is assigned, before playback starts.
                MyLength = mediaPlayer.Length;
                // The slider works on the same 0 to 1 fraction as MediaPlayer.Position. Moving the
                // value to 0 runs Sld進捗_ValueChanged, which also seeks the new player to the
                // start.
                Sld進捗.Minimum = 0;
                Sld進捗.Maximum = 1;
                Sld進捗.Value = 0;

                // The shared volume wins over the page's own copy so a level set on another page
                // carries over.
                if (System.Windows.Application.Current.Properties["今の音量"] != null)
                {
                    MyVolume = (int)System.Windows.Application.Current.Properties["今の音量"];
                }
                Sld音量.Value = MyVolume;
                mediaPlayer.Volume = MyVolume;
                // The remembered mute state is applied to the new player.
                mediaPlayer.Mute = MyMute;
                mediaPlayer.Play();
                Ico再生一時停止.Source = new BitmapImage(new Uri("pack://application:,,,/Images/PauseHS.png"));

            }
            // Runs only when the player still reports Stopped after the steps above, and asks it
            // to play again.
            if ((mediaPlayer != null) && (mediaPlayer.State == VLCState.Stopped))
            {   // ストリーム冒頭から
                mediaPlayer.Play();
                Ico再生一時停止.Source = new BitmapImage(new Uri("pack://application:,,,/Images/PauseHS.png"));
            }
        }


        //DVDドライブを探し文字列にしてコンボボックスに表示するための列挙すプログラム
        private List<string> FindOpticalDrives()
        {
            // Each drive string such as "D:\" is cut to its letter. Example: C:\ fixed and D:\
            // optical give ["D", "---"]; "---" is always appended last, even when no optical drive
            // is found.
            List<string> rtn = new List<string>();
            foreach (string drive in Directory.GetLogicalDrives())
            {
                DriveInfo info = new DriveInfo(drive);
                if (info.DriveType == DriveType.CDRom)
                {
                    rtn.Add(drive.Substring(0, 1));
                }
            }
            rtn.Add("---");
            return rtn;

        }

        //上記の列挙プログラムを呼び出しコンボボックスの内容物にする達プログラム
        private void FillCmbDrive()
        {
            // Called when the combo box captures the mouse, so the list is rebuilt each time it is
            // opened.
            CmbDVD選択.ItemsSource = FindOpticalDrives();
        }

        // プログレスバーの表示をUI操作に利用
        private void Sld進捗_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Every seek goes through here: user drags, the 10-second buttons, A-B start and
            // BtnBEQA all set the slider value. The labels are redrawn at once instead of waiting
            // for the next timer tick.
            if (mediaPlayer == null)
            {
                return;
            }

            if (flgEscDt == true)
            {
                return;
            }

            MyPosition = (float)Sld進捗.Value;
            mediaPlayer.Position = MyPosition;
            //総再生時間
            long MyMax = mediaPlayer.Length / 1000;
            string MyMaxhour = ((int)(MyMax / (60 * 60))).ToString("00");
            long MyMaxama = (MyMax % (60 * 60));
            string MyMaxmin = ((int)(MyMaxama / 60)).ToString("00");
            string MyMaxsec = ((int)(MyMaxama % 60)).ToString("00");
            Lbl総再生長.Content = MyMaxhour + ":" + MyMaxmin + ":" + MyMaxsec;
            //今の再生時間
            float MyNow = ((mediaPlayer.Length) * (mediaPlayer.Position)) / 1000;
            string MyNowhour = ((int)(MyNow / (60 * 60))).ToString("00");
            float MyNowama = (MyNow % (60 * 60));
            string MyNowmin = ((int)(MyNowama / 60)).ToString("00");
            string MyNowsec = ((int)(MyNowama % 60)).ToString("00");
            Lbl今の進捗.Content = MyNowhour + ":" + MyNowmin + ":" + MyNowsec;
        }

        // ストップボタンイベント
        private void Btn停止_Click(object sender, RoutedEventArgs e)
        {
            // Stopping leaves the player in place, so the next play press builds a fresh player
            // from the selected drive.
            if (mediaPlayer == null)
            {
                return;
            }
            //ボタン本体の表示変更
            DVD_Stop();
            Ico再生一時停止.Source = new BitmapImage(new Uri("pack://application:,,,/Images/PlayHS.png"));
        }

        // 消音ボタンイベント
        private void Btn消音_Click(object sender, RoutedEventArgs e)
        {
            if (mediaPlayer == null)
            {
                return;
            }
            // MyMute is kept on the page so new players created by the play and DVD menu buttons
            // get the same state.
            if (MyMute != true)
            {
                MyMute = true;
                mediaPlayer.Mute = true;
                //Muteにしたならアイコンを変える
                Ico消音出音.Source = new BitmapImage(new Uri("pack://application:,,,/Images/音量.ico"));
            }
            else
            {
                MyMute = false;
                mediaPlayer.Mute = false;
                //Muteにしたならアイコンを変える
                Ico消音出音.Source = new BitmapImage(new Uri("pack://application:,,,/Images/消音.ico"));
            }
        }

        //SliderValueChanged
        private void Sld音量_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The shared volume is stored even with no player, so the level survives until one
            // exists; the cast drops the fraction, so 49.7 becomes 49.
            Application.Current.Properties["今の音量"] = (int)Sld音量.Value;

            MyVolume = (int)Sld音量.Value;
            if (mediaPlayer == null) return;

            mediaPlayer.Volume = MyVolume;
        }


        // スナップショット　カメラボタンイベント
        private void Btnカメラ_Click(object sender, RoutedEventArgs e)
        {
            if (mediaPlayer == null)
            {
                return;
            }

            // take snapshot
            int MyTrack = mediaPlayer.VideoTrack;
            uint MyNum = 0;
            uint MyWidth = 0;
            uint MyHeight = 0;
            mediaPlayer.Size(MyNum, ref MyWidth, ref MyHeight);
            mediaPlayer.TakeSnapshot(MyNum, Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\" + MyTrack.ToString() + "_" + mediaPlayer.Title.ToString() + "_" + Sld進捗.Value.ToString() + ".jpg", MyWidth, MyHeight);
        }

        // ブログボタンイベント
        private void BtnMelretro_Click(object sender, RoutedEventArgs e)
        {
            // ブラウザでブログのTopページを開く
            Process.Start("https://blog.example/");
        }


        // DVDメニューボタンイベント
        private async void BtnDVDメニュー_Click(object sender, RoutedEventArgs e)
        {
            // Restarts the disc with the ":dvd-menu" option on a new player, keeping the mute
            // state.
            if (mediaPlayer == null)
            {
                return;
            }

            // ストリーム冒頭から
            DVD_Stop();
            // A new player replaces the old one, which is released once the VideoView is pointed at
            // the new one so the picture follows it.
            MediaPlayer 前のプレイヤー = mediaPlayer;
            mediaPlayer = new MediaPlayer(libVLC);
            player.MediaPlayer = mediaPlayer;
            前のプレイヤー.Dispose();
            using Media media = new Media(libVLC, CmbDVD選択.Text + ":\\", FromType.FromPath, ":dvd-menu");
            mediaPlayer.Media = media;

            mediaPlayer.Mute = MyMute;
            // The method is async void, so the UI stays live during the wait, and the loop reads
            // the field on each pass; a player swapped in meanwhile by another click is the one
            // watched.
            mediaPlayer?.Play();
            // Waits without holding the UI thread until playback begins; a disc that fails to open,
            // or a stop meanwhile, ends the wait.
            while (!mediaPlayer.IsPlaying && mediaPlayer.State != VLCState.Error && mediaPlayer.State != VLCState.Ended && mediaPlayer.State != VLCState.Stopped) { await System.Threading.Tasks.Task.Delay(50); }
            // Steps one chapter back and one forward once the wait ends, whatever state ended it.
            mediaPlayer?.PreviousChapter(); mediaPlayer?.NextChapter();
        }


        // 再生のスピードをUI操作に利用
        private void Sld再生速度_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mediaPlayer == null)
            {
                return;
            }

            // The slider value is passed as the rate, where 1.0 is normal speed.
            mediaPlayer.SetRate((float)Sld再生速度.Value);
        }

        private void Btn時短_Click(object sender, RoutedEventArgs e)
        {
            if (mediaPlayer == null)
            {
                return;
            }
            // Sets 1.5x through the slider, so Sld再生速度_ValueChanged applies it.
            Sld再生速度.Value = 1.5;
        }

        private void Btn標準速_Click(object sender, RoutedEventArgs e)
        {
            if (mediaPlayer == null)
            {
                return;
            }
            Sld再生速度.Value = 1.0;
        }

        private void CmbDVD選択_DropDownClosed(object sender, EventArgs e)
        {
            // Closing the drive list stops playback, so the next play press opens the newly chosen
            // letter through the Stopped branch.
            if (mediaPlayer == null)
            {
                return;
            }
            DVD_Stop();

            Ico再生一時停止.Source = new BitmapImage(new Uri("pack://application:,,,/Images/PlayHS.png"));

        }

        /// <summary>
        /// Queues a callback at Background priority that ends a nested frame, then pushes that
        /// frame; the frame keeps pumping until the callback runs, after the queued work of higher
        /// priority. Any exception is swallowed.
        /// </summary>
        private void DoEvents()
        {
            DispatcherFrame frame = new DispatcherFrame();
            DispatcherOperationCallback exitFrame = (obj) =>
            {
                ((DispatcherFrame)obj).Continue = false;
                return null;
            };
            try
            {
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                    exitFrame, frame);
                Dispatcher.PushFrame(frame);
            }
            catch
            {
            }
        }

        // 停止する

        public void DVD_Stop()
        {
            if (mediaPlayer == null)
            {
                return;
            }

            // The position timer is paused around the stop and restarted afterwards, which also
            // restarts its 100 ms interval.
            dt.Stop();

            // A playing player is paused before Stop is called.
            if (mediaPlayer.State == VLCState.Playing)
            {
                mediaPlayer.Pause();
            }
            mediaPlayer.Stop();
            dt.Start();
        }

        public void BtnA_Click(object sender, RoutedEventArgs e)
        {
            // Records the slider's current fraction as A and redraws the highlight.
            posA = Sld進捗.Value;
            レッドバーの調整();
        }

        public void BtnB_Click(object sender, RoutedEventArgs e)
        {
            posB = Sld進捗.Value;
            レッドバーの調整();
        }

        public void BtnBEQA_Click(object sender, RoutedEventArgs e)
        {
            // Chains repeats: B becomes the new A, B goes back to 0.999, and the slider seeks to
            // the new A. Example: A 0.2, B 0.4 gives A 0.4, B 0.999 and a seek to 0.4.
            posA = posB;
            posB = 999.0/ 1000;
            Sld進捗.Value = posA;
            レッドバーの調整();
        }

        public void BtnAB間連続再生_Click(object sender, RoutedEventArgs e)
        {
            if (mediaPlayer == null)
            {
                return;
            }
            // ABリピートの開始
            if (modeAB == false)
            {
                BtnAB間連続再生.Content = "AB間再生中";
                modeAB = !modeAB;
                Sld進捗.Value = posA;
                mediaPlayer.Play();
                if (this.Parent != null)
                {
                    ((StartWindow)this.Parent).プレビューボタンの再生直後();
                }
                Ico再生一時停止.Source = new BitmapImage(new Uri(@"..\Images\PauseHS.png", UriKind.Relative));
            }
        }

        private void CkbAutoHide_Checked(object sender, RoutedEventArgs e)
        {
            // Saves the auto-hide choice as row ID 0 along with the joystick and iTunes settings,
            // each stored as 0 or 1; both of those properties must already hold a bool.
            Application.Current.Properties["Ctrl自動非表示"] = true;
            var DB2Data = new DB2項目
            {
                ID = 0,
                IntJoyStick = (bool)Application.Current.Properties["ジョイスティックの使用可能の設定"] == false ? 0 : 1,
                IntITunesAuto = (bool)Application.Current.Properties["iTunesへの自動登録の設定"] == false ? 0 : 1,
                IntBtmCtrlAuto = (bool)Application.Current.Properties["Ctrl自動非表示"] == false ? 0 : 1,
            };
            var DB2ope = new DB2操作();
            DB2ope.DBデータUPSERT(DB2Data);
        }

        private void CkbAutoHide_Unchecked(object sender, RoutedEventArgs e)
        {
            Application.Current.Properties["Ctrl自動非表示"] = false;
            var DB2Data = new DB2項目
            {
                ID = 0,
                IntJoyStick = (bool)Application.Current.Properties["ジョイスティックの使用可能の設定"] == false ? 0 : 1,
                IntITunesAuto = (bool)Application.Current.Properties["iTunesへの自動登録の設定"] == false ? 0 : 1,
                IntBtmCtrlAuto = (bool)Application.Current.Properties["Ctrl自動非表示"] == false ? 0 : 1,
            };
            var DB2ope = new DB2操作();
            DB2ope.DBデータUPSERT(DB2Data);
        }

        /// <summary>
        /// Row 1 holds the controls; 80 px shows them and 0 hides them.
        /// </summary>
        private void メニューを表示にする()
        {
            MainGrid.RowDefinitions[1].Height = new GridLength(80.0);
        }


        private void メニューを非表示にする()
        {
            MainGrid.RowDefinitions[1].Height = new GridLength(0.0);
        }

        // タイマーイベント(前と今のポイント位置比較)
        private void MenuTimerXY_Tick(object sender, EventArgs e)
        {
            //マウスを動かすとメニュー表示
            マウスを動かすとメニュー表示();
        }

        // タイマーイベント
        private void TimerMenuOpenClose_Tick(object sender, EventArgs e)
        {
            //マウスの位置によってメニューの表示非表示
            マウスの位置によってメニューの表示非表示();
        }

        // マウスドラッグやマウス移動でメニュー表示
        private void マウスを動かすとメニュー表示()
        {
            // The `is true` test lets a missing setting count as off, and nothing happens while
            // the page is hidden. Any pointer move since the last sample shows the controls;
            // hiding is left to the 2-second timer.
            if (!(Application.Current.Properties["Ctrl自動非表示"] is true) || !IsVisible) { return; }
            // The screen position, since the video is a native window that WPF gets no mouse
            // moves from.
            マウスの位置X = System.Windows.Forms.Control.MousePosition.X;
            マウスの位置Y = System.Windows.Forms.Control.MousePosition.Y;
            マウスの移動 = マウスの位置X != マウスの位置OldX || マウスの位置Y != マウスの位置OldY;
            マウスの位置OldX = マウスの位置X;
            マウスの位置OldY = マウスの位置Y;
            if (マウスの移動) { メニューを表示にする(); }
        }

        // マウスの位置によってメニューの表示非表示
        private void マウスの位置によってメニューの表示非表示()
        {
            // Uses the last pointer sample from the 200 ms timer, turned into grid coordinates.
            // The controls stay while the pointer is inside the bottom 80 px band and hide
            // otherwise; with a 720 px grid the band is y 640 to 720.
            if (!(Application.Current.Properties["Ctrl自動非表示"] is true) || !IsVisible) { return; }
            Point p = MainGrid.PointFromScreen(new Point(マウスの位置X, マウスの位置Y));
            if (p.X >= 0 && p.X <= MainGrid.ActualWidth && p.Y >= MainGrid.ActualHeight - 80.0 && p.Y <= MainGrid.ActualHeight) { メニューを表示にする(); }
            else { メニューを非表示にする(); }
        }

        public void Btn画面最大化_Click(object sender, RoutedEventArgs e)
        {
            // Hides the navigation UI and the control row, and raises 最大化 for other code to act
            // on.
            this.ShowsNavigationUI = false;
            MainGrid.RowDefinitions[1].Height = new GridLength(0);
            Application.Current.Properties["最大化"] = true;
        }

        public void Btn10秒前へ_Click(object sender, RoutedEventArgs e)
        {
            if (mediaPlayer == null)
            {
                return;
            }

            // Ten seconds as a fraction is 10000 divided by the length in ms. Example: a 600,000
            // ms title gives about 0.0167, so 0.5 becomes about 0.483. Anything below 0 is clamped
            // to 0; a zero length makes the step infinite and also lands on 0.
            double nowPosition = Sld進捗.Value;
            var milliLength = mediaPlayer.Length;
            //計算する 10秒前の位置のポーズ比
            var timePoint = nowPosition - 10000.0 / milliLength;
            if (timePoint > 0)
            {
                Sld進捗.Value = timePoint;
            }
            else
            {
                Sld進捗.Value = 0;
            }
        }

        public void Btn10秒後ろへ_Click(object sender, RoutedEventArgs e)
        {
            if (mediaPlayer == null)
            {
                return;
            }

            // Moves only when the result stays below 1, so within ten seconds of the end nothing
            // happens; a zero length gives infinity and no move.
            double nowPosition = Sld進捗.Value;
            var milliLength = mediaPlayer.Length;
            //計算する 10秒後の位置のポーズ比
            var timePoint = nowPosition + 10000.0 / milliLength;
            if (timePoint < 1)
            {
                Sld進捗.Value = timePoint;
            }
        }

        private void GoToPlaylists_Click(object sender, RoutedEventArgs e)
        {
            // Raises a flag for other code to switch to the main screen.
            Application.Current.Properties["メイン画面に遷移指令"] = true;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void CmbDVD選択_GotMouseCapture(object sender, MouseEventArgs e)
        {
            FillCmbDrive();
        }

        private void CmbDVD選択_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void Page_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            //Templateの調整
            if (Sld進捗.ActualWidth > 0)
            {
                // Sets the highlight width to the slider width.
                RglActive.Width = Sld進捗.ActualWidth;
            }
        }

        /// <summary>
        /// Places the A-B highlight as a left margin plus a width. Example: slider width 400, A
        /// 0.25, B 0.75 gives a left of 468 + 100 + 4 = 572 and a right of 468 + 300 + 4 = 772, so
        /// the width is 200. When B lies before A the width is 0.
        /// </summary>
        private void レッドバーの調整()
        {
            //A地点描画
            double roundedValueLeft = this.posA * Sld進捗.ActualWidth;
            roundedValueLeft = 468.0 + roundedValueLeft + 4.0;

            //Sld進捗の位置に配置する
            var Top = RglActive.Margin.Top;
            var Right = RglActive.Margin.Right;
            var Bottom = RglActive.Margin.Bottom;

            RglActive.Margin = new Thickness(roundedValueLeft, Top, Right, Bottom);

            //B地点描画
            double roundedValueRight = this.posB * Sld進捗.ActualWidth;
            roundedValueRight = 468.0 + roundedValueRight + 4.0;

            //差分の計算を行う
            if (roundedValueRight >= roundedValueLeft)
            {
                var diff = roundedValueRight - roundedValueLeft;
                RglActive.Width = diff;
            }
            else
            {
                RglActive.Width = 0;
            }
        }

        private void Btn後ろへDVD_Click(object sender, RoutedEventArgs e)
        {
            // Chapter steps do nothing while there is no player.
            mediaPlayer?.PreviousChapter();
        }

        private void Btn次へDVD_Click(object sender, RoutedEventArgs e)
        {
            mediaPlayer?.NextChapter();
        }
    }
}
