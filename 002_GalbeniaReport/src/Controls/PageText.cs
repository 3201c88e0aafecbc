/*
 * Declares an internal control that creates a Border and a TextBlock for each instance.
 */
using System.Windows.Controls;

namespace Galbenia.Report.Controls
{
	internal class PageText : Control
	{
		Border border = new Border();
		TextBlock textBlock = new TextBlock();
		public PageText() {
		}
	}
}
