using System;
using System.Windows;

namespace Galbenia.Windows.Controls.Primitives
{
	/// <summary>
	/// Base of the buttons: the template part InnerControl is a platform button whose clicks come
	/// out as this control's Click event.
	/// </summary>
	[TemplatePart(Name = "InnerControl", Type = typeof(System.Windows.Controls.Primitives.ButtonBase))]
	public abstract class ButtonBase : Control
	{
		private System.Windows.Controls.Primitives.ButtonBase buttonBase;
		private string text;

		public event EventHandler Click;

		protected override void Initialize()
		{
			base.Initialize();

			// Assumes the template part is a platform button; anything else fails on the next
			// line.
			buttonBase = innerControl as System.Windows.Controls.Primitives.ButtonBase;
			buttonBase.Click += InnerButton_Click;
			RefreshText();
		}

		protected override void Dispose()
		{
			if (buttonBase != null)
			{
				buttonBase.Click -= InnerButton_Click;
			}
			base.Dispose();
		}

		private void InnerButton_Click(object sender, RoutedEventArgs e)
		{
			DoClick();
		}

		/// <summary>
		/// 按钮文本
		/// </summary>
		public string Text
		{
			get { return text; }
			set
			{
				text = value;
				// Before the template is applied the text is only stored; Initialize shows it.
				if (buttonBase != null)
				{
					RefreshText();
				}
			}
		}

		private void RefreshText()
		{
			buttonBase.Content = text;
		}

		/// <summary>
		/// Whether a Click handler is attached.
		/// </summary>
		protected bool HasClickHandler
		{
			get { return Click != null; }
		}

		/// <summary>
		/// Acts as if the button were clicked: the Click handlers run.
		/// </summary>
		public virtual void DoClick()
		{
			EventHandler handler = Click;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		protected internal override bool GetCanShiftTabOnLeft()
		{
			return true;
		}

		protected internal override bool GetCanTabOnRight()
		{
			return true;
		}
	}
}
