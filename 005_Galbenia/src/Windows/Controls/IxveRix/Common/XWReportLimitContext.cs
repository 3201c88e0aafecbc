/*
 * Holds a limit flag, a bill number and an ETypeID string for a report. The flag starts true and
 * the two strings start null.
 */
namespace Galbenia.Windows.Controls.IxveRix.Common
{
    public class XWReportLimitContext
    {
        private bool islimit;

        private string billNo;

        /// <summary>
        /// Backs the ETypeID property despite its shorter name.
        /// </summary>
        private string eType;

        public XWReportLimitContext()
        {
            this.IsLimit = true;
        }

        public bool IsLimit
        {
            get { return this.islimit; }
            set { this.islimit = value; }
        }

        public string BillNo
        {
            get { return this.billNo; }
            set { this.billNo = value; }
        }

        public string ETypeID
        {
            get { return this.eType; }
            set { this.eType = value; }
        }
    }
}
