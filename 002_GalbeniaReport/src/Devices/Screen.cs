/*
 * Draws report output onto a canvas as UI elements. Each call turns the current style state
 * inherited from Device into a Line, Ellipse, Image, Grid holding TextBlocks, or Rectangle, shifts
 * it by RenderOffset, and adds it to Canvas when one is set; otherwise the element is built and
 * dropped. Line start points come from MoveTo and persist across LineTo calls. Text measuring is
 * delegated to ReportService, and the DPI is read from it once at construction, with the same
 * value used for both axes.
 */
using System;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.IO;
using System.Text.RegularExpressions;
using Galbenia.Report.Controls;
using Galbenia.Windows.Common;
using Galbenia.Report.Common;
using System.Windows.Media;
using Galbenia.Report.Elements;
using Galbenia.Report.Kernel;

namespace Galbenia.Report.Devices
{
    internal class Screen : Device
    {
        #region FIELDKINDCOLOR_STR
        /// <summary>
        /// Background color of the small marker cell that SetTextBlock places beside field text.
        /// </summary>
        const string FIELDKINDCOLOR_STR = "#FFD3D3D3";
        #endregion FIELDKINDCOLOR_STR
        /// <summary>
        /// Start point for LineTo, set only by MoveTo; LineTo leaves it unchanged, so several
        /// LineTo calls in a row all start from the same point.
        /// </summary>
        Point lineStartPos;

        Size dpi;

        /// <summary>
        /// Depth of nested BeginRenderControl calls made while previewing with a canvas;
        /// EndRenderControl never lets it go below 0.
        /// </summary>
        private int inRenderControl = 0;

        internal Screen()
        {
            // One DPI value from the report service is used for both axes, so horizontal and
            // vertical conversions match on screen.
            int dpi = ReportService.Instance.GetScreenDpi("32437a6caf97411057bac564");
            this.Dpi = new Size(dpi, dpi);
        }

        #region MeasureTextHeight
        internal override double MeasureTextHeight(string s, double width, bool textWrapping)
        {
            // The width is cast to int, so a fractional width is truncated, e.g. 99.9 becomes 99;
            // MeasureEnglishCharHeight does the same.
            return ReportService.Instance.MeasureTextHeight(-1, s, (int)width, textWrapping);
        }
        #endregion MeasureTextHeight

        #region MeasureTextWidth
        internal override double MeasureTextWidth(string s)
        {
            return ReportService.Instance.MeasureTextWidth(-1, s);
        }
        #endregion MeasureTextWidth

        #region MeasureEnglishCharHeight
        internal override double MeasureEnglishCharHeight(string s, double width, bool textWrapping)
        {
            return ReportService.Instance.MeasureEnglishCharHeight(-1, s, (int)width, textWrapping);
        }
        #endregion MeasureEnglishCharHeight

        /// <summary>
        /// 以当前样式从当前位置画线到指定位置
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        internal override void LineTo(double x, double y)
        {
            // A zero or negative width draws nothing.
            if (this.LineWidth <= 0)
            {
                return;
            }
            Line line = new Line();

            //线的重绘.
            if (this.LineWidth == 1 && !isBarcodeLine)
            {
                // Thin non-barcode lines get their end points snapped to half-pixel positions by
                // ConvertValue; wider lines and barcode lines use the raw coordinates.
                line.X1 = ConvertValue(lineStartPos.X) + RenderOffset.X;
                line.Y1 = ConvertValue(lineStartPos.Y) + RenderOffset.Y;
                line.X2 = ConvertValue(x) + RenderOffset.X;
                line.Y2 = ConvertValue(y) + RenderOffset.Y;
            }
            else
            {
                line.X1 = lineStartPos.X + RenderOffset.X;
                line.Y1 = lineStartPos.Y + RenderOffset.Y;
                line.X2 = x + RenderOffset.X;
                line.Y2 = y + RenderOffset.Y;
            }
            // Color and thickness come straight from the stored line style; LineWidth is already
            // DPI-scaled by SetLineStyle unless barcode mode was on.
            line.Stroke = ColorUtils.CreateSolidColorBrush(this.LineColor);
            line.StrokeThickness = LineWidth;
            // The line kind maps to a dash pattern string, which is then parsed into the dash
            // array; unknown kinds give "1,0", a solid line.
            line.StrokeDashArray = GetLineStrokeDashArray(ConvertToLineKindString(this.LineKind));
            if (this.Canvas != null)
            {
                this.Canvas.Children.Add(line);
            }
        }

