/*
 * Binds the column-expression editor: a field name box, a type drop-down, a variables panel, seven
 * unnamed buttons, a ReadMe button, a zero-value checkbox and the expression memo, then wires them
 * to ColumnExpressionAction. Six of the unnamed buttons share one insert handler, the seventh goes
 * to OkClick, and key presses in the name box go to DoKeyPress.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public partial class ColumnExpressionForm
    {
        public ColumnExpressionForm()
        {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void InitializeAction() {
            fieldName = GetControl<global::Galbenia.Windows.Controls.TextEdit>("fieldName");
            fieldType = GetControl<global::Galbenia.Windows.Controls.DropDownEdit>("fieldType");
            variables = GetControl<global::Galbenia.Windows.Controls.WrapPanel>("variables");
            // Locals are numbered one behind the control names: button is __button1, button1 is
            // __button2, and so on up to button5 for __button6.
            var button = GetControl<global::Galbenia.Windows.Controls.Button>("__button1");
            var button1 = GetControl<global::Galbenia.Windows.Controls.Button>("__button2");
            var button2 = GetControl<global::Galbenia.Windows.Controls.Button>("__button3");
            var button3 = GetControl<global::Galbenia.Windows.Controls.Button>("__button4");
            var button4 = GetControl<global::Galbenia.Windows.Controls.Button>("__button5");
            var button5 = GetControl<global::Galbenia.Windows.Controls.Button>("__button6");
            ReadMe = GetControl<global::Galbenia.Windows.Controls.Button>("ReadMe");
            chkDisplayZeroValue = GetControl<global::Galbenia.Windows.Controls.CheckBox>("chkDisplayZeroValue");
            exprText = GetControl<global::Galbenia.Windows.Controls.MemoEdit>("exprText");
            // button6 is __button7, the one routed to OkClick.
            var button6 = GetControl<global::Galbenia.Windows.Controls.Button>("__button7");
            ColumnExpressionAction action = (ColumnExpressionAction)Action;
            fieldName.KeyPress += new System.EventHandler<KeyPressEventArgs>(action.DoKeyPress);
            // All six buttons share doInsertClick, so the sender argument is the only per-button
            // detail that reaches it.
            button.Click += new System.EventHandler(action.doInsertClick);
            button1.Click += new System.EventHandler(action.doInsertClick);
            button2.Click += new System.EventHandler(action.doInsertClick);
            button3.Click += new System.EventHandler(action.doInsertClick);
            button4.Click += new System.EventHandler(action.doInsertClick);
            button5.Click += new System.EventHandler(action.doInsertClick);
            this.ReadMe.Click += new System.EventHandler(action.DoExpression);
            button6.Click += new System.EventHandler(action.OkClick);
        }
    }
}
