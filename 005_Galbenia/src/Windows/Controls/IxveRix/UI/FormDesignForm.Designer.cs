namespace Galbenia.Windows.Controls.IxveRix.UI {
    /// <summary>
    /// コンポーネントをコード ビハインド ファイルで使用可能にする部分クラスです。
    /// </summary>
    public partial class FormDesignForm : global::Galbenia.Windows.Controls.Form {
        
        internal global::Galbenia.Windows.Controls.Button btnSave;
        internal global::Galbenia.Windows.Controls.Button btnSaveExit;
        internal global::Galbenia.Windows.Controls.Button btnAddDisplayField;
        internal global::Galbenia.Windows.Controls.Button btnReset;
        internal global::Galbenia.Windows.Controls.VPanel pnlSetDispayField;
        internal global::Galbenia.Windows.Controls.Button btnAddDynamicArea;
        internal global::Galbenia.Windows.Controls.Button btnDelDynamicArea;
        internal global::Galbenia.Windows.Controls.Button btnModifyDynamicArea;
        internal global::Galbenia.Windows.Controls.Button btnAddHPanel;
        internal global::Galbenia.Windows.Controls.Button btnAddVPanel;
        internal global::Galbenia.Windows.Controls.ListBox lstSelfFieldList;
        internal global::Galbenia.Windows.Controls.VPanel pnlStaticArea;
        internal global::Galbenia.Windows.Controls.TreeView treeStaticArea;
        internal global::Galbenia.Windows.Controls.PopupMenu popMenu;
        internal global::Galbenia.Windows.Controls.VPanel pnlDynamicArea;
        internal global::Galbenia.Windows.Controls.TabList tlDynamicArea;
        internal global::Galbenia.Windows.Controls.TreeView treeDynamicArea;
        internal global::Galbenia.Windows.Controls.PopupMenu popMenu1;
        internal global::Galbenia.Windows.Controls.Label lblSystem;
        internal global::Galbenia.Windows.Controls.VPanel pnlSelfConfig;
        internal global::Galbenia.Windows.Controls.DropDownEdit drpDataTypes;
        internal global::Galbenia.Windows.Controls.Label numberTypes;
        internal global::Galbenia.Windows.Controls.DropDownEdit drpNumberTypes;
        internal global::Galbenia.Windows.Controls.NumberEdit edtNumLength;
        internal global::Galbenia.Windows.Controls.Label numDigit;
        internal global::Galbenia.Windows.Controls.NumberEdit edtNumDigit;
        internal global::Galbenia.Windows.Controls.HPanel pnlDisplayConfig;
        internal global::Galbenia.Windows.Controls.DropDownEdit drpDisplayContents;
        internal global::Galbenia.Windows.Controls.HPanel pnlBaseInfoConfig;
        internal global::Galbenia.Windows.Controls.DropDownEdit drpBaseInfoTypes;
        internal global::Galbenia.Windows.Controls.DropDownEdit drpBaseInfoFields;
        internal global::Galbenia.Windows.Controls.HPanel pnlBusinessConfig;
        internal global::Galbenia.Windows.Controls.DropDownEdit drpBusinessType;
        internal global::Galbenia.Windows.Controls.Button btnBusinessParams;
        internal global::Galbenia.Windows.Controls.CheckBox chkMust;
    }
}
