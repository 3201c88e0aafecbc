namespace Galbenia.Windows.Controls.IxveRix.UI {
    /// <summary>
    /// コンポーネントをコード ビハインド ファイルで使用可能にする部分クラスです。
    /// </summary>
    public partial class QueryConditionConfigForm : global::Galbenia.Windows.Controls.Form {
        
        internal global::Galbenia.Windows.Controls.ListBox panels;
        internal global::Galbenia.Windows.Controls.Button panelAdd;
        internal global::Galbenia.Windows.Controls.ListBox items;
        internal global::Galbenia.Windows.Controls.Button itemsAdd;
        internal global::Galbenia.Windows.Controls.TreeView tree;
        internal global::Galbenia.Windows.Controls.PopupMenu popup;
        internal global::Galbenia.Windows.Controls.Button sure;
    }
}
