/*
 * Reads the tables of the older video library's database in its own AppData folder. The
 * constructor first creates any missing table, so a select on a fresh or partial file returns an
 * empty list rather than an error. After that, each method opens the file, runs one select and
 * maps every row to a model object in a list.
 */
using System;
using System.Collections.Generic;

namespace GreatPlayer.Models
{
    /// <summary>
    /// The store of the older video library (%AppData%\TalbeDex_Video_Library) that the import menu
    /// reads: its large playlists, their custom items and the keyword memos. Making one makes sure
    /// the tables exist.
    /// </summary>
    public class DBV
    {
        private readonly string db_file = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\TalbeDex_Video_Library\\TalbeDex_Video_Library.db";

        public DBV()
        {
            // "if not exists" leaves an existing table and its rows untouched, so making a DBV
            // again keeps the stored data.
            SQLite実行.書く(db_file, "create table if not exists TblBigPlaylist (MyFolderID TEXT, MyFolderName TEXT, Color INTEGER, OrderNumber INTEGER, Heart INTEGER);");
            SQLite実行.書く(db_file, "create table if not exists TblCustom (MyFolderID TEXT, MyFolderName TEXT, FilePath TEXT, Alias TEXT, Color INTEGER, OrderNumber INTEGER, Heart INTEGER, PlayLength TEXT);");
            SQLite実行.書く(db_file, "create table if not exists TblMemo (FilePath TEXT, Alias TEXT, Memo TEXT);");
        }

        public IEnumerable<大マイプレイリスト> 大プレイリストの全文()
        {
            // Color is stored as an integer and cast to ConsoleColor, so 12 becomes
            // ConsoleColor.Red. A number outside the enum still casts without error.
            return SQLite実行.読む(db_file, "select MyFolderID, MyFolderName, Color, OrderNumber, Heart from TblBigPlaylist order by OrderNumber;",
                                   data => new 大マイプレイリスト(data[0].ToString(), data[1].ToString(), (ConsoleColor)Convert.ToInt32(data[2]),
                                                                 Convert.ToInt32(data[3]), Convert.ToInt32(data[4])));
        }

        public IEnumerable<マイプレイリスト> カスタムの全文()
        {
            // Ordering by MyFolderID, then OrderNumber, keeps each playlist's items together and
            // in their own order. For example, rows (b,2), (a,5), (b,1) come back as (a,5), (b,1),
            // (b,2).
            return SQLite実行.読む(db_file, "select MyFolderID, MyFolderName, FilePath, Alias, Color, OrderNumber, Heart, PlayLength from TblCustom order by MyFolderID, OrderNumber;",
                                   data => new マイプレイリスト(data[0].ToString(), data[1].ToString(), data[2].ToString(), data[3].ToString(),
                                                               (ConsoleColor)Convert.ToInt32(data[4]), Convert.ToInt32(data[5]), Convert.ToInt32(data[6]), data[7].ToString()));
        }

        /// <summary>
        /// The keyword memo of each file, for キーワードテーブル.ImportOld.
        /// </summary>
        public List<ファイル> メモの全文()
        {
            // There is no order clause, so rows come in the order SQLite returns them. Each path
            // goes through the ファイル constructor, which also fills in the file name.
            return SQLite実行.読む(db_file, "select FilePath, Alias, Memo from TblMemo;",
                                   data => new ファイル(data[0].ToString()) { エイリアス = data[1].ToString(), メモ = data[2].ToString() });
        }
    }
}