        /// <summary>
        /// 转换Value为最近的值
        /// </summary>
        /// <param name="value">值</param>
        /// <returns>值</returns>
        private double ConvertValue(double value)
        {
            // Snaps to the nearest half pixel, so a 1-pixel stroke centred there fills one pixel
            // row instead of spreading over two: 3.2 rounds to 3 and returns 3.5, 3.7 rounds to 4
            // and returns 3.5, and 3.0 returns 3.5.
            double ret = Math.Round(value);
            if (ret > value)
                return ret - 0.5;
            else
                return ret + 0.5;
        }

        //转换线形
        private string ConvertToLineKindString(LineKind style)
        {
            string ret;
            // Patterns are dash and gap lengths in multiples of the stroke thickness, e.g. Dash is
            // 6 on and 3 off.
            switch (style)
            {
                case LineKind.Dash:
                    ret = "6,3";
                    break;
                case LineKind.Dot:
                    ret = "2,2";
                    break;
                case LineKind.DashDot:
                    ret = "5,2,2,2";
                    break;
                case LineKind.DashDotDot:
                    ret = "5,2,2,2,2,2";
                    break;
                default:
                    ret = "1,0";
                    break;
            }

            return ret;
        }

        private DoubleCollection GetLineStrokeDashArray(string style)
        {
            string[] styles = style.Split(',');
            DoubleCollection d = new DoubleCollection();
            foreach (string s in styles)
            {
                double value = Convert.ToDouble(s);
                d.Add(value);
            }
            return d;
        }

        /// <summary>
        /// 移动当前位置
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        internal override void MoveTo(double x, double y)
        {
            this.lineStartPos.X = x;
            this.lineStartPos.Y = y;
        }

        #region Ellipse
        /// <summary>
        ///用当前样式画椭圆到输出设备中
        /// </summary>
        /// <param name="x1">椭圆的属性矩形的左上角</param>
        /// <param name="y1">椭圆的属性矩形的左上角</param>
        /// <param name="x2">椭圆的属性矩形的右下角</param>
        /// <param name="y2">椭圆的属性矩形的右下角</param>
        internal override void Ellipse(double x1, double y1, double x2, double y2)
        {
            Ellipse ell = new Ellipse();
            // Size comes from the corner difference and position from the top-left corner, so x1
            // and y1 must be the smaller coordinates for the size to be non-negative.
            ell.Height = y2 - y1;
            ell.Width = x2 - x1;
            ell.Stroke = ColorUtils.CreateSolidColorBrush(LineColor);
            ell.StrokeThickness = LineWidth;
            ell.StrokeDashArray = GetLineStrokeDashArray(ConvertToLineKindString(LineKind));
            if (this.Canvas != null)
            {
                Canvas.SetLeft(ell, x1 + RenderOffset.X);
                Canvas.SetTop(ell, y1 + RenderOffset.Y);
                this.Canvas.Children.Add(ell);
            }
        }
        #endregion

        #region Image
        /// <summary>
        /// 输出图片到设备中
        /// </summary>
        /// <param name="x">横坐标</param>
        /// <param name="y">纵坐标</param>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        /// <param name="image">图片实例</param>
        /// <param name="imageRenderStyle">图片显示的方式</param>
        internal override void Image(double x, double y, double width, double height, byte[] data, ImageRenderStyle imageRenderStyle)
        {
            try
            {
                // The bytes are decoded into a bitmap while the stream is open, and drawing
                // happens inside the using block.
                using (MemoryStream stream = new MemoryStream(data))
                {
                    BitmapImage image = new BitmapImage();
                    image.SetSource(stream);
                    Image(x, y, width, height, imageRenderStyle, image);
                }
            }
            catch
            {
                // Any failure, from null data, decoding or drawing, is replaced by a general
                // exception asking the user to check the file format; the original exception is
                // not kept.
                throw new Exception("请检查所选择的文件格式是否正确!");
            }
        }
        #endregion

