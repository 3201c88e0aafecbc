namespace Galbenia.Windows.Controls.IxveRix.UI {
    /// <summary>
    /// コンポーネントをコード ビハインド ファイルで使用可能にする部分クラスです。
    /// </summary>
    public partial class XWSelfDataSelectorPageForm : global::Galbenia.Windows.Controls.Form {
        
        internal global::Galbenia.Windows.Controls.XWGrid grid;
        internal global::Galbenia.Windows.Controls.XWPrevLayerButton prevLayerButton;
        internal global::Galbenia.Windows.Controls.XWNextLayerButton nextLayerButton;
    }
}
