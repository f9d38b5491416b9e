/*
 * A WPF value converter that turns an ImageHolder into an image source. Movies become a frame
 * extracted by ffmpeg at IhPastTimeSpan, pictures load directly, and anything else gives null.
 * MakeSourceImage and MakeSourceImageFull both pass the System.Drawing image through an in-memory
 * BMP into a frozen BitmapFrame. They differ only in whether ImageExtractor scales the frame to 90
 * pixels high.
 */
using System;
using System.Drawing;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.IO;

namespace MotionImageControl
{
    /// <summary>
    /// ファイル名からBitmapFrameに変換する Converter
    /// </summary>
    public class UrlToBitmapFrameConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // value must be an ImageHolder; anything else throws InvalidCastException here.
            var h_URL = ((ImageHolder)value).IhPath;

            string h_file_type = new ファイル判別(h_URL).FileType;

            // 動画ファイル
            if (h_file_type == "Movie")
            {
                return MakeSourceImage((ImageHolder)value);
            }
            // 画像ファイル
            else if (h_file_type == "Image")
            {
                BitmapImage image = new BitmapImage(new System.Uri(h_URL));
                image.Freeze();
                return image;

            }


            // Music and unrecognised files produce no image.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; binding back yields null.
            return null;
        }

        /// <summary>
        /// 静止画作成
        /// </summary>
        /// <param name="igh"></param>
        /// <returns></returns>
        public BitmapFrame MakeSourceImage(ImageHolder igh)
        {
            return MakeSourceImage(igh.IhPath, igh.IhPastTimeSpan);
        }
        public BitmapFrame MakeSourceImage(string 入力ファイル名, TimeSpan 開始秒数)
        {
            ImageExtractor image_extractor = new ImageExtractor();
            using Image image = image_extractor.ExtractImageByPipe(入力ファイル名, 開始秒数);
            using Bitmap bitmap = new Bitmap(image);

            // Copying into a new Bitmap and saving it as BMP gives WPF a format it can decode.
            // OnLoad finishes decoding before the MemoryStream is disposed, and Freeze lets the
            // frame be used from other threads. A failed extraction arrives as the 1x1 placeholder
            // and yields a 1x1 frame.
            using (System.IO.Stream stream = new System.IO.MemoryStream())
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
                stream.Seek(0, System.IO.SeekOrigin.Begin);
                var bf = BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                bf.Freeze();
                return bf;
            }

        }

        /// <summary>
        /// 画面サイズを指定して取得
        /// </summary>
        /// <param name="入力ファイル名"></param>
        /// <param name="開始秒数"></param>
        /// <returns></returns>
        public BitmapFrame MakeSourceImageFull(string 入力ファイル名, TimeSpan 開始秒数)
        {
            ImageExtractor image_extractor = new ImageExtractor();
            using Image image = image_extractor.ExtractImageByPipeFull(入力ファイル名, 開始秒数);
            using Bitmap bitmap = new Bitmap(image);

            // Same conversion as MakeSourceImage, but the frame keeps the video's full resolution.
            using (System.IO.Stream stream = new System.IO.MemoryStream())
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
                stream.Seek(0, System.IO.SeekOrigin.Begin);
                var bf = BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                bf.Freeze();
                return bf;
            }

        }

        private TimeSpan 開始秒数(double 秒数)
        {
            return TimeSpan.FromSeconds(秒数);
        }

    }
}
