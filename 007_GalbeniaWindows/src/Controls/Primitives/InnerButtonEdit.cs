/*
 * Text edit that, when its template is applied, adds a right-aligned button to the grid inside
 * "Border" and an empty Popup to "RootElement". Button clicks are re-raised as ButtonClick with
 * this control as sender. The button's kind is copied from ButtonKind at that moment. Dispose
 * detaches the click handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Galbenia.Windows.Common;
using Galbenia.Silverlight.Extensions;


namespace Galbenia.Windows.Controls.Primitives
{
	public class InnerButtonEdit : InnerTextEdit
	{
		private Popup dropDownPopup;
		private EditButton editButton;
		private ButtonKind buttonKind = ButtonKind.DroppDown;

		public event EventHandler ButtonClick;

		public InnerButtonEdit ()
		{
			Width = 120;
			Height = 21;
		}

		public override void OnApplyTemplate ()
		{
			base.OnApplyTemplate ();

			Border border = GetTemplateChild ("Border") as Border;
			Grid gHost = border.Child as Grid;

			// Applying the template again creates a new button, so the old one is unhooked to stop
			// it raising ButtonClick.
			if (editButton != null) {
				editButton.Click -= new RoutedEventHandler (OnButtonClick);
			}
			editButton = new EditButton () {
				HorizontalAlignment = HorizontalAlignment.Right,
				Margin = new Thickness (0, 0, 1, 0),
				ButtonKind = this.ButtonKind
			};
			editButton.Click += new RoutedEventHandler (OnButtonClick);
			gHost.Children.Add (editButton);

			Grid root = GetTemplateChild ("RootElement") as Grid;
			dropDownPopup = new Popup ();
			root.Children.Add (dropDownPopup);
		}

		internal void Dispose ()
		{
			if (editButton != null) {
				// Removing a freshly created delegate works because delegates compare equal by
				// target and method.
				editButton.Click -= new RoutedEventHandler (OnButtonClick);
			}
		}

		private void OnButtonClick (object sender, RoutedEventArgs e)
		{
			{
				EventHandler temp = ButtonClick;
				if (temp != null) {
					temp (this, e);
				}
			}
		}

		internal EditButton EditButton {
			get {
				return editButton;
			}
		}

		public ButtonKind ButtonKind {
			get {
				return buttonKind;
			}
			set {
				// Only stored; an existing button keeps its kind until OnApplyTemplate runs again.
				buttonKind = value;
			}
		}

		internal Popup DropDownPopup {
			get {
				return dropDownPopup;
			}
		}
	}
}
