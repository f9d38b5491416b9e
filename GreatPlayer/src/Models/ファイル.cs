namespace GreatPlayer.Models
{
    /// <summary>
    /// A file with its keyword memo and heart, as the keyword lists and searches read it.
    /// </summary>
    public class ファイル
    {
        public string パス { get; set; }
        public string ファイルネーム { get; set; }
        public string エイリアス { get; set; } = "";
        public string メモ { get; set; } = "";
        public int ハート { get; set; }

        public ファイル(string path)
        {
            パス = path;
            ファイルネーム = System.IO.Path.GetFileName(path);
        }
    }
}
