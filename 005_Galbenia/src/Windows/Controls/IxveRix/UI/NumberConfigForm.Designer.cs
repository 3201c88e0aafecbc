namespace Galbenia.Windows.Controls.IxveRix.UI {
    /// <summary>
    /// コンポーネントをコード ビハインド ファイルで使用可能にする部分クラスです。
    /// </summary>
    public partial class NumberConfigForm : global::Galbenia.Windows.Controls.Form {
        
        internal global::Galbenia.Windows.Controls.RadioButtonList numberTypes;
        internal global::Galbenia.Windows.Controls.NumberEdit digit;
    }
}
