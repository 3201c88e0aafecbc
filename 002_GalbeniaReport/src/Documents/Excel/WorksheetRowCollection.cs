using System.Collections;
using System.Collections.Generic;

namespace Galbenia.Documents.Excel
{
    /// <summary>
    /// The rows of a worksheet. The indexer makes a missing row; enumeration gives the rows made
    /// so far, in order.
    /// </summary>
    public class WorksheetRowCollection : IEnumerable<WorksheetRow>
    {
        private SortedDictionary<int, WorksheetRow> rows = new SortedDictionary<int, WorksheetRow>();

        public WorksheetRow this[int index]
        {
            get
            {
                WorksheetRow row;
                if (!rows.TryGetValue(index, out row))
                {
                    row = new WorksheetRow();
                    rows.Add(index, row);
                }
                return row;
            }
        }

        internal IEnumerable<KeyValuePair<int, WorksheetRow>> Indexed
        {
            get { return rows; }
        }

        public IEnumerator<WorksheetRow> GetEnumerator()
        {
            return rows.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
