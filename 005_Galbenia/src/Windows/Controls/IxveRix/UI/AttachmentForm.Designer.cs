namespace Galbenia.Windows.Controls.IxveRix.UI {
    /// <summary>
    /// コンポーネントをコード ビハインド ファイルで使用可能にする部分クラスです。
    /// </summary>
    public partial class AttachmentForm : global::Galbenia.Windows.Controls.Form {
        
        internal global::Galbenia.Windows.Controls.Button AddAttachment;
        internal global::Galbenia.Windows.Controls.Button DeleteAttachment;
        internal global::Galbenia.Windows.Controls.Button UpdateAttachment;
        internal global::Galbenia.Windows.Controls.Button OpenAttachment;
        internal global::Galbenia.Windows.Controls.Button SaveAttachment;
        internal global::Galbenia.Windows.Controls.XWGrid grid;
    }
}
