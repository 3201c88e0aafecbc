/*
 * Fills a virtual page from one band of the template page. The band is looked up by kind in the
 * context's template page. Run skips Row elements and passes every other element to
 * ProduceBandElement. That method clones the element and shifts it down by ProduceOffsetY. It then
 * gives the clone master-row and group data, grows word-wrapping text to its measured height, and
 * adds it to the page. Subclasses can change the master row, the data preparation and Run itself.
 */
using System;

using Galbenia.Data;
using Galbenia.Report.Elements;
using Galbenia.Report.Devices;
using Galbenia.Report.Kernel;

namespace Galbenia.Report.Kernel
{
    /// <summary>
    /// Band内容生产器（将模板中的Band,按DataRow展开）
    /// </summary>
    internal class BandContentProducer
    {
        /// <summary>
        /// This is the template band; its elements are cloned before any change, so the template is
        /// never altered here.
        /// </summary>
        private Band band;
        private Device device;
        private ProducerContext context;
        /// <summary>
        /// The stored offset is in millimetres; the getter ignores it when the page settings use a
        /// fixed row count.
        /// </summary>
        private double produceOffsetY = 0.0;
               
        internal BandContentProducer(ProducerContext context, BandKind bandKind)
        {
            this.context = context;
            this.band = context.TemplatePage.Bands[bandKind];
            // BandTop and BandHeight start from the band's geometry but are settable afterwards
            // without changing the band.
            this.BandTop = this.band.Y;
            this.BandHeight = this.band.Height;
            this.device = context.Device;
        }

        protected virtual DataRow MasterDataRow
        {
            get
            {
                // A master index at or past the row count yields null. For example, with 3 rows,
                // MasterIndex 3 gives no data row.
                if (this.context.MasterTable.Rows.Count <= this.context.MasterIndex)
                {
                    return null;
                }

                return this.context.MasterTable.Rows[this.context.MasterIndex];
            }
        }

        protected Band Band
        {
            get { return this.band; }
        }

        internal ProducerContext Context
        {
            get { return this.context; }
        }

        /// <summary>
        /// Band内容栅格向下偏移量，以mm为单位。
        /// </summary>
        internal double ProduceOffsetY
        {
            get 
            {
                // With a fixed row count, elements are never shifted, whatever offset was set.
                if (Engine.Instance.Template.PageSettings.IsFixedRowCount) return 0;
                return this.produceOffsetY;
            }
            set { this.produceOffsetY = value; }
        }
        
        /// <summary>
        /// Band的顶部位置
        /// </summary>
        internal double BandTop { get; set;}
        
        /// <summary>
        /// Band的高度
        /// </summary>
        internal double BandHeight { get; set;}
        
        /// <summary>
        /// Band的底部位置
        /// </summary>
        internal double BandBottom
        {
            // For example, a band with top 20 and height 15 has bottom 35.
            get{ return this.BandTop + this.BandHeight;}
        }
        
        internal Device Device
        {
            get { return this.device; }
        }

        internal virtual void Run(VirtualPage contentPage)
        {
            for (int i = 0; i < this.band.Elements.Count; i++)
            {
                BandElement bandElement = this.band.Elements[i] as BandElement;

                //BandSheet的显示方式为使用多个Producer，此处忽略
                if (bandElement is Row) continue;

                ProduceBandElement(contentPage, bandElement);
            }
        }

        #region 节点内栅格的克隆与装配
        /// <summary>
        /// 准备绑定数据
        /// </summary>
        /// <param name="bandElement"></param>
        protected virtual void PrepareBandElementData(BandElement bandElement)
        {
            // 绑定主数据
            if (bandElement is IPrepareRenderData)
            {
                (bandElement as IPrepareRenderData).PrepareMasterData(this.MasterDataRow);
            }

            // 绑定分组数据
            if (bandElement is IPrepareRenderGroupData)
            {
                (bandElement as IPrepareRenderGroupData).PrepareGroupData(this.context);
            }
        }

        /// <summary>
        /// 生成ReportBand的元素
        /// </summary>
        /// <param name="contentPage"></param>
        /// <param name="bandElement"></param>
        /// <returns></returns>
        protected BandElement ProduceBandElement(VirtualPage contentPage, BandElement bandElement)
        {
            // The copy is what gets shifted, filled and placed, so the template element keeps its
            // original position and content.
            BandElement targetBandElement = bandElement.Clone() as BandElement;

            // 调整网格上下间距
            targetBandElement.Y += this.ProduceOffsetY;

            // 初始化数据
            this.PrepareBandElementData(targetBandElement);

            //处理自动变换高度的文本(高度不会缩小,默认显示行高的N倍)
            if (targetBandElement is TextElement)
            {
                TextElement textElement = targetBandElement as TextElement;
                if (textElement.WordWrap)
                {
                    // The height only grows. With a stored height of 8 and a measured height of
                    // 12, the result is 12; with a measured height of 5, it stays 8.
                    double textHeight = Engine.Instance.GetTextHeight(textElement, device);
                    textElement.Height = Math.Max(textElement.Height, textHeight);
                }

                // Only report header and footer texts are registered with the engine; header texts
                // are flagged true and footer texts false, and other bands register nothing.
                if (band.BandKind == BandKind.ReportHeader) Engine.Instance.AddProducedTextElement(textElement, true);
                else if (band.BandKind == BandKind.ReportFooter) Engine.Instance.AddProducedTextElement(textElement, false);
            }

            //添加到虚拟页: after the text has grown, so the page's content bottom counts its height
            contentPage.AddElement(targetBandElement);
            // The placed clone is returned so callers can read its final position and size.
            return targetBandElement;
        }
        #endregion
    }
}
