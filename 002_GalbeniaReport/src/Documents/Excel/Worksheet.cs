using System.Collections.Generic;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace Galbenia.Documents.Excel
{
    /// <summary>
    /// One sheet of a workbook.
    /// </summary>
    public class Worksheet
    {
        private string name;
        private int defaultColumnWidth = -1;
        private WorksheetRowCollection rows = new WorksheetRowCollection();
        private WorksheetColumnCollection columns = new WorksheetColumnCollection();
        private WorksheetMergedCellsRegionCollection mergedCellsRegions;

        internal Worksheet(string name)
        {
            this.name = name;
            this.mergedCellsRegions = new WorksheetMergedCellsRegionCollection(this);
        }

        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Default column width in 256ths of a character width (2560 is ten characters); the file
        /// keeps whole characters. -1 keeps the file's default.
        /// </summary>
        public int DefaultColumnWidth
        {
            get { return defaultColumnWidth; }
            set { defaultColumnWidth = value; }
        }

        public WorksheetRowCollection Rows
        {
            get { return rows; }
        }

        public WorksheetColumnCollection Columns
        {
            get { return columns; }
        }

        public WorksheetMergedCellsRegionCollection MergedCellsRegions
        {
            get { return mergedCellsRegions; }
        }

        /// <summary>
        /// The cell at a row and column, made when missing.
        /// </summary>
        public WorksheetCell GetCell(int rowIndex, int columnIndex)
        {
            return rows[rowIndex].GetCell(columnIndex);
        }

        /// <summary>
        /// Reads the rows and cells of a loaded sheet (values and formats).
        /// </summary>
        internal void Load(ISheet sheet, IWorkbook book)
        {
            foreach (IRow row in sheet)
            {
                rows[row.RowNum].Load(row, book);
            }
        }

        internal void Save(HSSFWorkbook book, CellStyleCache styles)
        {
            ISheet sheet = book.CreateSheet(name);
            if (defaultColumnWidth >= 0)
            {
                sheet.DefaultColumnWidth = defaultColumnWidth / 256;
            }
            foreach (KeyValuePair<int, WorksheetColumn> pair in columns.Indexed)
            {
                if (pair.Value.Width >= 0)
                {
                    sheet.SetColumnWidth(pair.Key, pair.Value.Width);
                }
            }

            // Every cell a region covers takes the region's format beneath its own; a region of
            // one cell merges nothing in the file.
            Dictionary<WorksheetCell, CellFormat> regionFormats = new Dictionary<WorksheetCell, CellFormat>();
            foreach (WorksheetMergedCellsRegion region in mergedCellsRegions.Regions)
            {
                for (int i = region.FirstRow; i <= region.LastRow; i++)
                {
                    for (int j = region.FirstColumn; j <= region.LastColumn; j++)
                    {
                        regionFormats[GetCell(i, j)] = region.CellFormat;
                    }
                }
                if (region.FirstRow != region.LastRow || region.FirstColumn != region.LastColumn)
                {
                    sheet.AddMergedRegion(new CellRangeAddress(region.FirstRow, region.LastRow, region.FirstColumn, region.LastColumn));
                }
            }

            foreach (KeyValuePair<int, WorksheetRow> pair in rows.Indexed)
            {
                pair.Value.Save(sheet.CreateRow(pair.Key), styles, regionFormats);
            }
        }
    }
}
