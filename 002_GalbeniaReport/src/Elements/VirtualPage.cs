/*
 * Models a produced output page that can nest child pages, forming a tree whose root sits in the
 * engine's content page list. AddElement shifts each element, and for a Row each of its cells, by
 * the summed offsets of the page and all its ancestors, and pushes the element's bottom edge up to
 * every ancestor's ElementsBottom. Page variables come from the nearest page in the chain that has
 * them attached. Render draws a page's own elements and then each child page in turn, recursively.
 */
using System;
using System.Collections.Generic;
using Galbenia.Report.Kernel;
using Galbenia.Windows.Common;
using Galbenia.Report.Devices;
using Galbenia.Report.Common;

namespace Galbenia.Report.Elements
{
    internal class VirtualPage : Page
    {
        int templatePageIndex;
        VirtualPage parentPage;
        List<VirtualPage> virtualPages = new List<VirtualPage>();
        public ProducerContext context;
        Page templatePage;
        int rowCount;
        PageVariable pageVariable;
        PageVariables pageVariables;
        double offsetX;
        double offsetY;
        double elementsBottom;

        /// <summary>
        /// Root constructor: the page has no parent, and its template page comes from the shared
        /// producer context.
        /// </summary>
        public VirtualPage(ProducerContext context)
        {
            this.context = context;
            this.Init();
        }
        /// <summary>
        /// The child shares the parent's context, template index and size. It adds itself to the
        /// parent's VirtualPages, so constructing it is enough for it to render with the parent.
        /// </summary>
        public VirtualPage(VirtualPage parentPage)
        {
            this.parentPage = parentPage;
            this.context = parentPage.context;
            this.TemplatePageIndex = parentPage.TemplatePageIndex;
            this.Height = parentPage.Height;
            this.Width = parentPage.Width;
            this.Init();
            parentPage.virtualPages.Add(this);
        }

        internal int TemplatePageIndex
        {
            get { return this.templatePageIndex; }
            set { this.templatePageIndex = value; }
        }
        internal VirtualPage ParentPage
        {
            get { return this.parentPage; }
            set { this.parentPage = value; }
        }
        internal List<VirtualPage> VirtualPages
        {
            get { return this.virtualPages; }
        }
        /// <summary>
        /// Climbs to the root page and returns true when the root is the last content page, or when
        /// the next content page comes from a different template page. For example, roots with
        /// TemplatePageIndex 0, 0, 1 make page 1 the last of template 0. This relies on the root's
        /// Index matching its position in Content.Pages.
        /// </summary>
        internal bool ContentIsLastPage
        {
            get
            {
                VirtualPage page = this.GetTopPage(this);
                PageCollection pages = Engine.Instance.Content.Pages;
                if (page.Index >= pages.Count - 1)
                {
                    return true;
                }
                VirtualPage nextPage = pages[page.Index + 1] as VirtualPage;
                return page.TemplatePageIndex != nextPage.TemplatePageIndex;
            }
        }
        internal double OffsetX
        {
            get { return this.offsetX; }
            set { this.offsetX = value; }
        }
        internal double OffsetY
        {
            get { return this.offsetY; }
            set { this.offsetY = value; }
        }
        /// <summary>
        /// Falls back to the parent's variables. A page with no ancestor holding them gets a new
        /// empty PageVariables on each read, which is not stored, so any change made to it is lost.
        /// </summary>
        internal PageVariables PageVariables
        {
            get
            {
                if (this.pageVariables != null)
                {
                    return this.pageVariables;
                }
                else
                {
                    if (this.parentPage != null)
                    {
                        return parentPage.PageVariables;
                    }
                }
                return new PageVariables();
            }
        }
        /// <summary>
        /// Resolved the same way as PageVariables, including a new unstored PageVariable on each
        /// read when no page in the chain has one.
        /// </summary>
        internal PageVariable PageVariable
        {
            get
            {
                if (this.pageVariable != null)
                {
                    return this.pageVariable;
                }
                else
                {
                    if (this.parentPage != null)
                    {
                        return this.parentPage.PageVariable;
                    }
                }
                return new PageVariable();
            }
        }

