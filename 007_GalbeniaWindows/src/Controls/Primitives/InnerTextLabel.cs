using System.Windows.Controls;

namespace Galbenia.Windows.Controls.Primitives
{
	/// <summary>
	/// Read-only text box used as the text part of TextLabel, so the label text can be selected
	/// and copied.
	/// </summary>
	public class InnerTextLabel : TextBox
	{
		public InnerTextLabel()
		{
			IsReadOnly = true;
			DefaultStyleKey = typeof(InnerTextLabel);
		}
	}
}
