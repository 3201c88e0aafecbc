/*
 * Carries the outcome of an Enter key press to handlers: setting Cancel to true also marks the
 * wrapped key event handled, and FocusNext defaults to true.
 */
using System;
using System.Windows.Input;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls
{
	/// <summary>
	/// EnterPress事件的详细信息
	/// </summary>
	public class EnterPressEventArgs : EventArgs
	{
		private readonly KeyEventArgs e;
		private bool cancel;
		private bool focusNext = true;

		internal EnterPressEventArgs(KeyEventArgs e)
		{
			this.e = e;
		}

		internal EnterPressEventArgs()
		{
		}

		/// <summary>
		/// 指示是否取消回车；如果是接着获得焦点到下一个控件；如果不是，发出嘟嘟地的响声
		/// </summary>
		public bool Cancel
		{
			get { return cancel; }

			set
			{
				this.cancel = value;
				// With the parameterless constructor e stays null, so Cancel only records the
				// flag.
				if (value && e != null)
				{
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// 指示不取消回车时，是否让控件接着获得焦点到下一个控件
		/// </summary>
		public bool FocusNext
		{
			get { return focusNext; }
			set { focusNext = value; }
		}
	}
}
