namespace Galbenia.Windows.Controls.IxveRix.UI {
    /// <summary>
    /// コンポーネントをコード ビハインド ファイルで使用可能にする部分クラスです。
    /// </summary>
    public partial class CustomProcedureForm : global::Galbenia.Windows.Controls.Form {
        
        internal global::Galbenia.Windows.Controls.TextEdit text_ProcName;
        internal global::Galbenia.Windows.Controls.MemoEdit memo_ProcPara;
        internal global::Galbenia.Windows.Controls.MemoEdit memo_ProcContent;
        internal global::Galbenia.Windows.Controls.Button reset;
        internal global::Galbenia.Windows.Controls.Button sure;
    }
}
