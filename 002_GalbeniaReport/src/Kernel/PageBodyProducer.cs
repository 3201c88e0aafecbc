/*
 * Lays out a page body as a grid of DetailBandRowCount by DetailBandColCount cells and fills each
 * cell either with labels or with the detail table framed by the body header and footer bands. Run
 * sizes the cells, records the spare height beyond the template's detail band in expandedHeight,
 * and grows the page by the tallest cell of each row. ProduceOnePage decides whether footer rows
 * print and how tall the table may grow, and output stops once the active producer reports Eof.
 */
using System;

using Galbenia.Report.Elements;

namespace Galbenia.Report.Kernel
{
    internal class PageBodyProducer
    {
        private PageLabelProducer pageLabelProducer;
        private TableProducer tableProducer;
        private BandContentProducer pageBodyHeaderProducer;
        private BandContentProducer pageBodyFooterProducer;
        private ProducerContext context;

        //展开高度
        private double expandedHeight;

        /// <summary>
        /// Header and footer band producers are always built; a table producer exists only when not
        /// printing labels and the template has a table, so later code checks it for null.
        /// </summary>
        internal PageBodyProducer(ProducerContext context)
        {
            this.context = context;

            pageBodyHeaderProducer = new BandContentProducer(context, BandKind.PageBodyHeader);
            pageBodyFooterProducer = new BandContentProducer(context, BandKind.PageBodyFooter);

            if (context.IsPrintingLabel)
            {
                pageLabelProducer = new PageLabelProducer(context,BandKind.PageBodyHeader);
            }
            else if (context.TableElement != null)
            {
                tableProducer = new TableProducer(context);
            }
        }

        /// <summary>
        /// Outside label mode, having no table counts as finished, so such a page stops after its
        /// first cell.
        /// </summary>
        internal bool Eof { get { return context.IsPrintingLabel ? pageLabelProducer.Eof : tableProducer == null || tableProducer.Eof; } }

        internal void InitProducer()
        {
            if (context.IsPrintingLabel)
            {
                pageLabelProducer.Init();
            }
            else if (tableProducer != null)
            {
                tableProducer.Init();
            }
        }

        private void ProduceOnePage(VirtualPage contentPage,bool last)
        {
            if (context.IsPrintingLabel)
            {
                pageLabelProducer.Run(contentPage);
            }
            else
            {
                if (tableProducer != null)
                {
                      // Ordinary reports print footer rows once the table is exhausted or when
                      // headers repeat on every page; split-column reports print them in every
                      // cell unless PageOnlyOneFooterRows is set, and then only in the
                      // bottom-right cell flagged by last.
                      if(Engine.Instance.Template.ReportKind != ReportKind.DetailSpliteColumnReport)
                           tableProducer.ProduceFooterRows = tableProducer.Eof || Engine.Instance.Template.PageSettings.IsShowHeaderInPage;
                      else
                          tableProducer.ProduceFooterRows = !context.PageOnlyOneFooterRows?true:last;

                    // A negative spare height means the page is shorter than the template band; it
                    // becomes the shortfall below MinBodyPageHeight, or 0 when the cell still
                    // reaches that minimum.
                    if (expandedHeight < 0)
                    {
                        expandedHeight = contentPage.Height < context.MinBodyPageHeight ? contentPage.Height - context.MinBodyPageHeight : 0;
                    }
                    // With fixed height the table may grow by its row share of the spare height:
                    // 100 spare over 2 rows allows its template height plus 50; otherwise it is
                    // unbounded.
                    tableProducer.MaxHeight = context.Template.PageSettings.FixedHeight ? context.TableElement.Height + expandedHeight / context.DetailBandRowCount : Double.MaxValue;

                    tableProducer.Run(contentPage);
                }


                Band pageBodyBand = context.TemplatePage.Bands[BandKind.PageDetail];
                // The header band spans the detail band from its top down to the table's bottom
                // and the footer band takes the rest, both clamped at zero.
                pageBodyHeaderProducer.BandHeight = context.TableElement != null ? Math.Max(context.TableElement.Bottom - pageBodyBand.Y, 0) : pageBodyBand.Height;
                pageBodyFooterProducer.BandHeight = Math.Max(pageBodyBand.Height - pageBodyHeaderProducer.BandHeight, 0);
                pageBodyHeaderProducer.Run(contentPage);
                // The footer is pushed down by how far the produced table ended below its template
                // bottom, and the cell grows by the same amount.
                pageBodyFooterProducer.ProduceOffsetY = tableProducer != null ? tableProducer.TableBottom - context.TableElement.Bottom : 0;
                contentPage.Height += pageBodyFooterProducer.ProduceOffsetY;
                pageBodyFooterProducer.Run(contentPage);
            }
        }

        internal void Run(VirtualPage contentPage)
        {
            // Cell width splits the width inside the left and right margins evenly by column
            // count; cell height splits the full page height by row count.
            double detailBandWidth = (contentPage.Width - Engine.Instance.Template.PageSettings.MarginLeft - Engine.Instance.Template.PageSettings.MarginRight) / context.DetailBandColCount;
            double detailBandHeight = contentPage.Height / context.DetailBandRowCount;
            expandedHeight = contentPage.Height - context.CalcBandHeight(BandKind.PageDetail);
            // The page height is rebuilt below by adding the tallest cell of each row.
            contentPage.Height = 0;
            
            for (int row = 0; row < context.DetailBandRowCount; row++)
            {
                double maxPageHeight = 0;
                for (int col = 0; col < context.DetailBandColCount; col++)
                {
                    VirtualPage subPage = new VirtualPage(contentPage);
                    subPage.Width = detailBandWidth;
                    subPage.Height = detailBandHeight;
                    subPage.OffsetY = detailBandHeight * row;
                    subPage.OffsetX = detailBandWidth * col;

                    // Page variables are shared with a cell only when footer rows may appear in
                    // more than one cell.
                    if (!context.PageOnlyOneFooterRows)
                    {
                        subPage.AttachPageVariables(contentPage.PageVariables);
                    }
                    bool lastPage =
                        col == (context.DetailBandColCount - 1) &&
                        context.DetailBandRowCount - 1 == row;

                    ProduceOnePage(subPage,lastPage);

                    maxPageHeight = maxPageHeight > subPage.Height ? maxPageHeight : subPage.Height;

                    // When data runs out mid-row, the row's tallest cell so far is still added
                    // before returning, and the remaining cells are not produced.
                    if (Eof)
                    {
                        contentPage.Height += maxPageHeight;
                        return;
                    }
                }
                contentPage.Height += maxPageHeight;
            }
        }
    }
}
