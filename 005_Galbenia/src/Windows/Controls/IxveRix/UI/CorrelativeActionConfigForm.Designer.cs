namespace Galbenia.Windows.Controls.IxveRix.UI {
    /// <summary>
    /// コンポーネントをコード ビハインド ファイルで使用可能にする部分クラスです。
    /// </summary>
    public partial class CorrelativeActionConfigForm : global::Galbenia.Windows.Controls.Form {
        
        internal global::Galbenia.Windows.Controls.Button buttonList;
        internal global::Galbenia.Windows.Controls.Button buttonTree;
        internal global::Galbenia.Windows.Controls.CheckBoxList list;
        internal global::Galbenia.Windows.Controls.TreeView tree;
        internal global::Galbenia.Windows.Controls.Button buttonRenew;
        internal global::Galbenia.Windows.Controls.Button buttonSave;
        internal global::Galbenia.Windows.Controls.Button buttonExit;
    }
}
