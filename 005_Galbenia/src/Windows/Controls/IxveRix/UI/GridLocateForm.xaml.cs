/*
 * Binds the grid-locate form's column list, search text, enum drop-down, mismatch checkbox, range
 * radio list and search buttons, and routes column changes and the two search clicks to
 * GridLocateAction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Galbenia.Windows.Controls.IxveRix.UI {
    public partial class GridLocateForm {
        public GridLocateForm() {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void InitializeAction() {
            // Unqualified DropDownEdit, TextEdit, CheckBox and Button resolve to
            // Galbenia.Windows.Controls types, because enclosing namespaces are searched before
            // the file-level using of System.Windows.Controls.
            locateColList = GetControl<DropDownEdit>("locateColList");
            searchText = GetControl<TextEdit>("searchText");
            edEnum = GetControl<DropDownEdit>("edEnum");
            FullMismatch = GetControl<CheckBox>("FullMismatch");
            locateRange = GetControl<RadioButtonList>("locateRange");
            Search = GetControl<Button>("Search");
            Next = GetControl<Button>("Next");
            this.CloseButton = GetControl<global::Galbenia.Windows.Controls.CloseButton>("CloseButton");
            var action = (GridLocateAction)Action;
            locateColList.Change += new EventHandler(action.DoColumnChange);
            Search.Click += new EventHandler(action.doSearchAll);
            Next.Click += new EventHandler(action.doSearchNext);
        }
    }
}
