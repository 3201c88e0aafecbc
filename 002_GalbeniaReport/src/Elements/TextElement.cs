/*
 * A concrete bordered text box for report bands, adding defaults, cloning, control creation and
 * render bracketing to TextElementBase. Render wraps the inherited text-and-border drawing in
 * BeginRenderControl/EndRenderControl. CloneProperty copies formatting from another text element
 * by reflection while keeping this element's text, size and position.
 */
using System;
using Galbenia.Common;
using Galbenia.Report.Controls;
using Galbenia.Report.Devices;
using System.Windows;

namespace Galbenia.Report.Elements {
    public class TextElement : TextElementBase {
        /// <summary>
        /// 构造函数
        /// </summary>
        public TextElement()           
        {
            // New text boxes are 20 by 5 at X=10, with all four borders visible at width 1 and the
            // placeholder text centred vertically.
            X=10;
            Y=0;
            Width= 20;
            Height=5;
            LeftLineWidth=1;
            TopLineWidth=1;
            RightLineWidth=1;
            BottomLineWidth=1;
            LeftLineVisible=true;
            RightLineVisible=true;
            TopLineVisible=true;
            BottomLineVisible=true;


            DotPositon = 2;
            Text="文本";
            TextColor=DefaultTextColor;
            BackColor=DefaultBackColor;

            TextVAlign=VerticalAlignment.Center ;
        }

        /// <summary>
        /// Only fixedHeight is copied here; all other text and border state is copied by the base
        /// constructor.
        /// </summary>
        internal TextElement(TextElement textElement) : base(textElement) {
            fixedHeight = textElement.fixedHeight;
        }

        internal TextControl TextControl {
            get {
                return textConrtol;
            }
        }

        internal override ReportElement Clone() {
            return new TextElement(this);
        }
        
        internal override void Render(Device device ) 
        {
            device.BeginRenderControl();
            // The finally block makes sure EndRenderControl runs even if base rendering throws, so
            // every BeginRenderControl is closed.
            try
            {
                base.Render(device);                
            }
            finally
            {
                device.EndRenderControl ();                
            }
            
        }

        /// <summary>
        /// 创建对应的控件
        /// </summary>
        /// <returns>文本框元素对应的文本框控件</returns>
        internal override ReportControl CreateControl()
        {
            // The new control replaces any earlier one, both in the field and in ReportControl.
            textConrtol=new TextControl(this);            
            ReportControl=textConrtol;
            return textConrtol ;
        }

           /// <summary>
           /// Copies every public property readable on this element's runtime type from
           /// sourceElement, except the names in the list below. The match is exact and
           /// case-sensitive.
           /// </summary>
           internal void CloneProperty(TextElement sourceElement)
        {
            System.Reflection.PropertyInfo[] pc;
            System.Reflection.PropertyInfo p;
            pc = this.GetType().GetProperties();
            // Text, size and position are excluded, so the target keeps its own content and
            // placement and takes only the source's styling.
            string strProInfo = "Text,Height,Width,X,Y";
            string[] arr = strProInfo.Split(new string[] { "," }, options:StringSplitOptions .None );
            foreach (System.Reflection.PropertyInfo p_loopVariable in pc)
            {
                p = p_loopVariable;
                if (Array.IndexOf(arr,p.Name ) < 0)
                {
                    p.SetValue(this, p.GetValue(sourceElement, null), null);
                }
            }

        }
        private TextControl textConrtol;
        private bool fixedHeight = true;
    }
}
