/*
 * Tests table creation at startup and the play-history store, which counts plays by path and
 * orders them. Creating all tables twice must still give one of each table and a single seeded
 * settings row with volume 50.
 */
using System.Linq;
using System.Threading;
using GreatPlayer.Models;
using Xunit;

namespace GreatPlayer.Tests
{
    public class StartupTablesTests : DatabaseTest
    {
        [Fact]
        public void CreatesEveryTableAndSeedsSettingsOnce()
        {
            new 全てのテーブルの作成();
            new 全てのテーブルの作成();

            foreach (var table in new[] { "TblSettings", "TblResume", "TblPlayInfo", "TblPlaylists", "TblPhotos" })
            {
                Assert.Equal(1, Scalar($"select count(*) from sqlite_master where type='table' and name='{table}'"));
            }
            Assert.Equal(1, Scalar("select count(*) from TblSettings"));
            Assert.Equal(50, Scalar("select Volume from TblSettings"));
        }

        [Fact]
        public void PlayHistoryCountsOrdersAndClears()
        {
            new 全てのテーブルの作成();
            var history = new 再生情報テーブル();
            // The apostrophe checks that a quote in a path is stored and matched like any other
            // character.
            history.再生しました("/media/a'b.mp4");
            // The short sleeps give each play a distinct time, so the recency order is fixed.
            Thread.Sleep(5);
            history.再生しました("/media/b.mp3");
            Thread.Sleep(5);
            history.再生しました("/media/a'b.mp4");
            Thread.Sleep(5);
            history.再生しました("/media/c.mp3");

            Assert.Equal(2, history.Get再生回数("/media/a'b.mp4"));
            Assert.Equal(0, history.Get再生回数("/media/none.mp4"));
            // a'b leads with 2 plays; c and b tie at 1, and c, played later, comes first.
            Assert.Equal(new[] { "/media/a'b.mp4", "/media/c.mp3", "/media/b.mp3" },
                         history.再生回数TOP順の取得().Select(r => r.S_Path));
            Assert.Equal(new[] { "/media/c.mp3", "/media/a'b.mp4", "/media/b.mp3" },
                         history.最近再生されたTOP100の取得().Select(r => r.S_Path));

            history.テーブルの全削除();
            Assert.Empty(history.最近再生されたTOP100の取得());
        }

        [Fact]
        public void FirstPlayOnAFreshDatabaseMakesTheHistoryTable()
        {
            var history = new 再生情報テーブル();
            // No tables are created first, yet the first play is enough for the count to read 1.
            history.再生しました("/media/a.mp4");
            Assert.Equal(1, history.Get再生回数("/media/a.mp4"));
        }
    }
}
