/*
 * Base for report text boxes. It keeps the text, how that text is bound to data, number and date
 * formatting, four independently styled borders, and margins. The Prepare methods replace Text
 * with data-row, system or page-sum values according to FieldKind, before rendering. Render
 * computes the client rectangle, fills the background inside half the border widths, draws the
 * formatted text inside the borders and margins, and then draws the borders on top. Layout helpers
 * convert border widths and margins to pixels with the engine's DPI ratio.
 */
using System;
using System.Windows;

using Galbenia.Common;
using Galbenia.Data;
using Galbenia.Report.Controls;
using Galbenia.Report.Devices;
using Galbenia.Report.Kernel;
using Galbenia.Serialization.Xml;

namespace Galbenia.Report.Elements
{        
    /// <summary>
    /// 文本框基类
    /// </summary>
    public class TextElementBase : BandElement,IPrepareRenderData, IPrepareRenderData3
    {

        /// <summary>
        /// Fallback border colour returned whenever a stored colour is null or empty.
        /// </summary>
        private const string DefaultLineColor="#FF000000" ;

        private bool leftLineVisible=true  ;
        private bool topLineVisible=true  ;
        private bool rightLineVisible=true;
        private bool bottomLineVisible=true  ;

        private int leftLineWidth=1;
        private int topLineWidth=1;
        private int rightLineWidth=1;
        private int bottomLineWidth=1;

        /// <summary>
        /// These may stay null; the colour getters replace null or empty with DefaultLineColor, so
        /// callers never receive an empty colour.
        /// </summary>
        private string leftLineColor;
        private string topLineColor   ;
        private string rightLineColor ;
        private string bottomLineColor;        
       
        /// <summary>
        /// 构造函数
        /// </summary>
        internal TextElementBase()            
        {           

//          为了向下兼容,始终采用1点的外边距
            MarginTop=1;
            MarginRight=1;
            MarginBottom=1;
            MarginLeft=1;
        }
        
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="textElementBase">需要复制的文本框基类</param>
        internal TextElementBase(TextElementBase textElementBase):base(textElementBase)
        {            
            
            // Copies content, formatting, all four borders and the margins, so the clone renders
            // like the source.
            Text=textElementBase.Text;  
            FieldKind=textElementBase.FieldKind;
            BackColor=textElementBase.BackColor;            
            TextHAlign=textElementBase.TextHAlign;
            TextVAlign=textElementBase.TextVAlign;
            WordWrap=textElementBase.WordWrap;
            ItalicFont=textElementBase.ItalicFont;
            BoldFont=textElementBase.BoldFont;
            TextFormat=textElementBase.TextFormat;
            DotPositon = textElementBase.DotPositon;
            DecimalDigits = textElementBase.DecimalDigits;
           UnderlineFont=textElementBase.UnderlineFont;
            
            LeftLineColor = textElementBase.LeftLineColor;
            LeftLineKind = textElementBase.LeftLineKind;
            LeftLineVisible = textElementBase.LeftLineVisible;
            LeftLineWidth = textElementBase.LeftLineWidth;
            
            TopLineColor=textElementBase.TopLineColor;
            TopLineKind=textElementBase.TopLineKind;
            TopLineVisible=textElementBase.TopLineVisible;
            TopLineWidth=textElementBase.TopLineWidth;
            
            RightLineColor=textElementBase.RightLineColor;
            RightLineKind=textElementBase.RightLineKind;
            RightLineVisible=textElementBase.RightLineVisible;
            RightLineWidth=textElementBase.RightLineWidth;
            
            BottomLineColor=textElementBase.BottomLineColor;
            BottomLineKind=textElementBase.BottomLineKind;
            BottomLineVisible=textElementBase.BottomLineVisible;
            BottomLineWidth=textElementBase.BottomLineWidth;
            
            PaddingLeft=textElementBase.PaddingLeft;
            PaddingRight=textElementBase.PaddingRight;
            PaddingTop=textElementBase.PaddingTop;
            PaddingBottom=textElementBase.PaddingBottom;
            
            MarginTop=textElementBase.MarginTop;
            MarginRight=textElementBase.MarginRight;
            MarginBottom=textElementBase.MarginBottom;
            MarginLeft=textElementBase.MarginLeft;        
        }
        
        /// <summary>
        /// 文本框内容
        /// </summary>
        public  string Text {get;set;}

        /// <summary>
        /// 数据字段类别
        /// </summary>
        [DefaultValueAttribute(FieldKind.None)]
        public  FieldKind FieldKind {get;set;}

