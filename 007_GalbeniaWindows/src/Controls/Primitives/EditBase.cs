/*
 * Base for text-style edit controls. It exposes their text to reports, raises Change after asking
 * the form to recheck the control, and turns key-down events into character key presses. DoKeyDown
 * maps a key to a character and offers it to DoKeyPress. It then passes the event to the base
 * class only if no override marked it handled.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Galbenia.Windows.Data;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls.Primitives
{
	public abstract class EditBase : EditControl, IReportControl
	{
		public abstract string Text
		{
			get;
			set;
		}

		protected override void Initialize()
		{
			base.Initialize();
		}

		private string reportField;
		public string ReportField
		{
			get
			{
				return reportField;
			}
			set
			{
				reportField = value;
			}
		}

		private bool isReportVisible = true;
		public bool ReportVisible
		{
			get
			{
				return isReportVisible;
			}
			set
			{
				isReportVisible = value;
			}
		}

		string IReportControl.ReportText
		{
			get
			{
				return GetReportText();
			}
		}

		/// <summary>
		/// Reports read ReportText through this method, so subclasses can report something other
		/// than Text.
		/// </summary>
		protected virtual string GetReportText()
		{
			return Text;
		}

		private EventHandler m_Change;
		public event EventHandler Change
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_Change += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_Change -= value;
			}
		}

		protected virtual void DoChange()
		{
			// The form rechecks this control before the Change handlers run; in-place and child
			// controls are skipped.
			Revalidate();

			EventHandler handler = m_Change;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		private void Revalidate()
		{
			if (IsInPlace || this is IChildControl) return;

			Form.RevalidateControl(this);
		}

		protected override void DoKeyDown(KeyEventArgs e)
		{
			char? ch = KeyToChar(e);
			if (ch != null)
			{
				DoKeyPress(new KeyPressEventArgs(e, ch.Value));
			}
			// KeyPressEventArgs writes Handled through to e, so a DoKeyPress override that sets it
			// stops the base key handling.
			if (!e.Handled)
			{
				base.DoKeyDown(e);
			}
		}

		protected virtual void DoKeyPress(KeyPressEventArgs e)
		{
		}

		private static char? KeyToChar(KeyEventArgs e)
		{
			Key key = e.Key;
			bool shift = KeyboardUtils.IsShiftKeyDown;

			//XK_0 ..  XK_9
			if (!shift && key >= Key.D0 && key <= Key.D9)
			{
				return (char)(((int)'0') + ((int)key - (int)Key.D0));
			}
			//数字键盘
			if (key >= Key.NumPad0 && key <= Key.NumPad9)
			{
				return (char)(((int)'0') + ((int)key - (int)Key.NumPad0));
			}
			// XK_A .. XK_Z,   XK_a .. XK_z
			if (key >= Key.A && key <= Key.Z)
			{
				// For example, Key.C is two places after Key.A, so it gives 'c', or 'C' with
				// shift.
				char ch = shift ? 'A' : 'a';
				return (char)(((int)ch) + ((int)key - (int)Key.A));
			}
			switch (key)
			{
				case Key.Space:
					return ' ';
				case Key.Decimal:
					return '.';
				case Key.Add:
					return '+';
				case Key.Subtract:
					return '-';
				case Key.Multiply:
					return '*';
				case Key.Divide:
					return '/';
				default:
					return KeyCodeToChar(e.PlatformKeyCode, shift);
			}
		}

		private static char? KeyCodeToChar(int keyCode, bool shift)
		{
			if (shift && keyCode >= 0x30 && keyCode <= 0x39) //0..9
			{
				// For example, a shifted key code of 0x32 is index 2 and gives '@'.
				return ")!@#$%^&*("[keyCode - 0x30];
			}

			string s;
			//XK_semicolon  XK_less 
			//XK_colon      XK_asciitilde
			if (keyCode >= 0xba && keyCode <= 0xc0)
			{
				s = shift ? ":+<_>?~" : ";=,-./`";
				return s[keyCode - 0xba];
			}
			//XK_bracketleft XK_quoteright
			//XK_braceleft   XK_quotedbl
			if (keyCode >= 0xdb && keyCode <= 0xde)
			{
				s = shift ? "{|}\"" : "[\\]'";
				return s[keyCode - 0xdb];
			}
			// Keys outside these ranges give null, and DoKeyDown then raises no key press.
			return null;
		}
	}
}
