/*
 * Resolves report variable names to values at render time, either from engine-wide state (page
 * counts, row totals, current date and time) or from a given virtual page (page number, grouping
 * value, row count, per-voucher numbering). The constructor fills two lookup tables with getters,
 * and GetVariableValue is the single entry point that picks a table by name. Page getters work
 * from the engine singleton's content, template and dataset. Page numbers are counted from the
 * outermost parent page, and the voucher getters map a global page number onto the run of pages
 * that belongs to one master-table row.
 */
using System.Collections.Generic;
using Galbenia.Report.Controls;
using Galbenia.Report.Elements;

namespace Galbenia.Report.Kernel
{
    internal class SystemVariables
    {
        /// <summary>
        /// Getters that need no page. Dictionary.Add in the constructor throws if a key is
        /// repeated, so every name must be unique within its table.
        /// </summary>
        private Dictionary<string, GetSysatemVariableValueMethod> variablesGetter = new Dictionary<string, GetSysatemVariableValueMethod>();
        private Dictionary<string, GetPageVariableValueMethod> pageVariablesGetter = new Dictionary<string, GetPageVariableValueMethod>();

        internal SystemVariables()
        {
            variablesGetter.Add("总页", new GetSysatemVariableValueMethod(GetTotalPageCount));
            variablesGetter.Add("总行数", new GetSysatemVariableValueMethod(GetTotalRow));
            variablesGetter.Add("年", new GetSysatemVariableValueMethod(GetYear));
            variablesGetter.Add("月", new GetSysatemVariableValueMethod(GetMonth));
            variablesGetter.Add("日", new GetSysatemVariableValueMethod(GetDay));
            variablesGetter.Add("日期", new GetSysatemVariableValueMethod(GetDate));
            variablesGetter.Add("时间", new GetSysatemVariableValueMethod(GetTime));
            variablesGetter.Add("日期时间", new GetSysatemVariableValueMethod(GetDateTime));
            variablesGetter.Add("时间日期", new GetSysatemVariableValueMethod(GetTimeDate));

            pageVariablesGetter.Add("分单字段", new GetPageVariableValueMethod(GetBillField));
            pageVariablesGetter.Add("本页页号", new GetPageVariableValueMethod(GetPageNumberDesc));
            pageVariablesGetter.Add("页码", new GetPageVariableValueMethod(GetPageNumber));
            pageVariablesGetter.Add("总页码", new GetPageVariableValueMethod(GetTotalPageCountDesc));
            pageVariablesGetter.Add("本页行数", new GetPageVariableValueMethod(GetPageRowCount));
            pageVariablesGetter.Add("凭证总页码", new GetPageVariableValueMethod(GetAccountReportTotalPageCountDesc));
            pageVariablesGetter.Add("凭证当前页码", new GetPageVariableValueMethod(GetAccountReportPageNumber));
        }

        /// <summary>
        /// The system table is searched before the page table, so page may be null for system
        /// names. Null, empty or unknown names all yield an empty string rather than an error.
        /// </summary>
        internal object GetVariableValue(string name, VirtualPage page)
        {
            if (string.IsNullOrEmpty(name)) return "";
            if (variablesGetter.ContainsKey(name))
            {
                return variablesGetter[name]();
            }
            else if (pageVariablesGetter.ContainsKey(name))
            {
                return pageVariablesGetter[name](page);
            }
            else
            {
                return "";
            }
        }

        private object GetTotalPageCount()
        {
            return Engine.Instance.Content.Pages.Count;
        }

        private object GetTotalRow()
        {
            int totalRow = 0;
            // Only virtual pages contribute rows, and each one counts its nested virtual pages
            // through InnerGetPageRowCount.
            foreach (Page p in Engine.Instance.Content.Pages)
            {
                if (p is VirtualPage)
                {
                    totalRow += InnerGetPageRowCount(p as VirtualPage);
                }
            }

            return string.Format("共{0}行", totalRow);
        }

        private object GetTime()
        {
            return System.DateTime.Now.ToString("HH:mm:ss");
        }

        private object GetDate()
        {
            return System.DateTime.Now.ToString("yyyy-MM-dd");
        }

        private object GetDateTime()
        {
            // Both parts are formatted as in GetDate and GetTime, joined by one space.
            return string.Format("{0} {1}", GetDate(), GetTime());
        }

        private object GetTimeDate()
        {
            return string.Format("{0} {1}", GetTime(), GetDate());
        }

        private object GetYear()
        {
            return System.DateTime.Now.ToString("yyyy年");
        }

        private object GetMonth()
        {
            return System.DateTime.Now.ToString("M月");
        }

        private object GetDay()
        {
            return System.DateTime.Now.ToString("d日");
        }

