/*
 * Creates the SQLite tables the player keeps in GreatPlayer.db under the user's ApplicationData
 * folder, and writes the TblSettings row. The public constructor runs every create step in order:
 * settings, resume, play info, playlists, photos. TblPlayInfo, TblPlaylists and TblPhotos are
 * created only when Is_table reports them missing. TblSettings and TblResume are created by
 * attempting the statement and swallowing the error when the table already exists. DB登録 replaces
 * the single settings row through a delete followed by an insert.
 */
using System.Data.SQLite;
using System.IO;

namespace GreatPlayer.Models
{
    public class 全てのテーブルの作成
    {
        /// <summary>
        /// Name of the play history table; it must match the create statement below and the name
        /// 再生情報テーブル queries.
        /// </summary>
        private const string テーブル名0 = "TblPlayInfo";

        private const string db_GP = "GreatPlayer";
        /// <summary>
        /// Holds the same text as db_GP; every path below is built from db_GP.
        /// </summary>
        private const string db_WMP = "GreatPlayer";

        private const string テーブル名 = "TblSettings";
        private const string テーブル名2 = "TblResume";
        private const string テーブル名3 = "TblPhotos";

        /// <summary>
        /// db_folder_GP and db_folder hold the same path, and db_file_GP and db_file the same file,
        /// e.g. &lt;ApplicationData&gt;\GreatPlayer\GreatPlayer.db, so every table here lives in
        /// one database file.
        /// </summary>
        private readonly string db_folder_GP = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\" + db_GP;
        private readonly string db_file_GP = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\" + db_GP + "\\" + db_GP + ".db";
        private readonly string db_folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\" + db_GP;
        private readonly string db_file = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\" + db_GP + "\\" + db_GP + ".db";

        /// <summary>
        /// The parameterless constructor delegates with true, so a plain new runs every create
        /// step.
        /// </summary>
        public 全てのテーブルの作成() : this(true)
        {
        }

        /// <summary>
        /// DB操作 passes false: it uses the settings methods alone, without the create steps.
        /// </summary>
        internal 全てのテーブルの作成(bool 全テーブル作成)
        {
            // Stops before any create step, so such an instance touches no database until one of
            // its methods is called.
            if (!全テーブル作成) return;
            //デフォルトの作成
            SettingsのDBテーブル作成();
            ResumeのDBテーブル作成();
            再生情報テーブルの作成();
            プレイリスツのテーブルの作成();
            フォトズのテーブルの作成();

        }

