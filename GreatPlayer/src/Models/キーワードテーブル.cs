using System.Collections.Generic;
using System.Linq;

namespace GreatPlayer.Models
{
    /// <summary>
    /// The keyword memo of each file (TblKeywords, one row a path); making one makes sure the table
    /// exists.
    /// </summary>
    public class キーワードテーブル : 統合テーブル
    {
        public キーワードテーブル()
        {
            SQLite実行.書く(SQLite実行.GreatPlayerDB, "create table if not exists TblKeywords (tPath TEXT PRIMARY KEY, tAlias TEXT, tKeywords TEXT);");
        }

        /// <summary>
        /// The memo of that file; "" when there is none.
        /// </summary>
        public string GetKeywords(string path)
        {
            return SQLite実行.読む(SQLite実行.GreatPlayerDB, "select tKeywords from TblKeywords where tPath = @p0;", data => data[0].ToString(), path)
                             .FirstOrDefault() ?? "";
        }

        /// <summary>
        /// Sets the memo of that file; "" (the user cleared it) removes the file's row.
        /// </summary>
        public void キーワードの追加(string path, string alias, string keywords)
        {
            if (keywords == "")
            {
                SQLite実行.書く(SQLite実行.GreatPlayerDB, "delete from TblKeywords where tPath = @p0;", path);
                return;
            }
            SQLite実行.書く(SQLite実行.GreatPlayerDB, "insert or replace into TblKeywords (tPath, tAlias, tKeywords) values (@p0, @p1, @p2);", path, alias, keywords);
        }

        /// <summary>
        /// Every file with a memo, with the heart its playlist items carry (0 when in none).
        /// </summary>
        public List<ファイル> 全文()
        {
            return SQLite実行.読む(SQLite実行.GreatPlayerDB,
                                   "select k.tPath, k.tAlias, k.tKeywords, coalesce((select p.iHeart from TblPhotos p where p.tPath = k.tPath limit 1), 0)" +
                                   " from TblKeywords k order by k.tPath;",
                                   data => new ファイル(data[0].ToString())
                                   {
                                       エイリアス = data[1].ToString(),
                                       メモ = data[2].ToString(),
                                       ハート = System.Convert.ToInt32(data[3])
                                   });
        }

        public void キーワードテーブルの全削除()
        {
            SQLite実行.書く(SQLite実行.GreatPlayerDB, "delete from TblKeywords;");
        }

        /// <summary>
        /// The memos kept by the older video library (DBV).
        /// </summary>
        public List<ファイル> ImportOld()
        {
            return new DBV().メモの全文();
        }

        public void キーワードテーブルに書き込み(List<ファイル> files)
        {
            foreach (ファイル file in files)
            {
                キーワードの追加(file.パス, file.エイリアス, file.メモ);
            }
        }
    }
}
