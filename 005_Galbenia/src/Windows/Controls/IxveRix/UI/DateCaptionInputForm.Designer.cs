namespace Galbenia.Windows.Controls.IxveRix.UI {
    /// <summary>
    /// コンポーネントをコード ビハインド ファイルで使用可能にする部分クラスです。
    /// </summary>
    public partial class DateCaptionInputForm : global::Galbenia.Windows.Controls.Form {
        
        internal global::Galbenia.Windows.Controls.TextEdit dateCaption;
    }
}
