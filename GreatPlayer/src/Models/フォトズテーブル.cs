using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace GreatPlayer.Models
{
    /// <summary>
    /// The items of the playlists (TblPhotos, made by 全てのテーブルの作成): an item's
    /// tRegisterDateTime is its playlist's key, iTargetDB its theme and iOrder its place in the list.
    /// A path's heart is kept on every row of that path. A targetDB of 0 asked of the methods below
    /// means every store, as the page's 全プレイリスト表示(0) does.
    /// </summary>
    public class フォトズテーブル : 表示テーブル
    {
        private const string テーブル名 = "TblPhotos";

        public void アイテムの追加(フォトズテーブル item)
        {
            アイテムの追加(new List<フォトズテーブル>() { item });
        }

        /// <summary>
        /// Writes all the items in one transaction.
        /// </summary>
        public void アイテムの追加(List<フォトズテーブル> items)
        {
            SQLite実行.書く(SQLite実行.GreatPlayerDB, "insert into TblPhotos (" + 列 + ") values (" + 値 + ");", items.Select(x => x.行の値()));
        }

        /// <summary>
        /// Deletes one row of that item: the same playlist key and path. A path twice in a playlist
        /// keeps its other row.
        /// </summary>
        public void アイテムの削除(フォトズテーブル item)
        {
            書く("delete from TblPhotos where rowid = (select rowid from TblPhotos where tRegisterDateTime = @p0 and tPath = @p1 limit 1);",
                 item.S_RegisterDateTime, item.S_Path);
        }

        /// <summary>
        /// Records a play on the rows of that theme and path: the play time and count.
        /// </summary>
        public void アイテムの更新(int targetDB, フォトズテーブル item)
        {
            書く("update TblPhotos set tPlayDateTime = @p0, iPlayCount = @p1 where (@p2 = 0 or iTargetDB = @p2) and tPath = @p3;",
                 item.S_PlayDateTime, item.I_PlayCount, targetDB, item.S_Path);
        }

        public bool 既に登録されている(int targetDB, string path)
        {
            return 読む("select " + 列 + " from TblPhotos where (@p0 = 0 or iTargetDB = @p0) and tPath = @p1;", targetDB, path).Count > 0;
        }

        /// <summary>
        /// Deletes every item of one playlist, before the playlist is written again.
        /// </summary>
        public void アイテムのごみ掃除(string 登録日時)
        {
            書く("delete from TblPhotos where tRegisterDateTime = @p0;", 登録日時);
        }

        public ObservableCollection<フォトズテーブル> フォトズの一覧を得る(int targetDB, string 登録日時)
        {
            return new ObservableCollection<フォトズテーブル>(
                読む("select " + 列 + " from TblPhotos where (@p0 = 0 or iTargetDB = @p0) and tRegisterDateTime = @p1 order by iOrder;", targetDB, 登録日時));
        }

        public IEnumerable<フォトズテーブル> プレイリスト名からフォトズの一覧を得る(string 登録日時)
        {
            return 読む("select " + 列 + " from TblPhotos where tRegisterDateTime = @p0 order by iOrder;", 登録日時);
        }

        /// <summary>
        /// Every row of that path; [0].I_Heart is its heart.
        /// </summary>
        public List<フォトズテーブル> お気に入りレベルの取得(string path)
        {
            return 読む("select " + 列 + " from TblPhotos where tPath = @p0;", path);
        }

        /// <summary>
        /// Writes the item's heart to every row of its path.
        /// </summary>
        public void ハートの書き換え(フォトズテーブル item)
        {
            書く("update TblPhotos set iHeart = @p0 where tPath = @p1;", item.I_Heart, item.S_Path);
        }

        /// <summary>
        /// The player's heart button: 0 becomes 1, and 1 or anything else becomes 0, on the item
        /// passed in (the player redraws from it) and on every row of its path.
        /// </summary>
        public void ハートを付ける外す(フォトズテーブル item, int playlistIndex)
        {
            item.I_Heart = item.I_Heart == 0 ? 1 : 0;
            ハートの書き換え(item);
        }

        public List<フォトズテーブル> ハートが付いたフォトズの一覧を得る(int targetDB)
        {
            return 読む("select " + 列 + " from TblPhotos where (@p0 = 0 or iTargetDB = @p0) and iHeart = 1;", targetDB);
        }

        public フォトズテーブル フォトズテーブルの全コピー(フォトズテーブル item)
        {
            フォトズテーブル copy = new フォトズテーブル();
            copy.全項目をコピー(item);
            return copy;
        }

        public void フォトズテーブルの全削除(int targetDB)
        {
            書く("delete from TblPhotos where iTargetDB = @p0;", targetDB);
        }

        public IEnumerable<フォトズテーブル> フォトズテーブルの全取得()
        {
            return 読む("select " + 列 + " from TblPhotos;");
        }

        /// <summary>
        /// Every item, the newest registration first.
        /// </summary>
        public List<フォトズテーブル> 最近追加された曲の取得()
        {
            return 読む("select " + 列 + " from TblPhotos order by tRegisterDateTime desc;");
        }

        public void 登録日時の表現を統一する()
        {
            登録日時の表現を統一する(テーブル名);
        }

        public static explicit operator フォトズテーブル(再生情報テーブル x)
        {
            フォトズテーブル item = new フォトズテーブル();
            item.全項目をコピー(x);
            return item;
        }

        public static explicit operator フォトズテーブル(Photo x)
        {
            return new フォトズテーブル() { S_Alias = x.Title, S_Path = x.Url, I_Order = x.Number };
        }

        public static explicit operator フォトズテーブル(マイプレイリスト x)
        {
            return new フォトズテーブル()
            {
                S_RegisterDateTime = x.マイフォルダID,
                S_Path = x.ファイルパス,
                S_Alias = x.エイリアス,
                I_Order = x.順番,
                I_Heart = x.ハート,
                S_PlayLength = x.再生時間
            };
        }

        public static explicit operator フォトズテーブル(string path)
        {
            return new フォトズテーブル() { S_Path = path, S_Alias = Path.GetFileName(path) };
        }

        private void 書く(string query, params object[] values)
        {
            SQLite実行.書く(SQLite実行.GreatPlayerDB, query, values);
        }

        private List<フォトズテーブル> 読む(string query, params object[] values)
        {
            return SQLite実行.読む(SQLite実行.GreatPlayerDB, query, 表示テーブル.読む<フォトズテーブル>, values);
        }
    }
}
