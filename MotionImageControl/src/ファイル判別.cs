/*
 * Classifies a file by its extension alone, without opening it, into one of the FileType strings
 * Image, Music, Movie or 不明. Other code compares against these as literal strings. The checks are
 * case-insensitive through ToLower, and the three extension lists share no entry, so the order of
 * the tests does not change the result.
 */
using System.IO;

namespace MotionImageControl
{
    public class ファイル判別
    {
        public string FileType { get; set; } = "";
        /// <summary>
        /// A name with no extension lands in 不明. A null name throws, because Path.GetExtension
        /// returns null and ToLower is then called on it.
        /// </summary>
        public ファイル判別(string inputFile)
        {
            if (Is_Image(inputFile))
            {
                FileType = "Image";
            }
            else if (Is_Music(inputFile))
            {
                FileType = "Music";
            }
            else if (Is_Movie(inputFile))
            {
                FileType = "Movie";
            }
            else
            {
                FileType = "不明";
            }
        }

        public static bool Is_Image(string file_name)
        {
            bool bl = false;

            switch (Path.GetExtension(file_name).ToLower())
            {
                // 画像
                case ".gif": // gif
                case ".bmp": // bmp
                case ".jpg": // jpg
                case ".png": // png
                // Only the three-letter .tif is matched; .tiff falls through to default.
                case ".tif": // tiff
                case ".ico": // ico
                case ".jpeg":
                case ".webp":
                    bl = true;
                    break;
                default:
                    bl = false;
                    break;
            }

            return bl;
        }

        public static bool Is_Movie(string file_name)
        {
            bool bl = false;

            switch (Path.GetExtension(file_name).ToLower())
            {
                // 動画
                case ".iso": // BD
                // .iso counts as a movie here, so disc images are sent to ffmpeg like any other
                // video.
                case ".vob": // DVD
                case ".flv": // ニコ動など
                case ".wmv": // WMV
                case ".mpg": // mpg
                case ".mp4": // mp4
                case ".avi": // AVI
                case ".m4v": // MPEG4
                case ".mkv": // Matroska
                case ".webm":// WebM
                case ".mpeg":// MPEG-1, MPEG-2, MPEG-4
                    bl = true;
                    break;
                default:
                    bl = false;
                    break;
            }

            return bl;
        }

        public static bool Is_Music(string file_name)
        {
            bool bl = false;

            switch (Path.GetExtension(file_name).ToLower())
            {
                // Audio files have no frame to extract: MotionImage shows a fixed bitmap for them,
                // and the converter returns null.
                case ".mp3":
                case ".m4a":
                case ".ogg":
                case ".wav":
                    bl = true;
                    break;
                default:
                    bl = false;
                    break;
            }

            return bl;
        }

    }
}
