/*
 * Binds the form-design editor's controls: save, reset and layout buttons, a self-field list,
 * static and dynamic area trees with their popup menus, a tab list of dynamic areas, and a
 * field-configuration area of data type, number, display, base-info and business settings. Every
 * event of interest is then forwarded to a FormDesignAction method, so this class keeps control
 * references and the action holds the design logic. Lookups precede subscriptions because the
 * subscriptions read the freshly filled fields.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls.IxveRix.UI {
    public partial class FormDesignForm {
        /// <summary>
        /// The constructor does nothing; control lookup and event wiring live entirely in
        /// InitializeAction.
        /// </summary>
        public FormDesignForm() {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void InitializeAction() {
            btnSave = GetControl<global::Galbenia.Windows.Controls.Button>("btnSave");
            btnSaveExit = GetControl<global::Galbenia.Windows.Controls.Button>("btnSaveExit");
            btnAddDisplayField = GetControl<global::Galbenia.Windows.Controls.Button>("btnAddDisplayField");
            btnReset = GetControl<global::Galbenia.Windows.Controls.Button>("btnReset");
            // pnlSetDispayField, pnlStaticArea, pnlDynamicArea, pnlSelfConfig, the labels, the
            // popup menus and the HPanel groups are kept in fields but receive no events in this
            // method.
            pnlSetDispayField = GetControl<global::Galbenia.Windows.Controls.VPanel>("pnlSetDispayField");
            btnAddDynamicArea = GetControl<global::Galbenia.Windows.Controls.Button>("btnAddDynamicArea");
            btnDelDynamicArea = GetControl<global::Galbenia.Windows.Controls.Button>("btnDelDynamicArea");
            btnModifyDynamicArea = GetControl<global::Galbenia.Windows.Controls.Button>("btnModifyDynamicArea");
            btnAddHPanel = GetControl<global::Galbenia.Windows.Controls.Button>("btnAddHPanel");
            btnAddVPanel = GetControl<global::Galbenia.Windows.Controls.Button>("btnAddVPanel");
            lstSelfFieldList = GetControl<global::Galbenia.Windows.Controls.ListBox>("lstSelfFieldList");
            pnlStaticArea = GetControl<global::Galbenia.Windows.Controls.VPanel>("pnlStaticArea");
            treeStaticArea = GetControl<global::Galbenia.Windows.Controls.TreeView>("treeStaticArea");
            // The three menu items after popMenu are only locals, wired below to
            // DoAddStaticAreaField, DoRemoveStaticAreaField and DoModifyStaticAreaFieldName.
            this.popMenu = GetControl<global::Galbenia.Windows.Controls.PopupMenu>("popMenu");
            // base.GetControl calls the base class implementation directly, skipping any override
            // in this class.
            var menuItem = base.GetControl<global::Galbenia.Windows.Controls.MenuItem>("__menuItem1");
            var menuItem1 = base.GetControl<global::Galbenia.Windows.Controls.MenuItem>("__menuItem2");
            var menuItem2 = base.GetControl<global::Galbenia.Windows.Controls.MenuItem>("__menuItem3");
            pnlDynamicArea = GetControl<global::Galbenia.Windows.Controls.VPanel>("pnlDynamicArea");
            tlDynamicArea = GetControl<global::Galbenia.Windows.Controls.TabList>("tlDynamicArea");
            treeDynamicArea = GetControl<global::Galbenia.Windows.Controls.TreeView>("treeDynamicArea");
            this.popMenu1 = GetControl<global::Galbenia.Windows.Controls.PopupMenu>("popMenu1");
            // __menuItem4 to __menuItem6 follow popMenu1 and are wired to the dynamic area field
            // handlers; locals again run one behind the control names, menuItem3 being
            // __menuItem4.
            var menuItem3 = base.GetControl<global::Galbenia.Windows.Controls.MenuItem>("__menuItem4");
            var menuItem4 = base.GetControl<global::Galbenia.Windows.Controls.MenuItem>("__menuItem5");
            var menuItem5 = base.GetControl<global::Galbenia.Windows.Controls.MenuItem>("__menuItem6");
            // From here on the field-configuration controls are fetched: data type, number type
            // with length and digit editors, display content, base-info type and field, business
            // type with its parameters button, and the required checkbox.
            lblSystem = GetControl<global::Galbenia.Windows.Controls.Label>("lblSystem");
            pnlSelfConfig = GetControl<global::Galbenia.Windows.Controls.VPanel>("pnlSelfConfig");
            drpDataTypes = GetControl<global::Galbenia.Windows.Controls.DropDownEdit>("drpDataTypes");
            numberTypes = GetControl<global::Galbenia.Windows.Controls.Label>("numberTypes");
            drpNumberTypes = GetControl<global::Galbenia.Windows.Controls.DropDownEdit>("drpNumberTypes");
            edtNumLength = GetControl<global::Galbenia.Windows.Controls.NumberEdit>("edtNumLength");
            numDigit = GetControl<global::Galbenia.Windows.Controls.Label>("numDigit");
            edtNumDigit = GetControl<global::Galbenia.Windows.Controls.NumberEdit>("edtNumDigit");
            pnlDisplayConfig = GetControl<global::Galbenia.Windows.Controls.HPanel>("pnlDisplayConfig");
            drpDisplayContents = GetControl<global::Galbenia.Windows.Controls.DropDownEdit>("drpDisplayContents");
            pnlBaseInfoConfig = GetControl<global::Galbenia.Windows.Controls.HPanel>("pnlBaseInfoConfig");
            drpBaseInfoTypes = GetControl<global::Galbenia.Windows.Controls.DropDownEdit>("drpBaseInfoTypes");
            drpBaseInfoFields = GetControl<global::Galbenia.Windows.Controls.DropDownEdit>("drpBaseInfoFields");
            pnlBusinessConfig = GetControl<global::Galbenia.Windows.Controls.HPanel>("pnlBusinessConfig");
            drpBusinessType = GetControl<global::Galbenia.Windows.Controls.DropDownEdit>("drpBusinessType");
            btnBusinessParams = GetControl<global::Galbenia.Windows.Controls.Button>("btnBusinessParams");
            chkMust = GetControl<global::Galbenia.Windows.Controls.CheckBox>("chkMust");
            // The cast needs Action to be a FormDesignAction; another action type makes the
            // explicit cast throw InvalidCastException.
            FormDesignAction action = (FormDesignAction)Action;
            btnSave.Click += new System.EventHandler(action.DoSaveDesignConfig);
            btnSaveExit.Click += new System.EventHandler(action.DoSaveExit);
            btnAddDisplayField.Click += new System.EventHandler(action.DoAddDisplayField);
            btnReset.Click += new System.EventHandler(action.DoResetDesign);
            btnAddDynamicArea.Click += new System.EventHandler(action.DoAddDynamicArea);
            btnDelDynamicArea.Click += new System.EventHandler(action.DoDelDynamicArea);
            btnModifyDynamicArea.Click += new System.EventHandler(action.DoModifyDynamicArea);
            btnAddHPanel.Click += new System.EventHandler(action.DoAddHPanel);
            btnAddVPanel.Click += new System.EventHandler(action.DoAddVPanel);
            // A double click, not a button, is the only event wired on lstSelfFieldList here,
            // calling DoAddSelfField.
            lstSelfFieldList.DoubleClick += new System.EventHandler(action.DoAddSelfField);
            // DoModifyStaticAreaFieldName is reached two ways, by double-clicking a static tree
            // node and by menuItem2, so changes to it affect both.
            treeStaticArea.TreeNodeDoubleClick += new System.EventHandler(action.DoModifyStaticAreaFieldName);
            // DoTreeNodeClick is shared by the static and dynamic trees; the sender argument is
            // what differs between the two calls.
            treeStaticArea.TreeNodeClick += new System.EventHandler(action.DoTreeNodeClick);
            // Only the static area tree is wired for drag and drop; the dynamic tree gets click
            // events alone.
            treeStaticArea.TreeNodeBeginDrag += new System.EventHandler<Galbenia.Windows.Controls.TreeNodeBeginDragEventArgs>(action.DoTreeNodeBeginDrag);
            treeStaticArea.TreeNodeDrop += new System.EventHandler<Galbenia.Windows.Controls.TreeNodeDropEventArgs>(action.DoTreeNodeDrop);
            menuItem.Click += new System.EventHandler(action.DoAddStaticAreaField);
            menuItem1.Click += new System.EventHandler(action.DoRemoveStaticAreaField);
            menuItem2.Click += new System.EventHandler(action.DoModifyStaticAreaFieldName);
            tlDynamicArea.Change += new System.EventHandler(action.DoTabListChange);
            treeDynamicArea.TreeNodeClick += new System.EventHandler(action.DoTreeNodeClick);
            menuItem3.Click += new System.EventHandler(action.DoAddDynamicAreaField);
            menuItem4.Click += new System.EventHandler(action.DoRemoveDynamicAreaField);
            menuItem5.Click += new System.EventHandler(action.DoModifyDynamicAreaFieldName);
            drpDataTypes.Change += new System.EventHandler(action.DoDataTypesChange);
            drpNumberTypes.Change += new System.EventHandler(action.DoNumberTypsChange);
            // The length and digit editors report through LostFocus rather than Change, so their
            // values reach the action when focus leaves the editor, not through a change event.
            edtNumLength.LostFocus += new System.EventHandler(action.NumberEditLostFocus);
            edtNumDigit.LostFocus += new System.EventHandler(action.NumberDigitLostFocus);
            // Display content, base-info type and base-info field each have their own Change
            // handler; the HPanel fields fetched above get none.
            drpDisplayContents.Change += new System.EventHandler(action.DoChangeDisplayContent);
            drpBaseInfoTypes.Change += new System.EventHandler(action.DoChangeBaseInfoType);
            drpBaseInfoFields.Change += new System.EventHandler(action.DoChangeBaseInfoField);
            btnBusinessParams.Click += new System.EventHandler(action.DoParamsConfig);
            chkMust.Change += new System.EventHandler(action.IsRequreChanged);
        }
    }

}
