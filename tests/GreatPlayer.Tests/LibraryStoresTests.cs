/*
 * Exercises the photo-table and playlist-table stores against a database whose tables are created
 * before each test. The tests check the stores only through their public methods. Rows go in
 * through the Item helper and are read back through listing queries, and the assertions pin down
 * the listing order and how themes filter it. Several tests make a new store instance for each
 * call, so everything checked lives in the database and not in object fields. The cases cover
 * ordering, per-row deletes, shared hearts, copies, per-theme playlists, key unification and
 * moving a playlist to another theme.
 */
using System.Linq;
using GreatPlayer.Models;
using Xunit;

namespace GreatPlayer.Tests
{
    public class LibraryStoresTests : DatabaseTest
    {
        /// <summary>
        /// Builds a row whose alias equals its path, so listings can be compared by path alone; the
        /// heart defaults to 0.
        /// </summary>
        private static フォトズテーブル Item(int target, string key, string path, int order, int heart = 0) =>
            new フォトズテーブル { I_TargetDB = target, S_RegisterDateTime = key, S_Path = path, S_Alias = path, I_Order = order, I_Heart = heart };

        public LibraryStoresTests()
        {
            // xUnit builds a new instance for every test, so each test here starts with all tables
            // created.
            new 全てのテーブルの作成();
        }

        [Fact]
        public void PlaylistItemsOfEveryThemeListInOrderAndAreUpdatedDeletedOneRowAtATimeAndCleanedPerPlaylist()
        {
            var photos = new フォトズテーブル();
            // k1 is inserted out of order (/b with order 1 before /a with order 0) and k2 holds /a
            // twice, so the checks below cover sorting by I_Order and deletes that remove one row.
            photos.アイテムの追加(new[] { Item(0, "k1", "/b.mp4", 1), Item(0, "k1", "/a.mp4", 0), Item(0, "k2", "/a.mp4", 0), Item(0, "k2", "/a.mp4", 1) }.ToList());
            photos.アイテムの追加(Item(50, "k3", "/c.mp4", 0));

            // The result follows I_Order, not insertion order.
            Assert.Equal(new[] { "/a.mp4", "/b.mp4" }, photos.フォトズの一覧を得る(0, "k1").Select(x => x.S_Path));
            Assert.Equal(new[] { "/a.mp4", "/b.mp4" }, photos.プレイリスト名からフォトズの一覧を得る("k1").Select(x => x.S_Path));
            Assert.True(photos.既に登録されている(0, "/b.mp4"));
            // /c is stored under theme 50, yet theme-0 queries find it, while a theme-50 query
            // does not see the theme-0 row /b; theme 0 is asserted to span every theme.
            Assert.False(photos.既に登録されている(50, "/b.mp4"));
            Assert.True(photos.既に登録されている(0, "/c.mp4"));
            Assert.Equal(new[] { "/c.mp4" }, photos.フォトズの一覧を得る(0, "k3").Select(x => x.S_Path));

            var played = Item(0, "other", "/a.mp4", 9);
            played.I_PlayCount = 4;
            played.S_PlayDateTime = "2026-01-02 03:04:05.006";
            // The argument carries a different key and order, yet the stored /a row of k1 keeps
            // order 0 and key k1 and takes only the play count and play time.
            photos.アイテムの更新(0, played);
            var row = photos.フォトズの一覧を得る(0, "k1").First();
            Assert.Equal((4, "2026-01-02 03:04:05.006", 0, "k1"), (row.I_PlayCount, row.S_PlayDateTime, row.I_Order, row.S_RegisterDateTime));

            photos.アイテムの削除(Item(0, "k1", "/a.mp4", 0));
            Assert.Equal(new[] { "/b.mp4" }, photos.フォトズの一覧を得る(0, "k1").Select(x => x.S_Path));
            // k2 holds /a twice, so one delete leaves exactly one of them.
            photos.アイテムの削除(Item(0, "k2", "/a.mp4", 0));
            Assert.Single(photos.フォトズの一覧を得る(0, "k2"));

            // Cleaning is keyed by playlist: k1 empties while k2 keeps its row.
            photos.アイテムのごみ掃除("k1");
            Assert.Empty(photos.フォトズの一覧を得る(0, "k1"));
            Assert.Single(photos.フォトズの一覧を得る(0, "k2"));

            // Deleting theme 0 keeps the theme-50 row, unlike listing with theme 0, which returned
            // it.
            photos.フォトズテーブルの全削除(0);
            Assert.Equal(new[] { "/c.mp4" }, photos.フォトズテーブルの全取得().Select(x => x.S_Path));
        }

        [Fact]
        public void HeartsAreSharedByEveryRowOfAPath()
        {
            var photos = new フォトズテーブル();
            photos.アイテムの追加(new[] { Item(0, "k1", "/a.mp4", 0), Item(0, "k2", "/a.mp4", 0), Item(0, "k2", "/b.mp4", 1, -1) }.ToList());

            // The heart is written by path, so both /a rows, in k1 and in k2, take the value 1.
            photos.ハートの書き換え(Item(0, "k1", "/a.mp4", 0, 1));
            Assert.All(photos.お気に入りレベルの取得("/a.mp4"), x => Assert.Equal(1, x.I_Heart));
            // /b, at -1, is left out of the hearted list.
            Assert.Equal(new[] { "/a.mp4", "/a.mp4" }, photos.ハートが付いたフォトズの一覧を得る(0).Select(x => x.S_Path));

            var playing = Item(0, "k2", "/b.mp4", 1, -1);
            // Toggling changes the passed object: -1 becomes 0, 0 becomes 1, and 1 becomes 0
            // again; the last two values are also read back from the store for /b.
            photos.ハートを付ける外す(playing, 0);
            Assert.Equal(0, playing.I_Heart);
            photos.ハートを付ける外す(playing, 0);
            Assert.Equal(1, playing.I_Heart);
            Assert.Equal(1, photos.お気に入りレベルの取得("/b.mp4")[0].I_Heart);
            photos.ハートを付ける外す(playing, 0);
            Assert.Equal(0, photos.お気に入りレベルの取得("/b.mp4")[0].I_Heart);
        }

