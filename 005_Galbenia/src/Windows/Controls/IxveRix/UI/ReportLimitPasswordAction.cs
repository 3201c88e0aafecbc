/*
 * Page action that pairs a ReportLimitPasswordForm with its service proxy and builds that form
 * from a markup file. Its constructors and Initialize pass straight to the PageAction base.
 */
using System.Security.Cryptography;
using System.Windows;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
	public class ReportLimitPasswordAction : PageAction<ReportLimitPasswordForm, Galbenia.IxveRix.UI.Proxy.ReportLimitPasswordServiceProxy>
	{		
		public ReportLimitPasswordAction(ReportLimitPasswordForm form) : base(form)
		{
		}

		public ReportLimitPasswordAction()
		{
		}

		public override void Initialize()
		{
			base.Initialize();
		}
		
		protected override ReportLimitPasswordForm CreateForm()
		{
			// The form is loaded from the named GAML resource and not constructed directly, so its
			// layout lives in that file.
			ReportLimitPasswordForm form = Galbenia.Windows.Gaml.GamlReader.LoadForm<ReportLimitPasswordForm>("IxveRix/UI/ReportLimitPassword.gaml");
			return form;
		}
	}
}
