/*
 * Keeps a play history per file path in the TblPlayInfo table of GreatPlayer.db under
 * ApplicationData. 再生しました is the write entry: it creates the folder and table if needed and asks
 * Exist whether the path has a row. It then either inserts a row with play count 1 or bumps the
 * count and timestamp through アイテムの更新. The read methods return whole rows, ordered by last play or
 * by play count, or single values for one path; when the table is absent they return an empty
 * list, 0 or "". Each database call opens and closes its own connection.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;

namespace GreatPlayer.Models
{

    /// <summary>
    /// 再生履歴クラス
    /// </summary>
    public class 再生情報テーブル : 統合テーブル
    {
        /// <summary>
        /// The create and query strings spell TblPlayInfo inline; this constant is only passed to
        /// the Is_table checks.
        /// </summary>
        private const string テーブル名 = "TblPlayInfo";
        private const string db_GP = "GreatPlayer";

        private readonly string db_folder_GP = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\" + db_GP;
        /// <summary>
        /// The same path that 全てのテーブルの作成 uses, so both classes share one database file.
        /// </summary>
        private readonly string db_file_GP = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\" + db_GP + "\\" + db_GP + ".db";

        /// <summary>
        /// Each instance also serves as one row, both when rows are read back and when one is
        /// inserted.
        /// </summary>
        public 再生情報テーブル()
        {
        }
        /// <summary>
        /// Empties TblPlayInfo inside a transaction. There is no Is_table check, so the table must
        /// already exist or the delete throws.
        /// </summary>
        public void テーブルの全削除()
        {
            // Opens the shared database file directly; no folder or table is created here.
            using (SQLiteConnection cn = new SQLiteConnection("Data Source=" + db_file_GP))
            {
                cn.Open();
                using (SQLiteTransaction sqlTransaction = cn.BeginTransaction())
                {
                    using (SQLiteCommand cmd = cn.CreateCommand())
                    {
                        cmd.CommandText = " delete from TblPlayInfo ;";
                        cmd.ExecuteNonQuery();
                    }
                    sqlTransaction.Commit();
                }
                cn.Close();
            }
        }


        /// <summary>
        /// Despite its name, it applies no limit: every row is returned, most recent play first.
        /// </summary>
        public List<再生情報テーブル> 最近再生されたTOP100の取得()
        {
            List<再生情報テーブル> table = new List<再生情報テーブル>();
            // Checks for the table first, so a fresh database yields an empty list instead of an
            // error.
            if (!Is_table(db_file_GP, テーブル名))
            {
                return table;
            }
            using (SQLiteConnection cn = new SQLiteConnection("Data Source=" + db_file_GP))
            {
                cn.Open();
                using (SQLiteCommand cmd = cn.CreateCommand())
                {
                    // tPlayDateTime is text in yyyy-MM-dd HH:mm:ss.fff form, so the descending
                    // text sort is also a descending time sort.
                    cmd.CommandText = " select *  from TblPlayInfo order by tPlayDateTime DESC;";
                    using (SQLiteDataReader data = cmd.ExecuteReader())
                    {
                        while (data.Read())
                        {
                            再生情報テーブル sql = new 再生情報テーブル();
                            // select * returns columns in create order, and each index from 0 to
                            // 28 here matches that order; adding or moving a column means
                            // renumbering these reads.
                            sql.I_TargetDB = 整数(data, 0);
                            sql.I_PlaylistsNo = 整数(data, 1);
                            sql.S_RegisterDateTime = 文字(data, 2);
                            sql.I_Order = 整数(data, 3);
                            sql.S_Path = 文字(data, 4);
                            sql.S_ParentName = 文字(data, 5);
                            sql.S_Name = 文字(data, 6);
                            sql.S_Alias = 文字(data, 7);
                            sql.S_Keyword = 文字(data, 8);
                            sql.S_Keyword2 = 文字(data, 9);
                            sql.S_PlayLength = 文字(data, 10);
                            // 実数 and 整数 parse the cell's text, so a NULL or non-numeric cell
                            // throws FormatException and aborts the whole read.
                            sql.R_PlayLength = 実数(data, 11);
                            sql.S_PlayStage = 文字(data, 12);
                            sql.R_PlayStage = 実数(data, 13);
                            sql.I_Heart = 整数(data, 14);
                            sql.I_ColorA = 整数(data, 15);
                            sql.I_ColorR = 整数(data, 16);
                            sql.I_ColorG = 整数(data, 17);
                            sql.I_ColorB = 整数(data, 18);
                            // tPlayDateTime at index 19 and iPlayCount at index 20 are the two
                            // columns the orderings use.
                            sql.S_PlayDateTime = 文字(data, 19);
                            sql.I_PlayCount = 整数(data, 20);
                            sql.I_SoundVolume = 整数(data, 21);
                            sql.I_EQNumber = 整数(data, 22);
                            sql.R_Reserve = 実数(data, 23);
                            sql.R_Reserve2 = 実数(data, 24);
                            sql.I_Reserve = 整数(data, 25);
                            sql.I_Reserve2 = 整数(data, 26);
                            sql.S_Reserve = 文字(data, 27);
                            sql.S_Reserve2 = 文字(data, 28);
                            // Each row becomes its own 再生情報テーブル instance, in read order.
                            table.Add(sql);
                        }
                    }
                }
                cn.Close();
            }
            return table;
        }
        /// <summary>
        /// Same row mapping as the previous method, ordered by iPlayCount descending; files with
        /// equal counts are ordered by most recent play.
        /// </summary>
        public List<再生情報テーブル> 再生回数TOP順の取得()
        {
            List<再生情報テーブル> table = new List<再生情報テーブル>();
            if (!Is_table(db_file_GP, テーブル名))
            {
                return table;
            }
            using (SQLiteConnection cn = new SQLiteConnection("Data Source=" + db_file_GP))
            {
                cn.Open();
                using (SQLiteCommand cmd = cn.CreateCommand())
                {
                    cmd.CommandText = " select *  from TblPlayInfo order by iPlayCount DESC, tPlayDateTime DESC;";
                    using (SQLiteDataReader data = cmd.ExecuteReader())
                    {
                        while (data.Read())
                        {
                            再生情報テーブル sql = new 再生情報テーブル();
                            sql.I_TargetDB = 整数(data, 0);
                            sql.I_PlaylistsNo = 整数(data, 1);
                            sql.S_RegisterDateTime = 文字(data, 2);
                            sql.I_Order = 整数(data, 3);
                            sql.S_Path = 文字(data, 4);
                            sql.S_ParentName = 文字(data, 5);
                            sql.S_Name = 文字(data, 6);
                            sql.S_Alias = 文字(data, 7);
                            sql.S_Keyword = 文字(data, 8);
                            sql.S_Keyword2 = 文字(data, 9);
                            sql.S_PlayLength = 文字(data, 10);
                            sql.R_PlayLength = 実数(data, 11);
                            sql.S_PlayStage = 文字(data, 12);
                            sql.R_PlayStage = 実数(data, 13);
                            sql.I_Heart = 整数(data, 14);
                            sql.I_ColorA = 整数(data, 15);
                            sql.I_ColorR = 整数(data, 16);
                            sql.I_ColorG = 整数(data, 17);
                            sql.I_ColorB = 整数(data, 18);
                            sql.S_PlayDateTime = 文字(data, 19);
                            sql.I_PlayCount = 整数(data, 20);
                            sql.I_SoundVolume = 整数(data, 21);
                            sql.I_EQNumber = 整数(data, 22);
                            sql.R_Reserve = 実数(data, 23);
                            sql.R_Reserve2 = 実数(data, 24);
                            sql.I_Reserve = 整数(data, 25);
                            sql.I_Reserve2 = 整数(data, 26);
                            sql.S_Reserve = 文字(data, 27);
                            sql.S_Reserve2 = 文字(data, 28);
                            table.Add(sql);
                        }
                    }
                }
                cn.Close();
            }
            return table;
        }
        /// <summary>
        /// Returns the stored play count for one path, or 0 when the table or the row is missing.
        /// </summary>
        public int Get再生回数(string フルパス)
        {
            int 再生回数 = 0;
            if (!Is_table(db_file_GP, テーブル名))
            {
                return 0;
            }
            using (SQLiteConnection cn = new SQLiteConnection("Data Source=" + db_file_GP))
            {
                cn.Open();
                using (SQLiteCommand cmd = cn.CreateCommand())
                {
                    // The path is compared as an exact, quote-escaped text literal; if several
                    // rows share the path, the loop keeps the last one read.
                    cmd.CommandText = " select iPlayCount "
                                    + " from TblPlayInfo where tPath = " + DB文字だけさ(フルパス) + ";";
                    using (SQLiteDataReader data = cmd.ExecuteReader())
                    {
                        while (data.Read())
                        {
                            // int.Parse throws FormatException if the stored count is NULL or not
                            // a whole number.
                            再生回数 = int.Parse(data[0].ToString());
                        }
                    }
                }
                cn.Close();
            }
            return 再生回数;
        }

        /// <summary>
        /// Same lookup as Get再生回数 but for the last play time text, or "" when nothing matches.
        /// </summary>
        public string Get日時(string フルパス)
        {
            string 再生日時 = "";
            if (!Is_table(db_file_GP, テーブル名))
            {
                return "";
            }
            using (SQLiteConnection cn = new SQLiteConnection("Data Source=" + db_file_GP))
            {
                cn.Open();
                using (SQLiteCommand cmd = cn.CreateCommand())
                {
                    cmd.CommandText = " select tPlayDateTime "
                                    + " from TblPlayInfo where tPath = " + DB文字だけさ(フルパス) + ";";
                    using (SQLiteDataReader data = cmd.ExecuteReader())
                    {
                        while (data.Read())
                        {
                            // data[0].ToString() gives "" for a NULL time, the same result as no
                            // match.
                            再生日時 = data[0].ToString();
                        }
                    }
                }
                cn.Close();
            }
            return 再生日時;
        }

        /// <summary>
        /// Counts the rows with this exact path; any count above 0 means the path already has
        /// history.
        /// </summary>
        private bool Exist(string fullPath)
        {
            bool exist = false;
            int count = 0;
            if (!Is_table(db_file_GP, テーブル名))
            {
                return false;
            }
            using (SQLiteConnection cn = new SQLiteConnection("Data Source=" + db_file_GP))
            {
                cn.Open();
                using (SQLiteCommand cmd = cn.CreateCommand())
                {
                    cmd.CommandText = " select count(*) "
                                    + " from TblPlayInfo where tPath = " + DB文字だけさ(fullPath) + ";";
                    using (SQLiteDataReader data = cmd.ExecuteReader())
                    {
                        while (data.Read())
                        {
                            // count(*) returns a single row, so this loop runs once.
                            count = int.Parse(data[0].ToString());
                        }
                    }
                }
                cn.Close();
            }
            if (count > 0)
            {
                exist = true;
            }
            return exist;
        }
        /// <summary>
        /// The create step comes first so that Exist and the insert always find a table. On a
        /// second play of the same path, for example, Exist sees count 1 and the update raises
        /// iPlayCount from 1 to 2.
        /// </summary>
        public void 再生しました(string fullPath)
        {
            再生情報テーブルの作成();
            if (!Exist(fullPath))
            {
                項目の追加(fullPath);
            }
            else
            {
                項目の更新(fullPath);
            }
        }

        /// <summary>
        /// These three helpers read a cell by column index through its ToString text; 文字 returns ""
        /// for a NULL cell.
        /// </summary>
        private double 実数(SQLiteDataReader x, int num)
        {
            return double.Parse(x[num].ToString());
        }

        private int 整数(SQLiteDataReader x, int num)
        {
            return int.Parse(x[num].ToString());
        }

        private string 文字(SQLiteDataReader x, int num)
        {
            return x[num].ToString();
        }

        /// <summary>
        /// These builders append the value and a trailing comma so they can be chained into a
        /// values list; 0, for example, becomes 0,. Numbers use the default ToString of the current
        /// culture.
        /// </summary>
        private string DB実数カンマ(double 文字列)
        {
            return 文字列.ToString() + ",";
        }
        private string DB整数カンマ(int 文字列)
        {
            return 文字列.ToString() + ",";
        }
        /// <summary>
        /// Wraps text in single quotes, doubling any inner quote and turning null into an empty
        /// literal; It's becomes 'It''s',.
        /// </summary>
        private string DB文字カンマ(string 文字列)
        {
            return "'" + (文字列 ?? string.Empty).Replace("'", "''") + "',";
        }

        /// <summary>
        /// Same quoting without the comma, ending in a space instead; it closes the values list and
        /// forms the right side of the where tPath = comparisons.
        /// </summary>
        private string DB文字だけさ(string 文字列)
        {
            return "'" + (文字列 ?? string.Empty).Replace("'", "''") + "' ";
        }


        /// <summary>
        /// テーブルが作成されているか確認
        /// </summary>
        /// <param name="db_file">フルパスのデーターベースファイル名</param>
        /// <param name="db_table">テーブル名</param>
        /// <returns>データーテーブル有り：true、なし：false</returns>
        private bool Is_table(string db_file, string db_table)
        {
            // Same sqlite_master lookup as in 全てのテーブルの作成, with the table name bound as @name;
            // count(*) always returns one row, so a single Read suffices.
            using (SQLiteConnection cn = new SQLiteConnection("Data Source=" + db_file))
            {
                cn.Open();
                using (SQLiteCommand cmd = cn.CreateCommand())
                {
                    cmd.CommandText = "select count(*) from sqlite_master where type='table' and name=@name;";
                    cmd.Parameters.AddWithValue("@name", db_table);
                    using (SQLiteDataReader data = cmd.ExecuteReader())
                    {
                        data.Read();
                        if (System.Convert.ToInt32(data["count(*)"].ToString()) == 0)
                        {
                            return false;
                        }
                        return true;
                    }
                }
            }
        }

        /// <summary>
        /// Creates the database folder first, because opening the connection creates the file but
        /// not missing folders. The table itself is only created when Is_table reports it absent.
        /// </summary>
        private void 再生情報テーブルの作成()
        {
            if (!Directory.Exists(db_folder_GP))
            {
                Directory.CreateDirectory(db_folder_GP);
            }
            using (SQLiteConnection cn = new SQLiteConnection("Data Source=" + db_file_GP))
            using (SQLiteCommand cmd = cn.CreateCommand())
            {
                cn.Open();
                // A second connection inside Is_table does the lookup while this one stays open.
                if (Is_table(db_file_GP, テーブル名))
                {
                    cn.Close();
                    return;
                }
                // The column list and types match the TblPlayInfo create statement in 全てのテーブルの作成,
                // so either class can be the one that creates the table.
                cmd.CommandText = "create table TblPlayInfo (" +
                                  "iTargetDB          INTEGER" +
                                  ",iPlaylistsNo       INTEGER" +
                                  ",tRegisterDateTime  TEXT" +
                                  ",iOrder             INTEGER" +
                                  ",tPath              TEXT" +
                                  ",tParentName        TEXT" +
                                  ",tName              TEXT" +
                                  ",tAlias             TEXT" +
                                  ",tKeyword           TEXT" +
                                  ",tKeyword2          TEXT" +
                                  ",tPlayLength        TEXT" +
                                  ",rPlayLength        REAL" +
                                  ",tPlayStage         TEXT" +
                                  ",rPlayStage         REAL" +
                                  ",iHeart             INTEGER" +
                                  ",iColorA            INTEGER" +
                                  ",iColorR            INTEGER" +
                                  ",iColorG            INTEGER" +
                                  ",iColorB            INTEGER" +
                                  ",tPlayDateTime      TEXT" +
                                  ",iPlayCount         INTEGER" +
                                  ",iSoundVolume       INTEGER" +
                                  ",iEQNumber          INTEGER" +
                                  ",rReserve           INTEGER" +
                                  ",rReserve2          INTEGER" +
                                  ",iReserve           INTEGER" +
                                  ",iReserve2          INTEGER" +
                                  ",tReserve           TEXT" +
                                  ",tReserve2          TEXT" +
                                  ")";
                // Runs only when the table was missing; an error here propagates to 再生しました.
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Builds the row from a fresh instance. Only S_Path, I_PlayCount 1 and the current time
        /// are set; every other column is written with the instance's defaults, and null strings
        /// become ''.
        /// </summary>
        private void 項目の追加(string fullPath)
        {
            再生情報テーブル sql = new 再生情報テーブル();
            sql.S_Path = fullPath;
            sql.I_PlayCount = 1;
            // The same timestamp format that the ordered reads rely on for text sorting.
            sql.S_PlayDateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            using (SQLiteConnection cn = new SQLiteConnection("Data Source=" + db_file_GP))
            {
                cn.Open();
                using (SQLiteTransaction sqlTransaction = cn.BeginTransaction())
                {
                    using (SQLiteCommand cmd = cn.CreateCommand())
                    {
                        // Every column is listed explicitly in create order, and the value
                        // builders follow that same order; the last value uses DB文字だけさ, so no
                        // trailing comma precedes the closing parenthesis.
                        cmd.CommandText = "insert into TblPlayInfo(" +
                                          "iTargetDB," +
                                          "iPlaylistsNo," +
                                          "tRegisterDateTime," +
                                          "iOrder," +
                                          "tPath," +
                                          "tParentName," +
                                          "tName," +
                                          "tAlias," +
                                          "tKeyword," +
                                          "tKeyword2," +
                                          "tPlayLength," +
                                          "rPlayLength," +
                                          "tPlayStage," +
                                          "rPlayStage," +
                                          "iHeart," +
                                          "iColorA," +
                                          "iColorR," +
                                          "iColorG," +
                                          "iColorB," +
                                          "tPlayDateTime," +
                                          "iPlayCount," +
                                          "iSoundVolume," +
                                          "iEQNumber," +
                                          "rReserve," +
                                          "rReserve2," +
                                          "iReserve," +
                                          "iReserve2," +
                                          "tReserve," +
                                          "tReserve2" +
                                          ") values(" +
                                          DB整数カンマ(sql.I_TargetDB) +
                                          DB整数カンマ(sql.I_PlaylistsNo) +
                                          DB文字カンマ(sql.S_RegisterDateTime) +
                                          DB整数カンマ(sql.I_Order) +
                                          DB文字カンマ(sql.S_Path) +
                                          DB文字カンマ(sql.S_ParentName) +
                                          DB文字カンマ(sql.S_Name) +
                                          DB文字カンマ(sql.S_Alias) +
                                          DB文字カンマ(sql.S_Keyword) +
                                          DB文字カンマ(sql.S_Keyword2) +
                                          DB文字カンマ(sql.S_PlayLength) +
                                          DB実数カンマ(sql.R_PlayLength) +
                                          DB文字カンマ(sql.S_PlayStage) +
                                          DB実数カンマ(sql.R_PlayStage) +
                                          DB整数カンマ(sql.I_Heart) +
                                          DB整数カンマ(sql.I_ColorA) +
                                          DB整数カンマ(sql.I_ColorR) +
                                          DB整数カンマ(sql.I_ColorG) +
                                          DB整数カンマ(sql.I_ColorB) +
                                          DB文字カンマ(sql.S_PlayDateTime) +
                                          DB整数カンマ(sql.I_PlayCount) +
                                          DB整数カンマ(sql.I_SoundVolume) +
                                          DB整数カンマ(sql.I_EQNumber) +
                                          DB実数カンマ(sql.R_Reserve) +
                                          DB実数カンマ(sql.R_Reserve2) +
                                          DB整数カンマ(sql.I_Reserve) +
                                          DB整数カンマ(sql.I_Reserve2) +
                                          DB文字カンマ(sql.S_Reserve) +
                                          DB文字だけさ(sql.S_Reserve2) +
                                          ");";
                        cmd.ExecuteNonQuery();
                    }
                    // The transaction covers the single insert and is committed before the
                    // connection closes.
                    sqlTransaction.Commit();
                }
                cn.Close();
            }
        }
        /// <summary>
        /// Private alias used by 再生しました; it forwards to the public アイテムの更新.
        /// </summary>
        private void 項目の更新(string fullPath)
        {
            アイテムの更新(fullPath);
        }

        /// <summary>
        /// Increments the play count and stamps the current time on every row with this exact path.
        /// A path with no row changes nothing, and a missing table makes the method return at once.
        /// </summary>
        public void アイテムの更新(string fullPath)
        {
            if (!Is_table(db_file_GP, テーブル名))
            {
                return;
            }
            using (SQLiteConnection cn = new SQLiteConnection("Data Source=" + db_file_GP))
            {
                cn.Open();
                // The transaction wraps the single update and is committed only after it succeeds;
                // an exception leaves it uncommitted.
                using (SQLiteTransaction sqlTransaction = cn.BeginTransaction())
                {
                    using (SQLiteCommand cmd = cn.CreateCommand())
                    {
                        // Uses the same yyyy-MM-dd HH:mm:ss.fff format as the insert, keeping text
                        // order equal to time order.
                        string 日時 = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");

                        // SQLite evaluates iPlayCount + 1 itself, so no prior read is needed. The
                        // timestamp sits in double quotes, which SQLite takes as a string literal
                        // because no column carries that name.
                        cmd.CommandText = " update TblPlayInfo"
                                        + " set "
                                        + " tPlayDateTime = " + "\"" + 日時 + "\""
                                        + ", iPlayCount = iPlayCount + 1"
                                        + " where tPath = " + DB文字だけさ(fullPath)
                                        + ";";
                        // The count of changed rows that ExecuteNonQuery returns is ignored.
                        cmd.ExecuteNonQuery();
                    }
                    sqlTransaction.Commit();
                }
                cn.Close();
            }
        }

    }
}
