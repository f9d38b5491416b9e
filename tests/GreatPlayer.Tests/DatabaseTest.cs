/*
 * The constructor points XDG_CONFIG_HOME at the new appdata folder before any test code runs, so
 * the program's database lands there; DbFile and Scalar then read that file back. The variable is
 * process-wide, so tests run in parallel would redirect each other's databases, which is why
 * parallel runs are turned off for the assembly.
 */
using System;
using System.Data.SQLite;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GreatPlayer.Tests
{
    /// <summary>
    /// Gives every test a fresh, empty ApplicationData folder (XDG_CONFIG_HOME on Linux) inside a
    /// temp folder of its own, which is deleted afterwards.
    /// </summary>
    public abstract class DatabaseTest : IDisposable
    {
        protected readonly string Root;

        protected DatabaseTest()
        {
            Root = Path.Combine(Path.GetTempPath(), "gp-tests-" + Guid.NewGuid().ToString("N"));
            string appData = Path.Combine(Root, "appdata");
            Directory.CreateDirectory(appData);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);
        }

        /// <summary>
        /// On Linux a backslash is not a separator, so this names a single file, literally
        /// "GreatPlayer\GreatPlayer.db", directly inside the appdata folder.
        /// </summary>
        protected string DbFile => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\GreatPlayer\\GreatPlayer.db";

        protected long Scalar(string sql)
        {
            using var cn = new SQLiteConnection("Data Source=" + DbFile);
            cn.Open();
            using var cmd = new SQLiteCommand(sql, cn);
            // When the query yields no row, ExecuteScalar gives null and Convert.ToInt64 turns
            // that into 0.
            return Convert.ToInt64(cmd.ExecuteScalar());
        }

        public void Dispose()
        {
            // Pooled connections can keep the database file open, which would make the delete fail
            // wherever an open file can't be removed.
            SQLiteConnection.ClearAllPools();
            Directory.Delete(Root, true);
        }
    }
}
