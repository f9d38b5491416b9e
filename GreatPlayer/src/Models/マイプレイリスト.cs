/*
 * Plain data holder for one playlist entry: folder ID and name, file path, alias, console color,
 * order, heart count and play length as text, with no change notifications.
 */
using System;

namespace GreatPlayer.Models
{
    public class マイプレイリスト
    {

        public string マイフォルダID { get; set; }
        public string マイフォルダName { get; set; }
        public string ファイルパス { get; set; }
        public string エイリアス { get; set; }
        public ConsoleColor 色 { get; set; }

        public int 順番 { get; set; }
        public int ハート { get; set; }
        public string 再生時間 { get; set; }


        public マイプレイリスト()
        {
        }

        /// <summary>
        /// Assigns each argument to its matching property one to one, unchecked, so null strings
        /// stay null.
        /// </summary>
        public マイプレイリスト(string MyFolderID, string MyFolderName, string FilePath, string Alias, ConsoleColor MyColor, int OrderNumber, int Heart, string PlayLength)
        {
            マイフォルダID = MyFolderID;
            マイフォルダName = MyFolderName;
            ファイルパス = FilePath;
            エイリアス = Alias;
            色 = MyColor;
            順番 = OrderNumber;
            ハート = Heart;
            再生時間 = PlayLength;
        }
    }


}
