using System.Windows;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls
{
	/// <summary>
	/// 文本编辑框
	/// </summary>
	[TemplatePart(Name = "InnerControl", Type = typeof(InnerTextEdit))]
	public class TextEdit : TextEditBase
	{
		private CharsKind charsKind;

		public TextEdit()
		{
			DefaultStyleKey = typeof(TextEdit);
		}

		/// <summary>
		/// 获取或设置编辑器允许输入的字符类型；默认不限制。
		/// </summary>
		public CharsKind CharsKind
		{
			get { return charsKind; }
			set { charsKind = value; }
		}

		/// <summary>
		/// Keys whose character is not of the allowed kind are swallowed; control characters such
		/// as backspace always pass.
		/// </summary>
		protected override void DoKeyPress(KeyPressEventArgs e)
		{
			char ch = e.Char;
			if (ch >= 32 && !IsAllowedChar(ch))
			{
				e.Handled = true;
				return;
			}
			base.DoKeyPress(e);
		}

		private bool IsAllowedChar(char ch)
		{
			bool isDigit = ch >= '0' && ch <= '9';
			bool isLetter = (ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z');
			switch (charsKind)
			{
				case CharsKind.Digit:
					return isDigit;
				case CharsKind.Letter:
					return isLetter;
				case CharsKind.DigitLetter:
					return isDigit || isLetter;
				default:
					return true;
			}
		}
	}
}
