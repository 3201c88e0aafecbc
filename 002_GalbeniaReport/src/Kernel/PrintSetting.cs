/*
 * Holds the choices for one print job (printer, odd/even filter, page-range mode, copies and
 * collation) and turns ContentPages into the sequence of pages sent to the printer. Each read of
 * PrinterPages rebuilds that sequence: it loops over copies and pages in one of two orders and
 * passes each page index through CheckAndAppendPage, which applies the odd/even filter and then
 * the range filter. The range filter reads pages, pageFrom and pageTo. The two table-based modes
 * rewrite those fields from Engine.Instance.EachTablePageCount on every check, so reading
 * PrinterPages can change Pages, PageFrom and PageTo. SetPages and SetTables parse user text into
 * the pages and tables arrays.
 */
using System;
using System.Collections.Generic;
using Galbenia.Report.Elements;
using System.Windows.Controls;

namespace Galbenia.Report.Kernel
{
    public class PrintSetting
    {
        #region 参数
        private int printerIndex;
        /// <summary>
        /// 打印机索引
        /// </summary>
        public int PrinterIndex
        {
            get { return printerIndex; }
            set { printerIndex = value; }
        }
        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        string lp = "";//打印机名称
        public string PrinterName
        {
            get { return lp; }
            set { lp = value; }
        }

        private PrintPageType printType;
        /// <summary>
        /// 打印页类型
        /// </summary>
        public PrintPageType PrintType
        {
            get { return printType; }
            set { printType = value; }
        }

        private PrintPageBound printPageBound;
        /// <summary>
        /// 打印页范围
        /// </summary>
        public PrintPageBound PrintPageBound
        {
            get { return printPageBound; }
            set { printPageBound = value; }
        }

        private int pageFrom;
        /// <summary>
        /// 打印页范围起始页
        /// </summary>
        public int PageFrom
        {
            get { return pageFrom; }
            set { pageFrom = value; }
        }

        private int pageTo;
        /// <summary>
        /// 打印页范围结束页
        /// </summary>
        public int PageTo
        {
            get { return pageTo; }
            set { pageTo = value; }
        }

        /// <summary>
        /// Starts as an empty array, so page checks return false instead of throwing before
        /// SetPages is called.
        /// </summary>
        private int[] pages = new int[0];
        /// <summary>
        /// 打印页范围页码
        /// </summary>
        public int[] Pages
        {
            get { return pages; }
            set { pages = value; }
        }

        /// <summary>
        /// Table numbers are 1-based; they are matched against EachTablePageCount keys after
        /// subtracting 1.
        /// </summary>
        private int[] tables = new int[0];
        private int tableFrom;
        private int tableTo;
        /// <summary>
        /// 明细范围起始序号
        /// </summary>
        public int TableFrom
        {
            get { return tableFrom; }
            set { tableFrom = value; }
        }

        /// <summary>
        /// 明细范围结束序号
        /// </summary>
        public int TableTo
        {
            get { return tableTo; }
            set { tableTo = value; }
        }

        /// <summary>
        /// 明细范围序号
        /// </summary>
        public int[] Tables
        {
            get { return tables; }
            set { tables = value; }
        }

        private PageCollection contentPages = new PageCollection();
        /// <summary>
        /// 内容页列表
        /// </summary>
        public PageCollection ContentPages
        {
            get { return contentPages; }
            set { contentPages = value; }
        }

        /// <summary>
        /// With the default of 0, both loops over copies run zero times and PrinterPages is empty.
        /// </summary>
        private int copys;
        /// <summary>
        /// 打印份数
        /// </summary>
        public int Copys
        {
            get { return copys; }
            set { copys = value; }
        }

        private bool isPrintByCopy;
        /// <summary>
        /// 是否按份打印
        /// </summary>
        public bool IsPrintByCopy
        {
            get { return isPrintByCopy; }
            set { isPrintByCopy = value; }
        }

        /// <summary>
        /// 打印机页列表
        /// </summary>
        public PageCollection PrinterPages
        {
            get
            {
                // With three content pages and two copies, printing by copy gives pages
                // 1,2,3,1,2,3; otherwise it gives 1,1,2,2,3,3.
                if (isPrintByCopy)
                {
                    return GetPagesByCopy();
                }
                else
                {
                    return GetPagesOneByOne();
                }
            }
        }
        #endregion

        #region 公共服务
        /// <summary>
        /// 一份一份地生成打印页列表
        /// </summary>
        /// <returns></returns>
        PageCollection GetPagesOneByOne()
        {
            PageCollection pc = new PageCollection();
            for (int i = 0; i < contentPages.Count; i++)
            {
                for (int j = 0; j < copys; j++)
                {
                    // The filters run once per copy, so a page that passes appears copys times.
                    CheckAndAppendPage(pc, i);
                }
            }
            return pc;
        }

