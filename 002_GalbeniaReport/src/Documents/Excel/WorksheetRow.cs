using System.Collections.Generic;
using NPOI.SS.UserModel;

namespace Galbenia.Documents.Excel
{
    /// <summary>
    /// One row of a worksheet. Its cells are made when first asked for.
    /// </summary>
    public class WorksheetRow
    {
        private SortedDictionary<int, WorksheetCell> cells = new SortedDictionary<int, WorksheetCell>();
        private int height = -1;

        /// <summary>
        /// The cells made so far, by column; columns without a cell are skipped.
        /// </summary>
        public IEnumerable<WorksheetCell> Cells
        {
            get { return cells.Values; }
        }

        public bool HasCells
        {
            get { return cells.Count > 0; }
        }

        /// <summary>
        /// Row height in twentieths of a point; -1 keeps the default height.
        /// </summary>
        public int Height
        {
            get { return height; }
            set { height = value; }
        }

        internal WorksheetCell GetCell(int columnIndex)
        {
            WorksheetCell cell;
            if (!cells.TryGetValue(columnIndex, out cell))
            {
                cell = new WorksheetCell();
                cells.Add(columnIndex, cell);
            }
            return cell;
        }

        internal void Load(IRow row, IWorkbook book)
        {
            foreach (ICell cell in row.Cells)
            {
                GetCell(cell.ColumnIndex).Load(cell, book);
            }
        }

        internal void Save(IRow row, CellStyleCache styles, Dictionary<WorksheetCell, CellFormat> regionFormats)
        {
            if (height >= 0)
            {
                row.Height = checked((short)height);
            }
            foreach (KeyValuePair<int, WorksheetCell> pair in cells)
            {
                CellFormat regionFormat;
                regionFormats.TryGetValue(pair.Value, out regionFormat);
                pair.Value.Save(row.CreateCell(pair.Key), styles, regionFormat);
            }
        }
    }
}