        /// <summary>
        /// 左边框是否显示
        /// </summary>        
        [DefaultValueAttribute(true)]
        public bool LeftLineVisible
        {
            get{return leftLineVisible;}
            set{leftLineVisible=value;}
        }
        
        /// <summary>
        /// 左边框宽度
        /// </summary>        
        [DefaultValueAttribute(1)]
        public int LeftLineWidth
        {
            get{return leftLineWidth;}
            set{ leftLineWidth=value;}
        }
        
        /// <summary>
        /// 左边框样式 
        /// </summary>
        [DefaultValueAttribute(LineKind.Solid  )]
        public LineKind  LeftLineKind {get;set;}
        
        /// <summary>
        /// 左边框颜色
        /// </summary>        
        [DefaultValueAttribute(DefaultLineColor)]
        public string  LeftLineColor
        {
           // Reads go through GetLineColor, so an unset colour reads back as "#FF000000" rather
           // than null.
           get { return GetLineColor(leftLineColor); }
            set{leftLineColor =value;}
        }
       
        /// <summary>
        /// 上边框是否显示
        /// </summary>        
        [DefaultValueAttribute(true)]
        public  bool TopLineVisible
        {
            get{return topLineVisible;}
            set{topLineVisible=value;}
        }
        
        /// <summary>
        /// 上边框宽度
        /// </summary>        
        [DefaultValueAttribute(1)]
        public int  TopLineWidth 
        {
            get{return topLineWidth;}
            set{topLineWidth=value;}
        }
        
        /// <summary>
        /// 上边框样式
        /// </summary>
        [DefaultValueAttribute(LineKind.Solid  )]
        public LineKind  TopLineKind {get;set;}
        
        /// <summary>
        /// 上边框颜色
        /// </summary>        
        [DefaultValueAttribute(DefaultLineColor)]
        public string  TopLineColor
        {
            get { return GetLineColor(topLineColor); }
            set{topLineColor =value;}                    
        }
        
        /// <summary>
        /// 右边框是否显示
        /// </summary>   
        [DefaultValueAttribute(true)]        
        public  bool RightLineVisible{
            get{return rightLineVisible;}
            set { rightLineVisible=value;}
            }
        
        /// <summary>
        /// 右边框宽度
        /// </summary>        
        [DefaultValueAttribute(1)]
        public int  RightLineWidth 
        {
            get{return rightLineWidth;}
            set{rightLineWidth=value;}
        }
        
        /// <summary>
        /// 右边框样式
        /// </summary>
        [DefaultValueAttribute(LineKind.Solid  )]
        public LineKind  RightLineKind {get;set;}
        
        /// <summary>
        /// 右边框颜色
        /// </summary>        
        [DefaultValueAttribute(DefaultLineColor)]
        public string  RightLineColor
        {
            get { return GetLineColor(rightLineColor); }
            set{rightLineColor=value;}
        }
        
        /// <summary>
        /// 下边框是否显示
        /// </summary>        
        [DefaultValueAttribute(true)]
        public bool BottomLineVisible
        {
            get{return bottomLineVisible;}
            set{bottomLineVisible=value;}
        }
        
        /// <summary>
        /// 下边框宽度
        /// </summary>        
        [DefaultValueAttribute(1)]
        public int BottomLineWidth
        {
            get{return bottomLineWidth;}
            set{bottomLineWidth=value;}
        }
        
        /// <summary>
        /// 下边框样式
        /// </summary>
        [DefaultValueAttribute(LineKind.Solid  )]
        public LineKind  BottomLineKind {get;set;}
        
        /// <summary>
        /// 下边框颜色
        /// </summary>        
        [DefaultValueAttribute(DefaultLineColor)]
        public string  BottomLineColor
        {
            get { return GetLineColor(bottomLineColor); }
            set{bottomLineColor=value;}
        }

        /// <summary>
        /// 文本格式化样式
        /// </summary>
        [DefaultValueAttribute(FieldFormat.NotChange   )]
        public FieldFormat TextFormat{ get; set; }
   
        /// <summary>
        /// Digit count used only by the RetainDotPosition format.
        /// </summary>
        [DefaultValueAttribute(2)]
        public int DotPositon
        {
            get;
            set;

        }
        /// <summary>
        /// Overrides the detected decimal count only when greater than 0. The default -1, and 0 as
        /// well, keep the count taken from the text itself.
        /// </summary>
        [DefaultValueAttribute(-1)]
        public int DecimalDigits
        {
            get;
            set;
        }
       