        /// <summary>
        /// 按份生成打印页列表
        /// </summary>
        /// <returns></returns>
        PageCollection GetPagesByCopy()
        {
            PageCollection pc = new PageCollection();
            for (int j = 0; j < copys; j++)
            {
                for (int i = 0; i < contentPages.Count; i++)
                {
                    CheckAndAppendPage(pc, i);
                }
            }
            return pc;
        }

        /// <summary>
        /// 检查打印页条件并添加到指定集合中
        /// </summary>
        /// <param name="pageCollection"></param>
        /// <param name="pageIndex"></param>
        void CheckAndAppendPage(PageCollection pageCollection, int pageIndex)
        {
            //已经添加完成
            if(pageIndex >= contentPages.Count)
            {
                return;
            }

            //检查是否符合打印页
            if (!CheckPrintPageType(pageIndex))
            {
                return;
            }

            //检查是否符合打印页范围
            if (!CheckPrintPageBound(pageIndex))
            {
                return;
            }

            //添加
            pageCollection.Add(contentPages[pageIndex]);
        }

        /// <summary>
        /// 检查打印页类型
        /// </summary>
        /// <param name="pageIndex">内容页从0开始的序号</param>
        /// <returns></returns>
        bool CheckPrintPageType(int pageIndex)
        {
            if (PrintType == PrintPageType.All)
            {
                return true;
            }

            //实际是第几页
            int pageNumber = pageIndex + 1;

            //奇数页
            if (PrintType == PrintPageType.Odd)
            {
                return pageNumber % 2 == 1;
            }
            else if (PrintType == PrintPageType.Even)//偶数页
            {
                return pageNumber % 2 == 0;
            }
            else
            {
                // Any PrintPageType other than All, Odd or Even throws.
                throw new InvalidProgramException("无效的打印页类型");
            }
        }

        /// <summary>
        /// 检查打印页范围
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        bool CheckPrintPageBound(int pageIndex)
        {
            if (this.PrintPageBound == PrintPageBound.All)
            {
                return true;
            }

            //实际是第几页
            int pageNumber = pageIndex + 1;

            //指定页
            if (this.PrintPageBound == PrintPageBound.Pages)
            {
                // Matches against pages as last stored by SetPages, by the Pages setter, or by a
                // check in Tables mode.
                return CheckNumberInIntArray(pages, pageNumber);
            }
            else if (this.PrintPageBound == PrintPageBound.Bound)//页码范围
            {
                return CheckPageInBound(pageNumber);
            }
            else if (this.PrintPageBound == PrintPageBound.TableBound)//明细表范围
            {
                return ChenckPageInTableBound(pageNumber);
            }
            else if (this.PrintPageBound == PrintPageBound.Tables)
            {
                return CheckNumberInTablePages(pageNumber);
            }
            else
            {
                throw new InvalidProgramException("无效的打印页范围类型");
            }
        }

        /// <summary>
        /// 检查页码是否在明细列表范围内
        /// </summary>
        /// <param name="pageNumber"></param>
        /// <returns></returns>
        bool CheckNumberInTablePages(int pageNumber)
        {
            // Rebuilds pages from scratch on every call, replacing whatever SetPages stored. Each
            // entry pairs a 0-based table index with that table's page count.
            this.pages = new int[0];
            List<int> pageNumberList = new List<int>();
            foreach (int tableNumber in tables)
            {
                int begin = 0;
                // The page counts of earlier tables are summed into begin, and the matching
                // table's pages are then numbered from there. With counts {0:2, 1:3, 2:1} and
                // Tables [2], begin reaches 2 after key 0, and key 1 then yields pages 3, 4 and 5.
                // These offsets come out as in this example when entries are enumerated in
                // ascending key order.
                foreach (KeyValuePair<int, int> kv in Engine.Instance.EachTablePageCount)
                {
                    if (tableNumber-1 > kv.Key)
                    {
                        begin += kv.Value;
                    }
                    if (tableNumber - 1 == kv.Key)
                    {
                        for (int i = 0; i < kv.Value; i++)
                        {
                            begin++;
                            pageNumberList.Add(begin);
                        }
                    }
                }
            }
            pages = pageNumberList.ToArray();
            return CheckNumberInIntArray(pages, pageNumber);
        }

        /// <summary>
        /// 检查页码是否在明细列表范围内
        /// </summary>
        /// <param name="pageNumber"></param>
        /// <returns></returns>
        bool ChenckPageInTableBound(int pageNumber)
        {
            // Overwrites PageFrom and PageTo on every call. With counts {0:2, 1:3, 2:1}, TableFrom
            // 2 and TableTo 3, pageFrom sums keys below 1 to get 2, and pageTo sums keys up to 2
            // to get 6.
            pageFrom = 0;
            pageTo = 0;
            foreach (KeyValuePair<int, int> kv in Engine.Instance.EachTablePageCount)
            {
                if (kv.Key < TableFrom - 1)
                {
                    pageFrom += kv.Value;
                }
                if (kv.Key <= TableTo - 1)
                {
                    pageTo += kv.Value;
                }
            }
            // Before this step pageFrom counts the pages ahead of the first chosen table; adding 1
            // makes it that table's first page, giving the inclusive range 3 to 6 in the example
            // above.
            pageFrom++;
            return CheckPageInBound(pageNumber);
        }