        /// <summary>
        /// Private entry used by the constructor; it forwards to the public プレイリスツテーブルの作成.
        /// </summary>
        private void プレイリスツのテーブルの作成()
        {
            プレイリスツテーブルの作成();
        }
        /// <summary>
        /// 再生情報テーブルの作成
        /// </summary>
        private void 再生情報テーブルの作成()
        {
            // Opens a connection, then Is_table opens a second one to the same file for the
            // lookup; this first connection only carries the create statement.
            using (SQLiteConnection cn = new SQLiteConnection("Data Source=" + db_file_GP))
            using (SQLiteCommand cmd = cn.CreateCommand())
            {
                cn.Open();
                if (Is_table(db_file_GP, テーブル名0))
                {
                    // The table is already present, so its rows are left untouched and the create
                    // is skipped.
                    cn.Close();
                    return;
                }
                // Column order here fixes the indexes used when rows are read back with select *,
                // from iTargetDB at 0 to tReserve2 at 28.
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
                // There is no try here, so a failing create statement throws to the caller.
                cmd.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// プレイリスツテーブルの作成
        /// </summary>
        public void プレイリスツテーブルの作成()
        {
            // Uses db_file, which is the same path as db_file_GP.
            using (SQLiteConnection cn = new SQLiteConnection("Data Source=" + db_file))
            using (SQLiteCommand cmd = cn.CreateCommand())
            {
                cn.Open();
                // Looks up TblPlaylists by name before creating it, so existing playlist rows
                // survive each startup.
                if (Is_table(db_file, "TblPlaylists"))
                {
                    cn.Close();
                    return;
                }
                // Same columns and types as TblPlayInfo; only the table name differs.
                cmd.CommandText = "create table TblPlaylists (" +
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
                cmd.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// フォトズのテーブルの作成
        /// </summary>
        public void フォトズのテーブルの作成()
        {
            // Public wrapper around フォトズテーブルの作成; a repeated call does nothing because the table is
            // only created when missing.
            フォトズテーブルの作成();
        }
        /// <summary>
        /// Settingsのテーブルの作成
        /// </summary>
        public void SettingsのDBテーブル作成()
        {

            string folder = db_folder_GP;
            string filePath = db_file_GP;
            // Has no if-not-exists guard: on later runs this create fails and the catch below
            // swallows the error, which keeps the stored settings row from being overwritten by
            // defaults.
            string query = "create table TblSettings (" +
                            "Volume INTEGER" +
                            ",Background INTEGER);";

            SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
            builder.DataSource = filePath;
            using (SQLiteConnection conn = new SQLiteConnection(builder.ToString()))
            {
                conn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(conn))
                {
                    cmd.CommandText = query;
                    // Any failure of the create, or of the default insert inside DB登録, is
                    // swallowed here.
                    try
                    {
                        cmd.ExecuteNonQuery();
                        // Reached only when the create just succeeded, so the defaults volume 50
                        // and background 0 are written once; passing false for Flg画面初期化 lets DB登録
                        // proceed.
                        DB登録(false, 50, 0);
                    }
                    catch { }
                }
                conn.Close();
            }
        }
        /// <summary>
        /// Resumeのテーブルの作成
        /// </summary>
        public void ResumeのDBテーブル作成()
        {

            string folder = db_folder_GP;
            string filePath = db_file_GP;
            // Path is the primary key, so the table holds one resume entry per file path. Like
            // TblSettings, it is created by trying the statement and ignoring the error when it
            // already exists.
            string query = "create table TblResume (" +
                            "Path TEXT PRIMARY KEY" +
                            ",Position REAL" +
                            ",A REAL" +
                            ",B REAL);";

            SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
            builder.DataSource = filePath;
            using (SQLiteConnection conn = new SQLiteConnection(builder.ToString()))
            {
                conn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(conn))
                {
                    cmd.CommandText = query;
                    try
                    {
                        cmd.ExecuteNonQuery();
                    }
                    catch { }
                }
                conn.Close();
            }
        }

        /// <summary>
        /// フォトズテーブルの作成
        /// </summary>
        public void フォトズテーブルの作成()
        {
            // Same pattern as the play info table: TblPhotos is created only when Is_table finds
            // it missing.
            using (SQLiteConnection cn = new SQLiteConnection("Data Source=" + db_file_GP))
            using (SQLiteCommand cmd = cn.CreateCommand())
            {
                cn.Open();
                if (Is_table(db_file_GP, テーブル名3))
                {
                    cn.Close();
                    return;
                }
                // Unlike TblPlayInfo, rPlayLength and rPlayStage are declared TEXT here and
                // rReserve and rReserve2 REAL; SQLite type affinity then decides how stored values
                // are kept.
                cmd.CommandText = "create table TblPhotos (" +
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
                                  ",rPlayLength        TEXT" +
                                  ",tPlayStage         TEXT" +
                                  ",rPlayStage         TEXT" +
                                  ",iHeart             INTEGER" +
                                  ",iColorA            INTEGER" +
                                  ",iColorR            INTEGER" +
                                  ",iColorG            INTEGER" +
                                  ",iColorB            INTEGER" +
                                  ",tPlayDateTime      TEXT" +
                                  ",iPlayCount         INTEGER" +
                                  ",iSoundVolume       INTEGER" +
                                  ",iEQNumber          INTEGER" +
                                  ",rReserve           REAL" +
                                  ",rReserve2          REAL" +
                                  ",iReserve           INTEGER" +
                                  ",iReserve2          INTEGER" +
                                  ",tReserve           TEXT" +
                                  ",tReserve2          TEXT" +
                                  ")";
                cmd.ExecuteNonQuery();
            }
        }



        /// <summary>
        /// Writes the settings row unless Flg画面初期化 is true, in which case it returns without
        /// touching the database; 音量 and 壁紙 become the Volume and Background columns.
        /// </summary>
        public void DB登録(bool Flg画面初期化, int 音量, int 壁紙)
        {
            if (Flg画面初期化) return;
            // DB登録データ収集
            表示項目 hk = new 表示項目(new DB項目()
            {
                Volume = 音量,
                Background = 壁紙
            });
            // DB登録
            DBデータ追加または更新(hk);
        }

        /// <summary>
        /// Keeps TblSettings to one row by deleting all rows and inserting the new one on the same
        /// connection, without a transaction.
        /// </summary>
        private void DBデータ追加または更新(表示項目 hk)
        {
            string filePath = db_file_GP;
            string query1 = 追加クエリ(hk);
            string query2 = 削除クエリ();

            SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
            builder.DataSource = filePath;
            using (SQLiteConnection conn = new SQLiteConnection(builder.ToString()))
            {
                conn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(conn))
                {
                    try
                    {
                        // The delete runs first. If either statement throws, the catch retries the
                        // insert alone, and a second failure is ignored, so the caller gets no
                        // signal.
                        cmd.CommandText = query2;
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = query1;
                        cmd.ExecuteNonQuery();
                    }
                    catch
                    {
                        try
                        {
                            cmd.CommandText = query1;
                            cmd.ExecuteNonQuery();
                        }
                        catch { }

                    }

                }
                conn.Close();
            }
        }

        /// <summary>
        /// Builds the insert from a DB項目 made from the 表示項目, so Volume and Background are read
        /// through that type rather than from hk directly.
        /// </summary>
        private string 追加クエリ(表示項目 hk)
        {
            DB項目 db_item = new DB項目(hk);
            // Values are spliced in as text; for Volume 50 and Background 0 the result is insert
            // into TblSettings ( Volume, Background) values (50,0);.
            string query = "" +
                            "insert into TblSettings " +
                            "( " +
                            "Volume" +
                            ", Background" +
                            ") values (" +
                            string.Format("{0}", db_item.Volume) + "," +
                            string.Format("{0}", db_item.Background) +
                            ");";
            return query;
        }

        /// <summary>
        /// With no where clause, every settings row is removed.
        /// </summary>
        private string 削除クエリ()
        {
            string query = "" +
                            "delete from TblSettings" +
                            ";";
            return query;
        }





        /// <summary>
        /// テーブルが作成されているか確認
        /// </summary>
        /// <param name="db_file">フルパスのデーターベースファイル名</param>
        /// <param name="db_table">テーブル名</param>
        /// <returns>データーテーブル有り：true、なし：false</returns>
        private bool Is_table(string db_file, string db_table)
        {
            // Uses its own connection and a bound @name parameter, so the table name is never
            // spliced into the SQL.
            using (SQLiteConnection cn = new SQLiteConnection("Data Source=" + db_file))
            {
                cn.Open();
                using (SQLiteCommand cmd = cn.CreateCommand())
                {
                    cmd.CommandText = "select count(*) from sqlite_master where type='table' and name=@name;";
                    cmd.Parameters.AddWithValue("@name", db_table);
                    using (SQLiteDataReader data = cmd.ExecuteReader())
                    {
                        // count(*) always yields exactly one row, so a single Read is enough; the
                        // column is then looked up by its literal name count(*).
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
    }
}
