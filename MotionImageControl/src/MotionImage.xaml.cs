/*
 * A WPF user control that previews the file named by P_S_Path: a still for movies, the picture
 * itself for images, and a bitmap from the application resources for music. A one-shot init timer
 * shows the still after construction and again after each mouse leave. Hovering over a movie
 * instead starts a one-second timer that steps the preview forward 10 s per tick and writes the
 * shown position to P_I_Past_Time. Movie stills are cached under the user's ApplicationData
 * folder, in a tree that mirrors the source path, so later displays skip ffmpeg.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Application = System.Windows.Application;
using System.Windows.Markup;

namespace MotionImageControl
{
    /// <summary>
    /// MotionImage.xaml の相互作用ロジック
    /// </summary>
    public partial class MotionImage : UserControl
    {
        #region 依存関係プロパティ

        #region public string P_S_Path 依存関係プロパティ

        public string P_S_Path
        {
            get { return (string)GetValue(P_S_Path_Property); }
            set { SetValue(P_S_Path_Property, value); }
        }

        /// <summary>
        /// The default is the empty string, and every handler treats "" as no file and returns
        /// before showing anything.
        /// </summary>
        public static readonly DependencyProperty P_S_Path_Property =
            DependencyProperty.Register("P_S_Path", typeof(string), typeof(MotionImage), new UIPropertyMetadata(""));

        #endregion

        #region public int P_I_Past_Time 依存関係プロパティ

        public int P_I_Past_Time
        {
            get { return (int)GetValue(P_I_Past_Time_Property); }
            set { SetValue(P_I_Past_Time_Property, value); }
        }

        /// <summary>
        /// Timer_Tick sets this to the second offset of the frame just shown, so bindings can
        /// follow the playback position.
        /// </summary>
        public static readonly DependencyProperty P_I_Past_Time_Property =
            DependencyProperty.Register("P_I_Past_Time", typeof(int), typeof(MotionImage), new UIPropertyMetadata(0));

        #endregion

        #region public int P_I_Number 依存関係プロパティ

        public int P_I_Number
        {
            get { return (int)GetValue(P_I_Number_Property); }
            set { SetValue(P_I_Number_Property, value); }
        }

        public static readonly DependencyProperty P_I_Number_Property =
            DependencyProperty.Register("P_I_Number", typeof(int), typeof(MotionImage), new UIPropertyMetadata(0));

        #endregion


        #endregion

        /// <summary>
        /// Always goes through MakeSourceImageFull, so previews here are full-resolution frames
        /// rather than the 90-pixel ones the converter's Convert produces.
        /// </summary>
        private BitmapFrame BF_スライス作成(string InputFile, TimeSpan h_PastTimeSpan)
        {
            UrlToBitmapFrameConverter urlToBitmapFrameConverter = new UrlToBitmapFrameConverter();
            return urlToBitmapFrameConverter.MakeSourceImageFull(InputFile, h_PastTimeSpan);
        }

        public MotionImage()
        {
            this.InitializeComponent();

            //glb_dt_timer
            glb_dt_timer.Tick += Timer_Tick;

            //glb_dt_timer_Init
            glb_dt_timer_Init.Tick += Timer_Tick_Init;
            // With a 1 ms interval the first tick comes shortly after construction.
            // Timer_Tick_Init then stops this timer itself, so it acts as a deferred one-shot call
            // to 静止画の表示.
            glb_dt_timer_Init.Interval = TimeSpan.FromMilliseconds(1);
            glb_dt_timer_Init.Start();

        }


        /// <summary>
        /// Seconds advanced per playback tick; it is also the offset of the first frame shown on
        /// hover.
        /// </summary>
        readonly int glb_dt_interval = 10;
        /// <summary>
        /// Movie length from ffprobe; Timer_Tick stops playback once the next offset passes it.
        /// </summary>
        TimeSpan glb_動画の再生時間 = new TimeSpan(0, 0, 0, 0, 0);
        readonly System.Windows.Threading.DispatcherTimer glb_dt_timer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Offset in seconds of the next frame Timer_Tick will show. Hover resets it to
        /// glb_dt_interval, and 静止画の表示 resets it to 0.
        /// </summary>
        private int glb_dt_time;
        readonly System.Windows.Threading.DispatcherTimer glb_dt_timer_Init = new System.Windows.Threading.DispatcherTimer();
        const string db_BGV = "T_BGV";

        private void Timer_Tick(object sender, System.EventArgs e)
        {
            if (P_S_Path == "")
            {
                return;
            }
            // Example with a 35 s movie: hover shows 10 s and sets glb_dt_time to 10. The ticks
            // then show 10, 20 and 30 s, and after the third the next offset, 40, exceeds 35 and
            // the timer stops. Each tick runs ffmpeg synchronously on the UI thread.
            if (ファイル判別.Is_Movie(P_S_Path))
            {
                ImgMovie.Source = BF_スライス作成(P_S_Path, TimeSpan.FromSeconds(glb_dt_time));

                P_I_Past_Time = glb_dt_time;

                glb_dt_time += glb_dt_interval;

                if (TimeSpan.FromSeconds(glb_dt_time) > glb_動画の再生時間)
                {
                    glb_dt_timer.Stop();
                }
            }
        }

        private void Timer_Tick_Init(object sender, System.EventArgs e)
        {
            // Stopping the playback timer here is what ends hover playback once
            // BtnImage_MouseLeave restarts this timer.
            glb_dt_timer.Stop();
            glb_dt_timer_Init.Stop();

            if (P_S_Path == "")
            {
                return;
            }

            //静止画表示
            静止画の表示();
        }

        /// <summary>
        /// Root of the thumbnail cache: the roaming ApplicationData folder plus db_BGV.
        /// </summary>
        readonly string str_work_area = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                     + $@"\{db_BGV}";
        private void BtnImage_MouseEnter(object sender, MouseEventArgs e)
        {
            // Probed before the path checks, so ffprobe runs on every hover whatever the file
            // type; only Timer_Tick reads the result, and only for movies.
            glb_動画の再生時間 = new ImageExtractor().GetMovieDuration(P_S_Path);

            if (P_S_Path == "")
            {
                return;
            }
            if (!File.Exists(P_S_Path))
            {
                return;
            }


            //ファイル判別
            var h_file_type = new ファイル判別(P_S_Path).FileType;

            // 動画
            if (h_file_type == "Movie")
            {
                BitmapSource image = BF_スライス作成(P_S_Path, new TimeSpan(0, 0, 0, glb_dt_interval, 0));
                // Frozen so the bitmap can be handed to the dispatcher callback; BeginInvoke
                // queues the assignment rather than running it inline.
                image.Freeze();
                ImgMovie.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ImgMovie.Source = image;
                }));

                //タイマー処理で動画を表示（静止画を１枚ずつずらして見る）
                glb_dt_time = glb_dt_interval;
                // One tick per second, each showing a frame glb_dt_interval seconds further on.
                glb_dt_timer.Interval = new TimeSpan(0, 0, 1);
                glb_dt_timer.Start();

            }
            // 画像
            else if (h_file_type == "Image")
            {
                var bi = new BitmapImage();
                bi.BeginInit();
                bi.UriSource = new Uri(P_S_Path, UriKind.Absolute);
                bi.EndInit();
                bi.Freeze();
                ImgMovie.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ImgMovie.Source = bi;
                }));
            }
            // 音楽
            else if (h_file_type == "Music")
            {
                // Music has no frame to extract, so a fixed bitmap from the application's pack
                // resources is shown.
                BitmapImage image_音 = new BitmapImage(new Uri(@"pack://application:,,,/Images/onpu3.bmp"));
                image_音.Freeze();
                ImgMovie.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ImgMovie.Source = image_音;
                }));
            }
        }
        private void BtnImage_MouseLeave(object sender, MouseEventArgs e)
        {
            // Restarting the init timer routes the leave through Timer_Tick_Init, which stops
            // playback and redisplays the still.
            glb_dt_timer_Init.Start();
        }

        /// <summary>
        /// Loads through System.Drawing and re-encodes to an in-memory BMP, so the WPF frame owns
        /// its pixels. OnLoad decodes before the stream is disposed, and disposing the Bitmap
        /// releases the cache file instead of holding it open.
        /// </summary>
        public static BitmapSource CreateBitmapSource(string filePath)
        {
            using System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(filePath);

            using (Stream stream = new MemoryStream())
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
                stream.Seek(0, SeekOrigin.Begin);
                var bf = BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                bf.Freeze();
                return bf;
            }

        }

        public static BitmapFrame CreateImage(string filename)
        {
            // OnLoad decodes the frame now, before the stream is closed.
            using FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
            // The file is closed on return, so it can be replaced while the returned frame stays
            // usable.
            return BitmapFrame.Create(fs, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
        }

        /// <summary>
        /// async void lets the timer handler call this without awaiting. Work up to the first await
        /// runs synchronously, and later exceptions are raised on the dispatcher rather than
        /// returned to the caller.
        /// </summary>
        public async void 静止画の表示()
        {
            if (P_S_Path == "")
            {
                return;
            }
            if (!File.Exists(P_S_Path))
            {
                return;
            }
            var h_file_type = new ファイル判別(P_S_Path).FileType;
            // 動画
            if (h_file_type == "Movie")
            {
                // Resetting the offset and stopping playback means a later hover starts its
                // sequence fresh.
                glb_dt_time = 0;
                glb_dt_timer.Stop();

                if (P_S_Path != "")
                {
                    if (Is_exist_thumbnail(P_S_Path))
                    {
                        BitmapSource image = CreateBitmapSource(Get_thumbnail_name(P_S_Path));
                        image.Freeze();
                        // The application-wide flag must hold a bool, since unboxing a missing key
                        // throws. When it is false, nothing is drawn.
                        if (!(Boolean)Application.Current.Properties["アイコンを描画する"])
                        {
                            return;
                        }

                        await ImgMovie.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            ImgMovie.Source = image;
                        }));
                    }
                    else
                    {
                        glb_動画の再生時間 = new ImageExtractor().GetMovieDuration(P_S_Path);

                        // Movies longer than 4 s use the frame at 4 s. Shorter ones, and a zero
                        // duration from a failed probe, use the first frame.
                        BitmapFrame image = glb_動画の再生時間 > TimeSpan.FromSeconds(4) ? BF_スライス作成(P_S_Path, TimeSpan.FromSeconds(4)) : BF_スライス作成(P_S_Path, TimeSpan.FromSeconds(0));
                        image.Freeze();

                        // The flag is checked after the slow extraction and again after saving.
                        // Turning it off while ffmpeg runs skips both caching and drawing; the
                        // later check can still skip drawing after the cache file was written.
                        if (!(Boolean)Application.Current.Properties["アイコンを描画する"])
                        {
                            return;
                        }

                        var file_name = Get_thumbnail_name(P_S_Path);

                        // The cache file is written before display, so the next call takes the
                        // Is_exist_thumbnail branch and skips ffmpeg.
                        SaveBitmapSourceToFile(image, file_name);

                        if (!(Boolean)Application.Current.Properties["アイコンを描画する"])
                        {
                            return;
                        }

                        await ImgMovie.Dispatcher.BeginInvoke(new Action(() =>
                         {
                             ImgMovie.Source = image;
                         }));
                    }
                }
            }
            // 画像
            else if (h_file_type == "Image")
            {
                // A file that fails to load is ignored, and the control keeps its previous Source.
                try
                {
                    BitmapImage bi = new BitmapImage();
                    bi.BeginInit();
                    bi.UriSource = new Uri(P_S_Path, UriKind.Absolute);
                    bi.EndInit();
                    bi.Freeze();

                    await ImgMovie.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ImgMovie.Source = bi;
                    }));
                }
                catch
                {

                }


            }
            // 音楽
            else if (h_file_type == "Music")
            {
                BitmapImage image_音 = new BitmapImage(new Uri(@"pack://application:,,,/Images/onpu3.bmp"));
                image_音.Freeze();
                await ImgMovie.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ImgMovie.Source = image_音;
                }));
            }
        }

        bool Is_exist_thumbnail(string file_name)
        {
            // Get_thumbnail_name creates the cache directory as a side effect, even when the file
            // does not exist yet.
            return File.Exists(Get_thumbnail_name(file_name));
        }

        /// <summary>
        /// Maps a source path to a mirror under str_work_area with a .bmp name. C:\Videos\clip.mp4
        /// gives work_area\C\Videos\clip.bmp, and \\server\share\a.mkv gives
        /// work_area\_server\share\a.bmp. For C:\a.mp4 there is no folder, so the Substring in the
        /// try throws, Movie_Path becomes "", and the result is work_area\C\\a.bmp.
        /// </summary>
        private string Get_thumbnail_name(string str)
        {
            int colon_pos = str.IndexOf(":");

            string Drive_letter = str.Substring(0, 1);
            string Movie_Path = str.Substring(3);
            if (colon_pos > 0)
            {
                //ローカルドライブ？
                Drive_letter = str.Substring(0, colon_pos);
                Movie_Path = str.Substring(colon_pos + 2);
            }
            // UNC paths start with two backslashes; the server name becomes the top folder,
            // prefixed with an underscore.
            if (str.Substring(0, 2) == @"\\")
            {
                //ネットワークドライブ？
                str = str.Substring(2);
                Drive_letter = "_" + str.Substring(0, str.IndexOf(@"\"));
                Movie_Path = str.Substring(str.IndexOf(@"\") + 1);

            }

            string movie_File = str.Substring(str.LastIndexOf(@"\") + 1);
            // Callers reach this only for names ファイル判別 classes as Movie, so the file name contains
            // a dot and LastIndexOf does not return -1.
            movie_File = movie_File.Substring(0, movie_File.LastIndexOf("."));
            try
            {
                Movie_Path = Movie_Path.Substring(0, Movie_Path.LastIndexOf(@"\"));

            }
            catch
            {
                Movie_Path = "";
            }

            System.IO.Directory.CreateDirectory(str_work_area + "\\" +
                                 Drive_letter + @"\" + Movie_Path
                                );

            return str_work_area + "\\" +
                                 Drive_letter + @"\" + Movie_Path + @"\" +
                                 movie_File + ".bmp"
                                ;
        }

        public void SaveBitmapSourceToFile(BitmapSource bitmapSource, string filePath)
        {
            BitmapFrame bms;
            try
            {
                // OpenOrCreate does not truncate an existing file; the only caller writes after
                // Is_exist_thumbnail found none. Any failure is swallowed.
                using (var stream = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite))
                {
                    bms = BitmapFrame.Create(bitmapSource);
                    bms.Freeze();
                    // The frame is encoded as PNG despite the .bmp name; CreateBitmapSource reads
                    // it back through System.Drawing, which goes by the file's content.
                    var encoder = new PngBitmapEncoder
                    {
                        Frames = { bms }
                    };
                    encoder.Save(stream);
                }
            }
            catch
            {

            }

        }
    }

}
