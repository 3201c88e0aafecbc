/*
 * Looks up the chooser's Formula and Business radio buttons and Sure button by name in the loaded
 * layout, and routes Sure's click to the action.
 */
using Galbenia.Windows.Controls;
namespace Galbenia.Windows.Controls.IxveRix.UI
{
	public class ColumnTypeChooseForm : Form
	{
        
		#pragma warning disable 0649
		internal RadioButton Formula;
		internal RadioButton Business;
		internal Button Sure;
		
		#pragma warning restore 0649
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		protected override void InitializeAction()
		{
		    this.Formula = this.GetControl<RadioButton>(@"Formula");
		    this.Business = this.GetControl<RadioButton>(@"Business");
		    this.Sure = this.GetControl<Button>(@"Sure");
		    // The cast throws InvalidCastException unless Action is a ColumnTypeChooseAction.
		    var action = ((ColumnTypeChooseAction)(this.Action));
		    this.Sure.Click += action.Sure_Click;
		}
	}
}
