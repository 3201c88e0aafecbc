/*
 * Shows a picture from a URL and URL kind through an inner WPF Image taken from the template, in
 * fill, uniform or thumbnail mode, and raises Click on a left mouse press. Initialize binds the
 * inner element and calls InitImage. InitImage sets stretch, alignment and size limits for the
 * mode, then loads the source. Later changes to DisplayMode, Url or UrlKind rerun InitImage only
 * once the control is initialized. The inner element's Loaded and ImageFailed events feed
 * ImageOpened and ImageFailed, and the image URL serves as report text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Galbenia.Windows.Controls.Primitives;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls
{
    public class Image : Control, IReportControl
    {
        private System.Windows.Controls.Image image;
        private string url;
        private UrlKind urlKind = UrlKind.ClientResource;
        
        private string reportField;
        private bool reportVisible = true;

        public event EventHandler Click;
        public event EventHandler<ImageFailedEventArgs> ImageFailed;
        public event EventHandler<ImageOpenedEventArgs> ImageOpened;

        private ImageDisplayMode displayMode = ImageDisplayMode.Fill;

        public Image()
        {
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Top;
            DefaultStyleKey = typeof(Image);
        }

        protected override void Initialize()
        {
            base.Initialize();
            if(image != null)
            {
                // Initialize can run again for a new template, so handlers on the previous inner
                // image are detached before binding the new one; otherwise events would fire
                // twice.
                image.Loaded -= new RoutedEventHandler(Image_ImageOpened);
                image.ImageFailed -= new EventHandler<ExceptionRoutedEventArgs>(Image_ImageFailed);
            }

            image = (System.Windows.Controls.Image)innerElement;
            image.Loaded += new RoutedEventHandler(Image_ImageOpened);
            image.ImageFailed += new EventHandler<ExceptionRoutedEventArgs>(Image_ImageFailed);

            if(Click != null)
            {
                // Only subscribers present at initialization switch the cursor to a hand. Click
                // handlers added later still fire but leave the cursor unchanged.
                Cursor = Cursors.Hand;
            }

            InitImage();
        }

        protected override void Dispose()
        {
            if(image != null)
            {
                image.Loaded -= new RoutedEventHandler(Image_ImageOpened);
                image.ImageFailed -= new EventHandler<ExceptionRoutedEventArgs>(Image_ImageFailed);
            }
            base.Dispose();
        }

        protected override bool GetCanFocus()
        {
            return false;
        }

        private void Image_ImageOpened(object sender, RoutedEventArgs e)
        {
            // The inner element's Loaded event drives ImageOpened. In thumbnail mode, a bitmap
            // smaller than the control in both dimensions is shown at natural size instead of
            // being enlarged. For example, an 80x60 bitmap in a 200x150 control gets Stretch.None,
            // while a 400x300 one keeps Uniform and is shrunk by the max size limits. InitImage
            // hides the image until this point.
            if(DisplayMode == ImageDisplayMode.Thumbnail)
            {
                BitmapSource bmp = image.Source as BitmapSource;
                if(bmp != null && bmp.PixelWidth < Width && bmp.PixelHeight < Height)
                {
                    image.Stretch = Stretch.None;
                }

                UIUtils.SetElementVisible(image, true);
            }

            if(ImageOpened != null)
            {
                // The sender passed on is the inner image, not this control.
                ImageOpened(sender, new ImageOpenedEventArgs());
            }
        }

        private void Image_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
            if(ImageFailed != null)
            {
                ImageFailed(sender, new ImageFailedEventArgs() { ErrorException = e.ErrorException });
            }
        }

        private void InitImage()
        {
            // When both are unset (NaN), the control sizes to the picture, so Fill and Uniform
            // fall back to Stretch.None.
            bool noWidthHeight = double.IsNaN(Width) && double.IsNaN(Height);

            if(DisplayMode != ImageDisplayMode.Thumbnail)
            {
                UIUtils.SetElementVisible(image, true);
                // Clears the alignment and max size left by an earlier thumbnail mode, so
                // switching modes starts from the defaults.
                image.ClearValue(FrameworkElement.HorizontalAlignmentProperty);
                image.ClearValue(FrameworkElement.VerticalAlignmentProperty);
                image.ClearValue(FrameworkElement.MaxWidthProperty);
                image.ClearValue(FrameworkElement.MaxHeightProperty);
            }

            if(DisplayMode == ImageDisplayMode.Fill) {
                image.Stretch = noWidthHeight ? Stretch.None : Stretch.Fill;
            } else if(DisplayMode == ImageDisplayMode.Uniform) {
                image.Stretch = noWidthHeight ? Stretch.None : Stretch.Uniform;
            } else if(DisplayMode == ImageDisplayMode.Thumbnail)
            {
                UIUtils.SetElementVisible(image, false);

                image.Stretch = Stretch.Uniform;
                image.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                image.VerticalAlignment = System.Windows.VerticalAlignment.Center;

                // Dropping the explicit size lets the image be smaller than the control. MaxWidth
                // and MaxHeight cap it at the control's size, and the centered alignment places it
                // in the middle.
                image.Width = double.NaN;
                image.Height = double.NaN;

                image.MaxWidth = Width;
                image.MaxHeight = Height;
            }

            // Source is reassigned on every run, so an ImageSource set directly is replaced
            // whenever mode, Url or UrlKind change.
            image.Source = UIUtils.GetFormImageSource(this, url, urlKind);
        }

        public ImageDisplayMode DisplayMode
        {
            get { return displayMode; }
            set
            {
                if(displayMode != value)
                {
                    displayMode = value;
                    if(IsInitialized)
                    {
                        InitImage();
                    }
                }
            }
        }

        public string Url
        {
            get { return url; }
            set
            {
                url = value;
                if(IsInitialized)
                {
                    InitImage();
                }
            }
        }

        public UrlKind UrlKind
        {
            get { return urlKind; }
            set
            {
                urlKind = value;
                if(IsInitialized)
                {
                    InitImage();
                }
            }
        }

        public ImageSource ImageSource
        {
            get {
                if(image == null) {
                    return null;
                }
                return image.Source;
            }
            set
            {
                // Clearing the source before Initialize is ignored, but assigning one before the
                // inner image exists throws.
                if(value == null && image == null)
                {
                    return;
                }
                if(image == null)
                {
                    throw new Exception("image 未初始化");
                }
                image.Source = value;
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if(Click != null)
            {
                Click(this, EventArgs.Empty);
            }
        }

        public bool ReportVisible
        {
            get { return reportVisible; }
            set { reportVisible = value; }
        }

        public string ReportField
        {
            get { return reportField; }
            set { reportField = value; }
        }

        string IReportControl.ReportText
        {
            get
            {
                return UIUtils.GetImageUrl(url, urlKind);
            }
        }
    }

    public class ImageOpenedEventArgs : EventArgs
    {
    }

    public class ImageFailedEventArgs : EventArgs
    {
        public Exception ErrorException { get; internal set; }
    }
}
