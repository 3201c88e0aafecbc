/*
 * Binds the custom-procedure form's name box, parameter memo, content memo and two buttons, and
 * routes the reset and confirm clicks to CustomProcedureAction's Reset_Click and Sure_Click.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Galbenia.Windows.Controls.IxveRix.UI {
    public partial class CustomProcedureForm {
        public CustomProcedureForm() {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void InitializeAction() {
            // The three text fields get no event handlers in this method; only the two buttons are
            // wired.
            text_ProcName = GetControl<global::Galbenia.Windows.Controls.TextEdit>("text_ProcName");
            memo_ProcPara = GetControl<global::Galbenia.Windows.Controls.MemoEdit>("memo_ProcPara");
            memo_ProcContent = GetControl<global::Galbenia.Windows.Controls.MemoEdit>("memo_ProcContent");
            reset = GetControl<global::Galbenia.Windows.Controls.Button>("reset");
            sure = GetControl<global::Galbenia.Windows.Controls.Button>("sure");
            CustomProcedureAction action = (CustomProcedureAction)Action;
            reset.Click += new System.EventHandler(action.Reset_Click);
            sure.Click += new System.EventHandler(action.Sure_Click);
        }
    }
}
