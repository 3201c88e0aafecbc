/*
 * A ListBox that uses its own type as the default style key, so its themed style applies.
 */
using System.Windows.Controls;

namespace Galbenia.Windows.Controls.Primitives
{
	using ListBox = System.Windows.Controls.ListBox;

	public class InnerListBox : ListBox
	{
		public InnerListBox()
		{
			DefaultStyleKey = typeof(InnerListBox);
		}
	}
}