        /// <summary>
        /// 检查页码是否在数组中
        /// </summary>
        /// <param name="array"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        bool CheckNumberInIntArray(int[] array, int value)
        {
            foreach (int item in array)
            {
                if (item == value)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 检查页码是否在范围内
        /// </summary>
        /// <param name="pageNumber"></param>
        /// <returns></returns>
        bool CheckPageInBound(int pageNumber)
        {
            // Both ends are inclusive; a range left at 0 to 0 matches no page.
            if (pageNumber < pageFrom)
            {
                return false;
            }
            if (pageNumber > pageTo)
            {
                return false;
            }
            return true;
        }

        public void SetPages(string value)
        {
            // A null value throws at Trim, and text made only of whitespace throws the empty-page
            // message.
            value = value.Trim();
            if (string.IsNullOrEmpty(value))
            {
                throw new Exception("页码不能为空，请确认！");
            }

            List<int> pageNumbers = new List<int>();

            // Each comma-separated part is either a single number or a from-to range, appended in
            // order with duplicates kept; for example, "1,3-5,3" gives 1,3,4,5,3. PrintPageBound
            // is not changed here.
            string[] array = value.Split(',');
            foreach (string pageValue in array)
            {
                AppendPageNumber(pageNumbers, pageValue);
            }
            this.pages = pageNumbers.ToArray();
        }

        public void SetTables(string value)
        {
            // Follows the same rules as SetPages but fills tables, which Tables mode reads.
            value = value.Trim();
            if (string.IsNullOrEmpty(value))
            {
                throw new Exception("页码不能为空，请确认！");
            }

            List<int> tableNumbers = new List<int>();

            string[] array = value.Split(',');
            foreach (string tableValue in array)
            {
                AppendTableNumber(tableNumbers, tableValue);
            }
            this.tables = tableNumbers.ToArray();
        }

        void AppendPageNumber(List<int> pageNumbers, string pageValue)
        {
            int pageNumber;
            // int.TryParse accepts surrounding spaces, so "1, 3" parses. "-3" parses as one
            // negative number, not as a range.
            if (int.TryParse(pageValue, out pageNumber))
            {
                pageNumbers.Add(pageNumber);
                return;
            }

            // "3-" splits into "3" and an empty string, which fails the parse below. "1-2-3" has
            // three parts and an empty part from "1,,2" has one, so both are rejected here.
            string[] range = pageValue.Split('-');
            if (range.Length != 2)
            {
                throw new Exception(string.Format("页码范围{0}有误，必须为形如“3-5”的形式。", pageValue));
            }

            int from;
            if (!int.TryParse(range[0], out from))
            {
                throw new Exception(string.Format("页码范围{0}中，从页码{1}有误，页码必须为整数。", pageValue, range[0]));
            }
            int to;
            if (!int.TryParse(range[1], out to))
            {
                throw new Exception(string.Format("页码范围{0}中，到页码{1}有误，页码必须为整数。", pageValue, range[1]));
            }
            if (from > to)
            {
                throw new Exception(string.Format("页码范围{0}有误，从页码{1}必须小于等于到页码{2}为整数。", pageValue, from, to));
            }

            // The range is inclusive: "3-5" adds 3, 4 and 5, and "4-4" adds only 4.
            for (int i = from; i <= to; i++)
            {
                pageNumbers.Add(i);
            }
        }
        //单据的批量明细
        void AppendTableNumber(List<int> tableNumbers, string tableValue)
        {
            int tableNumber;
            // Uses the same parsing rules as AppendPageNumber and produces 1-based table numbers.
            if (int.TryParse(tableValue, out tableNumber))
            {
                tableNumbers.Add(tableNumber);
                return;
            }

            string[] range = tableValue.Split('-');
            if (range.Length != 2)
            {
                throw new Exception(string.Format("明细范围{0}有误，必须为形如“3-5”的形式。", tableValue));
            }

            int from;
            if (!int.TryParse(range[0], out from))
            {
                throw new Exception(string.Format("明细范围{0}中，从页码{1}有误，页码必须为整数。", tableValue, range[0]));
            }
            int to;
            if (!int.TryParse(range[1], out to))
            {
                throw new Exception(string.Format("明细范围{0}中，到页码{1}有误，页码必须为整数。", tableValue, range[1]));
            }
            if (from > to)
            {
                throw new Exception(string.Format("明细范围{0}有误，从页码{1}必须小于等于到页码{2}为整数。", tableValue, from, to));
            }

            for (int i = from; i <= to; i++)
            {
                tableNumbers.Add(i);
            }
        }
        #endregion
    }
}
