#pragma warning disable 1591

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class UpdateTreeNodeNameForm : global::Galbenia.Windows.Controls.Form
    {
        /// <summary>
        /// Gets the control named "tp1" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.Label tp1;
        /// <summary>
        /// Gets the control named "oldNodeName" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.Label oldNodeName;
        /// <summary>
        /// Gets the control named "nodeName" declared in the view of this form.
        /// </summary>
        internal global::Galbenia.Windows.Controls.TextEdit nodeName;

        /// <summary>
        /// Performs initialization of associated action.
        /// Should not be called in user code.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void InitializeAction()
        {
            this.tp1 = this.GetControl<global::Galbenia.Windows.Controls.Label>("tp1");
            this.oldNodeName = this.GetControl<global::Galbenia.Windows.Controls.Label>("oldNodeName");
            this.nodeName = this.GetControl<global::Galbenia.Windows.Controls.TextEdit>("nodeName");
            global::Galbenia.Windows.Controls.Button __button1 = this.GetControl<global::Galbenia.Windows.Controls.Button>("__button1");
            global::Galbenia.Windows.Controls.Button __button2 = this.GetControl<global::Galbenia.Windows.Controls.Button>("__button2");
            
            UpdateTreeNodeNameAction action = (UpdateTreeNodeNameAction)this.Action;
            
            
            __button1.Click += new global::System.EventHandler(action.DoUpdate);
            __button2.Click += new global::System.EventHandler(action.DoClose);
        }
    }
}

#pragma warning restore 1591
