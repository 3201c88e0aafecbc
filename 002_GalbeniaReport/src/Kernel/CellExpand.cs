/*
 * Keeps, per page, the expanding cells of the master (head), detail and total (footer) areas and
 * rewrites their cell arrays so each area of a page spreads over the same number of columns.
 * UpdateExpandInfo reads the engine's per-page expand field lists and splits each entry on commas.
 * It then passes the resulting groups and their widest length to UpdateInfo for each area. Head
 * cells receive joined multi-line captions from GetCombineSizes, cached per page and later served
 * by GetHeadComineSizes. Detail cells receive generated names, and detail cells lacking a footer
 * counterpart get a footer copy.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using Galbenia.Report.Elements;

namespace Galbenia.Report.Kernel
{
    /// <summary>
    /// One expanding cell: the page it belongs to, its template text, and the strings it spreads
    /// into, one per column.
    /// </summary>
    internal class CellExpandInfo
    {
        private int pageIndex;

        public int PageIndex
        {
            get { return pageIndex; }
            set { pageIndex = value; }
        }
        private string cellText;

        public string CellText
        {
            get { return cellText; }
            set { cellText = value; }
        }
        private string[] cellArray;

        public string[] CellArray
        {
            get { return cellArray; }
            set { cellArray = value; }
        }
    }
    
    /// <summary>
    /// 管理所有的，不同Filed的，相关数量
    /// 
    /// </summary>
    internal class CellExpand
    {
        /// <summary>
        /// 最大展开字段数量,在填单据时可以分列展开区域，
        /// 已保证整个单据的列数相同
        /// </summary>
        private int maxExpandCoumnCount;

        /// <summary>
        /// 数据集中是否有需要展开的Filed
        /// </summary>

        private bool hasExpand;
        public bool HasExpand
        {
            get
            {
                return this.hasExpand;
            }
            set
            {
                hasExpand = value;
            }
        }
        /// <summary>
        /// Comma-split groups for the page UpdateExpandInfo is currently processing; rebuilt per
        /// page and read by UpdateInfo through GetCombineSizes.
        /// </summary>
        private IList<string []> sizeGroupsArray = new List<string []>();
        
        private List<CellExpandInfo> headExpands;
        public List<CellExpandInfo> HeadExpands
        {
            get
            {
                return headExpands;
            }
            set
            {
                headExpands = value;
            }
        }

        private List<CellExpandInfo> detailExpands;
        public List<CellExpandInfo> DetailExpands
        {
            get
            {
                return detailExpands;
            }
            set
            {
                detailExpands = value;
            }
        }
        private List<CellExpandInfo> footerExpands;
        public List<CellExpandInfo> FooterExpands
        {
            get
            {
                return footerExpands;
            }
            set
            {
                footerExpands = value;
            }
        }

        /// <summary>
        /// Head captions keyed by page index, filled by UpdateInfo or lazily by GetHeadComineSizes,
        /// and emptied at the start of UpdateExpandInfo.
        /// </summary>
        private IDictionary<int, string[]> headCombineSizes = new Dictionary<int, string[]>();
        /// <summary>
        /// A cached array for the page is returned as is. Otherwise the first head entry on that
        /// page gets an array the length of its CellArray, and each slot takes the master table's
        /// first-row value of the column named by the matching CellArray item; slots stay null
        /// where no column of that name exists.
        /// </summary>
        public string[] GetHeadComineSizes(int pageIndex)
        {
            foreach (int index in headCombineSizes.Keys)
            {
                if (index == pageIndex) return headCombineSizes[pageIndex];
            }

            Galbenia.Data.DataTable table = Kernel.Engine.Instance.Dataset.MasterTable;
            foreach (CellExpandInfo info in HeadExpands)
            {
                if (info.PageIndex == pageIndex)
                {
                    if (headCombineSizes.Keys.Contains(pageIndex)) continue;

                    headCombineSizes.Add(info.PageIndex, new string[info.CellArray.Length]);

                    int i = 0;
                    foreach (string ii in info.CellArray)
                    {
                        Galbenia.Data.DataColumn col = table.Columns.Find(ii);
                        if (col != null)
                        {
                            headCombineSizes[info.PageIndex][i] = table.Rows[0][col].ToString();
                        }
                        i++;
                    }
                    break;
                }
            }
            return headCombineSizes[pageIndex];

        }
        /// <summary>
        /// Copies of the head entries taken before UpdateExpandInfo replaces them with combined
        /// captions; each copy shares the original CellArray instance.
        /// </summary>
        private List<CellExpandInfo> origHeadExpands;
        public List<CellExpandInfo> OrigHeadExpands
        {
            get
            {
                return origHeadExpands;
            }
            set
            {
                origHeadExpands = value;
            }
        }

        public CellExpand()
        {
            HasExpand = false;
            HeadExpands = new List<CellExpandInfo>();
            DetailExpands = new List<CellExpandInfo>();
            FooterExpands = new List<CellExpandInfo>();
            OrigHeadExpands = new List<CellExpandInfo>();
        }

        #region 管理API

        //清空所有的规则
        public void Clear()
        {
            // Only the flag and the three area lists are reset; OrigHeadExpands and the cached
            // head captions stay until the next UpdateExpandInfo.
            this.hasExpand = false;
            HeadExpands.Clear();
            DetailExpands.Clear();
            FooterExpands.Clear();
        }

        /// <summary>
        /// Any kind other than these three yields null, which FindExpand turns into a null result.
        /// </summary>
        public List<CellExpandInfo> GetExpands(FieldKind fieldKind)
        {
            switch (fieldKind)
            {
                case FieldKind.Master:
                    return HeadExpands;
                case FieldKind.Detail:
                    return DetailExpands;
                case FieldKind.Total:
                    return FooterExpands;
            }
            return null;
        }

        /// <summary>
        /// Returns the first entry whose text and page both match, or null when none does.
        /// </summary>
        public CellExpandInfo FindExpand(FieldKind fieldKind, string text,int pageIndex)
        {
            IList<CellExpandInfo> list = GetExpands(fieldKind);
            if (list == null) return null;

            foreach (CellExpandInfo cellExpandInfo in list)
            {
                if (cellExpandInfo.CellText == text && cellExpandInfo.PageIndex == pageIndex)
                    return cellExpandInfo;
            }
           

            return null;
        }
        #endregion

        /// <summary>
        ///获取表头最大的展开字段数
        /// </summary>
        /// <returns>返回表头Field中最大的展开字段数</returns>
        public int GetHeadMaxColumnCount(int pageIndex)
        {
            // Scans the detail entries, not the head ones, for the page and keeps the longest
            // CellArray, never below one; a page with no entries gives 1.
            const int minColCount = 1;
            int maxColCount = minColCount;
            foreach (CellExpandInfo info in DetailExpands)
            {
                if (info.PageIndex == pageIndex) maxColCount = Math.Max(maxColCount, info.CellArray.Length);
            }

            return maxColCount;
        }
      
        public void UpdateExpandInfo()
        {
            // The snapshot is taken before the head entries are replaced below, so OrigHeadExpands
            // keeps the unexpanded names; the cache is emptied so captions are rebuilt from the
            // new groups.
            OrigHeadExpands.Clear();
            headCombineSizes.Clear();
            foreach (CellExpandInfo headInfo in HeadExpands)
            {
                CellExpandInfo cep = new CellExpandInfo()
                {
                    PageIndex = headInfo.PageIndex,
                    CellText = headInfo.CellText,
                    CellArray = headInfo.CellArray

                }; 
                OrigHeadExpands.Add(cep);
            }

            //对不同页面的信息进行呈现
            foreach (KeyValuePair<int, IList<string>> pair in Engine.Instance.AllExpandFiledsDic)
            {
                // Pages with no expand fields keep their entries unchanged. Width and groups are
                // reset per page, so fields "S,M,L" and "36,38" give groups of 3 and 2 and a width
                // of 3.
                if (pair.Value.Count == 0) continue;
                maxExpandCoumnCount = 0;
                sizeGroupsArray.Clear();
                foreach (string filedName in pair.Value)
                {
                    string[] sizeGroup = filedName.Split(new string[] { "," }, StringSplitOptions.None);
                    maxExpandCoumnCount = Math.Max(maxExpandCoumnCount, sizeGroup.Length); 
                    sizeGroupsArray.Add(sizeGroup);
                }
                // Both fields must hold this page's values before these calls, since UpdateInfo
                // reads them instead of taking them as arguments.
                UpdateInfo(HeadExpands, pair.Key, true);
                UpdateInfo(DetailExpands, pair.Key, false);
                UpdateInfo(FooterExpands, pair.Key, false);
            }

            //更新统计的展开
            foreach (CellExpandInfo detailsInfo in DetailExpands)
            {
                // Each detail cell needs a footer cell with the same text and page; missing ones
                // are added sharing the detail cell's CellArray, so totals spread over the same
                // columns.
                bool util = false;
                foreach (CellExpandInfo footInfo in FooterExpands)
                {
                    if (detailsInfo.CellText == footInfo.CellText && detailsInfo.PageIndex == footInfo.PageIndex)
                    {
                        util = true;
                        break;
                    }
                }
                if (!util)
                {
                    CellExpandInfo cep = new CellExpandInfo()
                    {
                        PageIndex = detailsInfo.PageIndex,
                        CellText = detailsInfo.CellText,
                        CellArray = detailsInfo.CellArray

                    }; 
                    FooterExpands.Add(cep);
                } 
                 
            }
        }
        /// <summary>
        /// Head entries of the page are replaced by new objects that all share the page's cached
        /// caption array. Other entries keep their object and get names built from the io-th key in
        /// ExpandFiledsDic for the page plus a column number, so the n-th matching entry uses the
        /// n-th key; key "Qty" with width 3 gives Qty0, Qty1, Qty2.
        /// </summary>
        private void UpdateInfo(List<CellExpandInfo> expands, int pageIndex, bool isHead)
        {
            int io = 0;
            for (int i = 0; i < expands.Count; ++i)
            {
                if (expands[i].PageIndex == pageIndex)
                {
                    if (isHead)
                    {
                        if(!headCombineSizes.Keys.Contains(pageIndex)) headCombineSizes.Add(pageIndex, GetCombineSizes(sizeGroupsArray, maxExpandCoumnCount));

                        CellExpandInfo cep = new CellExpandInfo()
                        {
                            PageIndex = pageIndex,
                            CellText = expands[i].CellText,
                            CellArray = headCombineSizes[pageIndex]

                        }; 
                            
                        expands[i] = cep;
                            
                    }
                    else
                    {
                        string keyName = Engine.Instance.ExpandFiledsDic[pageIndex][io];
                        string[] cellArray = new string[maxExpandCoumnCount]; 
                        for (int j = 0; j < maxExpandCoumnCount; ++j)
                        {
                            cellArray[j] = keyName + j;
                        }

                        expands[i].CellArray = cellArray;
                        io++;
                    }
                }
            }
        }

        /// <summary>
        /// Each column's caption joins that column's item from every group with "\r\n", using an
        /// empty item where a group is shorter: groups ["S","M","L"] and ["36","38"] with width 3
        /// give "S\r\n36", "M\r\n38" and "L\r\n".
        /// </summary>
        private string[] GetCombineSizes(IList<string []> sizeGroupsArray, int maxSizeGroup)
        {
            string[] combineSizeGroup = new string[maxSizeGroup];
            for (int i = 0; i < maxSizeGroup; ++i)
            {
                string combineSize = string.Empty;
                for (int j = 0; j < sizeGroupsArray.Count; ++j)
                {
                    string[] sizeGroup = sizeGroupsArray[j];
                    if (j == 0)
                    {
                        combineSize = i < sizeGroup.Length ? sizeGroup[i] : "";
                    }
                    else
                    {
                        if (i < sizeGroup.Length) combineSize += "\r\n" + sizeGroup[i];
                        else combineSize += "\r\n";
                    }
                }
                combineSizeGroup[i] = combineSize;
            }
            return combineSizeGroup;
        }

    }
}
