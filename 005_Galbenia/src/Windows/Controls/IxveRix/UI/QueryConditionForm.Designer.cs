namespace Galbenia.Windows.Controls.IxveRix.UI {
    /// <summary>
    /// コンポーネントをコード ビハインド ファイルで使用可能にする部分クラスです。
    /// </summary>
    public partial class QueryConditionForm : global::Galbenia.Windows.Controls.Form {
        
        internal global::Galbenia.Windows.Controls.VPanel CustomerControls;
        internal global::Galbenia.Windows.Controls.HPanel buttonHPanel;
        internal global::Galbenia.Windows.Controls.Button custom;
        internal global::Galbenia.Windows.Controls.Button sure;
        internal global::Galbenia.Windows.Controls.CancelButton cancelButton;
    }
}
