/*
 * Looks up the report-limit password box by name and casts the form's Action to
 * ReportLimitPasswordAction; no events are wired.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Galbenia.Windows.Controls.IxveRix.UI {
    public partial class ReportLimitPasswordForm {

        public ReportLimitPasswordForm() {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void InitializeAction() {
            // password is the only field this form declares.
            password = GetControl<PasswordEdit>("password");
            ReportLimitPasswordAction action = (ReportLimitPasswordAction)Action;
        }
    }
}