        [Fact]
        public void FullCopyAndNewestFirstKeepEveryField()
        {
            var photos = new フォトズテーブル();
            var item = Item(2, "2024-05-01 10:00:00.000", "/x.mkv", 3, 1);
            item.S_Keyword = "memo";
            item.R_PlayLength = 12.5;
            item.I_PlayCount = 7;
            // The copy is a separate object whose listed fields all match the source.
            var copy = photos.フォトズテーブルの全コピー(item);
            Assert.NotSame(item, copy);
            Assert.Equal((2, "/x.mkv", 3, 1, "memo", 12.5, 7), (copy.I_TargetDB, copy.S_Path, copy.I_Order, copy.I_Heart, copy.S_Keyword, copy.R_PlayLength, copy.I_PlayCount));

            photos.アイテムの追加(item);
            photos.アイテムの追加(Item(0, "2025-01-01 00:00:00.000", "/new.mkv", 0));
            // Newest first follows the key text: the 2025 key comes before the 2024 one, and the
            // older row keeps its length, keyword and play count.
            var newest = photos.最近追加された曲の取得();
            Assert.Equal(new[] { "/new.mkv", "/x.mkv" }, newest.Select(x => x.S_Path));
            Assert.Equal((12.5, "memo", 7), (newest[1].R_PlayLength, newest[1].S_Keyword, newest[1].I_PlayCount));
        }

        [Fact]
        public void PlaylistsAreKeptPerThemeInTheOrderWritten()
        {
            var playlists = new プレイリスツテーブル();
            // The cast maps Title to S_Alias and P_Name to S_RegisterDateTime, as the reads below
            // show; Number 5 followed by 0 still lists in the order written.
            playlists.プレイリスツアイテムの追加(0, (プレイリスツテーブル)new Playlist { P_Name = "k2", Title = "second", Number = 5 });
            playlists.プレイリスツアイテムの追加(0, (プレイリスツテーブル)new Playlist { P_Name = "k1", Title = "first", Number = 0 });
            playlists.プレイリスツアイテムの追加(1, (プレイリスツテーブル)new Playlist { P_Name = "k3", Title = "other", Number = 0 });

            Assert.Equal(new[] { "second", "first" }, playlists.プレイリストの一覧を得る(0).Select(x => x.S_Alias));
            Assert.Equal(new[] { "k3" }, playlists.プレイリストの一覧を得る(1).Select(x => x.S_RegisterDateTime));

            // Both delete calls clear one theme and leave the other untouched.
            playlists.プレイリスツテーブルの削除(0);
            Assert.Empty(playlists.プレイリストの一覧を得る(0));
            Assert.Single(playlists.プレイリストの一覧を得る(1));
            playlists.プレイリスツテーブルの全削除(1);
            Assert.Empty(playlists.プレイリストの一覧を得る(1));
        }

        [Fact]
        public void KeysWithAColonBeforeTheMillisecondsAreUnified()
        {
            // This key has a colon before the milliseconds; /b below already uses a dot and must
            // stay reachable by its own key.
            new プレイリスツテーブル().プレイリスツアイテムの追加(0, new プレイリスツテーブル { S_RegisterDateTime = "2024-05-01 10:00:00:123" });
            new フォトズテーブル().アイテムの追加(Item(0, "2024-05-01 10:00:00:123", "/a.mp4", 0));
            new フォトズテーブル().アイテムの追加(Item(0, "2024-05-01 10:00:00.456", "/b.mp4", 1));

            // Both tables are unified so the playlist key and its items still match: 10:00:00:123
            // becomes 10:00:00.123 in each.
            new フォトズテーブル().登録日時の表現を統一する();
            new プレイリスツテーブル().登録日時の表現を統一する();

            string key = new プレイリスツテーブル().プレイリストの一覧を得る(0).Single().S_RegisterDateTime;
            Assert.Equal("2024-05-01 10:00:00.123", key);
            Assert.Equal(new[] { "/a.mp4" }, new フォトズテーブル().フォトズの一覧を得る(0, key).Select(x => x.S_Path));
            Assert.Single(new フォトズテーブル().フォトズの一覧を得る(0, "2024-05-01 10:00:00.456"));
        }

        [Fact]
        public void PastingAPlaylistMovesItsItemsToTheTheme()
        {
            new フォトズテーブル().アイテムの追加(Item(0, "k1", "/a.mp4", 0));
            // Moves the k1 items to theme 2; a theme-0 listing still returns the row, now with
            // I_TargetDB 2.
            new DB操作().DB更新Photos(2, "k1");
            Assert.Equal(2, new フォトズテーブル().フォトズの一覧を得る(0, "k1").Single().I_TargetDB);
            Assert.Single(new フォトズテーブル().フォトズの一覧を得る(2, "k1"));
        }
    }
}