        /// <summary>
        /// 左内边距
        /// </summary>
        private int PaddingLeft {get;set;}
        
        /// <summary>
        /// 右内边距
        /// </summary>
        private int PaddingRight {get;set;}
        
        /// <summary>
        /// 上内边距
        /// </summary>
        private int PaddingTop {get;set;}
        
        /// <summary>
        /// 下内边距
        /// </summary>
        private int PaddingBottom {get;set;}
        
        /// <summary>
        /// 上外边距
        /// </summary>
        [DefaultValueAttribute(1)]
        private int MarginTop {get;set;}
        
        /// <summary>
        /// 右外边距
        /// </summary>
        [DefaultValueAttribute(1)]
        private int MarginRight {get;set;}
        
        /// <summary>
        /// 下外边距
        /// </summary>
        [DefaultValueAttribute(1)]
        private int MarginBottom{get;set;}
        
        /// <summary>
        /// 左外边距
        /// </summary>
        [DefaultValueAttribute(1)]
        private int MarginLeft{get;set;}

        /// <summary>
        /// 取得选中线段的颜色
        /// </summary>
        private  static string GetLineColor(string lineColor)
        {
            return string.IsNullOrEmpty(lineColor) ? DefaultLineColor : lineColor;
        }

        /// <summary>
        /// 根据报表明细行的数据设置文本框的内容
        /// </summary>
        /// <param name="dataRow">明细行的数据</param>
        public void PrepareDetailData(DataRow dataRow )
        {
           
           // Text holds the field name before this call and the field's value after it. A second
           // call would therefore look up the value as if it were a name.
           if ( FieldKind==FieldKind.Detail  )
           {
             Text = FieldTextByName(dataRow,Text);         

           }
        }
        
        /// <summary>
        /// 根据报表主表的数据设置文本框的内容
        /// </summary>
        /// <param name="dataRow">主表的数据</param>
        public void PrepareMasterData(DataRow dataRow )
        {
           
           // Same replacement as PrepareDetailData, but only for master-bound fields.
           if ( FieldKind==FieldKind.Master  )
           {
             Text = FieldTextByName(dataRow,Text);         

           }
        }

        /// <summary>
        /// Forwards to the internal virtual method so subclasses can override page-time
        /// preparation.
        /// </summary>
        void IPrepareRenderData3.PrepareData3(VirtualPage page)
        {
            PrepareData3(page);
        }

        /// <summary>
        /// 用虚页号准备渲染数据
        /// </summary>
        /// <param name="page">虚页</param>
        internal virtual void PrepareData3(VirtualPage page)
        {
            // Each case uses the current Text as the lookup key and overwrites it with the result.
            // Other FieldKind values leave Text unchanged.
            switch (this.FieldKind)
            {
                case FieldKind.System:
                    Text = Engine.Instance.Content.SystemVariables.GetVariableValue(Text, page).ToString();
                    break;
                case FieldKind.CurPageSum:
                    Text = page.PageVariable.CurPageSums.GetText(Text);
                    break;
                case FieldKind.ToCurPageSum:
                    Text = page.PageVariable.ToCurPageSums.GetText(Text);
                    break;
                case FieldKind.Total:
                    Text = page.PageVariables.TotalSums.GetText(Text );
                    break;
            }
        }
        
        /// <summary>
        /// 渲染文本框的左边
        /// </summary>
        /// <param name="device">输出设备</param>
        /// <param name="rect">文本框的矩形大小</param>
        internal void RenderLeftBorder(Device device,Rect rect)
        {            
            // Each border method draws only its own edge with its own width, kind and colour, so
            // edges can differ.
            if  (LeftLineVisible   )
            {
                device.SetLineStyle(LeftLineWidth, LeftLineKind, LeftLineColor);
                device.MoveTo(rect.X, rect.Y);
                device.LineTo(rect.X, rect.Bottom   );
            }
        }
        
        /// <summary>
        /// 渲染文本框上边
        /// </summary>
        /// <param name="device">输出设备</param>
        /// <param name="rect">文本框的矩形大小</param>
        internal void RenderTopBorder(Device device,Rect rect)
        {
            if  (TopLineVisible   )
            {
                device.SetLineStyle(TopLineWidth, TopLineKind, TopLineColor  );
                device.MoveTo(rect.X, rect.Y);
                device.LineTo(rect.Right , rect.Y  );
            }
        }
        
