using System.Collections.Generic;

namespace Galbenia.Documents.Excel
{
    /// <summary>
    /// One column of a worksheet.
    /// </summary>
    public class WorksheetColumn
    {
        private int width = -1;

        /// <summary>
        /// Column width in 256ths of a character width; -1 keeps the sheet's default width.
        /// </summary>
        public int Width
        {
            get { return width; }
            set { width = value; }
        }
    }

    /// <summary>
    /// The columns of a worksheet; the indexer makes a missing column.
    /// </summary>
    public class WorksheetColumnCollection
    {
        private SortedDictionary<int, WorksheetColumn> columns = new SortedDictionary<int, WorksheetColumn>();

        public WorksheetColumn this[int index]
        {
            get
            {
                WorksheetColumn column;
                if (!columns.TryGetValue(index, out column))
                {
                    column = new WorksheetColumn();
                    columns.Add(index, column);
                }
                return column;
            }
        }

        internal IEnumerable<KeyValuePair<int, WorksheetColumn>> Indexed
        {
            get { return columns; }
        }
    }
}
