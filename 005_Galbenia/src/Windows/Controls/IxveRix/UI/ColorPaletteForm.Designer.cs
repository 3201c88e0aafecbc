namespace Galbenia.Windows.Controls.IxveRix.UI {
    /// <summary>
    /// コンポーネントをコード ビハインド ファイルで使用可能にする部分クラスです。
    /// </summary>
    public partial class ColorPaletteForm : global::Galbenia.Windows.Controls.Form {
        
        internal global::Galbenia.Windows.Controls.CheckBox isDefault;
        internal global::Galbenia.Windows.Controls.ColorSelector colorSelector;
        internal global::Galbenia.Windows.Controls.Button sure;
        internal global::Galbenia.Windows.Controls.Button cancel;
    }
}
