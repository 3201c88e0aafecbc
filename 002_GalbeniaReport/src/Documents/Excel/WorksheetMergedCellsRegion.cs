using System.Collections.Generic;

namespace Galbenia.Documents.Excel
{
    /// <summary>
    /// A block of cells shown as one, from the first row and column to the last (inclusive). Its
    /// value is its top left cell's; its format lies beneath the formats of all its cells.
    /// </summary>
    public class WorksheetMergedCellsRegion
    {
        private Worksheet worksheet;
        private int firstRow;
        private int firstColumn;
        private int lastRow;
        private int lastColumn;
        private CellFormat cellFormat = new CellFormat();

        internal WorksheetMergedCellsRegion(Worksheet worksheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            this.worksheet = worksheet;
            this.firstRow = firstRow;
            this.firstColumn = firstColumn;
            this.lastRow = lastRow;
            this.lastColumn = lastColumn;
        }

        public CellFormat CellFormat
        {
            get { return cellFormat; }
        }

        public WorksheetCell TopLeftCell
        {
            get { return worksheet.GetCell(firstRow, firstColumn); }
        }

        internal int FirstRow
        {
            get { return firstRow; }
        }

        internal int FirstColumn
        {
            get { return firstColumn; }
        }

        internal int LastRow
        {
            get { return lastRow; }
        }

        internal int LastColumn
        {
            get { return lastColumn; }
        }
    }

    /// <summary>
    /// The merged regions of a worksheet.
    /// </summary>
    public class WorksheetMergedCellsRegionCollection
    {
        private Worksheet worksheet;
        private List<WorksheetMergedCellsRegion> regions = new List<WorksheetMergedCellsRegion>();

        internal WorksheetMergedCellsRegionCollection(Worksheet worksheet)
        {
            this.worksheet = worksheet;
        }

        public WorksheetMergedCellsRegion Add(int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            WorksheetMergedCellsRegion region = new WorksheetMergedCellsRegion(worksheet, firstRow, firstColumn, lastRow, lastColumn);
            regions.Add(region);
            return region;
        }

        internal List<WorksheetMergedCellsRegion> Regions
        {
            get { return regions; }
        }
    }
}
