// Stand-in for LibVLCSharp.WPF's VideoView (not served by any registry). The renderer is libvlc
// itself: this only gives the MediaPlayer a window to draw in, a WinForms panel whose handle
// becomes MediaPlayer.Hwnd.
using System;
using System.Windows.Forms.Integration;
using LibVLCSharp.Shared;

namespace LibVLCSharp.WPF
{
    public class VideoView : WindowsFormsHost
    {
        private readonly System.Windows.Forms.Panel panel = new System.Windows.Forms.Panel() { BackColor = System.Drawing.Color.Black };
        private MediaPlayer mediaPlayer;

        public VideoView()
        {
            Child = panel;
        }

        public MediaPlayer MediaPlayer
        {
            get { return mediaPlayer; }
            set
            {
                if (mediaPlayer != null) mediaPlayer.Hwnd = IntPtr.Zero;
                mediaPlayer = value;
                if (mediaPlayer != null) mediaPlayer.Hwnd = panel.Handle;
            }
        }
    }
}
