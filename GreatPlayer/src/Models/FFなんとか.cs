using System.Diagnostics;
using System.Globalization;

namespace GreatPlayer.Models
{
    /// <summary>
    /// A media file's play length: the container's duration, read by the same ffprobe as
    /// MotionImageControl.ImageExtractor; 0 when the answer can't be read.
    /// </summary>
    public class FFなんとか
    {
        /// <summary>
        /// Milliseconds.
        /// </summary>
        public double 再生時間 { get; }

        public FFなんとか(string path)
        {
            ProcessStartInfo info = new ProcessStartInfo(MotionImageControl.ImageExtractor.FfprobePath,
                                                         "-v error -show_entries format=duration -of default=noprint_wrappers=1:nokey=1 \"" + path + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true
            };
            using (Process process = Process.Start(info))
            {
                string seconds = process.StandardOutput.ReadToEnd().Trim();
                process.WaitForExit();
                再生時間 = double.TryParse(seconds, NumberStyles.Float, CultureInfo.InvariantCulture, out double s) ? s * 1000 : 0;
            }
        }
    }
}
