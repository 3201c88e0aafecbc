using System.Collections.Generic;

namespace Galbenia.Report.Kernel
{
    public class GroupingIndexCollection : List<GroupingIndex>
    {
        #region Constructors (3) 

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupingIndexCollection"/> class.
        /// </summary>
        public GroupingIndexCollection()
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="GroupingIndexCollection"/> class.
        /// </summary>
        /// <param name="capacity">The initial capacity of the collection.</param>
        public GroupingIndexCollection(int capacity): base(capacity)
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="GroupingIndexCollection"/> class.
        /// </summary>
        /// <param name="collection">The collection wherefrom to copy the items.</param>
        public GroupingIndexCollection(IEnumerable<GroupingIndex> collection) : base(collection)
        {
        }

        #endregion Constructors 

        #region Methods (3) 

        // Public Methods (1) 

        public void Append(int fromIndex, int toIndex)
        {
            // Append groups in ascending row order so CalcGroupIndex can find them.
            GroupingIndex index = new GroupingIndex();
            index.FromIndex = fromIndex;
            index.ToIndex = toIndex;
            Add(index);
        }

        // Private Methods (1) 

        private int CompareGroupRowIndex(GroupingIndex groupIndex, int rowIndex)
        {
            // Bounds are inclusive: 1 means the group starts after the row, -1 that it ends before
            // it.
            return groupIndex.FromIndex > rowIndex ? 1 : groupIndex.ToIndex < rowIndex ? -1 : 0;
        }

        // Internal Methods (1) 

        internal int CalcGroupIndex(int rowIndex)
        {
            // Binary search over groups assumed ordered by row and non-overlapping; e.g. groups
            // 0-2, 3-5, 6-9 put row 4 in group 1 and row 10 in none.
            int i, dir;
            int low = 0;
            // On an empty collection up is -1, so the loop is skipped and -1 returned.
            int up = this.Count - 1;
            while (low <= up)
            {
                i = (low + up) >> 1;
                dir = this.CompareGroupRowIndex(this[i], rowIndex);
                if (dir < 0)
                {
                    low = i + 1;
                }
                else
                {
                    up = i - 1;
                    if (dir == 0)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        #endregion Methods 

    }
}
