/*
 * Produces one label per master row. Init resets the row index, and each Run fills a sub-page from
 * the current row and then advances. Eof tells the caller when the rows are used up.
 */
using Galbenia.Data;
using Galbenia.Report.Elements;

namespace Galbenia.Report.Kernel
{
    /// <summary>
    /// 标签的生产者：每个标签位置(子页)生产一次区域中的元素，依次绑定主表的一行，
    /// 主表的行用完即结束
    /// </summary>
    internal class PageLabelProducer : BandContentProducer
    {
        private int rowIndex;

        internal PageLabelProducer(ProducerContext context, BandKind bandKind)
            : base(context, bandKind)
        {
        }

        /// <summary>
        /// 当前标签的数据行
        /// </summary>
        protected override DataRow MasterDataRow
        {
            // Valid only while Eof is false.
            get { return this.Context.MasterTable.Rows[rowIndex]; }
        }

        /// <summary>
        /// 主表的行已全部生产为标签
        /// </summary>
        internal bool Eof
        {
            get { return rowIndex >= this.Context.MasterTable.Rows.Count; }
        }

        internal void Init()
        {
            rowIndex = 0;
        }

        /// <summary>
        /// 在子页上生产一个标签
        /// </summary>
        internal override void Run(VirtualPage contentPage)
        {
            // Once every row has been used, Run does nothing, so any further sub-page stays empty.
            if (Eof) return;
            base.Run(contentPage);
            rowIndex++;
        }
    }
}
