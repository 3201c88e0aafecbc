#pragma warning disable 1591

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public partial class BaseInfoLayerForm : global::Galbenia.Windows.Controls.Form
    {
        /// <summary>
        /// Gets the control named "MaxLayer" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.HiddenField MaxLayer;
        /// <summary>
        /// Gets the control named "level" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.RadioButtonList level;
        /// <summary>
        /// Gets the control named "useTree" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.CheckBox useTree;

        /// <summary>
        /// Performs initialization of associated action.
        /// Should not be called in user code.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void InitializeAction()
        {
            this.MaxLayer = this.GetControl<global::Galbenia.Windows.Controls.HiddenField>("MaxLayer");
            this.level = this.GetControl<global::Galbenia.Windows.Controls.RadioButtonList>("level");
            this.useTree = this.GetControl<global::Galbenia.Windows.Controls.CheckBox>("useTree");
            
            BaseInfoLayerAction action = (BaseInfoLayerAction)this.Action;
            
        }
    }
}

#pragma warning restore 1591
