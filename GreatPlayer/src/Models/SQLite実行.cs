/*
 * Runs single SQL statements against a SQLite file for each store class. Every call opens its own
 * connection and closes it before returning, so calls share no connection or state. 書く runs one
 * statement once per value set inside one transaction. 読む maps each result row through the
 * caller's function into a list. Both bind values through コマンド, which names them @p0, @p1 and so
 * on by position, so a query must use those names in the order of its arguments.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace GreatPlayer.Models
{
    /// <summary>
    /// One statement on one connection for the stores; the values are bound in order to @p0, @p1, ...
    /// </summary>
    internal static class SQLite実行
    {
        /// <summary>
        /// The same folder and file as 全てのテーブルの作成's db_folder_GP and db_file_GP.
        /// </summary>
        internal static string GreatPlayerFolder => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\GreatPlayer";
        /// <summary>
        /// Both paths are built again on each access from the current user's AppData folder.
        /// </summary>
        internal static string GreatPlayerDB => GreatPlayerFolder + "\\GreatPlayer.db";

        internal static void 書く(string db_file, string query, params object[] values)
        {
            // The single value set is wrapped in a one-item list, so the statement runs exactly
            // once.
            書く(db_file, query, new List<object[]>() { values });
        }

        /// <summary>
        /// The statement once for each set of values, in one transaction.
        /// </summary>
        internal static void 書く(string db_file, string query, IEnumerable<object[]> rows)
        {
            using (SQLiteConnection cn = new SQLiteConnection("Data Source=" + db_file))
            {
                cn.Open();
                // All statements commit together. If one throws, Commit is never reached and
                // disposing the transaction rolls back the ones already run. An empty rows list
                // still commits an empty transaction.
                using (SQLiteTransaction sqlTransaction = cn.BeginTransaction())
                {
                    foreach (object[] values in rows)
                    {
                        using (SQLiteCommand cmd = コマンド(cn, query, values))
                        {
                            cmd.ExecuteNonQuery();
                        }
                    }
                    sqlTransaction.Commit();
                }
            }
        }

        /// <summary>
        /// The whole result is copied into the list before the connection closes, so callers can
        /// use it afterwards. No rows gives an empty list, never null.
        /// </summary>
        internal static List<T> 読む<T>(string db_file, string query, Func<SQLiteDataReader, T> 行, params object[] values)
        {
            List<T> list = new List<T>();
            using (SQLiteConnection cn = new SQLiteConnection("Data Source=" + db_file))
            {
                cn.Open();
                using (SQLiteCommand cmd = コマンド(cn, query, values))
                using (SQLiteDataReader data = cmd.ExecuteReader())
                {
                    while (data.Read())
                    {
                        // 行 receives the reader on the current row and must take its values now,
                        // since the next Read moves on.
                        list.Add(行(data));
                    }
                }
            }
            return list;
        }

        private static SQLiteCommand コマンド(SQLiteConnection cn, string query, object[] values)
        {
            SQLiteCommand cmd = new SQLiteCommand(query, cn);
            for (int i = 0; i < values.Length; i++)
            {
                // Position i becomes @pi, so values (3, "a") bind @p0 = 3 and @p1 = "a".
                cmd.Parameters.AddWithValue("@p" + i, values[i]);
            }
            return cmd;
        }
    }
}
