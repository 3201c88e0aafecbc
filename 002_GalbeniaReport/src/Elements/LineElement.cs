/*
 * Describes a straight report line, positioned and sized in millimetres, and turns it into device
 * drawing or WPF shapes. Render converts the start point and Length through the device's
 * MM-to-pixel conversions and draws a horizontal or a vertical stroke. CreateControl builds the
 * designer's LineControl and keeps it for the LineControl property. Static helpers turn
 * comma-separated dash strings into a LineKind or a DoubleCollection and build a sample WPF Line.
 */
using System;
using Galbenia.Common;
using Galbenia.Report.Controls;
using Galbenia.Serialization.Xml;
using System.Windows.Shapes;
using System.Windows;
using System.Windows.Media;
using Galbenia.Windows.Common;
using Galbenia.Report.Devices;

namespace Galbenia.Report.Elements
{       
    /// <summary>
    /// 线条元素
    /// </summary>
    public class LineElement : BandElement 
    {             
        /// <summary>
        /// The default line starts at X=20, Y=1 and is 30 long, so it ends at X=50 when horizontal.
        /// Width is set to the same 30 and Height stays a thin 3.
        /// </summary>
        public LineElement()        
        {
            X=20;
            Y=1;
            
            Length=30;
            // Width must be assigned after Length, since it copies Length's value at this point.
            Width=Length ;
            
            Height=3;

            LineColor=DefaultTextColor;
            LineKind =LineKind .Solid ;
            LineVisible=true;
            LineWidth=1;
            
        }
        
        /// <summary>
        /// The base constructor copies the shared element state; this one adds the line-specific
        /// fields. IsHorizontal is copied so a clone of a vertical line stays vertical.
        /// </summary>
        internal LineElement(LineElement lineElement):base(lineElement)
        {
            LineColor=lineElement.LineColor;
            LineKind=lineElement.LineKind;
            LineVisible=lineElement.LineVisible;            
            LineWidth=lineElement.LineWidth;
            IsHorizontal=lineElement.IsHorizontal;
            Length=lineElement.Length;
            
        }
        
        [DefaultValueAttribute(true)]
        public bool LineVisible { get;set;}
        
        [DefaultValueAttribute(1)]
        public int LineWidth { get;set;}
        
        /// <summary>
        /// 线条样式
        /// </summary>
        [DefaultValueAttribute(LineKind .Solid   )]
        public LineKind  LineKind  { get;set;}
        
        [DefaultValueAttribute("#FF000000")]
        public string LineColor { get;set;}
        
        /// <summary>
        /// 是否横线(在设计时会改变大小)
        /// </summary>
        [DefaultValueAttribute(true)]
        public bool IsHorizontal
        {
            get{ return isHorizontal;}
            set{ isHorizontal=value; }
        }
        
        public double Length { get;set;}
          
        /// <summary>
        /// BeginRenderControl and EndRenderControl bracket the call even when LineVisible is false,
        /// so the device always sees a matched pair.
        /// </summary>
        internal override void Render(Device device)
        {            
            device.BeginRenderControl();
            if (LineVisible)
            {
                device.SetLineStyle(LineWidth,LineKind ,LineColor);
                // Length grows along X for a horizontal line and along Y for a vertical one. With
                // X=20, Y=1 and Length=30, a horizontal line runs from (20,1) to (50,1) mm before
                // pixel conversion.
                if (IsHorizontal)
                {               
                    device.MoveTo(device.MMToXPixie(X), device.MMToYPixie(Y));
                    device.LineTo(device.MMToXPixie(X + Length), device.MMToYPixie(Y));
                }            
                else
                {               
                    device.MoveTo(device.MMToXPixie(X), device.MMToYPixie(Y));
                    device.LineTo(device.MMToXPixie(X), device.MMToYPixie(Y + Length));
                }                
                               
                
            }
            device.EndRenderControl();
        }

        /// <summary>
        /// Stays null until CreateControl has run, and afterwards holds the most recently created
        /// control.
        /// </summary>
        internal LineControl LineControl
        {
            get
            {
                return lineControl;
            }
        }
        internal override ReportElement Clone()
        {
            return new LineElement (this);
        }

        /// <summary>
        /// 创建对应的控件
        /// </summary>
        /// <returns>线条元素对应的线条控件</returns>
        internal override ReportControl CreateControl()
        {
            // The control is stored both here and in ReportControl, so both refer to the same
            // instance.
            lineControl=new LineControl(this);            
            ReportControl=lineControl;
            return lineControl;
        }

        internal static DoubleCollection GetLineStrokeDashArray(string style)
        {
            string[] pList = style.Split(new char[] { ',' });
            DoubleCollection stc = new DoubleCollection();
            foreach (string st in pList)
            {
                double db = System.Convert.ToDouble(st);
                stc.Add(db);
            }
            return stc;
        }
        /// <summary>
        /// Only these exact strings are recognised. Any other value, including null or strings with
        /// spaces, falls to Solid.
        /// </summary>
        internal static LineKind ConvertToLineKind(string style)
        {
            switch (style)
            {
                case "3,1":
                    return LineKind.Dash;
                case "1,1":
                    return LineKind.Dot;
                case "5,1,1,1":
                    return LineKind.DashDot;
                case "5,1,1,1,1,1":
                    return LineKind.DashDotDot;
                default:
                    return LineKind.Solid;
            }
        }
        /// <summary>
        /// Builds a fixed 60-unit horizontal sample line, centred vertically in its container.
        /// </summary>
        internal static Line CreateLineControl(int thickNess, string color, string strokeDashArray)
        {
            Line l = new Line();

            l.X1 = 0;
            l.X2 = 60;
            l.Y1 = 0;
            l.Y2 = 0;
            l.Stroke = ColorUtils.CreateSolidColorBrush(color);
            l.StrokeThickness = 2;
            // Null or empty means no dash array is set, so the line draws solid.
            if (strokeDashArray != null && !strokeDashArray.Equals(""))
                l.StrokeDashArray = GetLineStrokeDashArray(strokeDashArray);              
            l.VerticalAlignment = VerticalAlignment.Center;
                       
            
            return l;
        }

        private bool isHorizontal = true;
        private LineControl lineControl;
    }
}
