using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls.Primitives
{
	/// <summary>
	/// Four-function calculator shown under a NumberEdit. Keys come from the edit's text box, which
	/// keeps the focus, or from the buttons of the template: each button's Tag names its key
	/// ("0" to "9", ".", "+", "-", "*", "/", "=", "C" to clear, "Back" to erase a digit).
	/// The expression typed so far is DisplayText; Value is its result.
	/// </summary>
	public class Calculator : System.Windows.Controls.Control
	{
		private const string Operators = "+-*/";

		private readonly TextBox textBox;
		private int maxLength;

		/// <summary>
		/// Result of the part before the pending operator; null when there is none.
		/// </summary>
		private decimal? accumulator;
		private char pendingOperator;
		private string entry = string.Empty;

		/// <summary>
		/// Set when the entry shows a value that the next digit replaces rather than extends.
		/// </summary>
		private bool isNewEntry = true;

		/// <summary>
		/// 显示文本改变时发生
		/// </summary>
		public event EventHandler Change;

		/// <summary>
		/// 按下等号（或回车键）得出结果后发生
		/// </summary>
		public event EventHandler Calculated;

		/// <summary>
		/// textBox is the box the calculator serves; it gets the focus back after a button click.
		/// </summary>
		public Calculator(TextBox textBox)
		{
			this.textBox = textBox;
			DefaultStyleKey = typeof(Calculator);
			AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler(OnKeyButtonClick));
		}

		/// <summary>
		/// 输入的数字的最大长度，0 表示不限。
		/// </summary>
		public int MaxLength
		{
			get { return maxLength; }
			set { maxLength = value; }
		}

		/// <summary>
		/// 计算结果：待计算的运算也算在内。设置时清除运算，从该值开始。
		/// </summary>
		public decimal? Value
		{
			get
			{
				decimal? current = ParseEntry();
				if (pendingOperator == '\0')
				{
					return current;
				}
				// A trailing operator with no second number yet gives the first number.
				return current.HasValue ? Calculate(accumulator, pendingOperator, current) : accumulator;
			}
			set
			{
				accumulator = null;
				pendingOperator = '\0';
				entry = value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
				isNewEntry = true;
			}
		}

		/// <summary>
		/// 计算结果的文本；没有结果时为空串。
		/// </summary>
		public string Text
		{
			get
			{
				decimal? value = Value;
				return value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
			}
		}

		/// <summary>
		/// 输入的算式，例如 “12+3”。
		/// </summary>
		public string DisplayText
		{
			get
			{
				if (pendingOperator == '\0')
				{
					return entry;
				}
				string first = accumulator.HasValue ? accumulator.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
				return first + pendingOperator + entry;
			}
		}

		/// <summary>
		/// 处理编辑框的按键；回车等于按等号，Delete 与 Esc 清除。处理了的按键设为已处理。
		/// </summary>
		public void ProcessCalculatorKey(KeyEventArgs e)
		{
			string key;
			if (e.Key == Key.Enter)
			{
				key = "=";
			}
			else if (e.Key == Key.Delete || e.Key == Key.Escape)
			{
				key = "C";
			}
			else
			{
				char? ch = KeyboardUtils.KeyToChar(e);
				if (!ch.HasValue) return;
				key = ch.Value.ToString();
			}
			if (ProcessKey(key))
			{
				e.Handled = true;
			}
		}

		private void OnKeyButtonClick(object sender, RoutedEventArgs e)
		{
			FrameworkElement button = e.OriginalSource as FrameworkElement;
			if (button != null && button.Tag != null)
			{
				ProcessKey(button.Tag.ToString());
			}
			if (textBox != null)
			{
				textBox.Focus();
			}
		}

		/// <summary>
		/// Returns false for a key the calculator does not know.
		/// </summary>
		private bool ProcessKey(string key)
		{
			if (key.Length == 1 && ((key[0] >= '0' && key[0] <= '9') || key[0] == '.'))
			{
				InputChar(key[0]);
			}
			else if (key.Length == 1 && Operators.IndexOf(key[0]) >= 0)
			{
				InputOperator(key[0]);
			}
			else if (key == "=")
			{
				Equal();
				RaiseChange();
				EventHandler handler = Calculated;
				if (handler != null)
				{
					handler(this, EventArgs.Empty);
				}
				return true;
			}
			else if (key == "C")
			{
				Value = null;
			}
			else if (key == "Back")
			{
				if (!isNewEntry && entry.Length > 0)
				{
					entry = entry.Substring(0, entry.Length - 1);
				}
			}
			else
			{
				return false;
			}
			RaiseChange();
			return true;
		}

		private void InputChar(char ch)
		{
			if (isNewEntry)
			{
				entry = string.Empty;
				isNewEntry = false;
			}
			if (ch == '.' && entry.IndexOf('.') >= 0) return;
			if (maxLength > 0 && entry.Length >= maxLength) return;
			// A leading dot reads as "0.".
			entry = (ch == '.' && entry.Length == 0) ? "0." : entry + ch;
		}

		/// <summary>
		/// A new operator first works out the pending one, so "12+3*" shows "15*"; an operator
		/// right after another replaces it.
		/// </summary>
		private void InputOperator(char op)
		{
			decimal? current = ParseEntry();
			if (pendingOperator != '\0' && current.HasValue && !isNewEntry)
			{
				accumulator = Calculate(accumulator, pendingOperator, current);
			}
			else if (pendingOperator == '\0')
			{
				accumulator = current ?? 0;
			}
			pendingOperator = op;
			entry = string.Empty;
			isNewEntry = true;
		}

		private void Equal()
		{
			decimal? value = Value;
			Value = value;
		}

		private decimal? ParseEntry()
		{
			decimal value;
			if (decimal.TryParse(entry, NumberStyles.Number, CultureInfo.InvariantCulture, out value))
			{
				return value;
			}
			return null;
		}

		/// <summary>
		/// Division by zero, or a result too large for a decimal, gives no result (null).
		/// </summary>
		private static decimal? Calculate(decimal? left, char op, decimal? right)
		{
			decimal a = left ?? 0;
			decimal b = right ?? 0;
			try
			{
				switch (op)
				{
					case '+':
						return a + b;
					case '-':
						return a - b;
					case '*':
						return a * b;
					default:
						return a / b;
				}
			}
			catch (DivideByZeroException)
			{
				return null;
			}
			catch (OverflowException)
			{
				return null;
			}
		}

		private void RaiseChange()
		{
			EventHandler handler = Change;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}
	}
}
