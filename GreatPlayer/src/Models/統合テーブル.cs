/*
 * Holds one media entry's data for display: path and names, playback length and position, heart
 * rating, text colour, play statistics and reserve fields. Properties that set through
 * OnPropertyChanged notify bound views, while the plain auto-properties change silently. Clone
 * gives a shallow copy.
 */
using System;
using System.Windows;
using System.ComponentModel;

namespace GreatPlayer.Models
{
    // 自分の場所に格納したデータを編集した場合に使う

    public class 統合テーブル : INotifyPropertyChanged, ICloneable
    {

        //webパスはどこで検索するかで変わるので不要

        // 大元データ（統合テーブル）
        // ランキングも残しておきたい場合
        // DBのデータを保ったまま変更したい場合

        // ※ _I_Heartにハートが格納されるにしろ、_I_HeartへのアクセスはI_Heartで行う

        public int I_TargetDB { get; set; } = 0;
        public int I_PlaylistsNo { get; set; } = 0;//I_PlaylistsNo：無印と落書帳で使う同じ番号のKey表示
        public int I_Order { get { return _I_Order; } set { _I_Order = value; OnPropertyChanged("I_Order"); } }//ソートしたらOrderを入れ替えるイメージ

        public string S_Path { get { return _S_Path; } set { _S_Path = value; OnPropertyChanged("S_Path"); } }//popmenuの削除ボタン実行で変更する必要あり：置き換えではなく削除と置き換え
        public string S_ParentName { get; set; } = "";
        public string S_Name { get { return _S_Name; } set { _S_Name = value; OnPropertyChanged("S_Name"); } }//基本使用しない、もしNameの編集が必要ならPathを編集すれば数行連動する
        public string S_Alias { get { return _S_Alias; } set { _S_Alias = value; OnPropertyChanged("S_Alias"); } }


        // 再生時間情報
        public string S_Keyword { get; set; } = "";
        public string S_Keyword2 { get; set; } = "";
        /// <summary>
        /// Kept as hh:mm:ss text defaulting to "00:00:00"; R_PlayLength holds seconds separately
        /// and is not derived from it here.
        /// </summary>
        public string S_PlayLength { get { return _S_PlayLength; } set { _S_PlayLength = value; OnPropertyChanged("S_PlayLength"); } } //保存する用
        public string S_PlayStage { get; set; } = "00:00:00";//保存する用
        public double R_PlayLength { get; set; } = 0;//動画の総再生時間(s)
        public double R_PlayStage { get; set; } = 0;//動画の視聴開始時刻(s)

        public int I_Heart { get { return _I_Heart; } set { _I_Heart = value; OnPropertyChanged("I_Heart"); } }//ハート評価

        #region 改名：検索画面での文字色
        /// <summary>
        /// Alpha defaults to 255 and red, green and blue to 0, so the default ARGB is 255,0,0,0.
        /// </summary>
        public int I_ColorA { get { return _I_ColorA; } set { _I_ColorA = value; OnPropertyChanged("I_ColorA"); } }//1
        /// <summary>
        /// Red, green and blue sit in private auto-properties, and only the public wrappers raise
        /// change notifications.
        /// </summary>
        private int _I_ColorR { get; set; }//2
        public int I_ColorR { get { return _I_ColorR; } set { _I_ColorR = value; OnPropertyChanged("I_ColorR"); } }

        private int _I_ColorG { get; set; } = 00;//3
        public int I_ColorG { get { return _I_ColorG; } set { _I_ColorG = value; OnPropertyChanged("I_ColorG"); } }

        private int _I_ColorB { get; set; }//4
        public int I_ColorB { get { return _I_ColorB; } set { _I_ColorB = value; OnPropertyChanged("I_ColorB"); } }

        #endregion

        /// <summary>
        /// Stamped with local time at construction in a fixed-width format that sorts correctly as
        /// text, and a Clone keeps the original stamp.
        /// </summary>
        public string S_RegisterDateTime { get; set; } = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");//情報を格納した時刻 

        public int I_PlayCount { get; set; } = 0;//再生回数

        public string S_PlayDateTime { get; set; } = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");//プレイリスト用再生日時



        public int I_SoundVolume { get; set; }//音量


        public int I_EQNumber { get; set; } = 0;//イコライザーで設定した番号


        public double R_Reserve { get; set; } = 0;//予備：3
        public double R_Reserve2 { get; set; } = 0;//予備２：3
        public int I_Reserve { get; set; } = 0;//予備：4
        public int I_Reserve2 { get; set; } = 0;//予備２：4
        public string S_Reserve { get; set; } = "";//（予備）
        public string S_Reserve2 { get; set; } = ""; //予備２：新着・新規格納で使っている




        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// MemberwiseClone copies every field, including the PropertyChanged delegate, so handlers
        /// subscribed to the original also hear the copy's changes.
        /// </summary>
        public object Clone()
        {
            return base.MemberwiseClone();
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // Does nothing while no handler is subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private string _S_Path = string.Empty;
        private string _S_Name = string.Empty;
        private string _S_Alias = string.Empty;
        private string _S_PlayLength = "00:00:00";//元は string型で 00:00:00 の形で格納してた
        private int _I_ColorA = 255;
        private int _I_Heart;
        private int _I_Order;


    }
}
