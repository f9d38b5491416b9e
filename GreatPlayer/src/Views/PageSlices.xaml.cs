/*
 * Builds a scrollable list of thumbnails sampled from the current video at an interval chosen in
 * the combo box. Picking an interval saves the choice and reads the play length from the player
 * page in application properties. It then runs タイムスライスの表示, which asks ffmpeg for one frame per
 * step, saves each frame as a jpg in the work folder and adds an entry on the dispatcher. The
 * combo handler, Page_Loaded and LVSlices_Unloaded share a CancellationTokenSource and _isRunning,
 * which they use to cancel a build in progress and clear the list.
 */
using Microsoft.Xaml.Behaviors;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace GreatPlayer.Views
{
    /// <summary>
    /// PageSlices.xaml の相互作用ロジック
    /// </summary>
    public partial class PageSlices : Page
    {
        private ObservableCollection<Models.TimeSlice> TimeSlices { get; set; }

        public  string OriginalImagePath { get; set; } = "";
        /// <summary>
        /// Folder under the roaming application data folder that receives the jpg frames; the
        /// constructor creates it before any frame is saved.
        /// </summary>
        private string WorkArea;
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// While true, a change in the combo box cancels the build in progress instead of starting
        /// a new one.
        /// </summary>
        private bool _isRunning = false;	//タスク起動中

        public PageSlices()
        {
            InitializeComponent();

            WorkArea = System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "TimeLineWorkArea");
            Directory.CreateDirectory(WorkArea);

            TimeSlices = new ObservableCollection<Models.TimeSlice>();
            LVSlices.ItemsSource = TimeSlices;

            CmbMySliceTime.DisplayMemberPath = "説明";
            CmbMySliceTime.Items.Clear();
            // 値 is the interval in seconds; the item order gives the index that the MySlicePattern
            // setting stores.
            CmbMySliceTime.Items.Add(new Models.MySliceTime() { 説明 = "10秒間隔", 値 = 10 });
            CmbMySliceTime.Items.Add(new Models.MySliceTime() { 説明 = "30秒間隔", 値 = 30 });
            CmbMySliceTime.Items.Add(new Models.MySliceTime() { 説明 = "１分間隔", 値 = 60 });
            CmbMySliceTime.Items.Add(new Models.MySliceTime() { 説明 = "２分間隔", 値 = 120 });
            CmbMySliceTime.Items.Add(new Models.MySliceTime() { 説明 = "５分間隔", 値 = 300 });
        }
        public void 要素のクリア()
        {
            TimeSlices.Clear();
        }
        /// <summary>
        /// 再生長 is in milliseconds and スライス間隔 in seconds: with 95000 and 30, frames are taken at 0,
        /// 30, 60 and 90 seconds, giving four entries. It returns "" in every case, and returns
        /// early when the length is not positive, the file is missing or the file is not a movie.
        /// </summary>
        public async Task<string> タイムスライスの表示(long 再生長, double スライス間隔, CancellationToken token)
        {
            double 経過秒数;

            if (再生長 <= 0) return "";
            var target = (Models.フォトズテーブル)Application.Current.Properties["再生項目"];

            if (!File.Exists(target.S_Path)) return "";

            if (!Models.ファイル判別.Is_Movie(target.S_Path)) return "";

            try
            {
                経過秒数 = 0;
                // 経過秒数 is only advanced inside the dispatched delegate, so awaiting BeginInvoke is
                // what lets the next check see the new value.
                while (経過秒数 < (再生長 / 1000d))
                {
                    // キャンセル要求が来たらここで早期終了
                    token.ThrowIfCancellationRequested();

                    using System.Drawing.Bitmap bmp = Get動画サムネイルBitmap(target.S_Path, (int)経過秒数);

                    string filepath1 = Path.GetFileNameWithoutExtension(target.S_Path) + "_" + 経過秒数.ToString() + ".jpg";

                    try
                    {
                        // A failed save is ignored, and the entry is still added with a path to a
                        // file that may not exist.
                        bmp.Save(Path.Combine(WorkArea, filepath1));
                    }
                    catch { }

                    // Adding the seconds to midnight of the default DateTime gives the clock text,
                    // for example 90 gives 00:01:30; lengths past 24 hours wrap around.
                    DateTime dt = new DateTime();
                    DateTime dt2 = dt.AddSeconds(経過秒数);
                    string formattedTime = dt2.ToString("HH:mm:ss");

                    await Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var ts = new Models.TimeSlice()
                        {
                            S_OriginalPath = target.S_Path,
                            S_TimePath = Path.Combine(WorkArea, Path.GetFileNameWithoutExtension(target.S_Path) + "_" + 経過秒数.ToString() + ".jpg"),
                            D_Time = 経過秒数,
                            S_Time = formattedTime
                        };
                        TimeSlices.Add(ts);

                        // Lets the list draw each new entry while the loop is still running.
                        DoEvents();
                        経過秒数 += スライス間隔;

                        if (LVSlices.Items.Count > 0)
                        {
                            // 最後のアイテムを取得して画面内に表示する
                            LVSlices.ScrollIntoView(LVSlices.Items[LVSlices.Items.Count - 1]);    //スクロール
                        }
                    }));
                }
            }
            // A cancellation goes on to the caller; any other error ends the loop quietly.
            catch (Exception ex) when (!(ex is OperationCanceledException)) { }

            // 最初のアイテムを取得して画面内に表示する
            if (LVSlices.Items.Count > 0)
            {
                LVSlices.ScrollIntoView(LVSlices.Items[0]);    //スクロール
            }
            return "";
        }
        /// <summary>
        /// Pushes a nested dispatcher frame that ends when a Background-priority callback sets
        /// Continue to false, so pending work of higher priority, such as layout and rendering,
        /// runs first.
        /// </summary>
        private void DoEvents()
        {
            DispatcherFrame f = new DispatcherFrame();
            DispatcherOperationCallback cb = delegate (object obj)
            {
                ((DispatcherFrame)obj).Continue = false;
                return null;
            };
            try
            {
                Dispatcher.CurrentDispatcher.BeginInvoke(
                    System.Windows.Threading.DispatcherPriority.Background, cb, f);
                Dispatcher.PushFrame(f);
            }
            catch { }
        }
        /// <summary>
        /// Returns null for negative seconds or a non-movie file. ffmpeg, started from a relative
        /// DLL folder, writes one frame to standard output, which is decoded into the bitmap; if
        /// decoding throws, a 1×1 bitmap is returned instead.
        /// </summary>
        public System.Drawing.Bitmap Get動画サムネイルBitmap(string filePath,int 経過秒数)
        {
            if (経過秒数 < 0) return null;
            if (!Models.ファイル判別.Is_Movie(filePath)) return null;

            var proc = new Process();
            proc.StartInfo.FileName = @"DLL\ffmpeg.exe";

            // -ss placed before -i makes ffmpeg seek in the input before it decodes the frame.
            string arg = "-ss " + 経過秒数.ToString() + " -i \"" + filePath + "\"" + " -vframes 1 -f image2 pipe:1";
            proc.StartInfo.Arguments = arg;
            proc.StartInfo.RedirectStandardOutput = true;
            proc.StartInfo.CreateNoWindow = true;
            proc.StartInfo.UseShellExecute = false;
            proc.Start();

            System.Drawing.Bitmap bm = null;
            try
            {
                bm = new System.Drawing.Bitmap(proc.StandardOutput.BaseStream);
            }
            catch
            {
                bm = new System.Drawing.Bitmap(1, 1);
            }
            // The process is disposed without waiting for it to exit.
            proc.Dispose();

            return bm;
        }

        /// <summary>
        /// The jump time is the interval times the list index, for example index 3 at 30 seconds
        /// gives 90; this assumes the entries are in order from 0 seconds.
        /// </summary>
        private void LVSlices_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = LVSlices.SelectedIndex;
            if (index == -1) return;

            if (CmbMySliceTime.SelectedIndex == -1) return;
            var pattern = (Models.MySliceTime)CmbMySliceTime.SelectedItem;
            double s間隔 = pattern.値;

            Application.Current.Properties["選択サムネイルにジャンプ"] = true;
            Application.Current.Properties["選択サムネイルの秒数"] = (double)(s間隔 * index);
        }

        private async void CmbMySliceTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //タスク起動中にコンボが変わったらキャンセル
            if (_isRunning)
            {
                // Resetting SelectedIndex to -1 raises this handler again, and that call returns
                // at the -1 check, so the user must choose an interval again after a cancel.
                _cancellationTokenSource?.Cancel();
                TimeSlices.Clear();
                _isRunning = false;
                CmbMySliceTime.SelectedIndex = -1;

                return;
            }

            var page = (PagePlayer)Application.Current.Properties["PagePlayer"];
            if (page == null) return;
            long ms再生長 = page.再生長の取得();

            if (CmbMySliceTime.SelectedIndex == -1)
            {
                _isRunning = false;
                return;
            }
            Properties.Settings.Default.MySlicePattern = CmbMySliceTime.SelectedIndex;
            Properties.Settings.Default.Save();

            var pattern = (Models.MySliceTime)CmbMySliceTime.SelectedItem;
            int s間隔 = pattern.値;

            TimeSlices.Clear();

            //タスクをキャンセルするためのやつ
            _isRunning = true;
            _cancellationTokenSource = new CancellationTokenSource();
            var token = _cancellationTokenSource.Token;
            // Keeps this run's source so the finally block only resets state if no newer run has
            // replaced it.
            var この実行 = _cancellationTokenSource;

            try
            {
                await タイムスライスの表示(ms再生長, s間隔, token);
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                // A newer run may have started meanwhile; its state is left alone.
                if (_cancellationTokenSource == この実行)
                {
                    _isRunning = false;
                    try
                    {
                        _cancellationTokenSource.Dispose();
                        _cancellationTokenSource = null;
                    }
                    catch { }
                }
            }
        }

        private void BtnSync_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var pattern = (Models.MySliceTime)CmbMySliceTime.SelectedItem;
                int s間隔 = pattern.値;

                var page = (PagePlayer)Application.Current.Properties["PagePlayer"];
                page.再生長の取得();

                // The position in milliseconds is divided by the interval in milliseconds and
                // truncated, for example 95000 at 30 seconds gives 3. No selection, or an index
                // past the list, throws, and the catch ignores it.
                int Pos = (int)((page.今の再生位置の取得()) / (s間隔 * 1000));

                LVSlices.ScrollIntoView(LVSlices.Items[Pos]);    //スクロール   

            }
            catch { }
        }

        /// <summary>
        /// Cancels any running build and clears the list before a new one is started.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            //ハングアップしない様に、キャンセル
            _cancellationTokenSource?.Cancel();
            TimeSlices.Clear();
            _isRunning = false;

            if (LVSlices.Items.Count > 0) return;

            // Setting -1 first ensures the saved index raises SelectionChanged even when it equals
            // the current index, which starts a fresh build.
            CmbMySliceTime.SelectedIndex = -1;
            CmbMySliceTime.SelectedIndex = Properties.Settings.Default.MySlicePattern;
        }

        /// <summary>
        /// Cancels the build and empties the list when the list view is unloaded.
        /// </summary>
        private void LVSlices_Unloaded(object sender, RoutedEventArgs e)
        {
            //ハングアップしない様に、キャンセル
            _cancellationTokenSource?.Cancel();
            TimeSlices.Clear();
            _isRunning = false;
        }
    }
}
