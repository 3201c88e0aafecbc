using System.Collections.Generic;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Galbenia.Documents.Excel
{
    /// <summary>
    /// The styles and fonts of a workbook being saved, one for each distinct format: an .xls file
    /// holds only about 4000 styles, and the exports format every cell.
    /// </summary>
    internal class CellStyleCache
    {
        private HSSFWorkbook book;
        private IDataFormat dataFormat;
        private Dictionary<string, IFont> fonts = new Dictionary<string, IFont>();
        private Dictionary<string, ICellStyle> styles = new Dictionary<string, ICellStyle>();

        internal CellStyleCache(HSSFWorkbook book)
        {
            this.book = book;
            this.dataFormat = book.CreateDataFormat();
        }

        internal ICellStyle GetStyle(CellFormat format, string numberFormat)
        {
            string key = format.Key + "|" + numberFormat;
            ICellStyle style;
            if (!styles.TryGetValue(key, out style))
            {
                IFont font;
                if (!fonts.TryGetValue(format.FontKey, out font))
                {
                    font = book.CreateFont();
                    format.SaveFont(font);
                    fonts.Add(format.FontKey, font);
                }
                style = book.CreateCellStyle();
                format.Save(style, font, dataFormat, numberFormat);
                styles.Add(key, style);
            }
            return style;
        }
    }
}
