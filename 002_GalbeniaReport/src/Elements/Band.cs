/*
 * Describes a report band: a vertical span that starts at Y and runs for Height. It holds its own
 * element collection and a visibility flag, and decides by Y position which band elements fall
 * inside it.
 */
using Galbenia.Report.Common;
using Galbenia.Report.Devices;
using Galbenia.Report.Controls;
using Galbenia.Serialization;
using Galbenia.Serialization.Xml;

namespace Galbenia.Report.Elements
{
    public class Band : BandElement
    {
        private bool isVisible;
        internal Band(BandKind bandKind)
        {
            this.BandKind = bandKind;
        }

        /// <summary>
        /// 构造函数
        /// 主要用于签批页组件模板设置属性时使用
        /// </summary>
        public Band()
        { 
        
        }

        private ReportElementCollection elements = new ReportElementCollection();
        [XmlIgnore]
        public ReportElementCollection Elements
        {
            get { return elements; }
        }

        /// <summary>
        /// 是否可见的
        /// </summary>
        [DefaultValue(true)]
        public bool IsVisible
        {
            get { return isVisible; }
            set { this.isVisible = value; }
        }



        internal override Galbenia.Report.Controls.ReportControl CreateControl()
        {
            throw new System.Exception("代码未实现");
        }

        internal override void Render(Device device)
        {
        }

        /// <summary>
        /// 指定元素的纵向位置是否落在本区域内
        /// </summary>
        internal bool IsContainBandElement(BandElement bandElement)
        {
            // A hidden band or one of zero height contains nothing. Otherwise both ends count: a
            // band at Y 10 with Height 20 accepts an element whose Y is from 10 through 30, with
            // each end judged by the close-to comparisons rather than exact equality.
            if (!this.IsVisible || this.Height.IsZero())
            {
                return false;
            }
            return bandElement.Y.IsGreaterThanOrClose(this.Y)
                && bandElement.Y.IsLessThanOrClose(this.Y + this.Height);
        }
    }
}
