namespace GreatPlayer.Models
{
    /// <summary>
    /// One row of TblSettings: the volume and the wallpaper number.
    /// </summary>
    public class DB項目
    {
        public int Volume { get; set; }
        public int Background { get; set; }

        public DB項目()
        {
        }

        internal DB項目(表示項目 hk)
        {
            this.Volume = hk.ボリューム;
            this.Background = hk.バックグラウンド;
        }
    }
}