        #region Background
        internal override void Background(double x, double y, double width, double height, byte[] data, ImageRenderStyle imageRenderStyle, bool isGrap)
        {
            try
            {
                using (MemoryStream stream = new MemoryStream(data))
                {
                    BitmapSource image = new BitmapImage();
                    image.SetSource(stream);
                    // When isGrap is true, the decoded bitmap is swapped for a gray version from
                    // ConvertUtils before drawing; otherwise this matches Image.
                    if (isGrap)
                    {
                        image = ConvertUtils.GetGrayBitmapSouce(image);
                    }
                    Image(x, y, width, height, imageRenderStyle, image);
                }
            }
            catch
            {
                throw new Exception("请检查所选择的文件格式是否正确!");
            }
        }
        #endregion
        /// <summary>
        /// Shared by Image and Background: builds an Image element sized to the target box, with
        /// stretching chosen by GetImageStretch, and places it at (x, y) plus RenderOffset.
        /// </summary>
        private void Image(double x, double y, double width, double height, ImageRenderStyle imageRenderStyle, BitmapSource bs)
        {
            Image img = new Image();
            img.Source = bs;
            img.Stretch = GetImageStretch(imageRenderStyle);
            img.Width = width;
            img.Height = height;
            if (this.Canvas != null)
            {
                Canvas.SetLeft(img, x + RenderOffset.X);
                Canvas.SetTop(img, y + RenderOffset.Y);
                double bsHeight = 0;
                double bsWidth = 0;
                if (img.Stretch == Stretch.None)
                {
                    if (bsHeight > height || bsWidth > width)
                    {
                        double y1 = 0;
                        double x1 = 0;
                        if (bsHeight > height)
                        {
                            //引起问题, 居中的图片会显示错位.
                            img.Height = bsHeight;
                            y1 = (bsHeight - height) / 2;
                        }
                        if (bsWidth > width)
                        {
                            img.Width = bsWidth;
                            x1 = (bsWidth - width) / 2;
                        }
                        RectangleGeometry imageClip = new RectangleGeometry();
                        imageClip.Rect = new Rect(x1, y1, width, height);
                        img.Clip = imageClip;
                        Canvas.SetTop(img, y + RenderOffset.Y - y1);
                        Canvas.SetLeft(img, x + RenderOffset.X - x1);
                    }
                }
                this.Canvas.Children.Add(img);
            }
        }

        /// <summary>
        /// FullExpand fills the box ignoring aspect ratio, FixedScaleExpand scales uniformly to
        /// fit, and Center or any other style draws at natural size.
        /// </summary>
        private static Stretch GetImageStretch(ImageRenderStyle imageRenderStyle)
        {
            Stretch move;
            switch (imageRenderStyle)
            {
                case ImageRenderStyle.FullExpand:
                    move = Stretch.Fill;
                    break;
                case ImageRenderStyle.Center:
                    move = Stretch.None;
                    break;
                case ImageRenderStyle.FixedScaleExpand:
                    move = Stretch.Uniform;
                    break;
                default:
                    move = Stretch.None;
                    break;
            }
            return move;
        }

        #region DrawText
        /// <summary>
        /// 获取TextBlock
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private TextBlock GetTextBlock(string text)
        {
            // Applies font name, size, weight, slant, underline and color from the stored text
            // state; alignment is set to Left/Top here and then overwritten by CreateTextBlock.
            TextBlock textBlock = new TextBlock();
            textBlock.Text = text;
            if (!string.IsNullOrEmpty(FontName))
            {
                Extensions.SetFontName(textBlock, this.FontName);
            } 
            textBlock.FontSize = FontSize;
            if (IsFontBold)
            {
                textBlock.FontWeight = System.Windows.FontWeights.Bold;
            }
            if (IsFontItalic)
            {
                textBlock.FontStyle = System.Windows.FontStyles.Italic;
            }
            if (IsFontUnderline)
            {
                textBlock.TextDecorations = System.Windows.TextDecorations.Underline;
            }

            if (!string.IsNullOrEmpty(this.TextColor))
            {
                textBlock.Foreground = ColorUtils.CreateSolidColorBrush(this.TextColor);
            }
            textBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            textBlock.VerticalAlignment = VerticalAlignment.Top;
            return textBlock;
        }

