using System.Collections.Generic;
using System.Windows.Media;

namespace GreatPlayer.Models
{
    /// <summary>
    /// A playlist as the import menus read it: P_Name is its key (a registration time).
    /// </summary>
    public class Playlist
    {
        public string P_Name { get; set; }
        public string Title { get; set; }
        public int Number { get; set; }
        public int Heart { get; set; }
        public SolidColorBrush Color { get; set; }

        public static explicit operator Playlist(大マイプレイリスト x)
        {
            return new Playlist() { P_Name = x.マイフォルダID, Title = x.マイフォルダName, Number = x.大順番, Heart = x.大ハート };
        }
    }

    /// <summary>
    /// A file dropped on the list: its title, path and place.
    /// </summary>
    public class Photo
    {
        public string Title { get; set; }
        public string Url { get; set; }
        public int Number { get; set; }
    }

    /// <summary>
    /// A theme of the combo box: the playlists of ITargetDB, shown as STheme.
    /// </summary>
    public class PlaylistTheme
    {
        public int ITargetDB { get; set; }
        public string STheme { get; set; }
        public List<PlaylistTheme> LstPlaylistTheme { get; set; } = new List<PlaylistTheme>();

        public void SetDefaultPlaylistTheme()
        {
            LstPlaylistTheme = new List<PlaylistTheme>()
            {
                new PlaylistTheme() { ITargetDB = 0, STheme = "テーマ1" },
                new PlaylistTheme() { ITargetDB = 50, STheme = "テーマ2" },
                new PlaylistTheme() { ITargetDB = 51, STheme = "テーマ3" }
            };
        }
    }
}
