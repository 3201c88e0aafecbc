#pragma warning disable 1591

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class AddStaticAreaFieldForm : global::Galbenia.Windows.Controls.Form
    {
        /// <summary>
        /// Gets the control named "radShowField" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.RadioButton radShowField;
        /// <summary>
        /// Gets the control named "radSelfDefField" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.RadioButton radSelfDefField;
        /// <summary>
        /// Gets the control named "lstSelfDefField" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.ListBox lstSelfDefField;

        /// <summary>
        /// Performs initialization of associated action.
        /// Should not be called in user code.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void InitializeAction()
        {
            this.radShowField = this.GetControl<global::Galbenia.Windows.Controls.RadioButton>("radShowField");
            this.radSelfDefField = this.GetControl<global::Galbenia.Windows.Controls.RadioButton>("radSelfDefField");
            this.lstSelfDefField = this.GetControl<global::Galbenia.Windows.Controls.ListBox>("lstSelfDefField");
            
            AddStaticAreaFieldAction action = (AddStaticAreaFieldAction)this.Action;
            
            
            this.radShowField.Change += new global::System.EventHandler(action.DoFieldTypeChange);
            this.radSelfDefField.Change += new global::System.EventHandler(action.DoFieldTypeChange);
            this.lstSelfDefField.DoubleClick += new global::System.EventHandler(action.DoAddField);
        }
    }
}

#pragma warning restore 1591
