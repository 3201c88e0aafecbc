/*
 * Abstract output surface for report rendering. Callers first set line, text, font, alignment and
 * wrap state through the Set methods, then issue drawing calls (MoveTo/LineTo, Ellipse, Image,
 * Background, DrawText, FillRect) that a subclass renders using that stored state. The style
 * properties have private setters, so the Set methods are the only way to change them, and
 * subclasses only read them. Conversions between millimetres, points and pixels rest on the
 * abstract Dpi, while RenderOffset and RenderState are plain shared values for subclasses to
 * apply.
 */
using System;
using System.Windows.Shapes;
using System.Windows.Controls;
using Galbenia.Report.Common;
using Galbenia.Report.Controls;
using Galbenia.Windows.Common;
using System.Windows;
using Galbenia.Report.Elements;
using Galbenia.Report.Kernel;

namespace Galbenia.Report.Devices
{
    /// <summary>
    /// 输出设备
    /// </summary>
    internal abstract class Device
    {
        /// <summary>
        /// When true, SetLineStyle keeps the given width unscaled, and subclasses read it directly,
        /// so SetIsBarcodeLine has to be called before SetLineStyle to take effect.
        /// </summary>
        protected bool isBarcodeLine = false;
        #region 线样式属性

        /// <summary>
        /// 线颜色
        /// </summary>
        /// <remarks>用RGB表示，格式如FFFFFFFF</remarks>
        private string lineColor;

        /// <summary>
        /// 线宽
        /// </summary>
        /// <remarks>线的宽度，单位是象素，最细1</remarks>
        private int lineWidth;

        /// <summary>
        /// 线形
        /// </summary>
        /// <remarks>
        /// 实线,虚线,点线,点划线，参见<see cref="LineKind"/>
        /// </remarks>
        private LineKind lineKind;

        /// <summary>
        /// 线宽
        /// </summary>
        protected int LineWidth
        {
            get
            {
                return this.lineWidth;
            }

            private set
            {
                this.lineWidth = value;
            }
        }

        /// <summary>
        /// 线形
        /// </summary>
        protected LineKind LineKind
        {
            get
            {
                return this.lineKind;
            }

            private set
            {
                this.lineKind = value;
            }
        }

        /// <summary>
        /// 线颜色
        /// </summary>
        protected string LineColor
        {
            get
            {
                // A null or empty color falls back to "black", so subclasses never get an empty
                // color from this property.
                return string.IsNullOrEmpty(this.lineColor) ? "black" : this.lineColor;
            }

            private set
            {
                this.lineColor = value;
            }
        }

        /// <summary>
        /// 设置线条样式
        /// </summary>
        /// <param name="width"></param>
        /// <param name="lineKind"></param>
        /// <param name="color"></param>
        internal void SetLineStyle(int width, LineKind lineKind, string color)
        {
            
            //条码设线的宽度和方式有特殊
            if (!isBarcodeLine)
            {
            	// The width is multiplied by the engine's DPI ratio for this device and rounded by
            	// Convert.ToInt32, which sends halves to the even integer: ratio 1.25 with width 2
            	// gives 2.5, stored as 2, and ratio 1.5 with width 1 gives 2.
            	width = Convert.ToInt32(Kernel.Engine.Instance.GetDpiRatio(this) * width);
            }            
            // All three values are stored together, so each call replaces the whole line style; a
            // null color is stored as given and only defaulted when read.
            this.LineWidth = width;
            this.LineKind = lineKind;
            this.LineColor = color;
        }

        /// <summary>
        /// 设置为条码画线，水平线，线宽带下转下整。
        /// </summary>
        /// <param name="value"></param>
        internal void SetIsBarcodeLine(bool value)
        {
            this.isBarcodeLine = value;
        }
        #endregion

        #region 文字样式属性

        /// <summary>
        /// 文字字体
        /// </summary>
        /// <remarks>Arial</remarks>
        private string fontName;

        /// <summary>
        /// 字体大小(磅)
        /// </summary>
        private double fontSize;

        /// <summary>
        /// 字体颜色
        /// </summary>
        /// <remarks>
        /// 用RGB表示，格式如FFFFFFFF
        /// <para>当颜色为Color.Empty时，说明未定义</para>
        /// </remarks>
        private string textColor;

        /// <summary>
        /// 字体名
        /// </summary>
        protected string FontName
        {
            get
            {
                return this.fontName;
            }

            private set
            {
                this.fontName = value;
            }
        }

        /// <summary>
        /// 字体大小(磅)
        /// </summary>
        protected double FontSize
        {
            get
            {
                return this.fontSize;
            }

            private set
            {
                this.fontSize = value;
            }
        }

        /// <summary>
        /// 字体颜色
        /// </summary>
        protected string TextColor
        {
            get
            {
                return this.textColor;
            }

            private set
            {
                this.textColor = value;
            }
        }

