/*
 * Checks three settings stores (volume and wallpaper, option flags, resume positions) by writing
 * values and reading them back. Repeated writes replace the single stored row rather than add one,
 * as the row counts read through Scalar confirm.
 */
using System.IO;
using GreatPlayer.Models;
using Xunit;

namespace GreatPlayer.Tests
{
    public class SettingsStoresTests : DatabaseTest
    {
        [Fact]
        public void VolumeAndWallpaperStartAtDefaultsAndRoundTrip()
        {
            var settings = new DB操作();
            // Before any write the defaults read back as volume 50 and background 0.
            settings.DBテーブル作成();
            Assert.Equal(50, settings.GetDB各項目().Volume);
            Assert.Equal(0, settings.GetDB各項目().Background);

            settings.DB登録(false, 30, 7);
            // With イベント状態 true the stored values stay 30 and 7, and recreating all tables
            // afterwards neither resets them nor adds a row.
            settings.DB登録(イベント状態: true, Val: 99, 1);
            new 全てのテーブルの作成();

            Assert.Equal(30, settings.GetDB各項目().Volume);
            Assert.Equal(7, settings.GetDB各項目().Background);
            Assert.Equal(1, Scalar("select count(*) from TblSettings"));
        }

        [Fact]
        public void OptionsDefaultOffThenUpsertReplacesTheRow()
        {
            var options = new DB2操作();
            options.DBテーブル作成();
            var none = options.GetDB各項目();
            Assert.Equal((0, 0, 0), (none.IntJoyStick, none.IntITunesAuto, none.IntBtmCtrlAuto));

            options.DBデータUPSERT(new DB2項目 { ID = 0, IntJoyStick = 1, IntITunesAuto = 1, IntBtmCtrlAuto = 0 });
            // Both writes use ID 0, so the second replaces the first: the flags read 1, 0, 1 and
            // the table holds one row.
            options.DBデータUPSERT(new DB2項目 { ID = 0, IntJoyStick = 1, IntITunesAuto = 0, IntBtmCtrlAuto = 1 });

            var item = options.GetDB各項目();
            Assert.Equal((1, 0, 1), (item.IntJoyStick, item.IntITunesAuto, item.IntBtmCtrlAuto));
            Assert.Equal(1, Scalar("select count(*) from TblOptions"));
        }

        [Fact]
        public void ResumeRowsUpsertReadDeleteAndDropBrokenLinks()
        {
            new 全てのテーブルの作成();
            string kept = Path.Combine(Root, "kept.mp4");
            // Only kept exists on disk; gone is never written, which is what the broken-link
            // cleanup acts on.
            File.WriteAllText(kept, "");
            string gone = Path.Combine(Root, "gone.mp4");
            var resume = new DBレジューム操作();

            Assert.False(resume.IsExists(kept));
            // A path with no row reads as position 0.
            Assert.Equal(0, resume.GetDBレジューム各項目(kept).Position);
            resume.レジュームリストの更新(true, 700000, new DBレジューム各項目 { Path = kept, Position = 0.25, A = 0.1, B = 0.2 });
            // The second write for kept wins: position 0.5 and B 0.3.
            resume.レジュームリストの更新(true, 700000, new DBレジューム各項目 { Path = kept, Position = 0.5, A = 0.1, B = 0.3 });
            resume.レジュームリストの更新(true, 700000, new DBレジューム各項目 { Path = gone, Position = 0.75 });

            var row = resume.GetDBレジューム各項目(kept);
            Assert.True(resume.IsExists(kept));
            Assert.Equal((0.5, 0.1, 0.3), (row.Position, row.A, row.B));

            resume.リンク切れの削除();
            Assert.True(resume.IsExists(kept));
            Assert.False(resume.IsExists(gone));

            resume.DB削除(kept);
            Assert.False(resume.IsExists(kept));
        }
    }
}
