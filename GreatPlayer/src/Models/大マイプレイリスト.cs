/*
 * Holds one top-level playlist folder: its id, name, console colour, order position and heart
 * count, set one by one or all at once through the second constructor.
 */
using System;
namespace GreatPlayer.Models
{
    public class 大マイプレイリスト
    {
        public string マイフォルダID { get; set; }
        public string マイフォルダName { get; set; }
        public ConsoleColor 大色 { get; set; }
        public int 大順番 { get; set; }
        public int 大ハート { get; set; }

        public 大マイプレイリスト()
        {

        }

        public 大マイプレイリスト(string MyFolderID,string MyFolderName, ConsoleColor LargeMyColor, int LargeOrderNumber, int LargeHeart)
        {
            this.マイフォルダID = MyFolderID;
            this.マイフォルダName = MyFolderName;
            this.大色 = LargeMyColor;
            this.大順番 = LargeOrderNumber;
            this.大ハート = LargeHeart;
        }
    }
}
