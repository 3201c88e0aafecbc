using System.Windows;

namespace Galbenia.Windows.Controls.Primitives
{
	/// <summary>
	/// The small button at the right of a button edit; its style shows the look that ButtonKind
	/// names.
	/// </summary>
	public class EditButton : System.Windows.Controls.Button
	{
		private ButtonKind buttonKind = ButtonKind.DroppDown;

		public EditButton()
		{
			DefaultStyleKey = typeof(EditButton);
			// Not a tab stop: Tab goes from the text box to the next control.
			IsTabStop = false;
		}

		public ButtonKind ButtonKind
		{
			get { return buttonKind; }
			set { buttonKind = value; }
		}

		/// <summary>
		/// Replaces the default content from the style with the given element.
		/// </summary>
		internal void RefreshContent(UIElement content)
		{
			Content = content;
		}
	}
}
