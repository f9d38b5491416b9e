/*
 * Copies the volume and background values from a DB項目 for display.
 */
using System.Data.SQLite;
using System.Windows;

namespace GreatPlayer.Models
{
    class 表示項目
    {
        public int ボリューム { get; set; }
        public int バックグラウンド { get; set; }
        public 表示項目(DB項目 dk)
        {
            this.ボリューム = dk.Volume;
            this.バックグラウンド = dk.Background;
        }

    }
}
