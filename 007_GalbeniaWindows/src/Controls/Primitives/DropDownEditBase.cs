/*
 * Adds a drop-down popup to a button edit. Clicking the button toggles IsDroppedDown, and its
 * setter opens or closes a DropdownPopup that is created on first use. Opening is refused when
 * CanDropDown returns false, which by default means read-only. The popup calls back through
 * IDropdownPopupOwner to build its child and to close.
 */
using Galbenia.Windows.Common;
using System.Windows;
using System.Windows.Input;

namespace Galbenia.Windows.Controls.Primitives
{
		public abstract class DropDownEditBase : ButtonEditBase, IDropdownPopupOwner
		{
				private bool isDroppedDown;
				private DropdownPopup dropDownPopup;

				protected override void Initialize()
				{
						base.Initialize();

				}

				protected override void Dispose()
				{
						// The popup exists only if the control has dropped down at least once.
						if (dropDownPopup != null)
								dropDownPopup.Dispose();
						base.Dispose();
				}

				protected override void DoButtonClick()
				{
						base.DoButtonClick();
						ToggleDroppedDown();
				}

				protected void ToggleDroppedDown()
				{
						IsDroppedDown = !IsDroppedDown;
				}

				protected void DropDown()
				{
						IsDroppedDown = true;
				}

				protected void CloseUp()
				{
						IsDroppedDown = false;
				}

				public bool IsDroppedDown
				{
						get { return isDroppedDown; }
						set
						{
								// Setting the current value again does nothing, so a second
								// DropDown call does not reopen the popup.
								if (isDroppedDown != value)
								{
										if (value)
												isDroppedDown = DoDropDown();
										else
										{
												DoCloseUp();
												isDroppedDown = false;
										}
								}
						}
				}

				protected virtual bool CanDropDown()
				{
						return !IsReadOnly;
				}


				private void DoCloseUp()
				{
						if (dropDownPopup != null)
								dropDownPopup.Close();
				}

				private bool DoDropDown()
				{
						if (!CanDropDown())
								return false;

						if (dropDownPopup == null)
								dropDownPopup = new DropdownPopup(this, innerButtonEdit.DropDownPopup);
						dropDownPopup.Open();
						// InitPopup runs after Open and before Arrange.
						InitPopup();
						dropDownPopup.Arrange();
						Focus();
						return true;
				}

				protected virtual void InitPopup()
				{
				}

				protected abstract FrameworkElement CreatePopupChild();

				FrameworkElement IDropdownPopupOwner.CreatePopupChildInternal()
				{
						return CreatePopupChild();
				}

				void IDropdownPopupOwner.CloseUpInternal()
				{
						// Routes through the setter so the flag stays in step when the popup
						// closes itself.
						CloseUp();
				}

				protected override void DoKeyDown(KeyEventArgs e)
				{
						// Marks the key handled only while Alt is down and GalbeniaBrowser is
						// running. It is set before the base handler runs.
						e.Handled =  KeyboardUtils.IsAltKeyDown && GalbeniaBrowser.IsRunning;
						base.DoKeyDown(e);	
				}

		}

}
