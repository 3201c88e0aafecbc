/*
 * Binds the query-condition form's custom-controls panel, button bar and three buttons, and routes
 * the custom and confirm clicks to QueryConditionAction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Galbenia.Windows.Controls.IxveRix.UI {
    public partial class QueryConditionForm {
        public QueryConditionForm() {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void InitializeAction() {
            // CustomerControls, buttonHPanel and cancelButton are kept in fields but get no
            // handlers here; only custom and sure are wired.
            CustomerControls = GetControl<global::Galbenia.Windows.Controls.VPanel>("CustomerControls");
            buttonHPanel = GetControl<global::Galbenia.Windows.Controls.HPanel>("buttonHPanel");
            custom = GetControl<global::Galbenia.Windows.Controls.Button>("custom");
            sure = GetControl<global::Galbenia.Windows.Controls.Button>("sure");
            cancelButton = GetControl<global::Galbenia.Windows.Controls.CancelButton>("cancelButton");
            QueryConditionAction action = (QueryConditionAction)Action;
            custom.Click += new System.EventHandler(action.Custom_Click);
            sure.Click += new System.EventHandler(action.Sure_Click);
        }
    }
}
