namespace Galbenia.Documents.Excel
{
    /// <summary>
    /// A cell text read from a workbook with font runs inside it. Its text is the plain string.
    /// </summary>
    public class FormattedString
    {
        private string text;

        internal FormattedString(string text)
        {
            this.text = text;
        }

        public override string ToString()
        {
            return text;
        }
    }
}
