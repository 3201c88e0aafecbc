/*
 * Sends report drawing and text measurement to a printer through ReportService, passing with each
 * call the printer index that ReportService supplied when the object was built. Line and text
 * calls first push the current line, font or text style from the inherited Device state.
 * Coordinates then get the render offset and, for most drawing calls, the printing page's printer
 * offset converted by MMToXPixie or MMToYPixie, and the result is rounded to whole pixels. Methods
 * that read the page expect Engine.Instance.PrintingPage to be set. BeginDoc and EndDoc forward
 * the start and end of a document for the same index.
 */
using System;
using System.Windows;
using Galbenia.Report.Common;
using Galbenia.Report.Elements;
using Galbenia.Report.Kernel;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;
using Galbenia.Windows.Common;
using Galbenia.Report.Controls.Internal;

namespace  Galbenia.Report.Devices
{
    class Printer : Device
    {
        /// <summary>
        /// Read once from ReportService at construction. Every ReportService call in this class
        /// except SetTextAlign names its target by this index, so setting PrinterIndex redirects
        /// all later calls.
        /// </summary>
        private int printerIndex = ReportService.Instance.GetPrinterIndex();

        /// <summary>
        /// Defaults to 0 until PaperIndex is set.
        /// </summary>
        private int paperIndex = 0;
        
        /// <summary>
        /// Backing value for the Dpi override, stored and returned as given with no conversion.
        /// </summary>
        private Size dpi;

        #region 属性
        /// <summary>
        /// 计算机打印机
        /// </summary>
        internal int PrinterIndex
        {
            get { return printerIndex; }
            set { printerIndex = value; }
        }
        #endregion

        #region 属性
        /// <summary>
        /// 纸张索引
        /// </summary>
        internal int PaperIndex
        {
            get { return paperIndex; }
            set { paperIndex = value; }
        } 
        #endregion

        #region 父类属性重载
        /// <summary>
        /// 获取或设置 Dpi 的值
        /// </summary>
        internal override Size Dpi
        {
            get { return dpi; }
            set
            {
                dpi = value;
            }
        } 
        #endregion

        #region 父类抽象方法实现
        /// <summary>
        /// 测量文本高度
        /// </summary>
        /// <param name="s">文本</param>
        /// <param name="width">宽度</param>
        /// <returns>高度</returns>
        internal override double MeasureTextHeight(string s, double width, bool textWrapping)
        {
            // The int cast truncates the width before measuring, so 120.9 is measured as 120.
            return ReportService.Instance.MeasureTextHeight(printerIndex, s, (int)width, textWrapping);
        }

        /// <summary>
        /// 测量文本宽度
        /// </summary>
        /// <param name="s">文本</param>
        /// <returns>宽度</returns>
        internal override double MeasureTextWidth(string s)
        {
            return ReportService.Instance.MeasureTextWidth(printerIndex, s);
        }

        /// <summary>
        /// 测量英文字符高度
        /// </summary>
        /// <param name="s">英文字符</param>
        /// <param name="width">宽度</param>
        /// <param name="textWrapping">是否换行</param>
        /// <returns>高度</returns>
        internal override double MeasureEnglishCharHeight(string s, double width, bool textWrapping)
        {
            // Uses the same width truncation as MeasureTextHeight.
            return ReportService.Instance.MeasureEnglishCharHeight(printerIndex, s, (int)width, textWrapping);
        }

        /// <summary>
        /// 绘制椭圆
        /// </summary>
        /// <param name="x1">左上角x坐标</param>
        /// <param name="y1">左上角y坐标</param>
        /// <param name="x2">右下角x坐标</param>
        /// <param name="y2">右下角y坐标</param>
        internal override void Ellipse(double x1, double y1, double x2, double y2)
        {
            // Pushes the current line width, the line kind as its enum number and the parsed color
            // before drawing, so the ellipse uses whatever line state the device holds at call
            // time.
            ReportService.Instance.SetLineStyle(
                printerIndex,
                LineWidth,
                (int)LineKind,
                ColorUtils.StrToColor(LineColor));
            // The corners get only the render offset and stay unrounded doubles; unlike MoveTo and
            // LineTo, the page printer offset is not added here.
            ReportService.Instance.Ellipse(
                printerIndex,
                x1 + this.RenderOffset.X,
                y1 + this.RenderOffset.Y,
                x2 + this.RenderOffset.X,
                y2 + this.RenderOffset.Y
                );
        }

        /// <summary>
        /// 绘制直线
        /// </summary>
        /// <param name="x">终点x坐标</param>
        /// <param name="y">终点y坐标</param>
        internal override void LineTo(double x, double y)
        {
            // With a zero or negative line width no style is set and ReportService.LineTo is not
            // called.
            if (this.LineWidth > 0)
            {
                ReportService.Instance.SetLineStyle(
                    printerIndex,
                    LineWidth,
                    (int)LineKind,
                    ColorUtils.StrToColor(LineColor)
                    );
                // PrintingPage must be non-null here, because its printer offsets shift every
                // point.
                Page page = Engine.Instance.PrintingPage;
                // Example: x 10.4, render offset 5 and a converted page offset of 2.3 sum to 17.7,
                // which rounds to 18. Math.Round rounds halves to even by default, so a sum of
                // 16.5 gives 16.
                int x1 = (int)Math.Round(x + this.RenderOffset.X + MMToXPixie(page.PrinterOffsetX));
                int y1 = (int)Math.Round(y + this.RenderOffset.Y + MMToYPixie(page.PrinterOffsetY));
                ReportService.Instance.LineTo(
                   printerIndex,
                   x1,
                   y1
                   );
            }
        }

