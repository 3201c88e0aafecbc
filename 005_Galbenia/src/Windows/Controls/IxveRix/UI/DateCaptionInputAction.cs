/*
 * Backs the input form for a date group caption. DoOK rejects a blank or whitespace-only name with
 * a prompt before handing completion to the form.
 */
using System;
using Galbenia.Web.UI.Proxy;
using Galbenia.Windows.Gaml;
using Galbenia.Windows.Controls;

using Galbenia.Windows.Controls.IxveRix.UI;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
	public class DateCaptionInputAction : PageAction<DateCaptionInputForm, DateCaptionInputServiceProxy>
	{
		public override void Initialize()
		{
			base.Initialize();
		}
		
		internal void DoOK(object sender, EventArgs e)
		{
			// The text is trimmed first, so a name made only of spaces counts as empty.
			UIUtils.CheckError(string.IsNullOrEmpty(Form.dateCaption.Text.Trim()), "请输入日期分组名称");
			Form.DoOk();
		}
		
		#region Ctor
		public DateCaptionInputAction(DateCaptionInputForm form) : base(form)
		{
		}
		
		public DateCaptionInputAction() 
		{
		}
		#endregion
		
		#region Override Methods
		protected override DateCaptionInputForm CreateForm()
		{
			return GamlReader.LoadForm<DateCaptionInputForm>("IxveRix/UI/DateCaptionInput.gaml");
		}
		#endregion
	}
}
