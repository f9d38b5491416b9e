namespace GreatPlayer.Models
{
    /// <summary>
    /// One frame of the slices page: the movie, the frame's jpg and its time.
    /// </summary>
    public class TimeSlice
    {
        public string S_OriginalPath { get; set; }
        public string S_TimePath { get; set; }
        public string S_Time { get; set; }
        public double D_Time { get; set; }
    }

    /// <summary>
    /// A slice interval of the slices page: its text and seconds.
    /// </summary>
    public class MySliceTime
    {
        public string 説明 { get; set; }
        public int 値 { get; set; }
    }
}
