/*
 * Shows one frame of a horizontal image strip. The image keeps its natural size inside a canvas
 * that clips to its own bounds. It is shifted left by the frame index times the element's width,
 * so only that frame stays in view. Setting ResourceRef or Url reloads the image source, while
 * ActiveFrame changes and size changes recompute the shift.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls.Primitives
{
    /// <summary>
    /// 显示图片中的一帧：图片按本元素的宽度横向分为若干帧，ActiveFrame 是显示的帧序号（从 0 开始）。
    /// 图片是 ResourceRef 所在装配件中 Url 处的资源；Url 为空时不显示图片。
    /// </summary>
    public class ImageFrame : Canvas
    {
        private Type resourceRef;
        private string url;
        private int activeFrame;
        /// <summary>
        /// Stretch None keeps the image's pixel size, so the frame boundaries line up with
        /// multiples of the element's width.
        /// </summary>
        private System.Windows.Controls.Image image = new System.Windows.Controls.Image { Stretch = Stretch.None };

        public ImageFrame()
        {
            // Clipping hides the frames on either side of the visible one.
            this.ClipToBounds = true;
            this.Children.Add(image);
            // The frame width is the element's width, so any resize must move the image again.
            this.SizeChanged += delegate { InitFrame(); };
        }

        /// <summary>
        /// 图片资源所在装配件中的一个类型
        /// </summary>
        public Type ResourceRef
        {
            get { return resourceRef; }
            set
            {
                resourceRef = value;
                InitSource();
            }
        }

        /// <summary>
        /// 图片在装配件中的路径
        /// </summary>
        public string Url
        {
            get { return url; }
            set
            {
                url = value;
                InitSource();
            }
        }

        /// <summary>
        /// 显示的帧序号
        /// </summary>
        public int ActiveFrame
        {
            get { return activeFrame; }
            set
            {
                activeFrame = value;
                InitFrame();
            }
        }

        private void InitSource()
        {
            // Both the type and a non-empty path are needed; if either is missing, the source is
            // cleared.
            image.Source = resourceRef != null && !string.IsNullOrEmpty(url) ? UIUtils.GetImageSource(resourceRef, url) : null;
        }

        private void InitFrame()
        {
            // An explicit Width wins, and NaN (auto size) falls back to ActualWidth. For example,
            // a width of 32 and frame 3 place the image at -96, so image columns 96 to 127 are
            // shown.
            double width = double.IsNaN(Width) ? ActualWidth : Width;
            Canvas.SetLeft(image, -activeFrame * width);
        }
    }
}
