using System;
using System.Data.SQLite;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GreatPlayer.Tests
{
    /// <summary>
    /// Gives every test a fresh, empty ApplicationData folder (XDG_CONFIG_HOME on Linux).
    /// </summary>
    public abstract class DatabaseTest
    {
        protected readonly string AppData;

        protected DatabaseTest()
        {
            AppData = Path.Combine(Path.GetTempPath(), "gp-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(AppData);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", AppData);
        }

        protected string DbFile => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\GreatPlayer\\GreatPlayer.db";

        protected long Scalar(string sql)
        {
            using var cn = new SQLiteConnection("Data Source=" + DbFile);
            cn.Open();
            using var cmd = new SQLiteCommand(sql, cn);
            return Convert.ToInt64(cmd.ExecuteScalar());
        }
    }
}
