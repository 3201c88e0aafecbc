using System;
using System.Windows;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls
{
	/// <summary>
	/// 时间编辑框，与 DateEdit 的 TimeEdit 属性配合，给日期加上时间。
	/// </summary>
	[TemplatePart(Name = "InnerControl", Type = typeof(InnerTextEdit))]
	public class TimeEdit : TextEditBase
	{
		private string defaultValue = string.Empty;

		public TimeEdit()
		{
			DefaultStyleKey = typeof(TimeEdit);
		}

		protected override void Initialize()
		{
			base.Initialize();
			DisableInputMethod();
		}

		/// <summary>
		/// 默认时间文本，DateEdit 初始化时把它写进本框。
		/// </summary>
		public string DefaultValue
		{
			get { return defaultValue; }
			set { defaultValue = value; }
		}

		/// <summary>
		/// Whether the time text carries a time of day: empty text, text that is not a time, and
		/// midnight ("0:00:00") all count as no time.
		/// </summary>
		public bool HasValue(string text)
		{
			if (string.IsNullOrEmpty(text)) return false;
			TimeSpan time;
			if (!TimeSpan.TryParse(text, out time)) return false;
			return time != TimeSpan.Zero;
		}

		/// <summary>
		/// Only digits and the time separator can be typed.
		/// </summary>
		protected override void DoKeyPress(KeyPressEventArgs e)
		{
			char ch = e.Char;
			if (ch >= 32 && !(ch >= '0' && ch <= '9') && ch != ':')
			{
				e.Handled = true;
				return;
			}
			base.DoKeyPress(e);
		}
	}
}
