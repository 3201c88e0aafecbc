/*
 * Numeric edit box whose SpinButton template part and Up/Down keys both go through Spin, which
 * steps the value by one and clamps it to the optional bounds. Initialize hooks the button's
 * IncDec event; Dispose unhooks and disposes the button before the base cleanup.
 */
using System.Windows;
using System.Windows.Input;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls
{
	/// <summary>
	/// 带自旋按钮的数值编辑框：按钮或上下方向键使数值加减 1，并限制在 MinValue 与 MaxValue 之间。
	/// </summary>
	[TemplatePart(Name = "InnerControl", Type = typeof(InnerTextEdit))]
	[TemplatePart(Name = "SpinButton", Type = typeof(SpinButton))]
	public class SpinEdit : NumberEditBase
	{
		private SpinButton spinButton;

		public SpinEdit()
		{
			DefaultStyleKey = typeof(SpinEdit);
		}

		protected override void Initialize()
		{
			base.Initialize();

			// Without a SpinButton part in the template, only the arrow keys spin.
			spinButton = GetTemplateChild("SpinButton") as SpinButton;
			if (spinButton != null)
			{
				spinButton.IncDec += SpinButton_IncDec;
			}
		}

		protected override void Dispose()
		{
			if (spinButton != null)
			{
				spinButton.IncDec -= SpinButton_IncDec;
				spinButton.Dispose();
			}
			base.Dispose();
		}

		private void SpinButton_IncDec(object sender, SpinButtonIncDecEventArgs e)
		{
			Spin(e.IsInc);
		}

		protected override void DoKeyDown(KeyEventArgs e)
		{
			if (e.Key == Key.Up || e.Key == Key.Down)
			{
				Spin(e.Key == Key.Up);
				// The arrow key is handled and returns before base.DoKeyDown, so it does nothing
				// else.
				e.Handled = true;
				return;
			}
			base.DoKeyDown(e);
		}

		/// <summary>
		/// An empty box counts as 0. Nothing happens while the box is read-only or disabled.
		/// </summary>
		private void Spin(bool isInc)
		{
			if (IsReadOnly || !IsEnabled) return;

			decimal value = Decimal ?? 0;
			value += isInc ? 1 : -1;
			// The upper bound is applied before the lower one. Example: empty box with MinValue 5
			// and a down step gives -1, then it is clamped to 5.
			if (MaxValue.HasValue && value > MaxValue.Value)
			{
				value = MaxValue.Value;
			}
			if (MinValue.HasValue && value < MinValue.Value)
			{
				value = MinValue.Value;
			}
			Value = value;
			DoChange();
		}
	}
}