        /// <summary>
        /// 输出文字，可以处理是否换行
        /// </summary>
        /// <param name="text">文字</param>
        /// <param name="rect">输出文字的矩形区域</param>
        internal override void DrawText(string text, Rect rect)
        {
            // Null or empty text draws nothing and returns before any element is created.
            TextBlock textBlock = CreateTextBlock(text);
            if (textBlock == null)
                return;
            FrameworkElement element = textBlock;
            // The text block sits in a Grid sized to rect but one unit taller, and the block's own
            // alignment positions it inside that box.
            Grid grid = new Grid();
            grid.Width = rect.Width;
            grid.Height = rect.Height+1;
            grid.Children.Add(textBlock);
            grid.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            grid.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            element = grid;
            SetTextAlign(TextHAlign, TextVAlign);

            Canvas.SetLeft(element, rect.Left + RenderOffset.X);
            Canvas.SetTop(element, rect.Top + RenderOffset.Y);
            if (this.Canvas != null)
                this.Canvas.Children.Add(element);
        }

        internal override void DrawText(string text, Rect rect, FieldKind fieldKind)
        {
            TextBlock textBlock = CreateTextBlock(text);
            if (textBlock == null)
                return;
            FrameworkElement element = textBlock;

            StackPanel panel = new StackPanel();
            panel.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            panel.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            panel.Orientation = System.Windows.Controls.Orientation.Horizontal;

            // Same box as in DrawText(string, Rect), but SetTextBlock splits it into a text column
            // and a marker column for the field kind.
            Grid grid2 = new Grid();
            grid2.Width = rect.Width;
            grid2.Height = rect.Height+1;

            SetTextBlock(grid2, textBlock, fieldKind);
            SetTextAlign(TextHAlign, TextVAlign);
            element = grid2;
            Canvas.SetLeft(element, rect.Left + RenderOffset.X);
            Canvas.SetTop(element, rect.Top + RenderOffset.Y);
            if (this.Canvas != null)
                this.Canvas.Children.Add(element);
        }

        /// <summary>
        /// 创建TextBlock
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private TextBlock CreateTextBlock(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            bool hasAlign = this.TextHAlign != System.Windows.HorizontalAlignment.Left || this.TextVAlign != VerticalAlignment.Top;
            TextBlock textBlock = GetTextBlock(text);
            // Wrapping is only ever turned on here; with IsWrap false the TextBlock keeps its
            // default of no wrapping.
            if (IsWrap)
            {
                textBlock.TextWrapping = TextWrapping.Wrap;
            }
            // The stored alignment replaces the Left/Top set by GetTextBlock, placing the block
            // within its enclosing Grid.
            textBlock.HorizontalAlignment = this.TextHAlign;
            textBlock.VerticalAlignment = this.TextVAlign;
            Extensions.SetFontName(textBlock, this.FontName);
            // Line height starts at the font size and, with BlockLineHeight stacking, is used as
            // the exact height of every line.
            textBlock.LineHeight = FontSize;
            // For text with no character in the CJK ideograph range, line height becomes FontSize
            // - 1 with a floor of 12: size 16 gives 15, size 10 gives 12.
            Regex regex = new Regex(@"[\u4e00-\u9fa5]");
            if (!string.IsNullOrEmpty(text) && !regex.IsMatch(text))
            {
                textBlock.LineHeight = FontSize > 12 ? FontSize - 1 : 12;
            }
            textBlock.LineStackingStrategy = System.Windows.LineStackingStrategy.BlockLineHeight;
            return textBlock;
        }

