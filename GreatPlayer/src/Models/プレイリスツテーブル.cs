using System.Collections.Generic;
using System.Data.SQLite;

namespace GreatPlayer.Models
{
    /// <summary>
    /// The playlists of each theme (TblPlaylists, made by 全てのテーブルの作成): S_RegisterDateTime is
    /// the key its items carry, iTargetDB the theme and iOrder its place in the theme's list.
    /// </summary>
    public class プレイリスツテーブル : 表示テーブル
    {
        private const string テーブル名 = "TblPlaylists";

        public IEnumerable<プレイリスツテーブル> プレイリストの一覧を得る(int targetDB)
        {
            return SQLite実行.読む(SQLite実行.GreatPlayerDB, "select " + 列 + " from TblPlaylists where iTargetDB = @p0 order by iOrder;", 表示テーブル.読む<プレイリスツテーブル>, targetDB);
        }

        /// <summary>
        /// Appends the playlist to that theme: it is stored under targetDB, after the ones
        /// already there, so a theme written again in list order reads back in that order.
        /// </summary>
        public void プレイリスツアイテムの追加(int targetDB, プレイリスツテーブル item)
        {
            object[] values = item.行の値();
            values[0] = targetDB;
            values[3] = SQLite実行.読む(SQLite実行.GreatPlayerDB, "select count(*) from TblPlaylists where iTargetDB = @p0;",
                                      data => System.Convert.ToInt32(data[0]), targetDB)[0];
            SQLite実行.書く(SQLite実行.GreatPlayerDB, "insert into TblPlaylists (" + 列 + ") values (" + 値 + ");", values);
        }

        /// <summary>
        /// Deletes the theme's playlists before its list is written again.
        /// </summary>
        public void プレイリスツテーブルの削除(int targetDB)
        {
            SQLite実行.書く(SQLite実行.GreatPlayerDB, "delete from TblPlaylists where iTargetDB = @p0;", targetDB);
        }

        public void プレイリスツテーブルの全削除(int targetDB)
        {
            プレイリスツテーブルの削除(targetDB);
        }

        public void 登録日時の表現を統一する()
        {
            登録日時の表現を統一する(テーブル名);
        }

        public static explicit operator プレイリスツテーブル(Playlist x)
        {
            return new プレイリスツテーブル() { S_RegisterDateTime = x.P_Name, S_Alias = x.Title, I_Order = x.Number, I_Heart = x.Heart };
        }
    }
}
