namespace Galbenia.Windows.Controls.IxveRix.UI {
    /// <summary>
    /// コンポーネントをコード ビハインド ファイルで使用可能にする部分クラスです。
    /// </summary>
    public partial class SkinConfigForm : global::Galbenia.Windows.Controls.Form {
        
        internal global::Galbenia.Windows.Controls.ColorSelector FormBackColor;
        internal global::Galbenia.Windows.Controls.ColorSelector DataGridHeaderBackColor;
        internal global::Galbenia.Windows.Controls.ColorSelector DataGridBackColor;
        internal global::Galbenia.Windows.Controls.ColorSelector DataGridDarkRowBackColor;
        internal global::Galbenia.Windows.Controls.ColorSelector DataGridNormalRowBackColor;
        internal global::Galbenia.Windows.Controls.ColorSelector DataGridSelectedRowBackColor;
        internal global::Galbenia.Windows.Controls.ColorSelector DataGridFooterBackColor;
        internal global::Galbenia.Windows.Controls.ColorSelector StatusBarBackColor;
        internal global::Galbenia.Windows.Controls.ColorSelector EditFocusBackColor;
        internal global::Galbenia.Windows.Controls.ColorSelector ButtonNormalBackColor;
        internal global::Galbenia.Windows.Controls.ColorSelector ButtonHoverBackColor;
        internal global::Galbenia.Windows.Controls.FontStyle DataGridHeaderFont;
        internal global::Galbenia.Windows.Controls.FontStyle DataGridFont;
        internal global::Galbenia.Windows.Controls.FontStyle DataGridFooterFont;
        internal global::Galbenia.Windows.Controls.FontStyle FormFont;
        internal global::Galbenia.Windows.Controls.FontStyle ButtonFont;
        internal global::Galbenia.Windows.Controls.ListBox InterfaceConfigWay;
        internal global::Galbenia.Windows.Controls.XWGrid grid;
    }
}