        private object GetBillField(VirtualPage page)
        {
            // TemplatePageIndex selects the template page this output page came from, and that
            // page supplies the grouping field.
            Page templatePage = Engine.Instance.Template.Pages[page.TemplatePageIndex];
            GroupingField field = templatePage.GroupingField;
            if (field != null)
            {
                if (templatePage.GetIsAllowGrouping() && Engine.Instance.GroupFieldList.Count > page.GroupIndex)
                {
                    if (field.OrderType != OrderType.None)
                    {
                        // Sorts the engine's shared GroupFieldList in place on every call, so
                        // GroupIndex is always read against the sorted order. Desc swaps the
                        // operands, so with values B, A, C it becomes C, B, A.
                        Engine.Instance.GroupFieldList.Sort(
                        delegate(string str1, string str2)
                        {
                            if (field.OrderType == OrderType.Desc)
                            {
                                return str2.CompareTo(str1);
                            }
                            else
                            {
                                return str1.CompareTo(str2);
                            }
                        });
                    }

                    // The count check above keeps GroupIndex within the list.
                    return Engine.Instance.GroupFieldList[page.GroupIndex];
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }

        private object GetPageNumber(VirtualPage page)
        {
            // Recurses up the ParentPage chain, so nested virtual pages show their outermost
            // page's number. Index is zero-based, so the root at index 0 reads as page 1.
            return page.ParentPage != null ? GetPageNumber(page.ParentPage) : (page.Index + 1);
        }

        private object GetPageNumberDesc(VirtualPage page)
        {
            return string.Format("第{0}页", GetPageNumber(page));
        }

        private object GetTotalPageCountDesc(VirtualPage page)
        {
            // Without fixed page height the report is treated as a single page.
            if (!Engine.Instance.Template.PageSettings.FixedHeight)
            {
                return string.Format("第1/1页");
            }
            else if (Engine.Instance.Template.IsAssociateDataSet)
            {
                // With an associated dataset, the numerator is the page number within this master
                // row's run, and the denominator is that row's page count.
                return string.Format("第{0}/{1}页", GetAssociatePageNumber(page), Engine.Instance.EachTablePageCount[page.masterTableRowIndex]);
            }
            else return string.Format("第{0}/{1}页", GetPageNumber(page), GetTotalPageCount());
        }

        private object GetAccountReportPageNumber(VirtualPage page)
        {
            int rowsPerPage = Engine.Instance.Template.PageSettings.PageRows;
            int detailBandRowNumber = GetDetailBandRowNunber(page);

            int pageNumber = GetAssociatePageNumber(page);
            // Numbers each slot across pages, with PageRows used as the number of slots per page.
            // For example, with PageRows 4, voucher page 2 and slot 3, the result is 1 * 4 + 3 =
            // 7.
            return (pageNumber - 1) * rowsPerPage + detailBandRowNumber;
        }

        private int GetAssociatePageNumber(VirtualPage page)
        {
            int retValue = System.Convert.ToInt32(GetPageNumber(page));
            // With one master row or none, the global page number is returned unchanged. Otherwise
            // it is rebased to the start of the run that contains it.
            if (Engine.Instance.Dataset.MasterTable.Rows.Count > 1)
            {
                int totalPageCount = 0;
                int preTotalPageCount = 0;
                // Walks the per-row page counts in enumeration order. With counts 3 and 4, global
                // page 5 goes past 3 (pre becomes 3), reaches 7 >= 5, and gives 5 - 3 = 2. A page
                // beyond every run keeps its global number.
                foreach (var item in Engine.Instance.EachTablePageCount)
                {
                    totalPageCount += item.Value;
                    if (totalPageCount >= retValue)
                    {
                        retValue -= preTotalPageCount;
                        break;
                    }

                    preTotalPageCount += item.Value;
                }
            }

            return retValue;
        }

        private int GetDetailBandRowNunber(VirtualPage page)
        {
            // These ratios are the page's column and row position in the grid of pages laid out on
            // one sheet.
            double y = page.OffsetY / page.Height;
            double x = page.OffsetX / page.Width;

            // The page at the origin is always slot 1.
            if (page.OffsetX == 0 && page.OffsetY == 0)
            {
                return 1;
            }
            else
            {
                int pageColumns = Engine.Instance.Template.PageSettings.PageColumns;
                // Slots run along each row first. With 2 columns, a page one width right and one
                // height down gives 1 + 1 * 2 + 1 = 4.
                return GetIntNumber(x) + GetIntNumber(y) * pageColumns + 1;
            }
        }

        private int GetIntNumber(double value)
        {
            // Truncates by keeping the text before the first '.', so 2.75 becomes 2.
            int retValue = System.Convert.ToInt32(value.ToString().Split('.')[0]);
            return retValue;
        }

        private object GetAccountReportTotalPageCount()
        {
            return Engine.Instance.Template.TotalPageOfAcccountReport;
        }

        private object GetAccountReportTotalPageCountDesc(VirtualPage page)
        {
            if (Engine.Instance.Dataset.MasterTable.Rows.Count > 1)
            {
                // With several master rows, the total comes from the per-row table indexed by this
                // page's master row.
                return string.Format("第{0}/{1}页", GetAccountReportPageNumber(page), Engine.Instance.Template.TotalPageOfEachAcccountReport[page.masterTableRowIndex]);
            }

            return string.Format("第{0}/{1}页", GetAccountReportPageNumber(page), GetAccountReportTotalPageCount());
        }

        /// <summary>
        /// Adds the page's own RowCount to those of its nested virtual pages, recursively to any
        /// depth.
        /// </summary>
        private int InnerGetPageRowCount(VirtualPage page)
        {
            int rowCount = page.RowCount;
            for (int i = 0; i < page.VirtualPages.Count; i++)
            {
                rowCount += InnerGetPageRowCount(page.VirtualPages[i]);
            }

            return rowCount;
        }

        private object GetPageRowCount(VirtualPage page)
        {
            return string.Format("本页{0}行", InnerGetPageRowCount(page));
        }

        private delegate object GetSysatemVariableValueMethod();
        private delegate object GetPageVariableValueMethod(VirtualPage page);
    }
}
