namespace Galbenia.Windows.Controls.IxveRix.UI {
    /// <summary>
    /// コンポーネントをコード ビハインド ファイルで使用可能にする部分クラスです。
    /// </summary>
    public partial class DateDistributingReportForm : global::Galbenia.Windows.Controls.Form {
        
        internal global::Galbenia.Windows.Controls.HiddenField ExistsOtherDate;
        internal global::Galbenia.Windows.Controls.XWGrid grid;
        internal global::Galbenia.Windows.Controls.DataPager pgCustomer;
        internal global::Galbenia.Windows.Controls.XWPrintButton btnCurrentPagePrint;
        internal global::Galbenia.Windows.Controls.ReportAction reportActionCurrent;
        internal global::Galbenia.Windows.Controls.XWPrintButton btnFullDataPrint;
        internal global::Galbenia.Windows.Controls.ReportAction reportAction;
    }
}
