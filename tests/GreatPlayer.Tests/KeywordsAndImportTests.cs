/*
 * Each test gets a fresh folder with the tables made by 全てのテーブルの作成. The first test drives the memo
 * table from adding a memo to wiping it. The other two fill the databases of older players with
 * raw SQL, then check that DB and DBV read those rows back, sorted, as プレイリスツテーブル and フォトズテーブル.
 */
using System;
using System.Data.SQLite;
using System.Linq;
using GreatPlayer.Models;
using Xunit;

namespace GreatPlayer.Tests
{
    public class KeywordsAndImportTests : DatabaseTest
    {
        public KeywordsAndImportTests()
        {
            new 全てのテーブルの作成();
        }

        /// <summary>
        /// This builds the path as "&lt;ApplicationData&gt;\&lt;folder&gt;\&lt;folder&gt;.db" and
        /// inserts straight into that file. The insert fails unless the table already exists, so
        /// each test constructs DB or DBV before writing.
        /// </summary>
        private static void Write(string folder, string sql)
        {
            string file = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + folder + "\\" + folder + ".db";
            using var cn = new SQLiteConnection("Data Source=" + file);
            cn.Open();
            using var cmd = new SQLiteCommand(sql, cn);
            cmd.ExecuteNonQuery();
        }

        [Fact]
        public void MemosAreAddedReadListedClearedAndWiped()
        {
            var keywords = new キーワードテーブル();
            new フォトズテーブル().アイテムの追加(new フォトズテーブル { S_Path = "/v/a.mp4", I_Heart = 1 });

            // A path that has no memo gives an empty string, not null.
            Assert.Equal("", keywords.GetKeywords("/v/a.mp4"));
            keywords.キーワードの追加("/v/a.mp4", "A", "sea sun");
            keywords.キーワードの追加("/v/a.mp4", "A", "sea night");
            keywords.キーワードの追加("/v/b.mp4", "B", "forest");
            // The second memo for the same path replaces the first ("sea sun" becomes "sea
            // night"), so each path keeps at most one memo.
            Assert.Equal("sea night", keywords.GetKeywords("/v/a.mp4"));
            Assert.Equal("sea night", new DB操作().メモの内容("/v/a.mp4"));

            var all = new データベース操作().全文();
            // Hearts come from the フォトズ row of the same path: a.mp4 has one with I_Heart 1, while
            // b.mp4 has none and gets 0. ファイルネーム is the last segment of the path.
            Assert.Equal(new[] { ("/v/a.mp4", "A", "sea night", 1, "a.mp4"), ("/v/b.mp4", "B", "forest", 0, "b.mp4") },
                         all.Select(f => (f.パス, f.エイリアス, f.メモ, f.ハート, f.ファイルネーム)));

            // Writing an empty memo removes that path's row, which leaves only b.mp4 for
            // Assert.Single.
            keywords.キーワードの追加("/v/a.mp4", "A", "");
            Assert.Equal("", keywords.GetKeywords("/v/a.mp4"));
            Assert.Single(keywords.全文());

            keywords.キーワードテーブルの全削除();
            Assert.Empty(new キーワードテーブル().全文());
        }

        [Fact]
        public void OlderPlayerPlaylistsAndItemsComeBack()
        {
            new DB();
            Write("T_BGV", "insert into TblPlaylist values ('k2', 'second', 1), ('k1', 'first', 0);");
            Write("T_BGV", "insert into TblPhotos (tRegisterDateTime, tPath, iOrder, iHeart) values ('k1', '/b.mp4', 1, 1), ('k1', '/a.mp4', 0, 0), ('k2', '/c.mp4', 0, 0);");

            // The two playlists are inserted as k2 then k1, but they read back as k1 then k2, in
            // the order of their third column rather than the order they were inserted.
            var playlists = new DB().プレイリストの一覧を得る().Select(p => (プレイリスツテーブル)p).ToList();
            Assert.Equal(new[] { ("k1", "first"), ("k2", "second") }, playlists.Select(p => (p.S_RegisterDateTime, p.S_Alias)));
            var items = new DB().プレイリストの一覧を得る("k1").ToList();
            // Only k1's items come back, and they are sorted by iOrder (/a.mp4 at 0 before /b.mp4
            // at 1); the item of k2 is left out.
            Assert.Equal(new[] { ("/a.mp4", 0), ("/b.mp4", 1) }, items.Select(i => (i.S_Path, i.I_Heart)));
        }

        [Fact]
        public void OlderVideoLibraryPlaylistsItemsAndMemosComeBack()
        {
            new DBV();
            Write("TalbeDex_Video_Library", "insert into TblBigPlaylist values ('f1', 'Trips', 9, 0, 1);");
            Write("TalbeDex_Video_Library", "insert into TblCustom values ('f1', 'Trips', '/t/2.mkv', 'two', 0, 1, 0, '00:01:00'), ('f1', 'Trips', '/t/1.mkv', 'one', 0, 0, 1, '00:02:00');");
            Write("TalbeDex_Video_Library", "insert into TblMemo values ('/t/1.mkv', 'one', 'beach');");

            var playlist = (プレイリスツテーブル)(Playlist)new DBV().大プレイリストの全文().Single();
            Assert.Equal(("f1", "Trips", 1), (playlist.S_RegisterDateTime, playlist.S_Alias, playlist.I_Heart));
            var items = new DBV().カスタムの全文().Select(x => (フォトズテーブル)x).ToList();
            // The two rows are inserted as /t/2.mkv then /t/1.mkv, and they read back sorted by
            // I_Order, with each row's heart and play length carried over.
            Assert.Equal(new[] { ("f1", "/t/1.mkv", "one", 0, 1, "00:02:00"), ("f1", "/t/2.mkv", "two", 1, 0, "00:01:00") },
                         items.Select(i => (i.S_RegisterDateTime, i.S_Path, i.S_Alias, i.I_Order, i.I_Heart, i.S_PlayLength)));

            var keywords = new キーワードテーブル();
            // ImportOld reads the old library's TblMemo, and writing its result makes the memo
            // "beach" readable by path from the keyword table.
            keywords.キーワードテーブルに書き込み(keywords.ImportOld());
            Assert.Equal("beach", keywords.GetKeywords("/t/1.mkv"));
        }
    }
}
