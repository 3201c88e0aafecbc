/*
 * Binds the date-caption text box and an unnamed button, and sends that button's click to
 * DateCaptionInputAction.DoOK.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Galbenia.Windows.Controls.IxveRix.UI {
    public partial class DateCaptionInputForm {

        public DateCaptionInputForm() {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void InitializeAction() {
            // The unqualified TextEdit resolves to Galbenia.Windows.Controls.TextEdit, since
            // enclosing namespaces are searched before the file's using directives.
            dateCaption = GetControl<TextEdit>("dateCaption");
            var button = GetControl<global::Galbenia.Windows.Controls.Button>("__button1");
            DateCaptionInputAction action = (DateCaptionInputAction)Action;
            button.Click += new System.EventHandler(action.DoOK);
        }
    }
}
