namespace GreatPlayer.Models
{
    /// <summary>
    /// The layout of a movie's strip of frames: the width of one frame and how many frames; タイプ
    /// heads the cached strip's file name, so strips of other layouts don't collide.
    /// </summary>
    public class サムネイルのタイプ
    {
        public int 横サイズ { get; }
        public int 横個数 { get; }
        public string タイプ { get; }

        public サムネイルのタイプ(int 横サイズ, int 横個数)
        {
            this.横サイズ = 横サイズ;
            this.横個数 = 横個数;
            タイプ = 横サイズ + "x" + 横個数 + "_";
        }
    }
}
