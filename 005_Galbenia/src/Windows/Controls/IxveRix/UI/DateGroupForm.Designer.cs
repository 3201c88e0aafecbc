namespace Galbenia.Windows.Controls.IxveRix.UI {
    /// <summary>
    /// コンポーネントをコード ビハインド ファイルで使用可能にする部分クラスです。
    /// </summary>
    public partial class DateGroupForm : global::Galbenia.Windows.Controls.Form {
        
        internal global::Galbenia.Windows.Controls.HiddenField mindate;
        internal global::Galbenia.Windows.Controls.HiddenField maxdate;
        internal global::Galbenia.Windows.Controls.HiddenField DateField;
        internal global::Galbenia.Windows.Controls.ListBox querymode;
        internal global::Galbenia.Windows.Controls.XWGrid grid;
        internal global::Galbenia.Windows.Controls.Button Add;
        internal global::Galbenia.Windows.Controls.Button Rename;
        internal global::Galbenia.Windows.Controls.Button Delete;
        internal global::Galbenia.Windows.Controls.Button Save;
        internal global::Galbenia.Windows.Controls.OkButton OkButton;
        internal global::Galbenia.Windows.Controls.CloseButton CloseButton;
    }
}
