/*
 * Binds the self-data selector page's grid, layer navigation buttons and an unnamed button, and
 * makes both a row double click and that button's click call DoSelected.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Galbenia.Windows.Controls.IxveRix.UI {
    public partial class XWSelfDataSelectorPageForm {
        public XWSelfDataSelectorPageForm() {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void InitializeAction() {
            grid = GetControl<global::Galbenia.Windows.Controls.XWGrid>("grid");
            // prevLayerButton and nextLayerButton get no handlers in this method.
            prevLayerButton = GetControl<global::Galbenia.Windows.Controls.XWPrevLayerButton>("prevLayerButton");
            nextLayerButton = GetControl<global::Galbenia.Windows.Controls.XWNextLayerButton>("nextLayerButton");
            var button = GetControl<Button>("__button1");
            XWSelfDataSelectorPageAction action = (XWSelfDataSelectorPageAction)Action;
            // Sharing DoSelected means choosing by double click and by button run the same code.
            grid.RowDoubleClick += new System.EventHandler(action.DoSelected);
            button.Click += new System.EventHandler(action.DoSelected);
        }
    }
}
