/*
 * Password entry control wrapping the templated PasswordBox. Text and MaxLength are kept in fields
 * until Initialize finds the inner box, and are then copied into it. Text reads the box once it
 * exists and the cached field before that. Gaining focus selects the whole password, and Enter
 * presses are re-raised as EnterPress.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls
{
	[TemplatePart(Name = "InnerControl", Type = typeof(PasswordBox))]
	public class PasswordEdit : EditBase
	{
		private PasswordBox passwordBox;
		private string text = string.Empty;
		private int maxLength;
		public event EventHandler<EnterPressEventArgs> EnterPress;

		public PasswordEdit ()
		{
			DefaultStyleKey = typeof (PasswordEdit);
		}

		protected override void Initialize ()
		{
			base.Initialize ();
			this.passwordBox = this.innerControl as PasswordBox;

			// Copies values assigned before the template existed, so an early Text or MaxLength is
			// not lost.
			this.passwordBox.Password = this.text;
			this.passwordBox.MaxLength = this.maxLength;
			UISkin.InitInnerTextEditPadding (this.passwordBox);

			RefreshStyle ();
		}

		protected override void DoGotFocus (RoutedEventArgs e)
		{
			base.DoGotFocus (e);

			if (this.passwordBox != null) {
				this.passwordBox.SelectAll ();
			}
		}

		internal protected override bool GetCanTabOnRight ()
		{
			return false;
		}

		internal protected override bool GetCanShiftTabOnLeft ()
		{
			return false;
		}

		protected override void DoEnterPress (EnterPressEventArgs e)
		{
			EventHandler<EnterPressEventArgs> enterPress = EnterPress;
			if (enterPress != null) {
				enterPress (this, e);
			}
		}

		public override object Value {
			get {
				return Text;
			}
			set {
				// Non-strings go through ToString, so assigning 123 stores "123".
				Text = value != null ? value.ToString () : null;
			}
		}

		public override string Text {
			get {
				// After Initialize the box's Password is the live value, which can differ from the
				// field once the user types.
				return this.passwordBox != null ? this.passwordBox.Password : this.text;
			}
			set {
				// Null is stored as empty, so assigning null and reading back gives "".
				this.text = value ?? string.Empty;
				if (this.passwordBox != null) {
					this.passwordBox.Password = this.text;
				}
			}
		}

		public int MaxLength {
			get {
				return this.maxLength;
			}
			set {
				this.maxLength = value;
				// Before initialization only the field changes; Initialize copies it to the box
				// later.
				if (IsInitialized) {
					this.passwordBox.MaxLength = value;
				}
			}
		}
	}
}
