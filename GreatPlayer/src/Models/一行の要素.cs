/*
 * Bindable row of a file list. Setting FileName, FilePath, FileImage, MyColor, お気に入り度 or ハート
 * stores the value and raises PropertyChanged with that property's name, so bound views refresh.
 * 再生時間, I_Order, S_RegisterDateTime and the public fields メモ and 再生時間時間表記文字 change without
 * notification. Two conversion operators map a row to and from フォトズテーブル, pairing FileName with
 * S_Alias, FilePath with S_Path and メモ with S_Keyword.
 */
using System;
using System.ComponentModel;
using System.Windows.Media.Imaging;

namespace GreatPlayer.Models
{
    public class 一行の要素 : INotifyPropertyChanged
    {
        private string _FileName = string.Empty;
        private string _FilePath = string.Empty;
        public BitmapSource _FileImage = new BitmapImage();
        /// <summary>
        /// A new row shows black until MyColor is set.
        /// </summary>
        private System.Windows.Media.SolidColorBrush _MyColor = new System.Windows.Media.SolidColorBrush(
                                                  System.Windows.Media.Colors.Black);
        private string _再生時間時間表記文字 = string.Empty;

        /// <summary>
        /// These are plain fields, not properties, so they raise no notification, and WPF data
        /// binding, which binds to properties, cannot target them.
        /// </summary>
        public string 再生時間時間表記文字 = string.Empty;
        public string メモ = string.Empty;

        private int _お気に入り度;
        private BitmapSource _ハート = new BitmapImage();

        /// <summary>
        /// 登録日
        /// </summary>
        public string S_RegisterDateTime { set; get; } = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");

        /// <summary>
        /// ファイル名
        /// </summary>
        public string FileName
        {
            get { return _FileName; }
            set
            {
                _FileName = value;
                OnPropertyChanged("FileName");
            }
        }

        /// <summary>
        /// ファイルパス
        /// </summary>
        public string FilePath
        {
            get { return _FilePath; }
            set
            {
                _FilePath = value;
                OnPropertyChanged("FilePath");
            }
        }

        /// <summary>
        /// ファイル画像
        /// </summary>
        public BitmapSource FileImage
        {
            get { return _FileImage; }
            set
            {
                _FileImage = value;
                OnPropertyChanged("FileImage");
            }
        }

        /// <summary>
        /// 色
        /// </summary>
        public System.Windows.Media.SolidColorBrush MyColor
        {
            get { return _MyColor; }
            set
            {
                _MyColor = value;
                OnPropertyChanged("MyColor");
            }
        }

        /// <summary>
        /// 再生時間
        /// </summary>
        public Double 再生時間 { get; set; }

        /// <summary>
        /// お気に入り度
        /// </summary>
        public int お気に入り度
        {
            get { return _お気に入り度; }
            set
            {
                _お気に入り度 = value;
                OnPropertyChanged("お気に入り度");
            }
        }

        /// <summary>
        /// ハート
        /// </summary>
        public BitmapSource ハート
        {
            get { return _ハート; }
            set
            {
                _ハート = value;
                OnPropertyChanged("ハート");
            }
        }

        /// <summary>
        /// 連番
        /// </summary>
        public int I_Order { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached; the name passed must match the property name
        /// exactly for bindings to react.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this,
                                    new PropertyChangedEventArgs(propertyName)
                                    );
        }

        /// <summary>
        /// Builds the row through the property setters, so each notifying property fires once on an
        /// object nobody has subscribed to yet. FileImage, 再生時間 and 再生時間時間表記文字 keep their defaults,
        /// and S_RegisterDateTime takes the record's value instead of the current time.
        /// </summary>
        public static explicit operator 一行の要素(フォトズテーブル pt)
        {
            return new 一行の要素()
            {
                S_RegisterDateTime = pt.S_RegisterDateTime
                ,
                FilePath = pt.S_Path
                ,
                FileName = pt.S_Alias
                ,
                メモ = pt.S_Keyword
                ,
                お気に入り度 = pt.I_Heart
                ,
                ハート = pt.MyHeart
                ,
                MyColor = pt.MyColor
                ,
                I_Order = pt.I_Order                
            };
        }

        /// <summary>
        /// The way back, field by field; implicit, so a row can be added to a list of items.
        /// </summary>
        public static implicit operator フォトズテーブル(一行の要素 x)
        {
#pragma warning disable CS0618
            return new フォトズテーブル()
            {
                S_RegisterDateTime = x.S_RegisterDateTime,
                S_Path = x.FilePath,
                S_Alias = x.FileName,
                S_Keyword = x.メモ,
                I_Heart = x.お気に入り度,
                MyHeart = x.ハート,
                MyColor = x.MyColor,
                I_ColorA = x.MyColor.Color.A,
                I_ColorR = x.MyColor.Color.R,
                I_ColorG = x.MyColor.Color.G,
                I_ColorB = x.MyColor.Color.B,
                I_Order = x.I_Order
            };
#pragma warning restore CS0618
        }
    }
}
