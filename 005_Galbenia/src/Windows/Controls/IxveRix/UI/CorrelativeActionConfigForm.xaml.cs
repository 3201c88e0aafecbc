/*
 * Binds the correlative-action config form's list and tree toggle buttons, the checkbox list, the
 * tree and the renew, save and exit buttons, then routes the form's load and each button click to
 * CorrelativeActionConfigAction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public partial class CorrelativeActionConfigForm
    {
        public CorrelativeActionConfigForm()
        {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void InitializeAction() {
            buttonList = GetControl<global::Galbenia.Windows.Controls.Button>("buttonList");
            buttonTree = GetControl<global::Galbenia.Windows.Controls.Button>("buttonTree");
            // list and tree are kept in fields but receive no events here; only the buttons and
            // the form's Loaded event are wired.
            list = GetControl<global::Galbenia.Windows.Controls.CheckBoxList>("list");
            tree = GetControl<global::Galbenia.Windows.Controls.TreeView>("tree");
            buttonRenew = GetControl<global::Galbenia.Windows.Controls.Button>("buttonRenew");
            buttonSave = GetControl<global::Galbenia.Windows.Controls.Button>("buttonSave");
            buttonExit = GetControl<global::Galbenia.Windows.Controls.Button>("buttonExit");
            CorrelativeActionConfigAction action = (CorrelativeActionConfigAction)Action;
            // DoLoaded is attached to the form's own Loaded event rather than to a control.
            this.Loaded += new System.EventHandler(action.DoLoaded);
            buttonList.Click += new System.EventHandler(action.DoShowList);
            buttonTree.Click += new System.EventHandler(action.DoShowTree);
            buttonRenew.Click += new System.EventHandler(action.DoRenew);
            buttonSave.Click += new System.EventHandler(action.DoSave);
            buttonExit.Click += new System.EventHandler(action.DoExit);
        }
    }
}
