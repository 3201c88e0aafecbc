using System.Windows;
using System.Windows.Controls;

namespace Galbenia.Windows.Controls
{
	/// <summary>
	/// 布局组为带标签的控件生成的标签。
	/// </summary>
	[TemplatePart(Name = "TextBlock", Type = typeof(TextBlock))]
	public class ControlLabel : System.Windows.Controls.Control
	{
		private TextBlock textBlock;
		private string text;
		private int alignLength;

		public ControlLabel()
		{
			DefaultStyleKey = typeof(ControlLabel);
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			textBlock = GetTemplateChild("TextBlock") as TextBlock;
			RefreshText();
		}

		/// <summary>
		/// 标签文本
		/// </summary>
		public string Text
		{
			get { return text; }
			set
			{
				text = value;
				RefreshText();
			}
		}

		/// <summary>
		/// 标签文本的对齐长度（字数）。大于 0 时标签宽度固定为这么多个字宽，使同列的标签对齐；
		/// 否则宽度随文本。
		/// </summary>
		public int AlignLength
		{
			get { return alignLength; }
			set
			{
				alignLength = value;
				// One character is taken as FontSize wide, the width of a Chinese character.
				Width = alignLength > 0 ? alignLength * FontSize : double.NaN;
			}
		}

		private void RefreshText()
		{
			if (textBlock != null)
			{
				textBlock.Text = text ?? string.Empty;
			}
		}
	}
}
