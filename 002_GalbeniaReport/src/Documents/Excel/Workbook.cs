using System.IO;
using NPOI.HSSF.UserModel;

namespace Galbenia.Documents.Excel
{
    /// <summary>
    /// An Excel 97-2003 (.xls) workbook, kept in memory and written or read through NPOI's HSSF.
    /// A new workbook has no sheets.
    /// </summary>
    public class Workbook
    {
        private WorksheetCollection worksheets = new WorksheetCollection();

        public WorksheetCollection Worksheets
        {
            get { return worksheets; }
        }

        /// <summary>
        /// Reads an .xls workbook: its sheets by name, with their cells' values and formats.
        /// </summary>
        public static Workbook Load(Stream stream)
        {
            HSSFWorkbook book = new HSSFWorkbook(stream);
            Workbook workbook = new Workbook();
            for (int i = 0; i < book.NumberOfSheets; i++)
            {
                workbook.worksheets.Add(book.GetSheetName(i)).Load(book.GetSheetAt(i), book);
            }
            return workbook;
        }

        /// <summary>
        /// Writes the workbook as .xls to the stream, which stays open.
        /// </summary>
        public void Save(Stream stream)
        {
            HSSFWorkbook book = new HSSFWorkbook();
            CellStyleCache styles = new CellStyleCache(book);
            foreach (Worksheet worksheet in worksheets)
            {
                worksheet.Save(book, styles);
            }
            book.Write(stream, true);
        }
    }
}
