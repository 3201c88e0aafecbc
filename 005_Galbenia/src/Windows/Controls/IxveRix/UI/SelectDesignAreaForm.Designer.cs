#pragma warning disable 1591

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class SelectDesignAreaForm : global::Galbenia.Windows.Controls.Form
    {
        /// <summary>
        /// Gets the control named "rbtAreas" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.RadioButtonList rbtAreas;

        /// <summary>
        /// Performs initialization of associated action.
        /// Should not be called in user code.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void InitializeAction()
        {
            this.rbtAreas = this.GetControl<global::Galbenia.Windows.Controls.RadioButtonList>("rbtAreas");
            
            SelectDesignAreaAction action = (SelectDesignAreaAction)this.Action;
            
        }
    }
}

#pragma warning restore 1591
