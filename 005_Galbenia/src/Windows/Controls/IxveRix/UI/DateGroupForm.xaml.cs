/*
 * Binds the date-group form's three hidden fields, query-mode list, grid and editing buttons, and
 * routes the list change and the add, rename, delete and save clicks to DateGroupAction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Galbenia.Windows.Controls.IxveRix.UI {
    public partial class DateGroupForm {
        public DateGroupForm()
        {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void InitializeAction() {
            // The hidden fields, the grid and the OK and close buttons are kept in fields but get
            // no handlers in this method.
            mindate = GetControl<global::Galbenia.Windows.Controls.HiddenField>("mindate");
            maxdate = GetControl<global::Galbenia.Windows.Controls.HiddenField>("maxdate");
            DateField = GetControl<global::Galbenia.Windows.Controls.HiddenField>("DateField");
            querymode = GetControl<global::Galbenia.Windows.Controls.ListBox>("querymode");
            grid = GetControl<global::Galbenia.Windows.Controls.XWGrid>("grid");
            Add = GetControl<global::Galbenia.Windows.Controls.Button>("Add");
            Rename = GetControl<global::Galbenia.Windows.Controls.Button>("Rename");
            Delete = GetControl<global::Galbenia.Windows.Controls.Button>("Delete");
            Save = GetControl<global::Galbenia.Windows.Controls.Button>("Save");
            this.OkButton = GetControl<global::Galbenia.Windows.Controls.OkButton>("OkButton");
            this.CloseButton = GetControl<global::Galbenia.Windows.Controls.CloseButton>("CloseButton");
            DateGroupAction action = (DateGroupAction)Action;
            this.querymode.Change += new System.EventHandler(action.DoChange);
            // Add, Rename, Delete and Save each map to their own handler; none shares a handler
            // with another control.
            Add.Click += new EventHandler(action.DoAdd);
            Rename.Click += new EventHandler(action.DoRename);
            // Delete is wired to DoDel, whose name differs from the button's.
            Delete.Click += new EventHandler(action.DoDel);
            Save.Click += new EventHandler(action.DoSave);
        }
    }
}
