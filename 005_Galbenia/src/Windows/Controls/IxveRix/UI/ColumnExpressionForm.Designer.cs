namespace Galbenia.Windows.Controls.IxveRix.UI {
    /// <summary>
    /// コンポーネントをコード ビハインド ファイルで使用可能にする部分クラスです。
    /// </summary>
    public partial class ColumnExpressionForm : global::Galbenia.Windows.Controls.Form {
        
        internal global::Galbenia.Windows.Controls.TextEdit fieldName;
        internal global::Galbenia.Windows.Controls.DropDownEdit fieldType;
        internal global::Galbenia.Windows.Controls.WrapPanel variables;
        internal global::Galbenia.Windows.Controls.Button ReadMe;
        internal global::Galbenia.Windows.Controls.CheckBox chkDisplayZeroValue;
        internal global::Galbenia.Windows.Controls.MemoEdit exprText;
    }
}
