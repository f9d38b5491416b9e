/*
 * Builds and caches a horizontal strip of video frame thumbnails for a file. スライス loads an
 * existing strip from the cache folder under application data, or else builds one. To build it,
 * 連結サムネイルを保存するBitmap reads the length through the Windows shell, runs ffmpeg once per frame to
 * grab evenly spaced frames, draws them side by side, saves a BMP and returns it. The existence
 * check, the save and the load must all use the same string from Get保存連結サムネイルのパス, because the
 * cache path depends on the source folder and the thumbnail type.
 */
using System.Drawing;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows;
using System;

using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Diagnostics;
using System.Windows.Shapes;
using System.Windows.Controls;
using Point = System.Windows.Point;

namespace GreatPlayer.Models
{
    public class 動画サムネイル
    {
        サムネイルのタイプ myサムネイルのタイプ;
        const string db_BGV = "TalbeDex_Video_Library";

        int 横サイズ = 160;
        int 横個数 = 6;
        /// <summary>
        /// Root of the cache, below which Get保存連結サムネイルのパス mirrors each source folder.
        /// </summary>
        string サムネイルを保存した置き場 = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\" + db_BGV + "\\_save_slice_images"; //初期値：テスト用
        
        public 動画サムネイル()
        {
            myサムネイルのタイプ = new サムネイルのタイプ(横サイズ, 横個数);
            
        }

        /// <summary>
        /// A null FilePath gives an empty cache path, which File.Exists reports as absent, so it
        /// falls through to the build path and returns null.
        /// </summary>
        public BitmapSource スライス(string filePath)
        {
            一行の要素 素 = new 一行の要素() { FilePath = filePath };
            if (!保存連結サムネイルが存在(素))
            {
                return 連結サムネイルを保存する(素);
            }
            else
            {
                return Get保存連結サムネイル(素);
            }
        }

        BitmapSource 連結サムネイルを保存する(一行の要素 d)
        {
            
            if (d.FilePath == null)
            {
                return null;
            }
            BitmapSource retBitmap;


            using System.Drawing.Bitmap 連結サムネイルBitmap = 連結サムネイルを保存するBitmap(d);
            if (連結サムネイルBitmap == null)
            {
                return null;
            }
            // The GDI bitmap is round-tripped through an in-memory BMP to get a WPF image, and
            // OnLoad decodes it fully before the stream is disposed at the end of this block.
            using (System.IO.MemoryStream 取り出しメモリーストリーム = new System.IO.MemoryStream())
            {
                連結サムネイルBitmap.Save(取り出しメモリーストリーム, System.Drawing.Imaging.ImageFormat.Bmp); // bitmapImage_CMで使える形式で取り出し用メモリーストリームに読み出す。
                取り出しメモリーストリーム.Seek(0, System.IO.SeekOrigin.Begin); // シークを初期値に戻す。
                retBitmap = System.Windows.Media.Imaging.BitmapFrame.Create(取り出しメモリーストリーム, System.Windows.Media.Imaging.BitmapCreateOptions.None, System.Windows.Media.Imaging.BitmapCacheOption.OnLoad).Clone();
                //BitmapFrame.Createはコスト高いので動画再生にきしみに原因になる
            }
            return retBitmap;//とりあえずのリターン
        }

        /// <summary>
        /// ffmpeg seeks to 経過秒数 seconds and writes exactly one image frame to its standard output.
        /// Negative offsets and non-video files return null, while output that cannot be decoded
        /// yields a 1x1 placeholder instead of an error.
        /// </summary>
        public System.Drawing.Bitmap Get動画サムネイルBitmap(string filePath, int 経過秒数)
        {
            
            if (経過秒数 < 0)
            {
                return null;
            }

            //動画の場合のみ
            if (!ファイル判別.Is_Movie(filePath))
            {
                return null;
            }

            System.Diagnostics.Process process = new Process();
            process.StartInfo.FileName = "DLL\\ffmpeg.exe";
            process.StartInfo.Arguments = "-ss " + 経過秒数.ToString() + " -i \"" + filePath + "\" -vframes 1 -f image2 pipe:1";
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.UseShellExecute = false;
            process.Start();

            

            

            System.Drawing.Bitmap bitmap = null;
            try
            {
                bitmap = new System.Drawing.Bitmap(process.StandardOutput.BaseStream);
            }
            catch
            {
                bitmap = new System.Drawing.Bitmap(1, 1);
            }
            process.Dispose();

            return bitmap;
        }

        public BitmapImage Get保存連結サムネイル(一行の要素 d)
        {
            string 保存連結サムネイルのパス = Get保存連結サムネイルのパス(d.FilePath); //とりあえずのパス
            BitmapImage bitmapImage_CM = new BitmapImage();
            try
            {
                bitmapImage_CM.BeginInit();//BitmapImage に対して BeginInit() を呼び出して初期化を開始した後に EndInit() でそれを終了しなければならない。
                bitmapImage_CM.UriSource = new Uri(保存連結サムネイルのパス);

                bitmapImage_CM.DecodePixelWidth = myサムネイルのタイプ.横サイズ * myサムネイルのタイプ.横個数;

                bitmapImage_CM.EndInit();
            }
            catch
            {
            }
            finally
            {
                // Freezing in finally makes the image read-only whether or not loading succeeded,
                // and load errors above are swallowed.
                bitmapImage_CM.Freeze();
            }
            
            return bitmapImage_CM; //とりあえずのリターン
        }