        /// <summary>
        /// 设置文字样式
        /// </summary>
        /// <param name="fontName"></param>
        /// <param name="fontSize"></param>
        /// <param name="textColor"></param>
        internal void SetTextStyle(
            string fontName,
            double fontSize,
            string textColor)
        {
            // An empty or null font name or color falls back to a fixed default here, when stored,
            // unlike LineColor which defaults when read; font size is stored unchecked.
            this.FontName = string.IsNullOrEmpty(fontName) ? "宋体" : fontName;
            this.FontSize = fontSize;
            this.TextColor = string.IsNullOrEmpty(textColor) ? "black" : textColor;

        }

        /// <summary>
        /// 设置字体样式
        /// </summary>
        /// <param name="bold"></param>
        /// <param name="italic"></param>
        /// <param name="underline"></param>
        internal void SetFontStyle(bool bold, bool italic, bool underline)
        {
            // Each call sets all three flags, so any flag not passed as true is cleared.
            this.IsFontBold = bold;
            this.IsFontItalic = italic;
            this.IsFontUnderline = underline;

        }

        /// <summary>
        /// 设置文字对齐方式
        /// </summary>
        /// <param name="hAlign"></param>
        /// <param name="vAlign"></param>
        internal void SetTextAlign(System.Windows.HorizontalAlignment hAlign, System.Windows.VerticalAlignment vAlign)
        {
            // The alignment is only stored here; Screen applies it to each text block it creates.
            this.TextHAlign = hAlign;
            this.TextVAlign = vAlign;
        }

        /// <summary>
        /// 设置换行方式
        /// </summary>
        /// <param name="isTextWrap"></param>
        internal void SetTextWrap(bool isTextWrap)
        {
            // Read by subclasses to decide whether drawn text wraps inside its rectangle.
            this.IsWrap = isTextWrap;
        }
        #endregion

        #region IsFontBold
        private bool isFontBold;

        /// <summary>
        /// 是否用粗体
        /// </summary>
        internal bool IsFontBold
        {
            get
            {
                return this.isFontBold;
            }

            private set
            {
                this.isFontBold = value;
            }
        }
        #endregion IsFontBold

        #region IsFontItalic
        private bool isFontItalic;

        /// <summary>
        /// 是否用斜体
        /// </summary>
        internal bool IsFontItalic
        {
            get
            {
                return this.isFontItalic;
            }

            private set
            {
                this.isFontItalic = value;
            }
        }
        #endregion IsFontItalic

        #region IsWrap
        private bool isWrap;

        /// <summary>
        /// 是否换行
        /// </summary>
        internal bool IsWrap
        {
            get
            {
                return this.isWrap;
            }

            private set
            {
                this.isWrap = value;
            }
        }
        #endregion IsWrap

        #region IsFontUnderline
        private bool isFontUnderline;

        /// <summary>
        /// 是否用下划线
        /// </summary>
        internal bool IsFontUnderline
        {
            get
            {
                return this.isFontUnderline;
            }

            private set
            {
                this.isFontUnderline = value;
            }
        }
        #endregion IsFontUnderline

        #region TextHAlign
        private System.Windows.HorizontalAlignment textHAlign;

        /// <summary>
        /// 水平对齐方向
        /// </summary>
        internal System.Windows.HorizontalAlignment TextHAlign
        {
            get
            {
                return this.textHAlign;
            }

            private set
            {
                this.textHAlign = value;
            }
        }
        #endregion TextHAlign

        #region TextVAlign
        private System.Windows.VerticalAlignment textVAlign;

        /// <summary>
        /// 垂直对齐方向
        /// </summary>
        internal System.Windows.VerticalAlignment TextVAlign
        {
            get
            {
                return this.textVAlign;
            }

            private set
            {
                this.textVAlign = value;
            }
        }
        #endregion TextVAlign
        #region 抽象方法和属性

        #region 线条
        /// <summary>
        /// 用当前样式画线到输出设备中
        /// </summary>
        /// <param name="x">结束坐标</param>
        /// <param name="y">结束坐标</param>
        internal abstract void MoveTo(double x, double y);

        /// <summary>
        /// Draws from the position set by the last MoveTo to (x, y) with the current line style, so
        /// callers need MoveTo first to set the start point.
        /// </summary>
        internal abstract void LineTo(double x, double y);

        /// <summary>
        /// 用当前样式画椭圆到输出设备中
        /// </summary>
        /// <param name="x1">椭圆的属性矩形的左上角</param>
        /// <param name="y1">椭圆的属性矩形的左上角</param>
        /// <param name="x2">椭圆的属性矩形的右下角</param>
        /// <param name="y2">椭圆的属性矩形的右下角</param>
        internal abstract void Ellipse(double x1, double y1, double x2, double y2);
        #endregion

