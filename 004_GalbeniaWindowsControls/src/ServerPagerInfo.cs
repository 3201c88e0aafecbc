/*
 * Carries pager state in public mutable fields with no logic of its own, so nothing here keeps
 * ItemCount, FirstPageData, PageIndex and SelectRowIndex consistent with each other.
 */
using System.Collections;
using System.Collections.Generic;

using Galbenia.Collections;


namespace Galbenia.Windows.Controls
{
    internal sealed class ServerPagerInfo
    {
        public string PagerId;
        public bool DelayQuery;
        public int  ItemCount;
        public IList FirstPageData;
        public IList ColumnExpands;
        public IList CellMergeItems;
        public IHashObject QueryParams;

        public bool IsMemoryPager;
        public IHashObject Settings;
        public object QueryState;
        public int PageIndex;
        public int SelectRowIndex;
    }
}
