using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GreatPlayer.Models
{
    /// <summary>
    /// A resume row of TblResume: the position (0..1 of the length) and the A-B repeat points.
    /// </summary>
    public class DBレジューム各項目
    {
        public string Path { get; set; }
        public double Position { get; set; }
        public double A { get; set; }
        public double B { get; set; }
    }

    /// <summary>
    /// Resume positions of long media; TblResume is created by 全てのテーブルの作成.
    /// </summary>
    public class DBレジューム操作
    {
        public bool IsExists(string path)
        {
            return 読む("select * from TblResume where Path = @p0;", path).Count > 0;
        }

        /// <summary>
        /// The row of that path; an empty one (position 0) when there is none.
        /// </summary>
        public DBレジューム各項目 GetDBレジューム各項目(string path)
        {
            return 読む("select * from TblResume where Path = @p0;", path).FirstOrDefault() ?? new DBレジューム各項目() { Path = path };
        }

        /// <summary>
        /// Inserts or replaces the row of item.Path; the caller has already checked the length.
        /// </summary>
        public void レジュームリストの更新(bool 記録, long 総再生長, DBレジューム各項目 item)
        {
            SQLite実行.書く(SQLite実行.GreatPlayerDB, "insert or replace into TblResume (Path, Position, A, B) values (@p0, @p1, @p2, @p3);",
                            item.Path, item.Position, item.A, item.B);
        }

        public void DB削除(string path)
        {
            SQLite実行.書く(SQLite実行.GreatPlayerDB, "delete from TblResume where Path = @p0;", path);
        }

        /// <summary>
        /// Deletes the rows whose file no longer exists.
        /// </summary>
        public void リンク切れの削除()
        {
            foreach (DBレジューム各項目 item in 読む("select * from TblResume;").Where(x => !File.Exists(x.Path)))
            {
                DB削除(item.Path);
            }
        }

        private List<DBレジューム各項目> 読む(string query, params object[] values)
        {
            return SQLite実行.読む(SQLite実行.GreatPlayerDB, query, data => new DBレジューム各項目()
            {
                Path = data["Path"].ToString(),
                Position = System.Convert.ToDouble(data["Position"]),
                A = System.Convert.ToDouble(data["A"]),
                B = System.Convert.ToDouble(data["B"])
            }, values);
        }
    }
}
