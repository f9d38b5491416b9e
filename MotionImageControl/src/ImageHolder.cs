/*
 * Bundles the path and seek offset that UrlToBitmapFrameConverter turns into a preview image.
 */
using System;

namespace MotionImageControl
{
    public class ImageHolder
    {
        public object IhBmf { get; set; }
        public string IhPath { get; set; } = "";
        public TimeSpan IhPastTimeSpan { get; set; } = TimeSpan.FromSeconds(0);
    }
}
