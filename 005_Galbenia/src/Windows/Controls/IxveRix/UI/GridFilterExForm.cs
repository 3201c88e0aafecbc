using System;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Controls.IxveRix;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class GridFilterExForm : Form
    {
        internal HPanel rootPanel;
        internal GridFilterTreeView gfTree;

        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void InitializeAction()
        {
            // Controls are looked up by name, so each string must match a control name in the
            // form's layout.
            this.rootPanel = this.GetControl<HPanel>("rootPanel");
            this.gfTree = this.GetControl<GridFilterTreeView>("gfTree");
            // The cast throws if the form's Action is not a GridFilterExAction; no handlers are
            // attached here.
            GridFilterExAction action = ((GridFilterExAction)(this.Action));
        }
    }
}
