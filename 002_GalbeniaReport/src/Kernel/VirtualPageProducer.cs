/*
 * Builds one virtual page by combining a report header band, a page body and a report footer band,
 * each drawn by its own producer into the shared page. Run is called per page after InitProducer:
 * the first page gets the header and then the body, later pages get the body only. The body is
 * drawn into a derived sub-page, and its growth is added back to the page height. Eof follows the
 * body producer, unless in fixed-height mode the footer would overlap the body; that leaves Eof
 * false, so a later call draws only the footer.
 */
using Galbenia.Report.Common;
using Galbenia.Report.Elements;
using System;

namespace Galbenia.Report.Kernel {
    /// <summary>
    /// 虚拟页制造者
    /// </summary>
    internal class VirtualPageProducer {

        private ProducerContext context;
        private BandContentProducer reportHeaderProducer;
        private BandContentProducer reportFooterProducer;
        private PageBodyProducer pageBodyProducer;
        

        /// <summary>
        /// 虚拟页制造者
        /// </summary>
        /// <param name="context">制造环境</param>
        internal VirtualPageProducer(ProducerContext context) {

            this.context = context;

            reportFooterProducer = new BandContentProducer(context, BandKind.ReportFooter);
            reportHeaderProducer = new BandContentProducer(context, BandKind.ReportHeader);

            pageBodyProducer = new PageBodyProducer(context);
        }

        /// <summary>
        /// 制造完毕信号
        /// </summary>
        public bool Eof { get { return eof; } }

        /// <summary>
        /// 初始化制造者状态
        /// </summary>
        internal void InitProducer() {
            pageBodyProducer.InitProducer();
        }

        /// <summary>
        /// The page passed to the current Run call; RenderBody, NewBodyVirtualPage and
        /// CheckProduceReportFooter read and grow it.
        /// </summary>
        VirtualPage contentPage;
        /// <summary>
        /// 运行生产
        /// </summary>
        /// <param name="contentPage">虚拟页对象</param>
        internal void Run(VirtualPage contentPage) {
            this.contentPage = contentPage;

            if (context.IsFirstPage) {
                reportHeaderProducer.Run(contentPage);

                RenderBody();

            } else {
                // The body finished on an earlier call but the footer did not fit then, so this
                // page carries only the footer.
                if (pageBodyProducer.Eof) {
                    reportFooterProducer.ProduceOffsetY =
                        -(context.PageDetail.Height + context.ReportHeaderHeight);   // 对于正产出头部页脚的情况，计算页脚偏移量，以使多余的头部不产出。这种情况下制造者的Eof没有取得true值。
                    // Shifts the footer's top by the same offset so its position matches the
                    // shifted drawing.
                    reportFooterProducer.BandTop = context.ReportFooter.Y + reportFooterProducer.ProduceOffsetY;
                    reportFooterProducer.Run(contentPage);

                    eof = true;
                    return;
                } else {
                    RenderBody();
                }
            }

            // The footer check below may clear this again when the footer has to go to the next
            // page.
            eof = pageBodyProducer.Eof;

            CheckProduceReportFooter();

        }

        private void RenderBody() {
            var virtualPage = NewBodyVirtualPage();
            // Saved before the body run because the run changes virtualPage.Height.
            var oldBodyPageHeight = virtualPage.Height;

            pageBodyProducer.Run(virtualPage);
            // 注意必须使用创建虚拟页时的页高度，因为虚拟页的高度会被修改
            contentPage.Height += Math.Max(virtualPage.Height - oldBodyPageHeight, 0d);
        }

        double bodyHeight = 0;

        private VirtualPage NewBodyVirtualPage() {
            var virtualPage = new VirtualPage(contentPage);
            // 给内部输出用的页设定高度，短路首页不打印REPORTHEADER的情况
            bodyHeight = virtualPage.Height - (context.IsFirstPage ? context.ReportHeaderHeight : 0d);
            virtualPage.Height = bodyHeight;

            // 可确定非首页需要增加页创建偏移量
            if (!context.IsFirstPage) {
                // On later pages the header is not drawn, so the body is shifted up by the header
                // height to use that space.
                virtualPage.OffsetY = -context.ReportHeaderHeight;
            }

            return virtualPage;
        }

        /// <summary>
        /// Set from the body producer's Eof; kept false while a report footer still needs its own
        /// page.
        /// </summary>
        bool eof = false;

        /// <summary>
        /// 检查产出报表页脚
        /// </summary>
        /// <remarks>
        /// FIXED模式下：
        /// 考虑页脚和页面底部对齐的情况下，一定要在行已经结束的情况下进行这个检查，以便因面不足而产出下一页；
        /// 考虑页体内容溢出情况下，也要能够产出下页的报表页脚；反之，如果页体内容在红线之内结束，则要能
        /// 继续产出报表页脚
        /// </remarks>
        private void CheckProduceReportFooter() {

            // 如果报表页脚没有任何元素，或者高度几乎等于0，则不处理
            if (context.ReportFooter.Elements.Count == 0
                || context.ReportFooterHeight.IsLessThanOrClose(0d)
                || (context.Template.PageSettings.FixedHeight && !pageBodyProducer.Eof)) {

                // In fixed-height mode the footer waits until the body is finished.
                return;
            }

            if (!context.Template.PageSettings.FixedHeight) {
                // Example: a used height of 500, a header of 100 and a detail band of 300 give an
                // offset of 100; a smaller used height clamps the offset to 0.
                var delta = Math.Max(0d,
                    contentPage.Height - context.ReportHeaderHeight - context.CalcBandHeight(BandKind.PageDetail));
                // 如果没有固定页高度，则报表页脚紧随使用了的页的高度之后输出
                // contentPage.Height已经是使用了的页的高度，然后再增加报表页脚的高度即可。
                // 需要减掉ReportHeaderHeight，因为contentPage.Height包含了前面的报表页眉的高度
                reportFooterProducer.ProduceOffsetY = delta;
            } else {
                // 固定模式下报表结尾如果不够则把它放在下一页；
                // 注意！此时上下文的内容不能重置，从而可以再次在下一页 
                // 中可以正确输出。
                // 判断条件（测试对象中某元素的底边与页脚顶边的偏移量是否大于0）
                // 页脚和文档底部对齐或者页体内容过多时，页脚无法产出
                // 需要根据页脚的位置判断，因为页脚是和页体底部对齐的
                if ((contentPage.ElementsBottom - context.ReportFooter.Y).IsGreaterThan(0d)) {      
                    eof = false;      //页面未结束，仍需输出
                    return;    
                }
            }

            reportFooterProducer.Run(contentPage);

            // Grows the used height by the footer so the page's total height includes it.
            contentPage.Height += context.ReportFooterHeight;
        }

    }
}
