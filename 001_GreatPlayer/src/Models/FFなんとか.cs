namespace GreatPlayer.Models
{
    /// <summary>
    /// A file's play length, read by ffprobe through MotionImageControl.ImageExtractor; 0 when it
    /// has no video stream or the answer can't be read.
    /// </summary>
    public class FFなんとか
    {
        /// <summary>
        /// Milliseconds.
        /// </summary>
        public double 再生時間 { get; }

        public FFなんとか(string path)
        {
            再生時間 = new MotionImageControl.ImageExtractor().GetMovieDuration(path).TotalMilliseconds;
        }
    }
}
