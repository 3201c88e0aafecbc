/*
 * Edit box with a side button; this class only selects its own default style, and all behaviour
 * comes from ButtonEditBase.
 */
using System.Windows;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls
{
	/// <summary>
	/// 带按钮的编辑框，按钮被按下时触发 ButtonClick 事件。
	/// </summary>
	[TemplatePart(Name = "InnerControl", Type = typeof(InnerButtonEdit))]
	public class ButtonEdit : ButtonEditBase
	{
		public ButtonEdit()
		{
			DefaultStyleKey = typeof(ButtonEdit);
		}
	}
}
