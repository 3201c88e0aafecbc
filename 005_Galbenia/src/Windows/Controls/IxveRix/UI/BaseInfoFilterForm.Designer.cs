namespace Galbenia.Windows.Controls.IxveRix.UI {
    /// <summary>
    /// コンポーネントをコード ビハインド ファイルで使用可能にする部分クラスです。
    /// </summary>
    public partial class BaseInfoFilterForm : global::Galbenia.Windows.Controls.Form {
        
        internal global::Galbenia.Windows.Controls.DataGrid grid;
        internal global::Galbenia.Windows.Controls.OkButton OkButton;
        internal global::Galbenia.Windows.Controls.CloseButton CloseButton;
    }
}
