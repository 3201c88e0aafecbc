/*
 * Binds the query-condition config form's panel and item lists with their add buttons, the
 * condition tree, its popup menu and the confirm button, and forwards double clicks, clicks and
 * the menu command to QueryConditionConfigAction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Galbenia.Windows.Controls.IxveRix.UI {
    public partial class QueryConditionConfigForm {
        public QueryConditionConfigForm()
        {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void InitializeAction() {
            panels = GetControl<global::Galbenia.Windows.Controls.ListBox>("panels");
            panelAdd = GetControl<global::Galbenia.Windows.Controls.Button>("panelAdd");
            items = GetControl<global::Galbenia.Windows.Controls.ListBox>("items");
            itemsAdd = GetControl<global::Galbenia.Windows.Controls.Button>("itemsAdd");
            tree = GetControl<global::Galbenia.Windows.Controls.TreeView>("tree");
            popup = GetControl<global::Galbenia.Windows.Controls.PopupMenu>("popup");
            // __menuItem1 is fetched right after popup and kept only as a local; its click calls
            // RemoveNode.
            var menuItem = base.GetControl<global::Galbenia.Windows.Controls.MenuItem>("__menuItem1");
            sure = GetControl<global::Galbenia.Windows.Controls.Button>("sure");
            QueryConditionConfigAction action = (QueryConditionConfigAction)Action;
            // Panels and items each offer two routes, a double click on the list and a click on
            // its add button, handled by separate methods.
            panels.DoubleClick += new System.EventHandler(action.Panels_DoubleClick);
            panelAdd.Click += new System.EventHandler(action.PanelAdd_Click);
            items.DoubleClick += new System.EventHandler(action.Items_DoubleClick);
            itemsAdd.Click += new System.EventHandler(action.ItemsAdd_Click);
            menuItem.Click += new System.EventHandler(action.RemoveNode);
            sure.Click += new System.EventHandler(action.Sure_Click);
        }
    }
}
