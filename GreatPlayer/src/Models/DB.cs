using System.Collections.Generic;

namespace GreatPlayer.Models
{
    /// <summary>
    /// The store of the older player library (%AppData%\T_BGV) that the import menu reads: its
    /// playlists, and their items laid out as TblPhotos. Making one makes sure both tables exist.
    /// </summary>
    public class DB
    {
        private readonly string db_file = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\T_BGV\\T_BGV.db";

        public DB()
        {
            SQLite実行.書く(db_file, "create table if not exists TblPlaylist (P_Name TEXT, Title TEXT, Number INTEGER);");
            SQLite実行.書く(db_file, "create table if not exists TblPhotos (" + 表示テーブル.列 + ");");
        }

        public IEnumerable<Playlist> プレイリストの一覧を得る()
        {
            return SQLite実行.読む(db_file, "select P_Name, Title, Number from TblPlaylist order by Number;",
                                   data => new Playlist() { P_Name = data[0].ToString(), Title = data[1].ToString(), Number = System.Convert.ToInt32(data[2]) });
        }

        /// <summary>
        /// The items of the playlist with that key, in their order.
        /// </summary>
        public IEnumerable<フォトズテーブル> プレイリストの一覧を得る(string 登録日時)
        {
            return SQLite実行.読む(db_file, "select " + 表示テーブル.列 + " from TblPhotos where tRegisterDateTime = @p0 order by iOrder;", 表示テーブル.読む<フォトズテーブル>, 登録日時);
        }
    }
}
