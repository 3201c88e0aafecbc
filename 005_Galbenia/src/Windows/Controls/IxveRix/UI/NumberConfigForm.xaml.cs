/*
 * Binds the number-config form's type radio list and digit editor and sends a change in either to
 * NumberConfigAction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public partial class NumberConfigForm
    {
        public NumberConfigForm()
        {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void InitializeAction() {
            numberTypes = GetControl<global::Galbenia.Windows.Controls.RadioButtonList>("numberTypes");
            digit = GetControl<global::Galbenia.Windows.Controls.NumberEdit>("digit");
            var action = (NumberConfigAction)Action;
            // Each control has its own handler: DoNumberTypeChange for the type, DoDigitsChange
            // for the digit count.
            numberTypes.Change += new System.EventHandler(action.DoNumberTypeChange);
            digit.Change += new System.EventHandler(action.DoDigitsChange);
        }
    }
}
