/*
 * An editor that only keeps a Value in memory and never takes focus.
 */
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls {
	public class HiddenField : EditControl {
		private object value;

		protected override bool GetCanFocus() {
			return false;
		}

		public override object Value {
			get { return this.value; }
			set { this.value = value; }
		}
	}
}
