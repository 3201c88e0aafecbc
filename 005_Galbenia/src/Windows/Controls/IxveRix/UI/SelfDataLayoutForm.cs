/*
 * Binds a layout form's named controls to fields and wires their events to the form's action:
 * InitializeAction looks each control up by name through GetControl, casts Action to
 * SelfDataLayoutAction, and then subscribes that action's handlers to the buttons, the list, the
 * tree, a popup menu item and two drop-downs. All event logic lives in the action; the form only
 * connects controls to it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Galbenia.Windows.Controls.IxveRix;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class SelfDataLayoutForm : Form
    {
        internal Button btnSave;
        internal Button btnSaveExit;
        internal Button btnDel;
        internal Button btnReset;
        internal ListBox selfDataList;
        internal TreeView selfDataTree;
        internal PopupMenu popMenu;
        internal Label lblSystem;
        internal DropDownEdit drpDataTypes;
        internal DropDownEdit drpNumberTypes;
        internal NumberEdit edtNumLength;
        internal NumberEdit edtNumPrec;
        internal CheckBox chkMust;

        /// <summary>
        /// DebuggerNonUserCode makes the debugger step over this method, so stepping goes straight
        /// into the action handlers.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void InitializeAction()
        {
            this.btnSave = this.GetControl<Button>("btnSave");
            this.btnSaveExit = this.GetControl<Button>("btnSaveExit");
            this.btnDel = this.GetControl<Button>("btnDel");
            this.btnReset = this.GetControl<Button>("btnReset");
            this.selfDataList = this.GetControl<ListBox>("selfDataList");
            this.selfDataTree = this.GetControl<TreeView>("selfDataTree");
            this.popMenu = this.GetControl<PopupMenu>("popMenu");
            // The popup menu item is kept only in a local, because its sole use is below, where
            // its Click goes to the same DoRemoveSelfDataNode handler as btnDel, so both remove a
            // node the same way.
            Galbenia.Windows.Controls.MenuItem __menuItem1 = this.GetControl<Galbenia.Windows.Controls.MenuItem>("__menuItem1");
            this.lblSystem = this.GetControl<Label>("lblSystem");
            this.drpDataTypes = this.GetControl<DropDownEdit>("drpDataTypes");
            this.drpNumberTypes = this.GetControl<DropDownEdit>("drpNumberTypes");
            this.edtNumLength = this.GetControl<NumberEdit>("edtNumLength");
            this.edtNumPrec = this.GetControl<NumberEdit>("edtNumPrec");
            this.chkMust = this.GetControl<CheckBox>("chkMust");
            // The cast throws if Action is of another type, and it must come after all lookups,
            // since every subscription below attaches to a field filled above.
            SelfDataLayoutAction action = ((SelfDataLayoutAction)(this.Action));
            this.btnSave.Click += new System.EventHandler(action.DoSaveSelfDataConfig);
            this.btnSaveExit.Click += new System.EventHandler(action.DoSaveExit);
            this.btnDel.Click += new System.EventHandler(action.DoRemoveSelfDataNode);
            this.btnReset.Click += new System.EventHandler(action.DoResetSelfDataConfig);
            this.selfDataList.DoubleClick += new System.EventHandler(action.DoAddSeldDataNode);
            this.selfDataTree.TreeNodeDoubleClick += new System.EventHandler(action.DoTreeNodeDbClcik);
            this.selfDataTree.TreeNodeClick += new System.EventHandler(action.DoTreeNodeClick);
            // Drag and drop use the generic EventHandler with typed arguments, so the begin-drag
            // and drop handlers receive TreeNodeBeginDragEventArgs and TreeNodeDropEventArgs.
            this.selfDataTree.TreeNodeBeginDrag += new System.EventHandler<TreeNodeBeginDragEventArgs>(action.DoTreeNodeBeginDrag);
            this.selfDataTree.TreeNodeDrop += new System.EventHandler<TreeNodeDropEventArgs>(action.DoTreeNodeDrop);
            __menuItem1.Click += new System.EventHandler(action.DoRemoveSelfDataNode);
            this.drpDataTypes.Change += new System.EventHandler(action.DoDataTypesChange);
            this.drpNumberTypes.Change += new System.EventHandler(action.DoNumberTypsChange);
        }
    }
}
