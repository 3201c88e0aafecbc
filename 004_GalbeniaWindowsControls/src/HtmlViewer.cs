/*
 * Shows an HTML string in an inner frame. Setting Value stores the text and writes it to the frame
 * if the frame exists. Otherwise DoIFrameLoaded applies the stored text later, so early values are
 * kept.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Browser;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls
{
    public class HtmlViewer : HtmlControlBase
    {
        string html;

        public HtmlViewer()
        {
            DefaultStyleKey = typeof(HtmlViewer);
        }

        protected override FrameworkElement GetFrameElement()
        {
            return innerElement;
        }

        protected override void DoIFrameLoaded()
        {
            base.DoIFrameLoaded();
            RefreshHtml();
        }

        public override object Value
        {
            get
            {
                return html;
            }
            set
            {
                // Any object is converted to text first, so the getter returns that string rather
                // than the object that was set.
                html = UIUtils.ValueToStr(value);
                RefreshHtml();
            }
        }

        void RefreshHtml()
        {
            if (iFrame == null) return;
            SetIFrameHtml(html);
        }
    }
}
