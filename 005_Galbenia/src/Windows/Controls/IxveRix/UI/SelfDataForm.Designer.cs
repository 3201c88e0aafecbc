#pragma warning disable 1591

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class SelfDataForm : global::Galbenia.Windows.Controls.Form
    {
        /// <summary>
        /// Gets the control named "btnAddType" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.Button btnAddType;
        /// <summary>
        /// Gets the control named "btnMidfyType" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.Button btnMidfyType;
        /// <summary>
        /// Gets the control named "btnDelType" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.Button btnDelType;
        /// <summary>
        /// Gets the control named "lbItem" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.ListBox lbItem;
        /// <summary>
        /// Gets the control named "grid" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.XWGrid grid;
        /// <summary>
        /// Gets the control named "btnAddRecord" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.Button btnAddRecord;
        /// <summary>
        /// Gets the control named "btnCopyRecord" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.Button btnCopyRecord;
        /// <summary>
        /// Gets the control named "btnModifyRecord" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.Button btnModifyRecord;
        /// <summary>
        /// Gets the control named "btnDelRecord" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.Button btnDelRecord;
        /// <summary>
        /// Gets the control named "btnClassRecord" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.Button btnClassRecord;
        /// <summary>
        /// Gets the control named "btnReParent" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.Button btnReParent;

        /// <summary>
        /// Performs initialization of associated action.
        /// Should not be called in user code.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void InitializeAction()
        {
            this.btnAddType = this.GetControl<global::Galbenia.Windows.Controls.Button>("btnAddType");
            this.btnMidfyType = this.GetControl<global::Galbenia.Windows.Controls.Button>("btnMidfyType");
            this.btnDelType = this.GetControl<global::Galbenia.Windows.Controls.Button>("btnDelType");
            this.lbItem = this.GetControl<global::Galbenia.Windows.Controls.ListBox>("lbItem");
            this.grid = this.GetControl<global::Galbenia.Windows.Controls.XWGrid>("grid");
            this.btnAddRecord = this.GetControl<global::Galbenia.Windows.Controls.Button>("btnAddRecord");
            this.btnCopyRecord = this.GetControl<global::Galbenia.Windows.Controls.Button>("btnCopyRecord");
            this.btnModifyRecord = this.GetControl<global::Galbenia.Windows.Controls.Button>("btnModifyRecord");
            this.btnDelRecord = this.GetControl<global::Galbenia.Windows.Controls.Button>("btnDelRecord");
            this.btnClassRecord = this.GetControl<global::Galbenia.Windows.Controls.Button>("btnClassRecord");
            this.btnReParent = this.GetControl<global::Galbenia.Windows.Controls.Button>("btnReParent");
            
            SelfDataAction action = (SelfDataAction)this.Action;
            
            
            this.btnAddType.Click += new global::System.EventHandler(action.DoAddType);
            this.btnMidfyType.Click += new global::System.EventHandler(action.DoModifyType);
            this.btnDelType.Click += new global::System.EventHandler(action.DoDelType);
            this.lbItem.Click += new global::System.EventHandler(action.DoItemClick);
            this.btnAddRecord.Click += new global::System.EventHandler(action.DoAddRecord);
            this.btnCopyRecord.Click += new global::System.EventHandler(action.DoCopyAddRecord);
            this.btnModifyRecord.Click += new global::System.EventHandler(action.DoModifyRecord);
            this.btnDelRecord.Click += new global::System.EventHandler(action.DoDelRecord);
            this.btnClassRecord.Click += new global::System.EventHandler(action.DoClassRecord);
            this.btnReParent.Click += new global::System.EventHandler(action.DoReParent);
        }
    }
}

#pragma warning restore 1591