        /// <summary>
        /// 渲染文本框右边
        /// </summary>
        /// <param name="device">输出设备</param>
        /// <param name="rect">文本框的矩形大小</param>
        internal void RenderRightBorder(Device device,Rect rect)
        {
            if  (RightLineVisible   )
            {
                device.SetLineStyle(RightLineWidth, RightLineKind, RightLineColor  );
                device.MoveTo(rect.Right, rect.Y);
                device.LineTo(rect.Right, rect.Bottom    );
            }
        }
        
        /// <summary>
        /// 渲染文本框下边
        /// </summary>
        /// <param name="device">输出设备</param>
        /// <param name="rect">文本框的矩形大小</param>
        internal void RenderBottomBorder(Device device,Rect rect)
        {
            if  (BottomLineVisible   )
            {
                device.SetLineStyle(BottomLineWidth, BottomLineKind, BottomLineColor  );
                // The bottom edge is drawn from right to left.
                device.MoveTo(rect.Right, rect.Bottom);
                device.LineTo( rect.X, rect.Bottom    );
            }
        }
        
        /// <summary>
        /// 渲染文本框的边框
        /// </summary>
        /// <param name="device">输出设备</param>
        /// <param name="rect">文本框的矩形大小</param>
        private void RenderBorder(Device device,Rect rect)
        {
            // Borders are skipped when the template is set to overprint, except in Preview, where
            // they are always drawn.
            if ( (device.RenderState!=RenderState.Preview) && Engine.Instance. Template.IsOverPrint ) return;            
 
            RenderLeftBorder(device,rect);
            RenderTopBorder(device,rect);
            RenderRightBorder(device,rect);
            RenderBottomBorder(device,rect);
        }
        
        /// <summary>
        /// 取得可容纳文本的矩形大小(不包含边框、边距)
        /// </summary>
        /// <param name="device">输出设备</param>
        /// <returns>可容纳文本的矩形</returns>
        internal Rect GetContentRect(Device device)
        {
            // The Rect constructor's width and height arguments are replaced below, so only the
            // left and top carry over from r.
            Rect r = GetClientRect(device) ;
            Rect r2 = new Rect(r.Left, r.Top, r.Right, r.Bottom);
            double  dpiRatio= Engine.Instance.GetDpiRatio(device) ;
            // Border widths are integers, so halving truncates: width 1 adds 0 and width 3 adds 1.
            // With ratio 1, width-1 borders and margins of 1, X moves by 1 and Width shrinks by 2.
            r2.X += dpiRatio * (LeftLineWidth / 2 + this.MarginLeft);
            r2.Y += dpiRatio * (TopLineWidth / 2 + this.MarginTop);
            double tmp = r.Width - dpiRatio* (LeftLineWidth / 2 + RightLineWidth / 2 + this.MarginLeft + this.MarginRight );
            // Clamped at 0 so a box narrower than its borders and margins gives an empty area, not
            // a negative one.
            r2.Width = tmp>0 ? tmp : 0 ;
            tmp = r.Height - dpiRatio*( TopLineWidth / 2 + BottomLineWidth / 2 + MarginTop + MarginBottom );
            r2.Height =tmp>0 ? tmp : 0 ;
            return r2;
        }

        internal double GetCellHeight(Device device, double textHeight)
        {
          double  dpiRatio= Engine.Instance.GetDpiRatio (device ) ;
                                       
            // Adds the half top and bottom borders and the vertical margins to the text height in
            // pixels, then converts to mm. With ratio 1, width-1 borders and margins of 1, a 40 px
            // text needs 42 px.
            return  device.YPixieToMM (textHeight + dpiRatio*((((TopLineWidth / 2) + (BottomLineWidth / 2)) + this.MarginTop) + this.MarginBottom)) ;
        }
        
        /// <summary>
        /// 取得背景色填充的矩形大小(不包含一半边框)
        /// </summary>
        /// <param name="device">输出设备</param>
        /// <returns>背景色填充的矩形大小</returns>
        internal Rect GetBackColorRect(Device device)
        {
            // Like GetContentRect but without margins, so the fill covers the margin area and
            // stops at the inner half of each border.
            Rect r = GetClientRect(device);
            Rect r2 = new Rect(r.Left, r.Top, r.Right, r.Bottom);
            double  dpiRatio= Engine.Instance.GetDpiRatio(device) ;
            r2.X += dpiRatio * (LeftLineWidth / 2);
            r2.Y += dpiRatio * (TopLineWidth / 2);
            double tmp = r.Width - dpiRatio* (LeftLineWidth / 2 + RightLineWidth / 2);
            r2.Width = tmp>0 ? tmp : 0;
            tmp = r.Height - dpiRatio*(TopLineWidth / 2 + BottomLineWidth / 2);
           r2.Height =tmp>0 ? tmp : 0 ;

            return r2;
        }
      
