namespace Galbenia.Windows.Controls.IxveRix.UI {
    /// <summary>
    /// コンポーネントをコード ビハインド ファイルで使用可能にする部分クラスです。
    /// </summary>
    public partial class GridLocateForm : global::Galbenia.Windows.Controls.Form {
        
        internal global::Galbenia.Windows.Controls.DropDownEdit locateColList;
        internal global::Galbenia.Windows.Controls.TextEdit searchText;
        internal global::Galbenia.Windows.Controls.DropDownEdit edEnum;
        internal global::Galbenia.Windows.Controls.CheckBox FullMismatch;
        internal global::Galbenia.Windows.Controls.RadioButtonList locateRange;
        internal global::Galbenia.Windows.Controls.Button Search;
        internal global::Galbenia.Windows.Controls.Button Next;
        internal global::Galbenia.Windows.Controls.CloseButton CloseButton;
    }
}
