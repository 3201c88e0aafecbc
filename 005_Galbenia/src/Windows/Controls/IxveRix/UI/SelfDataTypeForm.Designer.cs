#pragma warning disable 1591

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class SelfDataTypeForm : global::Galbenia.Windows.Controls.Form
    {
        /// <summary>
        /// Performs initialization of associated action.
        /// Should not be called in user code.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void InitializeAction()
        {
            SelfDataTypeAction action = (SelfDataTypeAction)this.Action;
            
        }
    }
}

#pragma warning restore 1591
