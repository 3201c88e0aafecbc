namespace Galbenia.Report.UI
{
    using System;
    using Galbenia.Windows.Controls;


    public class ChooseFunctionForm : Form
    {
        internal TreeView tvFunction;
        internal TextLabel tlFunctionName;
        internal MemoEdit meDescription;
        internal Button btnChoose;
        internal Button btnClose;

        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void InitializeAction()
        {
            tvFunction = base.GetControl<TreeView>("tvFunction");
            tlFunctionName = base.GetControl<TextLabel>("tlFunctionName");
            meDescription = base.GetControl<MemoEdit>("meDescription");
            btnChoose = base.GetControl<Button>("btnChoose");
            btnClose = base.GetControl<Button>("btnClose");

            ChooseFunctionAction _action = ((ChooseFunctionAction)(this.Action));
            tvFunction.SelectionChanged += new EventHandler(_action.DoTreeViewSelectionChanged);
            tvFunction.TreeNodeClick += new EventHandler(_action.DoTreeNodeClick);
            tvFunction.TreeNodeDoubleClick += new EventHandler(_action.DoTreeNodeDoubleClick);
            btnChoose.Click += new EventHandler(_action.DoChoose);
            btnClose.Click += new EventHandler(_action.DoClose);
        }
    }
}
