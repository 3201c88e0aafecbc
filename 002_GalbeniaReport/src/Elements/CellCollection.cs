/*
 * A list of cells owned by one Row. InsertCell appends when the index is at or past the end, and
 * points the cell's Row back at the owner. For example, index 7 in a five-cell list appends, so
 * the cell lands at index 5.
 */
using System;
using System.Collections.Generic;
using System.Windows.Browser;
using System.Windows;

namespace Galbenia.Report.Elements
{
    /// <summary>Represents a collection of Cell objects.</summary>
    public class CellCollection : List<Cell>
    {
        private Row row;
        internal CellCollection(Row row)
            :
            base()
        {
            this.row = row;
        }

        #region methods
        internal void InsertCell(int cellIndex,Cell cell)
        {
            if (cellIndex >= base.Count)
            {
                base.Add(cell);
            }
            else
            {
                base.Insert(cellIndex, cell);
            }
            cell.Row = row;
        }
        #endregion  
    }
}
