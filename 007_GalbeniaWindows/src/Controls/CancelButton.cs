/*
 * Button with text and shortcut from ClientSettings, also pressed by Esc; a click runs the normal
 * click, then the form's DoCancel.
 */
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls
{
	/// <summary>
	/// 取消按钮：Esc 键也按下它；按下时先触发 Click 事件，再关闭窗体。
	/// </summary>
	public class CancelButton : Button
	{
		public CancelButton()
		{
			Text = ClientSettings.CancelButtonText;
			Shortcut = ClientSettings.CancelButtonShortcut;
			Cancel = true;
		}

		public override void DoClick()
		{
			base.DoClick();
			Form.DoCancel();
		}
	}
}
