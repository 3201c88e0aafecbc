// Silverlight-only members of WPF's WriteableBitmap: the bitmap of a rendered element (Silverlight's
// WriteableBitmap(UIElement, Transform) constructor, here the static Render) and Pixels, the pixels
// as premultiplied ARGB integers, row by row: like Silverlight's, one array kept with the bitmap
// (read from it on the first use), so reading a pixel through Pixels[i] costs no copy.
using System.Runtime.CompilerServices;

namespace System.Windows.Media.Imaging
{
    public static class WriteableBitmapExtensions
    {
        private static readonly ConditionalWeakTable<WriteableBitmap, int[]> pixelArrays = new ConditionalWeakTable<WriteableBitmap, int[]>();

        extension(WriteableBitmap)
        {
            /// <summary>
            /// Renders the element (laid out at its own size first when it has none yet) through the
            /// transform, which may be null, into a new bitmap.
            /// </summary>
            public static WriteableBitmap Render(UIElement element, Transform transform)
            {
                FrameworkElement fe = element as FrameworkElement;
                double width = fe != null && !double.IsNaN(fe.Width) ? fe.Width : element.RenderSize.Width;
                double height = fe != null && !double.IsNaN(fe.Height) ? fe.Height : element.RenderSize.Height;
                if (element.RenderSize.Width == 0 || element.RenderSize.Height == 0)
                {
                    element.Measure(new Size(width, height));
                    element.Arrange(new Rect(0, 0, width, height));
                    element.UpdateLayout();
                }
                DrawingVisual visual = new DrawingVisual();
                using (DrawingContext dc = visual.RenderOpen())
                {
                    if (transform != null)
                    {
                        dc.PushTransform(transform);
                    }
                    dc.DrawRectangle(new VisualBrush(element), null, new Rect(0, 0, width, height));
                }
                RenderTargetBitmap target = new RenderTargetBitmap(Math.Max(1, (int)Math.Ceiling(width)), Math.Max(1, (int)Math.Ceiling(height)), 96, 96, PixelFormats.Pbgra32);
                target.Render(visual);
                return new WriteableBitmap(target);
            }
        }

        extension(WriteableBitmap bitmap)
        {
            public int[] Pixels
            {
                get
                {
                    return pixelArrays.GetValue(bitmap, delegate
                    {
                        BitmapSource source = bitmap.Format == PixelFormats.Pbgra32 ? (BitmapSource)bitmap : new FormatConvertedBitmap(bitmap, PixelFormats.Pbgra32, null, 0);
                        int[] pixels = new int[source.PixelWidth * source.PixelHeight];
                        source.CopyPixels(pixels, source.PixelWidth * 4, 0);
                        return pixels;
                    });
                }
            }
        }
    }
}
