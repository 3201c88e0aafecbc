#pragma warning disable 1591

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class CustomReportForm : global::Galbenia.Windows.Controls.Form
    {
        /// <summary>
        /// Gets the control named "grid" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.XWGrid grid;
        /// <summary>
        /// Gets the control named "search" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.Button search;

        /// <summary>
        /// Performs initialization of associated action.
        /// Should not be called in user code.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void InitializeAction()
        {
            this.grid = this.GetControl<global::Galbenia.Windows.Controls.XWGrid>("grid");
            this.search = this.GetControl<global::Galbenia.Windows.Controls.Button>("search");
            
            CustomReportAction action = (CustomReportAction)this.Action;
            
            
            this.search.Click += new global::System.EventHandler(action.Search_Click);
        }
    }
}

#pragma warning restore 1591
