/*
 * Binds the filter form's grid and OK and close buttons by name, and routes the form's load event
 * and the grid's post-bind event to BaseInfoFilterAction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public partial class BaseInfoFilterForm
    {
        public BaseInfoFilterForm()
        {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void InitializeAction() {
            grid = GetControl<DataGrid>("grid");
            this.OkButton = GetControl<global::Galbenia.Windows.Controls.OkButton>("OkButton");
            this.CloseButton = GetControl<global::Galbenia.Windows.Controls.CloseButton>("CloseButton");
            BaseInfoFilterAction action = (BaseInfoFilterAction)Action;
            this.Loaded += new System.EventHandler(action.DoBaseInfoFilterLoaded);
            // DoCheckSelectedAll runs each time the grid raises AfterDataBind, not just once at
            // load.
            grid.AfterDataBind += new System.EventHandler(action.DoCheckSelectedAll);
        }
    }
}
