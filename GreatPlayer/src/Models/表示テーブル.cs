using System;
using System.Data.SQLite;
using System.Globalization;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GreatPlayer.Models
{
    /// <summary>
    /// What フォトズテーブル and プレイリスツテーブル share: a row of 29 columns laid out as TblPlayInfo's,
    /// and the colour and heart the views bind. MyColor and MyHeart are made from I_ColorA..B and
    /// I_Heart when first read, unless a caller set them, so the store itself makes no WPF object.
    /// </summary>
    public abstract class 表示テーブル : 統合テーブル
    {
        internal const string 列 = "iTargetDB, iPlaylistsNo, tRegisterDateTime, iOrder, tPath, tParentName, tName, tAlias, tKeyword, tKeyword2, " +
                                  "tPlayLength, rPlayLength, tPlayStage, rPlayStage, iHeart, iColorA, iColorR, iColorG, iColorB, tPlayDateTime, " +
                                  "iPlayCount, iSoundVolume, iEQNumber, rReserve, rReserve2, iReserve, iReserve2, tReserve, tReserve2";
        internal const string 値 = "@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18, @p19, " +
                                  "@p20, @p21, @p22, @p23, @p24, @p25, @p26, @p27, @p28";

        private SolidColorBrush _MyColor;
        private BitmapSource _MyHeart;

        [Obsolete("View only: the store keeps I_ColorA..I_ColorB.")]
        public SolidColorBrush MyColor
        {
            get { return _MyColor ?? (_MyColor = new SolidColorBrush(Color.FromArgb((byte)I_ColorA, (byte)I_ColorR, (byte)I_ColorG, (byte)I_ColorB))); }
            set { _MyColor = value; OnPropertyChanged("MyColor"); }
        }

        [Obsolete("View only: the store keeps I_Heart.")]
        public BitmapSource MyHeart
        {
            get { return _MyHeart ?? (_MyHeart = new BitmapImage(new Uri(I_Heart == 1 ? "pack://application:,,,/Images/red_heart.png" : I_Heart == -1 ? "pack://application:,,,/Images/black_heart.png" : "pack://application:,,,/Images/透明.ico"))); }
            set { _MyHeart = value; OnPropertyChanged("MyHeart"); }
        }

        /// <summary>
        /// The 29 values in the order of 列.
        /// </summary>
        internal object[] 行の値()
        {
            return new object[] { I_TargetDB, I_PlaylistsNo, S_RegisterDateTime, I_Order, S_Path, S_ParentName, S_Name, S_Alias, S_Keyword, S_Keyword2,
                                  S_PlayLength, R_PlayLength, S_PlayStage, R_PlayStage, I_Heart, I_ColorA, I_ColorR, I_ColorG, I_ColorB, S_PlayDateTime,
                                  I_PlayCount, I_SoundVolume, I_EQNumber, R_Reserve, R_Reserve2, I_Reserve, I_Reserve2, S_Reserve, S_Reserve2 };
        }

        /// <summary>
        /// A new row of type T read from data, for SQLite実行.読む.
        /// </summary>
        internal static T 読む<T>(SQLiteDataReader data) where T : 表示テーブル, new()
        {
            T item = new T();
            item.行を読む(data);
            return item;
        }

        /// <summary>
        /// Reads a row selected as "select 列" (or select * on a table laid out as TblPlayInfo).
        /// </summary>
        internal void 行を読む(SQLiteDataReader data)
        {
            I_TargetDB = 整数(data, 0);
            I_PlaylistsNo = 整数(data, 1);
            S_RegisterDateTime = data[2].ToString();
            I_Order = 整数(data, 3);
            S_Path = data[4].ToString();
            S_ParentName = data[5].ToString();
            S_Name = data[6].ToString();
            S_Alias = data[7].ToString();
            S_Keyword = data[8].ToString();
            S_Keyword2 = data[9].ToString();
            S_PlayLength = data[10].ToString();
            R_PlayLength = 実数(data, 11);
            S_PlayStage = data[12].ToString();
            R_PlayStage = 実数(data, 13);
            I_Heart = 整数(data, 14);
            I_ColorA = 整数(data, 15);
            I_ColorR = 整数(data, 16);
            I_ColorG = 整数(data, 17);
            I_ColorB = 整数(data, 18);
            S_PlayDateTime = data[19].ToString();
            I_PlayCount = 整数(data, 20);
            I_SoundVolume = 整数(data, 21);
            I_EQNumber = 整数(data, 22);
            R_Reserve = 実数(data, 23);
            R_Reserve2 = 実数(data, 24);
            I_Reserve = 整数(data, 25);
            I_Reserve2 = 整数(data, 26);
            S_Reserve = data[27].ToString();
            S_Reserve2 = data[28].ToString();
        }

        /// <summary>
        /// Copies every stored field of another row (of any 統合テーブル).
        /// </summary>
        internal void 全項目をコピー(統合テーブル x)
        {
            I_TargetDB = x.I_TargetDB; I_PlaylistsNo = x.I_PlaylistsNo; S_RegisterDateTime = x.S_RegisterDateTime; I_Order = x.I_Order;
            S_Path = x.S_Path; S_ParentName = x.S_ParentName; S_Name = x.S_Name; S_Alias = x.S_Alias; S_Keyword = x.S_Keyword; S_Keyword2 = x.S_Keyword2;
            S_PlayLength = x.S_PlayLength; R_PlayLength = x.R_PlayLength; S_PlayStage = x.S_PlayStage; R_PlayStage = x.R_PlayStage; I_Heart = x.I_Heart;
            I_ColorA = x.I_ColorA; I_ColorR = x.I_ColorR; I_ColorG = x.I_ColorG; I_ColorB = x.I_ColorB; S_PlayDateTime = x.S_PlayDateTime;
            I_PlayCount = x.I_PlayCount; I_SoundVolume = x.I_SoundVolume; I_EQNumber = x.I_EQNumber; R_Reserve = x.R_Reserve; R_Reserve2 = x.R_Reserve2;
            I_Reserve = x.I_Reserve; I_Reserve2 = x.I_Reserve2; S_Reserve = x.S_Reserve; S_Reserve2 = x.S_Reserve2;
        }

        /// <summary>
        /// Playlist keys are written as "yyyy-MM-dd HH:mm:ss.fff" and as "yyyy-MM-dd HH:mm:ss:fff";
        /// playlists and their items join on the exact text, so this rewrites the second form into
        /// the first in one table.
        /// </summary>
        internal static void 登録日時の表現を統一する(string テーブル)
        {
            var 一覧 = SQLite実行.読む(SQLite実行.GreatPlayerDB, "select rowid, tRegisterDateTime from " + テーブル + ";",
                                       data => new 登録日時() { int行番号 = Convert.ToInt32(data[0]), str登録日時 = data[1].ToString() });
            foreach (登録日時 x in 一覧)
            {
                if (x.str登録日時.Length == 23 && x.str登録日時[19] == ':')
                {
                    SQLite実行.書く(SQLite実行.GreatPlayerDB, "update " + テーブル + " set tRegisterDateTime = @p0 where rowid = @p1;",
                                    x.str登録日時.Substring(0, 19) + "." + x.str登録日時.Substring(20), x.int行番号);
                }
            }
        }

        private static int 整数(SQLiteDataReader x, int num)
        {
            return x.IsDBNull(num) ? 0 : Convert.ToInt32(x[num], CultureInfo.InvariantCulture);
        }

        private static double 実数(SQLiteDataReader x, int num)
        {
            return x.IsDBNull(num) ? 0 : Convert.ToDouble(x[num], CultureInfo.InvariantCulture);
        }
    }
}
