/*
 * Keeps a workbook's sheets in a list, in the order they were added. Workbook.Load adds them in
 * the file's sheet order, and Workbook.Save creates the file's sheets in this enumeration order.
 */
using System.Collections;
using System.Collections.Generic;

namespace Galbenia.Documents.Excel
{
    /// <summary>
    /// The sheets of a workbook, in order.
    /// </summary>
    public class WorksheetCollection : IEnumerable<Worksheet>
    {
        private List<Worksheet> worksheets = new List<Worksheet>();

        /// <summary>
        /// Always appends a new sheet, even when one with that name is already present. The caller
        /// fills the returned sheet.
        /// </summary>
        public Worksheet Add(string name)
        {
            Worksheet worksheet = new Worksheet(name);
            worksheets.Add(worksheet);
            return worksheet;
        }

        public void Clear()
        {
            worksheets.Clear();
        }

        public IEnumerator<Worksheet> GetEnumerator()
        {
            return worksheets.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