        internal ReportElement LastElement
        {
            get
            {
                return this.Elements.Count > 0 ? this.Elements[this.Elements.Count - 1] : null;
            }
        }

        ProducerContext Context
        {
            get { return this.context; }
        }

        internal int RowCount
        {
            get { return this.rowCount; }
            set { this.rowCount = value; }
        }

        internal double ElementsBottom
        {
            get { return this.elementsBottom; }
            set { elementsBottom = value; }
        }

        /// <summary>
        /// Stores the collection and creates this page's own variable from it, so child pages that
        /// have none of their own resolve to these.
        /// </summary>
        internal void AttachPageVariables(PageVariables pageVariables)
        {
            this.pageVariables = pageVariables;
            this.pageVariable = pageVariables.NewPageVariable(this);
        }

        /// <summary>
        /// Offsets are added to the element's X and Y in place before it is stored, so adding the
        /// same element twice shifts it twice. Only Rows count toward RowCount.
        /// </summary>
        internal virtual void AddElement(ReportElement reportElement)
        {
            this.SetElementOffset(reportElement);
            this.Elements.Add(reportElement);
            if (reportElement is Row)
            {
                this.rowCount++;
            }
        }
        /// <summary>
        /// Unlike AddElement, this inserts at the given position without shifting coordinates or
        /// updating ElementsBottom; only RowCount is kept in step.
        /// </summary>
        internal void InsertElement(int index, ReportElement reportElement)
        {
            this.Elements.Insert(index, reportElement);
            if (reportElement is Row)
            {
                this.rowCount++;
            }
        }

        void Init()
        {
            this.templatePage = context.TemplatePage;
        }

        /// <summary>
        /// For example, a page with OffsetY 10 under a root with OffsetY 40 moves an element at Y 5
        /// to 55. A Row's cells each get the same shift. The bottom edge is taken after the shift.
        /// </summary>
        void SetElementOffset(ReportElement reportElement)
        {
            reportElement.X += this.CalcOffsetX(this);
            reportElement.Y += this.CalcOffsetY(this);
            if (reportElement is Row)
            {
                this.SetRowOffset(reportElement as Row);
            }
            this.SetPageElementBottom(this, reportElement.Y + reportElement.Height);
        }

        /// <summary>
        /// Walks up to the root, and each page keeps the greatest bottom edge reported by any
        /// element in its subtree.
        /// </summary>
        void SetPageElementBottom(VirtualPage page, double pos)
        {
            if (page.ElementsBottom < pos)
            {
                page.ElementsBottom = pos;
            }
            if (page.parentPage != null)
            {
                SetPageElementBottom(page.parentPage, pos);
            }
        }

        void SetRowOffset(Row row)
        {
            for (int i = 0; i < row.Cells.Count; i++)
            {
                SetElementOffset(row.Cells[i]);
            }
        }

        /// <summary>
        /// Sums OffsetX from this page up to the root; CalcOffsetY does the same for Y.
        /// </summary>
        double CalcOffsetX(VirtualPage page)
        {
            return page.OffsetX + (page.parentPage == null ? 0 : CalcOffsetX(page.parentPage));
        }
        double CalcOffsetY(VirtualPage page)
        {
            return page.OffsetY + (page.parentPage == null ? 0 : CalcOffsetY(page.parentPage));
        }

        VirtualPage GetTopPage(VirtualPage page)
        {
            return page.ParentPage == null ? page : GetTopPage(page.ParentPage);
        }

        /// <summary>
        /// Draws this page's own elements, including its background in preview, before its child
        /// pages, so children are drawn on top.
        /// </summary>
        internal override void Render(Device device)
        {
            base.Render(device);
            for (int i = 0; i < this.VirtualPages.Count; i++)
			{
                this.VirtualPages[i].Render(device);
			}
        }
    }
}