        /// <summary>
        /// 移动光标
        /// </summary>
        /// <param name="x">新的x坐标</param>
        /// <param name="y">新的y坐标</param>
        internal override void MoveTo(double x, double y)
        {
            // There is no line-width check here, so the position is always updated. The conversion
            // matches LineTo, so a segment's start and end are in the same pixel space.
            Page page = Engine.Instance.PrintingPage;
            int x1 = (int)Math.Round(x + this.RenderOffset.X + MMToXPixie(page.PrinterOffsetX));
            int y1 = (int)Math.Round(y + this.RenderOffset.Y + MMToYPixie(page.PrinterOffsetY));
            ReportService.Instance.MoveTo(
                    printerIndex,
                    x1,
                    y1
                    );
        }

        /// <summary>
        /// 打印开始
        /// </summary>
        internal void BeginDoc()
        {
            // Forwards the start of a document to ReportService for this printer index; EndDoc
            // sends the matching end to the same index.
            ReportService.Instance.BeginDoc(
                    printerIndex
                    );
        }

        /// <summary>
        /// 打印结束
        /// </summary>
        internal void EndDoc()
        {
            ReportService.Instance.EndDoc(
                    printerIndex
                    );
        }

        /// <summary>
        /// 绘制文本
        /// </summary>
        /// <param name="text">文本</param>
        /// <param name="rect">边界</param>
        internal override void DrawText(string text, Rect rect)
        {
            // Null or empty text returns before any style call, so nothing at all is sent to
            // ReportService.
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            Page page = Engine.Instance.PrintingPage;
            // Bold, italic and underline flags go first, then font name, size and color, then
            // alignment; all are read from the inherited device state at call time.
            ReportService.Instance.SetFontStyle(
                printerIndex,
                IsFontBold,
                IsFontItalic,
                IsFontUnderline
                );
            ReportService.Instance.SetTextStyle(
                printerIndex,
                FontName,
                FontSize,
                ColorUtils.StrToColor(TextColor)
                );
            // Alignment is sent without a printer index, and both alignment enums are passed as
            // their numeric values.
            ReportService.Instance.SetTextAlign((int)TextHAlign, (int)TextVAlign);
            
            // Only the origin carries the offsets. Width and height are rounded from the rectangle
            // alone, so a width of 99.6 is sent as 100.
            int x = (int)Math.Round(rect.Left + this.RenderOffset.X + MMToXPixie(page.PrinterOffsetX));
            int y = (int)Math.Round(rect.Top + this.RenderOffset.Y + MMToYPixie(page.PrinterOffsetY));
            ReportService.Instance.DrawText(
                printerIndex,
                text,
                x,
                y,
                (int)Math.Round(rect.Width),
                (int)Math.Round(rect.Height),
                IsWrap
                );
        }

        internal override void DrawText(string text, Rect rect, FieldKind fieldKind)
        {
            // The field kind is ignored, and the text is drawn exactly as by the two-argument
            // overload.
            DrawText(text, rect);
        }

        /// <summary>
        /// 填充矩形
        /// </summary>
        /// <param name="color">颜色</param>
        /// <param name="rect">边界</param>
        internal override void FillRect(string color, Rect rect)
        {
            // A null or empty color means no fill, and nothing is sent.
            if (string.IsNullOrEmpty(color))
            {
                return;
            }
            // r is first built with the render offset only. The next lines replace X and Y with
            // rounded values that also include the printer offset, while Width and Height keep
            // their unrounded values.
            Rect r = new Rect(rect.Left + this.RenderOffset.X, rect.Top + this.RenderOffset.Y, rect.Width, rect.Height);
            Page page = Engine.Instance.PrintingPage;
            // Example: Left 20.3 with zero offsets gives X 20, and a width of 50.5 is passed on as
            // 50.5.
            r.X = (int)Math.Round(rect.Left + this.RenderOffset.X + MMToXPixie(page.PrinterOffsetX));
            r.Y = (int)Math.Round(rect.Top + this.RenderOffset.Y + MMToYPixie(page.PrinterOffsetY));
            ReportService.Instance.FillRect(
                    printerIndex,
                    ColorUtils.StrToColor(color),
                    r
                    );
        }

        /// <summary>
        /// 显示图像
        /// </summary>
        /// <param name="x">左上角x坐标</param>
        /// <param name="y">左上角y坐标</param>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        /// <param name="data">图像数据</param>
        /// <param name="imageRenderStyle">图像适应大小方式</param>
        internal override void Image(double x, double y, double width, double height, byte[] data, ImageRenderStyle imageRenderStyle)
        {
            // PrintingPage must be set. The image data is passed on as given, and the render style
            // as its enum number.
            Page page = Engine.Instance.PrintingPage;
            // The origin carries render and printer offsets. Width and height are rounded on their own.
            ReportService.Instance.Image(
                     printerIndex,
                    (int)Math.Round(x + this.RenderOffset.X + MMToXPixie(page.PrinterOffsetX)),
                    (int)Math.Round(y + this.RenderOffset.Y + MMToYPixie(page.PrinterOffsetY)),
                    (int)Math.Round(width),
                    (int)Math.Round(height),
                    data,
                    (int)imageRenderStyle
                     );
        }

        /// <summary>
        /// 显示背景图像
        /// </summary>
        /// <param name="x">左上角x坐标</param>
        /// <param name="y">左上角y坐标</param>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        /// <param name="data">图像数据</param>
        /// <param name="imageRenderStyle">图像适应大小方式</param>
        /// <param name="isGrap">是否平铺</param>
        internal override void Background(
            double x,
            double y,
            double width,
            double height,
            byte[] data,
            ImageRenderStyle imageRenderStyle,
            bool isGrap)
        {
        }
        #endregion
    }
}
