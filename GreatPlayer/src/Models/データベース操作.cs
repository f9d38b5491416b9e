using System;

namespace GreatPlayer.Models
{
    /// <summary>
    /// Reads for the search and slice views.
    /// </summary>
    public class データベース操作
    {
        /// <summary>
        /// The keyword memos, as キーワードテーブル.全文 gives them.
        /// </summary>
        public System.Collections.Generic.List<ファイル> 全文()
        {
            return new キーワードテーブル().全文();
        }

        /// <summary>
        /// The play length of the row's file in the "00:00:00" form lengths are saved in.
        /// </summary>
        public string 再生時間表記文字を追加する(一行の要素 row)
        {
            return TimeSpan.FromMilliseconds(new FFなんとか(row.FilePath).再生時間).ToString(@"hh\:mm\:ss");
        }
    }
}