       private string ConvertTextFormat(string  s)
       {
            // Null or empty text always renders as an empty string, whatever the format.
            if(string.IsNullOrEmpty (s )) return string.Empty;

            decimal v;
            DateTime date;
            bool isNumber = decimal.TryParse(s,out v );
            bool isDate = DateTime.TryParse(s, out date);
            int d = 0;
            // The decimal count is the number of characters after the first dot: "12.345" gives 3.
            // A leading dot, as in ".5", leaves it at 0.
            if (s.IndexOf('.') > 0)
            {
                d = s.Length - s.IndexOf('.') - 1;
            }
            if (DecimalDigits > 0)
                d = DecimalDigits;
            // Every format falls back to the unchanged text when the value does not parse as the
            // needed number or date.
            switch (TextFormat)
            {
                case FieldFormat.NumToUpper:
                    return isNumber ? NumberUtils.GetUpperCase(v, 4, NumberUpperCaseKind.Write) : s;
                case FieldFormat.MoneyToUpper:
                    return isNumber ? NumberUtils.GetUpperCase(v, 8, NumberUpperCaseKind.Money) : s;
                case FieldFormat.DateToChn:
                    return isDate ? date.ToString("yyyy年MM月dd日") : s;
                case FieldFormat.AccountFormat:
                    return isNumber ? NumberUtils.Format(v, 2, 2, true, false) : s;
                case FieldFormat.RetainDotPosition:
                    // Fixed-point with DotPositon digits: with the default 2, "3.14159" becomes
                    // "3.14".
                    return isNumber ? v.ToString(string.Format("F{0}", DotPositon)) : s;
                case FieldFormat.DisplayThousandSeperator:
                    // Passes d as both digit arguments, so "1234.5" with DecimalDigits unset keeps
                    // 1 decimal.
                    return isNumber ? NumberUtils.Format(v, d, d, true, false) : s;

            }
            return s;

        }

        /// <summary>
        /// 取得用来显示的文本格式        
        /// </summary>
        /// <param name="device">输出设备</param>        
        /// <returns>文本</returns>
        internal string GetRenderText(Device device)
        {
            // The designer shows the raw Text, such as a field name, unformatted; every other
            // state shows the formatted value.
            if (device.RenderState  == RenderState.Design)
            {
                return Text;
            }
            else
            {
                return ConvertTextFormat(Text);
            }

        }

        /// <summary>
        /// 获取导出到xls文件的文本
        /// </summary>
        internal string GetExportXlsText()
        {
            // Always formatted, regardless of device state.
            return ConvertTextFormat(Text);
        }
       
        /// <summary>
        /// 渲染文本
        /// </summary>
        /// <param name="device">输出设备</param>
        /// <param name="backColor">背景色</param>
        /// <param name="textColor">文字颜色</param>
        internal void RenderText(Device device ,string backColor,string textColor)
        {            
            // Text is placed inside borders and margins, while the background is filled into the
            // larger half-border rectangle.
            Rect contentRect= GetContentRect(device);    ;
            device.SetFontStyle (BoldFont,ItalicFont,UnderlineFont);
            device.SetTextAlign(TextHAlign, TextVAlign);
            device.SetTextWrap(WordWrap);

            Rect rect =GetBackColorRect(device);
            // The background is filled before the text is drawn, so it does not cover the text.
            device.FillRect(backColor,rect);                
            device.SetTextStyle(FontName, device.FontSizeToPixel(FontSize), textColor);

            // In design mode FieldKind is passed too, letting the device draw bound fields
            // differently.
            if (device.RenderState   == RenderState.Design)
                device.DrawText(GetRenderText(device), contentRect, FieldKind);
            else 
                device.DrawText(GetRenderText(device), contentRect);

        }
        
        /// <summary>
        /// 渲染文本
        /// </summary>
        /// <param name="device">输出设备</param>       
        internal void RenderText(Device device )
        {  
           // Uses the element's own colours; the three-argument overload lets callers substitute
           // others.
           RenderText(device, BackColor,TextColor);
        }

        internal override void Render(Device device)
        {
            // Text and background are drawn before the borders, so the borders stay visible over
            // the fill.
            Rect rect = GetClientRect(device);
            RenderText(device);
            RenderBorder(device,rect);
        }

    }
}
