/*
 * A workbook is built with a merged title region, a single-cell region holding a decimal, and a
 * date cell, then saved to bytes. NPOI reads the bytes directly to check the merged range.
 * Workbook.Load then reads them back to check values, alignment and font.
 */
using System;
using System.IO;
using System.Linq;
using Galbenia.Documents.Excel;
using NPOI.HSSF.UserModel;
using Xunit;

namespace Galbenia.Tests.Report
{
    public class WorkbookTests
    {
        [Fact]
        public void ExportedSheetReadsBackWithRegionFormatAndDates()
        {
            // As Engine.ExportXlsForUser and Preview.ExportTexts write a sheet.
            Workbook book = new Workbook();
            Worksheet sheet = book.Worksheets.Add("导出数据");
            // Arguments are first row, first column, last row, last column, so row 0 across
            // columns 0 to 2 becomes A1:C1.
            WorksheetMergedCellsRegion title = sheet.MergedCellsRegions.Add(0, 0, 0, 2);
            title.CellFormat.Alignment = HorizontalCellAlignment.Center;
            title.TopLeftCell.CellFormat.Font.Height = 320;
            title.TopLeftCell.CellFormat.Font.Bold = ExcelDefaultableBoolean.True;
            title.TopLeftCell.Value = "报表";
            // A region that covers just one cell, whose top-left cell takes the value.
            sheet.MergedCellsRegions.Add(1, 0, 1, 0).TopLeftCell.Value = 12.5m;
            sheet.GetCell(1, 1).Value = new DateTime(2024, 3, 5);
            byte[] bytes;
            using (MemoryStream stream = new MemoryStream())
            {
                book.Save(stream);
                bytes = stream.ToArray();
            }

            // Only the first merged region is checked, and it is the title.
            Assert.Equal("A1:C1", new HSSFWorkbook(new MemoryStream(bytes)).GetSheetAt(0).GetMergedRegion(0).FormatAsString());
            // As Engine.LoadDataFromXls reads it back.
            Worksheet read = Workbook.Load(new MemoryStream(bytes)).Worksheets.Single();
            WorksheetCell titleCell = read.Rows[0].Cells.First();
            Assert.Equal("报表", titleCell.Value);
            Assert.Equal(HorizontalCellAlignment.Center, titleCell.CellFormat.Alignment);
            Assert.Equal(ExcelDefaultableBoolean.True, titleCell.CellFormat.Font.Bold);
            Assert.Equal(320, titleCell.CellFormat.Font.Height);
            WorksheetCell[] cells = read.Rows[1].Cells.ToArray();
            // The decimal 12.5m comes back as the double 12.5.
            Assert.Equal(12.5, cells[0].Value);
            // The date comes back as its OLE Automation number rather than a DateTime. Its display
            // format is what marks it as a date.
            Assert.Equal(new DateTime(2024, 3, 5).ToOADate(), cells[1].Value);
            Assert.Contains("yy", cells[1].CellFormat.FormatString);
        }
    }
}
