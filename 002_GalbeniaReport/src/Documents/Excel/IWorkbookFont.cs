namespace Galbenia.Documents.Excel
{
    /// <summary>
    /// The font of a cell format.
    /// </summary>
    public interface IWorkbookFont
    {
        /// <summary>
        /// Font name; null keeps the workbook's default font.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Font height in twentieths of a point (180 is 9pt); -1 keeps the default height.
        /// </summary>
        int Height { get; set; }

        ExcelDefaultableBoolean Bold { get; set; }
    }

    internal class WorkbookFont : IWorkbookFont
    {
        private string name;
        private int height = -1;
        private ExcelDefaultableBoolean bold;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public int Height
        {
            get { return height; }
            set { height = value; }
        }

        public ExcelDefaultableBoolean Bold
        {
            get { return bold; }
            set { bold = value; }
        }
    }
}