        #region 图片
        /// <summary>
        /// 输出图片到设备中
        /// </summary>
        /// <param name="x">横坐标</param>
        /// <param name="y">纵坐标</param>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        /// <param name="image">图片实例</param>
        /// <param name="imageRenderStyle">图片显示的方式</param>
        internal abstract void Image(double x, double y, double width, double height, byte[] data, ImageRenderStyle imageRenderStyle);

        /// <summary>
        /// 输出水印图片到设备中
        /// </summary>
        /// <param name="x">横坐标</param>
        /// <param name="y">纵坐标</param>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        /// <param name="image">图片实例</param>
        /// <param name="imageRenderStyle">图片显示的方式</param>
        internal abstract void Background(double x, double y, double width, double height, byte[] data, ImageRenderStyle imageRenderStyle, bool isGrap);
        #endregion
        #region 文字

        /// <summary>
        /// Layout helpers: the width of a single string, and the height of a string laid out in the
        /// given width with or without wrapping; MeasureEnglishCharHeight is a separate height
        /// measure left to each subclass.
        /// </summary>
        internal abstract double MeasureTextHeight(string s, double width, bool textWrapping);
        internal abstract double MeasureTextWidth(string s);
        internal abstract double MeasureEnglishCharHeight(string s, double width, bool textWrapping);


        /// <summary>
        /// 输出文字，可以处理是否换行
        /// </summary>
        /// <param name="text">文字</param>
        /// <param name="rect">输出文字的矩形区域</param>
        internal abstract void DrawText(string text, Rect rect);

        /// <summary>
        /// 字段输出的标识
        /// </summary>
        /// <param name="text">输出的文字</param>
        /// <param name="rect">输出的位置和大小</param>
        /// <param name="fieldKind">输出的字段标识</param>
        internal abstract void DrawText(string text, Rect rect, FieldKind fieldKind);
        
        /// <summary>
        /// Takes its color as a parameter instead of from the stored line or text styles.
        /// </summary>
        internal abstract void FillRect(string color, Rect rect);
        
        #endregion
        #endregion

        /// <summary>
        /// Converts points to pixels at 72 points per inch using the vertical DPI: 12 pt at 96 DPI
        /// gives 12 * 96 / 72 = 16 pixels.
        /// </summary>
        internal double FontSizeToPixel(double fontSize)
        {
            return fontSize * this.Dpi.Height / 72;
        }

        /// <summary>
        /// Millimetres to horizontal pixels at 25.4 mm per inch: 10 mm at 96 DPI gives 96 * 10 /
        /// 25.4 ≈ 37.8; MMToYPixie does the same with Dpi.Height.
        /// </summary>
        internal double MMToXPixie(double d)
        {
            return this.Dpi.Width * d / 25.4;
        }

        internal double MMToYPixie(double d)
        {
            return this.Dpi.Height * d / 25.4;
        }

        internal double YPixieToMM(double d)
        {
            // Inverse of MMToYPixie: 37.8 pixels at 96 DPI gives about 10 mm.
            double ret = d * 25.4 / this.Dpi.Height;
            // A zero vertical DPI makes the division yield infinity, or NaN when d is also 0; both
            // are reported as 0 mm instead of being passed on.
            if (double.IsNaN(ret) || double.IsInfinity(ret))
            {
                return 0;
            }
            return ret;
        }

        internal double XPixieToMM(double d)
        {
            // Same as YPixieToMM but against the horizontal DPI, including the 0 result for a zero
            // or unset width DPI.
            double ret = d * 25.4 / this.Dpi.Width;
            if (double.IsNaN(ret) || double.IsInfinity(ret))
            {
                return 0;
            }
            return ret;
        }

        #region Dpi
        /// <summary>
        /// Resolution in dots per inch for each axis; all the conversion helpers above read it, so
        /// a subclass has to set it before any conversion.
        /// </summary>
        internal abstract Size Dpi
        {
            get;
            set;
        }
        #endregion

        #region RenderOffset
        private Point renderOffset;

        /// <summary>
        /// Screen adds this offset to the position of each element it draws; nothing here applies
        /// it.
        /// </summary>
        internal Point RenderOffset
        {
            get { return renderOffset; }
            set { renderOffset = value; }
        }
        #endregion RenderOffset

        #region RenderState
        private RenderState renderState;

        /// <summary>
        /// Render mode read by subclasses; Screen clears its canvas at the start of a control only
        /// in Preview.
        /// </summary>
        internal RenderState RenderState
        {
            get { return renderState; }
            set { renderState = value; }
        }
        #endregion RenderState

        #region BeginRenderControl
        /// <summary>
        /// Hooks around the drawing of one control; the base versions do nothing, and Screen
        /// overrides both to keep a nesting count.
        /// </summary>
        internal virtual void BeginRenderControl()
        {
        }
        #endregion EndRenderControl
        #region EndRenderControl
        internal virtual void EndRenderControl()
        {
        }
        #endregion EndRenderControl
    }
}
