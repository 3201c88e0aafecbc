#pragma warning disable 1591

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class CustomReportFieldsConfigForm : global::Galbenia.Windows.Controls.Form
    {
        /// <summary>
        /// Gets the control named "typeName" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.DropDownEdit typeName;
        /// <summary>
        /// Gets the control named "dataType" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.DropDownEdit dataType;
        /// <summary>
        /// Gets the control named "numberType" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.DropDownEdit numberType;
        /// <summary>
        /// Gets the control named "fieldName" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.TextEdit fieldName;
        /// <summary>
        /// Gets the control named "showFieldName" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.TextEdit showFieldName;
        /// <summary>
        /// Gets the control named "caption" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.DropDownEdit caption;
        /// <summary>
        /// Gets the control named "textCaption" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.TextEdit textCaption;
        /// <summary>
        /// Gets the control named "isVisible" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.CheckBox isVisible;
        /// <summary>
        /// Gets the control named "sure" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.Button sure;

        /// <summary>
        /// Performs initialization of associated action.
        /// Should not be called in user code.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void InitializeAction()
        {
            this.typeName = this.GetControl<global::Galbenia.Windows.Controls.DropDownEdit>("typeName");
            this.dataType = this.GetControl<global::Galbenia.Windows.Controls.DropDownEdit>("dataType");
            this.numberType = this.GetControl<global::Galbenia.Windows.Controls.DropDownEdit>("numberType");
            this.fieldName = this.GetControl<global::Galbenia.Windows.Controls.TextEdit>("fieldName");
            this.showFieldName = this.GetControl<global::Galbenia.Windows.Controls.TextEdit>("showFieldName");
            this.caption = this.GetControl<global::Galbenia.Windows.Controls.DropDownEdit>("caption");
            this.textCaption = this.GetControl<global::Galbenia.Windows.Controls.TextEdit>("textCaption");
            this.isVisible = this.GetControl<global::Galbenia.Windows.Controls.CheckBox>("isVisible");
            this.sure = this.GetControl<global::Galbenia.Windows.Controls.Button>("sure");
            
            CustomReportFieldsConfigAction action = (CustomReportFieldsConfigAction)this.Action;
            
            
            this.typeName.Change += new global::System.EventHandler(action.TypeName_Change);
            this.dataType.Change += new global::System.EventHandler(action.DataType_Change);
            this.caption.Change += new global::System.EventHandler(action.Caption_Change);
            this.sure.Click += new global::System.EventHandler(action.Sure_Click);
        }
    }
}

#pragma warning restore 1591
