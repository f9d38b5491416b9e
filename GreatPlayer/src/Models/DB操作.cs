using System.IO;
using System.Linq;

namespace GreatPlayer.Models
{
    /// <summary>
    /// The volume and wallpaper row of TblSettings; creating and writing it is 全てのテーブルの作成's.
    /// </summary>
    public class DB操作
    {
        /// <summary>
        /// The first database call at start-up: makes the folder, then the table with its default row.
        /// </summary>
        public void DBテーブル作成()
        {
            Directory.CreateDirectory(SQLite実行.GreatPlayerFolder);
            new 全てのテーブルの作成(false).SettingsのDBテーブル作成();
        }

        /// <summary>
        /// The stored row; a new DB項目 (volume 0, wallpaper 0) when there is none.
        /// </summary>
        public DB項目 GetDB各項目()
        {
            return SQLite実行.読む(SQLite実行.GreatPlayerDB, "select Volume, Background from TblSettings;",
                                   data => new DB項目() { Volume = System.Convert.ToInt32(data[0]), Background = System.Convert.ToInt32(data[1]) })
                             .FirstOrDefault() ?? new DB項目();
        }

        public void DB登録(bool イベント状態, int Val, int 壁紙)
        {
            new 全てのテーブルの作成(false).DB登録(イベント状態, Val, 壁紙);
        }

        /// <summary>
        /// The keyword memo of that file, from キーワードテーブル.
        /// </summary>
        public string メモの内容(string path)
        {
            return new キーワードテーブル().GetKeywords(path);
        }

        /// <summary>
        /// Moves a playlist's items (its key is their tRegisterDateTime) to another theme.
        /// </summary>
        public void DB更新Photos(int targetDB, string 登録日時)
        {
            SQLite実行.書く(SQLite実行.GreatPlayerDB, "update TblPhotos set iTargetDB = @p0 where tRegisterDateTime = @p1;", targetDB, 登録日時);
        }
    }
}
