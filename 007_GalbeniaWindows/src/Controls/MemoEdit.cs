using System.Windows;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls
{
	/// <summary>
	/// 多行文本编辑框
	/// </summary>
	[TemplatePart(Name = "InnerControl", Type = typeof(InnerMemoEdit))]
	public class MemoEdit : TextEditBase
	{
		public MemoEdit()
		{
			DefaultStyleKey = typeof(MemoEdit);
			// Enter starts a new line in the box instead of moving to the next control.
			IsTabOnEnter = false;
		}
	}
}
