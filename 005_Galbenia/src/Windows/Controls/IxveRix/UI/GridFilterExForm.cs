using System;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Controls.IxveRix;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class GridFilterExForm : Form
    {
        internal HPanel rootPanel;
        internal GridFilterTreeView gfTree;
        internal Button btnOk;

        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void InitializeAction()
        {
            // Controls are looked up by name, so each string must match a control name in the
            // form's layout.
            this.rootPanel = this.GetControl<HPanel>("rootPanel");
            this.gfTree = this.GetControl<GridFilterTreeView>("gfTree");
            this.btnOk = this.GetControl<Button>("btnOk");
            // The cast throws if the form's Action is not a GridFilterExAction; the OK button
            // confirms through OKClick, which refuses an empty filter.
            GridFilterExAction action = ((GridFilterExAction)(this.Action));
            this.btnOk.Click += new EventHandler(action.OKClick);
        }
    }
}
