/*
 * Horizontal spacer whose Repeat maps to Width in 8-unit steps, starting 4 wide.
 */
using System.Windows.Controls;

namespace Galbenia.Windows.Controls{
	public class HSpacer : SpacerBase
	{
		private const int cSpace = 8;
		public HSpacer():base(){
			Width =4;
		}

		public int Repeat {
			get { return (int)Width / cSpace; }
			set {
				Width = value * cSpace;
			}
		}
	}
}
