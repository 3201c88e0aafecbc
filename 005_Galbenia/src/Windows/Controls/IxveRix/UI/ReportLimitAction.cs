using System;
using Galbenia.Collections;
using Galbenia.IxveRix.UI.Proxy;
using Galbenia.Windows.Controls.IxveRix.Common;
using Galbenia.Windows.Gaml;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
	/// <summary>
	/// Dialog action that edits the print limits the XW report interceptor enforces: whether prints
	/// are counted (per bill for all users, or per user), the allowed counts, and whether a password
	/// may unlock one more print. The form's values are saved under the control names the
	/// interceptor reads (printCount, radioAllCount, allCount, custmorCount, inputPassword, password).
	/// </summary>
	public class ReportLimitAction : PageAction<ReportLimitForm, ReportLimitServiceProxy>
	{
		public ReportLimitAction(ReportLimitForm form) : base(form)
		{
		}

		public ReportLimitAction()
		{
		}

		protected override ReportLimitForm CreateForm()
		{
			return GamlReader.LoadForm<ReportLimitForm>("IxveRix/UI/ReportLimit.gaml");
		}

		/// <summary>
		/// The stored limits are loaded into the form, then the dependent editors are enabled to
		/// match the two check boxes.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			this.Service.GetData((data) =>
			{
				if (data != null)
				{
					Form.DataSource = data;
				}
				this.PrintCount_Change(null, EventArgs.Empty);
				this.InputPassword_Change(null, EventArgs.Empty);
			});
		}

		internal void PrintCount_Change(object sender, EventArgs e)
		{
			bool isCounted = Form.printCount.IsChecked;
			Form.radioAllCount.IsEnabled = isCounted;
			Form.allCount.IsEnabled = isCounted;
			Form.radioCustmorCount.IsEnabled = isCounted;
			Form.custmorCount.IsEnabled = isCounted;
		}

		internal void InputPassword_Change(object sender, EventArgs e)
		{
			Form.password.IsEnabled = Form.inputPassword.IsChecked;
		}

		/// <summary>
		/// Saves the limits; once the server has them, the interceptor's cached copy is replaced so
		/// the next print already follows them.
		/// </summary>
		internal void Button_Sure(object sender, EventArgs e)
		{
			IHashObject data = Form.SaveData();
			this.Service.SaveData(data, () =>
			{
				ReportLimitDataCustomer.ReportLimitData = data;
				Form.DoOk();
			});
		}
	}
}