        /// <summary>
        /// The duration text is parsed as a TimeSpan and turned into seconds, or taken as 10 when
        /// empty, then divided by the tile count to give the spacing. For a 60-second video and 6
        /// tiles, dnow is 10 and frames come from 3, 10, 20, 30, 40 and 50 seconds.
        /// </summary>
        System.Drawing.Bitmap 連結サムネイルを保存するBitmap(一行の要素 d)
        {
            double frame_count = 0;

            string doublePlayTime = GetMovieDurationText(d.FilePath);


            if (doublePlayTime != "")
            {
                TimeSpan time = TimeSpan.Parse(doublePlayTime);

                frame_count = time.TotalMilliseconds / 1000;
            }
            else
            {
                frame_count = 10; //初期値
            }
            

            double dnow = frame_count / myサムネイルのタイプ.横個数; //次の画像の位置

            int 経過秒数 = 3; //開始歳よりも数秒後
            if (frame_count < 3)
            {
                経過秒数 = 0;
            }

            if (d.FilePath == null)
            {
                return null;
            }


            System.Drawing.Bitmap 最初のサムネイルBitmap = new 動画サムネイル().Get動画サムネイルBitmap(d.FilePath, 経過秒数);
            if (最初のサムネイルBitmap == null)
            {
                return null;
            }
            using (最初のサムネイルBitmap)
            {
                int 新サイズ1 = 横サイズ;
                // Tile height keeps the first frame's aspect ratio at the fixed width: 1920×1080
                // gives 1080 × 160 / 1920 = 90, so six tiles make a 960×90 strip.
                int 新サイズ2 = (int)(最初のサムネイルBitmap.Height * ((double)横サイズ / (double)最初のサムネイルBitmap.Width));
                using System.Drawing.Bitmap 画像を結合するBitmap = new System.Drawing.Bitmap(新サイズ1 * myサムネイルのタイプ.横個数, 新サイズ2);

                using (System.Drawing.Graphics grD = System.Drawing.Graphics.FromImage(画像を結合するBitmap))
                {
                    grD.DrawImage(最初のサムネイルBitmap, 0, 0, 新サイズ1, 新サイズ2); //必要ならサイズ変更
                    // Later frames are stretched into the first frame's tile size at x = tile
                    // width × i, whatever their own dimensions.
                    for (int i = 1; i < 横個数; i++)
                    {
                        //画像の表示を行う
                        using (System.Drawing.Bitmap bCM = new 動画サムネイル().Get動画サムネイルBitmap(d.FilePath, (int)(dnow * i))) //サムネイル化したいファイル名と切り出し位置
                        {
                            grD.DrawImage(bCM, 新サイズ1 * i, 0, 新サイズ1, 新サイズ2); //必要ならサイズ変更
                        }
                    }

                    //ここでファイルに落としておく
                    string outFilePath = Get保存連結サムネイルのパス(d.FilePath);
                    // A failed save only means the strip is rebuilt next time, and the in-memory
                    // result is still returned.
                    try
                    {
                        画像を結合するBitmap.Save(outFilePath, System.Drawing.Imaging.ImageFormat.Bmp);
                    }
                    catch
                    {
                        //何もしない
                    }


                }
                // A clone is returned because the drawing bitmap is disposed on leaving this block;
                // the caller owns the clone.
                return (System.Drawing.Bitmap)画像を結合するBitmap.Clone();
            }


        }

        public bool 保存連結サムネイルが存在(一行の要素 d)
        {
            if (File.Exists(Get保存連結サムネイルのパス(d.FilePath)))
            {
                return true;

            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The drive colon is dropped, a trailing backslash removed and doubled backslashes
        /// collapsed, so C:\Videos\a.mp4 maps to &lt;cache&gt;\C\Videos\&lt;type&gt;a.bmp. The
        /// folder is created even when the path is only being checked.
        /// </summary>
        string Get保存連結サムネイルのパス(string a_path)
        {
            string result = "";

            if (a_path == null)
            {
                return result;
            }

            //a_pathのフォルダから":"と末尾の"\"を除去する
            string fileFolder = System.IO.Path.GetDirectoryName(a_path);

            fileFolder = fileFolder.Replace(@":", "");
            if (fileFolder.Substring(fileFolder.Length - 1) == @"\")
            {
                fileFolder = fileFolder.Substring(0, fileFolder.Length - 1);
            }
            fileFolder = fileFolder.Replace(@"\\", @"\");
            System.IO.Directory.CreateDirectory(サムネイルを保存した置き場 + @"\" + fileFolder);

            result = サムネイルを保存した置き場 + @"\" + fileFolder + @"\" + myサムネイルのタイプ.タイプ + System.IO.Path.GetFileNameWithoutExtension(a_path) + ".bmp";
            return result;
        }

        /// <summary>
        /// The late-bound Shell.Application COM object returns one details column of the file as
        /// text, which the caller parses with TimeSpan.Parse, treating an empty string as unknown
        /// length.
        /// </summary>
        [STAThread]
        public string GetMovieDurationText(string strMovPath)
        {
            // 動画ファイル情報
            var fileObj = new FileInfo(strMovPath);

            // シェルオブジェクト生成
            dynamic shellObj = Activator.CreateInstance(Type.GetTypeFromProgID("Shell.Application"));

            // 動画ファイルのあるフォルダの情報を取得
            var folderObj = shellObj.NameSpace(System.IO.Path.GetDirectoryName(fileObj.FullName));

            // 動画ファイルの取得
            var itemObj = folderObj.ParseName(System.IO.Path.GetFileName(fileObj.FullName));

            // 動画ファイルの再生時間
            return folderObj.GetDetailsOf(itemObj, 27);
        }
    }
}
