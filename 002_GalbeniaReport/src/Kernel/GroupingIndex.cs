/*
 * Inclusive range of row indices for a group. ContainRow includes both ends, and Count counts
 * them. For example, FromIndex 3 and ToIndex 7 contain rows 3 through 7, and Count is 5. Nothing
 * keeps ToIndex at or above FromIndex; if it falls below, ContainRow is always false and Count is
 * zero or negative.
 */
using Galbenia.Data;
using Galbenia.Report.Elements;
using Galbenia.Serialization;

namespace Galbenia.Report.Kernel
{
    public class GroupingIndex
    {
        /// <summary>
        /// 行索引从
        /// </summary>
        private int fromIndex;
        /// <summary>
        /// 行索引到
        /// </summary>
        private int toIndex;
        public int FromIndex
        {
            get { return fromIndex; }
            set { fromIndex = value; }
        }

        public int ToIndex
        {
            get { return toIndex; }
            set { toIndex = value; }
        }


        /// <summary>
        /// 行是否包含
        /// </summary>
        public bool ContainRow(int rowIndex)
        {
            return rowIndex >= this.FromIndex && rowIndex <= toIndex;
        }

        public int Count 
        {
            // The +1 is there because both ends are included, so FromIndex equal to ToIndex gives
            // 1.
            get { return this.toIndex - this.fromIndex+1; }
        }
    }
}
