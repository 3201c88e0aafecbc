/*
 * Takes its text and shortcut from ClientSettings when it is constructed; after the Click handlers
 * run, DoClick calls DoOk on the owning form.
 */
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls
{
	/// <summary>
	/// 确定按钮：按下时先触发 Click 事件，再调用窗体的 DoOk。
	/// </summary>
	public class OkButton : Button
	{
		public OkButton()
		{
			Text = ClientSettings.OkButtonText;
			Shortcut = ClientSettings.OkButtonShortcut;
		}

		public override void DoClick()
		{
			base.DoClick();
			Form.DoOk();
		}
	}
}
