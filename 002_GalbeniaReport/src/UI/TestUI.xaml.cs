/*
 * A form whose code only runs InitializeComponent, with no handlers or state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using Galbenia.Report.Controls;
using Galbenia.Windows.Controls;

namespace Galbenia.Report.UI
{
	public partial class TestUI : Form
	{
 		public TestUI()
		{
			this.InitializeComponent();
		}
	}
}
