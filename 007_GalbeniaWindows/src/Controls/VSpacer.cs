/*
 * Vertical spacer with Height in 8-unit steps through Repeat; RowSpacer adds nothing.
 */
using System.Windows.Controls;

namespace Galbenia.Windows.Controls{
	public class VSpacer : SpacerBase
	{
		private const int cSpace = 8;
		public VSpacer():base(){
			Height =cSpace;
		}

		public int Repeat {
			// Integer division truncates, so Height 20 reads as Repeat 2.
			get { return (int)Height / cSpace;}
			set {
				Height = value * cSpace;
			}
		}
	}

	public class RowSpacer : VSpacer{
		public RowSpacer():base(){
		}
	}
}