        /// <summary>
        /// 将textBlock添加到grid中
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="textBlock"></param>
        /// <param name="fieldKind"></param>
        private void SetTextBlock(Grid grid, TextBlock textBlock, FieldKind fieldKind)
        {
            ColumnDefinition col = new ColumnDefinition();
            // The marker column is 15 wide, or 0 for FieldKind.None; if the grid is narrower than
            // that, the text takes the full width and the marker column is 0.
            double height = 15;
            // The top margin pushes the marker down into the bottom 15 units of the cell, floored
            // at 0 for short grids.
            double marginTop = grid.Height - 15;
            if (fieldKind == FieldKind.None)
                height = 0;
            double width = grid.Width - height;
            if (width < 0)
            {
                width = grid.Width;
                height = 0;
            }
            if (marginTop < 0)
                marginTop = 0;
            // E.g. a 100 by 21 grid for a Master field gets an 85-wide text column, a 15-wide
            // marker column, and a marker top margin of 21 - 15 = 6.
            col.Width = new GridLength(width);
            grid.ColumnDefinitions.Add(col);
            ColumnDefinition col1 = new ColumnDefinition();
            col1.Width = new GridLength(height);
            grid.ColumnDefinitions.Add(col1);
            
            Border border = new Border();
            border.Background = ColorUtils.CreateSolidColorBrush(FIELDKINDCOLOR_STR);//"#FFD3D3D3-操作字段锁定字段灰色"
            // The -1 right and bottom margins let the marker reach one unit past the cell edge.
            border.Margin = new Thickness(0, marginTop, -1, -1);
            border.VerticalAlignment = VerticalAlignment.Bottom;
            border.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            TextBlock tb = new TextBlock();
            tb.Width = height;
            // The marker text is the sign from GetFieldKindSign, drawn small, bold and red on the
            // gray background.
            tb.Text = GetFieldKindSign(fieldKind);
            tb.FontSize = 10;
            tb.FontWeight = System.Windows.FontWeights.Bold;
            tb.Foreground = ColorUtils.CreateSolidColorBrush("Red");
            tb.Margin = new Thickness(5,0,0,0);
            border.Child = tb;
            grid.Children.Add(border);
            Grid.SetColumn(border, 1);
            Grid.SetRow(border, 1);

            grid.Children.Add(textBlock);
            Grid.SetColumn(textBlock, 0);
            Grid.SetRow(textBlock, 0);
        }

        private string GetFieldKindSign(FieldKind fieldKind)
        {
            // Sign per field kind: @ for Master, # for Detail, $ for System, and & for every sum
            // and total kind; None and any kind not listed give an empty string.
            string sign = string.Empty;
            switch (fieldKind)
            {
                case FieldKind.None:
                    sign = string.Empty;
                    break;
                case FieldKind.Master:
                    sign = "@";//操作字段
                    break;
                case FieldKind.Detail:
                    sign = "#";//操作字段
                    break;
                case FieldKind.System:
                    sign = "$";//操作字段
                    break;
                case FieldKind.CurPageSum:
                case FieldKind.ToCurPageSum:
                case FieldKind.GroupSum:
                case FieldKind.Total:
                    sign = "&";//操作字段
                    break;
            }
            return sign;
        }
        #endregion
        #region BeginRenderControl
        internal override void BeginRenderControl()
        {
            // Only Preview with a canvas counts nesting, and only the outermost call clears the
            // canvas, so controls drawn inside another control do not erase it.
            if (this.RenderState == RenderState.Preview && this.Canvas != null)
            {
                if (inRenderControl++ == 0)
                {
                    this.Canvas.Children.Clear();
                }
            }
        }
        #endregion BeginRenderControl
        #region EndRenderControl
        internal override void EndRenderControl()
        {
            // Decrements only when above 0, so unmatched calls cannot drive the count negative.
            if (inRenderControl > 0)
                inRenderControl--;
        }
        #endregion EndRenderControl
        #region FillRect
        internal override void FillRect(string color, Rect rect)
        {
            // Filled with the color argument only; the rectangle gets no stroke from the line
            // style.
            Rectangle rectangle = new Rectangle();
            rectangle.Width = rect.Width;
            rectangle.Height = rect.Height;
            Canvas.SetLeft(rectangle, rect.Left + RenderOffset.X);
            Canvas.SetTop(rectangle, rect.Top + RenderOffset.Y);
            rectangle.Fill = ColorUtils.CreateSolidColorBrush(color);
            if (this.Canvas != null)
                this.Canvas.Children.Add(rectangle);
        }
        #endregion FillRect

        #region Dpi
        /// <summary>
        /// Set in the constructor from the report service; the setter lets it be replaced later.
        /// </summary>
        internal override Size Dpi
        {
            get
            {
                return this.dpi;
            }

            set
            {
                this.dpi = value;
            }
        }
        #endregion Dpi

        #region Canvas
        private Canvas canvas;

        /// <summary>
        /// Target for every drawing call; while it is null, elements are built but not added
        /// anywhere.
        /// </summary>
        internal Canvas Canvas
        {
            get { return canvas; }
            set { canvas = value; }
        }
        #endregion Canvas
    }//end class
}
