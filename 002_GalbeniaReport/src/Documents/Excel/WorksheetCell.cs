using System;
using NPOI.SS.UserModel;

namespace Galbenia.Documents.Excel
{
    /// <summary>
    /// One cell of a worksheet: its value and its format.
    /// </summary>
    public class WorksheetCell
    {
        private object value;
        private CellFormat cellFormat = new CellFormat();

        /// <summary>
        /// Strings, numbers, booleans and dates are written as such, null as an empty cell, other
        /// values as their text. A loaded cell gives a string, a FormattedString (text with font
        /// runs), a double (numbers and dates), a bool or null.
        /// </summary>
        public object Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public CellFormat CellFormat
        {
            get { return cellFormat; }
        }

        internal void Load(ICell cell, IWorkbook book)
        {
            CellType type = cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
            switch (type)
            {
                case CellType.Numeric:
                    value = cell.NumericCellValue;
                    break;
                case CellType.String:
                    IRichTextString text = cell.RichStringCellValue;
                    value = text.NumFormattingRuns > 0 ? (object)new FormattedString(text.String) : text.String;
                    break;
                case CellType.Boolean:
                    value = cell.BooleanCellValue;
                    break;
            }
            cellFormat.Load(cell.CellStyle, book);
        }

        /// <summary>
        /// Writes the value and the format, the region's format beneath the cell's own. A date
        /// in a General cell is given a date format, with the time when it has one.
        /// </summary>
        internal void Save(ICell cell, CellStyleCache styles, CellFormat regionFormat)
        {
            string numberFormat = cellFormat.FormatString;
            if (value is DateTime)
            {
                DateTime date = (DateTime)value;
                cell.SetCellValue(date);
                if (numberFormat == "General")
                {
                    numberFormat = date.TimeOfDay == TimeSpan.Zero ? "yyyy-mm-dd" : "yyyy-mm-dd hh:mm:ss";
                }
            }
            else if (value is bool)
            {
                cell.SetCellValue((bool)value);
            }
            else if (value is decimal || value is double || value is float || value is int || value is long
                || value is short || value is byte || value is uint || value is ulong || value is ushort || value is sbyte)
            {
                cell.SetCellValue(Convert.ToDouble(value));
            }
            else if (value != null)
            {
                cell.SetCellValue(value.ToString());
            }
            cell.CellStyle = styles.GetStyle(cellFormat.Over(regionFormat), numberFormat);
        }
    }
}
