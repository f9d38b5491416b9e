/*
 * Runs ffmpeg and ffprobe as child processes to pull still frames out of video files. The
 * single-frame methods either read the encoded frame from ffmpeg's standard output and decode it
 * with Image.FromStream, or have ffmpeg write it to a file. The two task-based batch methods first
 * ask GetMovieDuration for the length, then start one ffmpeg process per sample point in parallel.
 * ExtractImagesByOptionR instead leaves the sampling to a single ffmpeg run. Every call starts its
 * own process and waits for it to exit, so the class keeps no state beyond the two tool paths.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace MotionImageControl
{
    /// <summary>
    /// ffmpeg.exeを使います。
    /// </summary>
    public class ImageExtractor
    {
        // ffmpeg.exeのパスを指定して下さい
        private static readonly string FfmpegPath = "DLL\\ffmpeg.exe";
        public static readonly string FfprobePath = "DLL\\ffprobe.exe";

        /// <summary>
        /// プロセスのパイプを使って動画中から指定した時間の画像を抽出して返します
        /// </summary>
        /// <param name="inputMoviePath">動画ファイルのパス</param>
        /// <param name="extractTime">抽出したタイミング</param>
        /// <returns></returns>
        public Image ExtractImageByPipe(string inputMoviePath, TimeSpan extractTime)
        {
            // Placing -ss before -i makes ffmpeg seek in the input before decoding. scale=-1:90
            // sets the height to 90 pixels and lets the width follow the aspect ratio. pipe:1
            // sends the single encoded frame to standard output. Example: an extractTime of 90 s
            // formats as -ss 90.
            string arguments = string.Format("-y -ss {0} -i \"{1}\" -vf scale=-1:90 -vframes 1 -f image2 pipe:1", extractTime.TotalSeconds, inputMoviePath);

            using (Process process = new Process())
            {
                process.StartInfo = new ProcessStartInfo()
                {
                    FileName = FfmpegPath,
                    Arguments = arguments,
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                };

                process.Start();

                // This 1x1 bitmap is the fallback: if decoding the piped output throws, the method
                // returns it instead of failing.
                Image image = new Bitmap(1, 1);

                try
                {
                    // The stream is drained before WaitForExit; otherwise ffmpeg could block on a
                    // full output pipe and WaitForExit would never return.
                    image = Image.FromStream(process.StandardOutput.BaseStream);

                }
                catch
                {

                }

                process.WaitForExit();

                return image;
            }
        }


        /// <summary>
        /// プロセスのパイプを使って動画中から指定した時間の画像を抽出して返す
        /// </summary>
        /// <param name="inputMoviePath">動画ファイルのパス</param>
        /// <param name="extractTime">抽出したタイミング</param>
        /// <returns></returns>
        public Image ExtractImageByPipeFull(string inputMoviePath, TimeSpan extractTime)
        {
            // Same as ExtractImageByPipe but without the scale filter, so the frame keeps the
            // video's own resolution. Here the 1x1 placeholder is created only when decoding
            // fails.
            string arguments = string.Format("-y -ss {0} -i \"{1}\" -vframes 1 -f image2 pipe:1", extractTime.TotalSeconds, inputMoviePath);

            using (Process process = new Process())
            {
                process.StartInfo = new ProcessStartInfo()
                {
                    FileName = FfmpegPath,
                    Arguments = arguments,
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                };

                process.Start();

                Image image;

                try
                {
                    image = Image.FromStream(process.StandardOutput.BaseStream);

                }
                catch
                {
                    image = new Bitmap(1, 1);

                }

                process.WaitForExit();

                return image;
            }
        }
        /// <summary>
        /// ffmpegを使って一時フォルダに抽出する
        /// </summary>
        public void ExtractImage2LocalStorage(string inputMoviePath, string outputImagePath, TimeSpan extractTime)
        {
            // ffmpeg writes the frame straight to outputImagePath, and -y overwrites any existing
            // file. Nothing reports failure: the method returns once the process exits, whatever
            // its exit code.
            string arguments = $"-y -ss {extractTime.TotalSeconds} -i \"{inputMoviePath}\" -vframes 1 -f image2 \"{outputImagePath}\"";

            using (Process process = new Process())
            {
                process.StartInfo = new ProcessStartInfo()
                {
                    FileName = FfmpegPath,
                    Arguments = arguments,
                    CreateNoWindow = true,
                    UseShellExecute = false
                };

                process.Start();
                process.WaitForExit();
            }
        }

        /// <summary>
        /// 動画中から指定したintervalでjpeg画像を並列で抽出します
        /// </summary>
        /// <param name="inputMoviePath">動画ファイルのパス</param>
        /// <param name="outputImageDir">画像を保存していくディレクトリ</param>
        /// <param name="interval">画像を抽出する間隔</param>
        public async Task ExtractImagesAsync(string inputMoviePath, string outputImageDir, TimeSpan interval)
        {
            TimeSpan duration = GetMovieDuration(inputMoviePath);

            // The frame count is duration divided by interval, truncated. A 65 s movie at 10 s
            // gives Range(0, 6), which seeks 0, 10, …, 50 s and writes 0000.jpeg to 0005.jpeg. A
            // zero duration from GetMovieDuration yields no frames. Completion order doesn't
            // matter, because each task writes its own numbered file.
            await Task.WhenAll(Enumerable.Range(0, (int)(duration.TotalSeconds / interval.TotalSeconds))
                .Select(x => new { SeekSec = x * interval.TotalSeconds, No = x })
                .AsParallel()
                .Select(x => Task.Run(() =>
                {
                    // D4 pads the index to four digits so the files sort by time; index 10000 and
                    // above just gets a longer name.
                    var outputImagePath = Path.Combine(outputImageDir, $"{x.No:D4}.jpeg");
                    string arguments = $"-y -ss {x.SeekSec} -i \"{inputMoviePath}\" -vframes 1 -f image2 \"{outputImagePath}\"";

                    using (Process process = new Process())
                    {
                        process.StartInfo = new ProcessStartInfo()
                        {
                            FileName = FfmpegPath,
                            Arguments = arguments,
                            CreateNoWindow = true,
                            UseShellExecute = false
                        };

                        process.Start();
                        process.WaitForExit();
                    }
                }))
            );
        }

        /// <summary>
        /// 動画中から指定したintervalでフルカラー画像を並列で抽出します
        /// </summary>
        /// <param name="inputMoviePath">動画ファイルのパス</param>
        /// <param name="interval">画像を抽出する間隔</param>
        /// <returns></returns>
        public async Task<Image[]> ExtractImagesByPipeAsync(string inputMoviePath, TimeSpan interval)
        {
            TimeSpan duration = GetMovieDuration(inputMoviePath);

            // Results come back in seek order. AsOrdered keeps the task sequence, and Task.WhenAll
            // returns results in the order of the tasks it was given, so element i is the frame at
            // i × interval.
            return await Task.WhenAll(Enumerable.Range(0, (int)(duration.TotalSeconds / interval.TotalSeconds))
                .Select(x => new { SeekSec = x * interval.TotalSeconds, No = x })
                .AsParallel()
                .AsOrdered()
                .Select(x => Task.Run<Image>(() =>
                {
                    // -loglevel error keeps ffmpeg's messages down to errors. Standard error is
                    // not redirected, so it goes to the inherited error stream and cannot fill a
                    // pipe.
                    string arguments = string.Format("-loglevel error -ss {0} -i \"{1}\" -vframes 1 -f image2 pipe:1", x.SeekSec, inputMoviePath);

                    ProcessStartInfo si = new ProcessStartInfo(FfmpegPath, arguments)
                    {
                        CreateNoWindow = true,
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        //  エラー出力をアプリにリダイレクトするかどうか
                        RedirectStandardError = false
                    };

                    using Process p = Process.Start(si);

                    // There is no catch here: a frame that fails to decode throws, which faults
                    // its task and so the whole Task.WhenAll.
                    Image image = Image.FromStream(p.StandardOutput.BaseStream);

                    p.WaitForExit();

                    return image;
                }))
            );
        }

        public void ExtractImagesByOptionR(string inputMoviePath, string outputImageDir, TimeSpan interval)
        {
            // 1秒間あたりの画像数
            var imagesPerSec = 1 / interval.TotalSeconds;

            // -r resamples the whole video to imagesPerSec frames per second in one ffmpeg run;
            // interval 0.5 s gives -r 2, and interval 10 s gives -r 0.1. %04d is appended directly
            // to outputImageDir, so the directory must end with a separator for 0001.jpg onward to
            // land inside it.
            var arguments = $"-y -i \"{inputMoviePath}\" -r {imagesPerSec} -f image2 \"{outputImageDir}%04d.jpg\"";

            using (Process process = new Process())
            {
                process.StartInfo = new ProcessStartInfo()
                {
                    FileName = FfmpegPath,
                    Arguments = arguments,
                    CreateNoWindow = true,
                    UseShellExecute = false,
                };

                process.Start();
                process.WaitForExit();
            }
        }

        public TimeSpan GetMovieDuration(string inputMoviePath)
        {
            using (Process process = new Process())
            {
                // -sexagesimal makes ffprobe print the first video stream's duration as
                // H:MM:SS.micro, for example 0:01:05.500000, which TimeSpan.Parse reads as 1 min
                // 5.5 s. noprint_wrappers=1 and nokey=1 leave just that value on the first line.
                string arguments = "-v error -select_streams v:0 -show_entries stream=duration -sexagesimal -of default=noprint_wrappers=1:nokey=1  " + "\"" + inputMoviePath + "\"";

                process.StartInfo = new ProcessStartInfo()
                {
                    FileName = FfprobePath,
                    Arguments = arguments,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true,
                };

                process.Start();

                // The result stays zero when ffprobe prints nothing or the text does not parse,
                // because the exception is swallowed. Callers then get no batch frames, or an
                // immediate stop of MotionImage's playback timer.
                TimeSpan timeSpan = TimeSpan.FromSeconds(0);
                try
                {
                    var str = process.StandardOutput.ReadLine();
                    if (str != null)
                    {
                        timeSpan = TimeSpan.Parse(str.Replace("\r\n", ""));
                    }

                }
                catch
                {

                }


                process.WaitForExit();

                return timeSpan;
            }
        }


    }
}
