// Stand-in for Microsoft.WindowsAPICodePack.Taskbar (not served by any registry): the taskbar's
// thumbnail buttons. The Windows taskbar is the host and is not rebuilt: this keeps the buttons
// of each window and raises Click when one is pressed.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Microsoft.WindowsAPICodePack.Taskbar
{
    public class TaskbarManager
    {
        public static TaskbarManager Instance { get; } = new TaskbarManager();

        public ThumbnailToolBarManager ThumbnailToolBars { get; } = new ThumbnailToolBarManager();
    }

    public class ThumbnailToolBarManager
    {
        private readonly Dictionary<IntPtr, List<ThumbnailToolBarButton>> windows = new Dictionary<IntPtr, List<ThumbnailToolBarButton>>();

        public void AddButtons(IntPtr windowHandle, params ThumbnailToolBarButton[] buttons)
        {
            if (!windows.ContainsKey(windowHandle))
            {
                windows[windowHandle] = new List<ThumbnailToolBarButton>();
            }
            windows[windowHandle].AddRange(buttons);
        }

        /// <summary>
        /// What the taskbar does when the button at index of that window is pressed; a hidden
        /// button can't be pressed.
        /// </summary>
        internal void Press(IntPtr windowHandle, int index)
        {
            ThumbnailToolBarButton button = windows[windowHandle][index];
            if (button.Visible)
            {
                button.RaiseClick(windowHandle);
            }
        }
    }

    public class ThumbnailToolBarButton
    {
        public Icon Icon { get; }
        public string Tooltip { get; }
        public bool Visible { get; set; } = true;

        public event EventHandler<ThumbnailButtonClickedEventArgs> Click;

        public ThumbnailToolBarButton(Icon icon, string tooltip)
        {
            Icon = icon;
            Tooltip = tooltip;
        }

        internal void RaiseClick(IntPtr windowHandle)
        {
            Click?.Invoke(this, new ThumbnailButtonClickedEventArgs(windowHandle, this));
        }
    }

    public class ThumbnailButtonClickedEventArgs : EventArgs
    {
        public IntPtr WindowHandle { get; }
        public ThumbnailToolBarButton ThumbnailButton { get; }

        public ThumbnailButtonClickedEventArgs(IntPtr windowHandle, ThumbnailToolBarButton button)
        {
            WindowHandle = windowHandle;
            ThumbnailButton = button;
        }
    }
}
