/*
 * Keeps the options of the options window in one row of TblOptions in the GreatPlayer database.
 * DBテーブル作成 makes the folder and the table. GetDB各項目 and DBデータUPSERT read and write that table and
 * expect it to exist. GetDB各項目 reads the row with ID 0 and falls back to all zeros when it is
 * missing. DBデータUPSERT writes an item back over the row with the same ID.
 */
using System.IO;
using System.Linq;

namespace GreatPlayer.Models
{
    /// <summary>
    /// The options row (ID 0); each value is 1 for on.
    /// </summary>
    public class DB2項目
    {
        public int ID { get; set; }
        public int IntJoyStick { get; set; }
        public int IntITunesAuto { get; set; }
        public int IntBtmCtrlAuto { get; set; }
    }

    /// <summary>
    /// The options of WinOptions, kept in TblOptions.
    /// </summary>
    public class DB2操作
    {
        public void DBテーブル作成()
        {
            // The folder comes first, since SQLite cannot create the database file inside a
            // missing folder.
            Directory.CreateDirectory(SQLite実行.GreatPlayerFolder);
            SQLite実行.書く(SQLite実行.GreatPlayerDB,
                            "create table if not exists TblOptions (" +
                            "ID INTEGER PRIMARY KEY" +
                            ",IntJoyStick INTEGER" +
                            ",IntITunesAuto INTEGER" +
                            ",IntBtmCtrlAuto INTEGER);");
        }

        /// <summary>
        /// Never null: the stored row, or all options off when there is none.
        /// </summary>
        public DB2項目 GetDB各項目()
        {
            // Only the ID 0 row is read; rows under any other ID are ignored.
            return SQLite実行.読む(SQLite実行.GreatPlayerDB, "select IntJoyStick, IntITunesAuto, IntBtmCtrlAuto from TblOptions where ID = 0;",
                                   data => new DB2項目()
                                   {
                                       IntJoyStick = System.Convert.ToInt32(data[0]),
                                       IntITunesAuto = System.Convert.ToInt32(data[1]),
                                       IntBtmCtrlAuto = System.Convert.ToInt32(data[2])
                                   })
                             .FirstOrDefault() ?? new DB2項目();
        }

        public void DBデータUPSERT(DB2項目 item)
        {
            // ID is the primary key, so "insert or replace" overwrites the row with the same ID.
            // An item whose ID is left at its default 0 lands on the row GetDB各項目 reads.
            SQLite実行.書く(SQLite実行.GreatPlayerDB,
                            "insert or replace into TblOptions (ID, IntJoyStick, IntITunesAuto, IntBtmCtrlAuto) values (@p0, @p1, @p2, @p3);",
                            item.ID, item.IntJoyStick, item.IntITunesAuto, item.IntBtmCtrlAuto);
        }
    }
}
