/*
 * Lets the user choose which executable actions are linked to the parent form's action. Initialize
 * binds every executable action into the form's list. DoLoaded then ticks the user's saved
 * choices, while DoRenew ticks the design-time defaults instead. DoSave stores the texts of the
 * ticked items and closes the form. Selection is kept as item indices, and saved names are matched
 * to items by their text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galbenia.Collections;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Gaml;
using Galbenia.Windows.Common;
using Galbenia.Web.UI;
using Galbenia.IxveRix.UI.Proxy;
using Galbenia.Windows.Controls.IxveRix.UI;
using Galbenia.Windows.Controls.IxveRix.Common;


namespace Galbenia.Windows.Controls.IxveRix.UI
{
	public class CorrelativeActionConfigAction : PageAction<CorrelativeActionConfigForm, CorrelativeActionConfigServiceProxy>
	{
		public override void Initialize()
		{
			base.Initialize();

			Init();
		}
		
		internal void DoShowList(object sender, EventArgs e)
		{

		}
        internal void DoShowTree(object sender, EventArgs e)
        {

        }
		internal void DoRenew(object sender, EventArgs e)
		{
			ListDataBind(ActionManager.GetDesignCorrelativeActions(Form.ParentForm.Action.ActionName));
		}
		
		internal void DoSave(Object sender, EventArgs e)
		{
			IList<string> list = new List<string>();
			// SelectedItems holds indices into Items, which are turned back into item text before
			// saving.
			foreach (int index in Form.list.SelectedItems)
			{
				list.Add(Form.list.Items[index].Text);
			}
			ActionManager.SaveUserCorrelativeActions(Form.ParentForm.Action.ActionName, list);
			Form.Close();
		}
		
		internal void DoExit(Object sender, EventArgs e)
		{
			Form.Close();
		}
		
		internal void DoLoaded(object sender, EventArgs e)
		{
			ListDataBind(ActionManager.GetUserCorrelativeActions(Form.ParentForm.Action.ActionName));
		}
		
    	#region Private Methods
    	private void Init()
    	{
    		Form.list.DataSource = ActionManager.GetCanExecuteActions();
    	}
    	
    	private void ListDataBind(IList<string> list)
    	{
    		// A null list leaves the current selection unchanged.
    		if (list == null)
    			return;

    		var tempInts = new List<int>();
    		// Marks each item whose text appears in the list. With items A, B, C and saved names
    		// C, A, the selected indices are 0 and 2.
    		for (int i = 0; i < Form.list.Items.Count; i++) 
    		{
    			if (list.Contains(Form.list.Items[i].Text))
    			{
    				tempInts.Add(i);
    			}
    		}
            Form.list.Value = tempInts;

    	}
    	
    	#endregion
    	
		#region Ctor
		public CorrelativeActionConfigAction(CorrelativeActionConfigForm form) : base(form)
		{
		}
		
		public CorrelativeActionConfigAction() 
		{
		}
		#endregion
		
		#region Override Methods
		protected override CorrelativeActionConfigForm CreateForm()
		{
			return GamlReader.LoadForm<CorrelativeActionConfigForm>("IxveRix/UI/CorrelativeActionConfig.gaml");
		}
		#endregion
	}
}
