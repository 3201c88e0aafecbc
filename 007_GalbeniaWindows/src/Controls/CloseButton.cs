/*
 * Like CancelButton, but a click ends in Form.Close, so the form's Cancel event is never raised;
 * only Closing can stop it.
 */
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls
{
	/// <summary>
	/// 关闭按钮：默认 Esc 键也按下它；按下时先触发 Click 事件，再关闭窗体。
	/// </summary>
	public class CloseButton : Button
	{
		public CloseButton()
		{
			Text = ClientSettings.CloseButtonText;
			Shortcut = ClientSettings.CloseButtonShortcut;
			Cancel = true;
		}

		public override void DoClick()
		{
			base.DoClick();
			Form.Close();
		}
	}
}
