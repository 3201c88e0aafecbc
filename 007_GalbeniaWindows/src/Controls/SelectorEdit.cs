/*
 * Button editor that opens a modal selector form when its button is clicked or its Shortcut is
 * pressed. DoShowSelector builds or reuses that form, attaches handlers for Loaded, Ok, Closing
 * and Failed, and shows it. DoPopupClosed detaches those handlers again when the form reports Ok,
 * closes or fails. The hasPopup flag blocks a second popup in the meantime. The stored _value is
 * kept apart from the shown Text, which can instead come from DisplayField in the form's data
 * controller. valueSetted records a real change of Value made outside data binding, and
 * CheckRaiseValueChange turns it into one change notification after a selection or an Enter press.
 */
namespace Galbenia.Windows.Controls
{
	#region
	using System;
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using Galbenia.Collections;
	using Galbenia.Common;
	using Galbenia.Windows.Common;
	using Galbenia.Windows.Data;
	#endregion

	/// <summary>
	/// Selector编辑框
	/// </summary>
	public class SelectorEdit : ButtonEdit
	{
		/// <summary>
		/// Given to each popup as its PageParams; starts as an empty HashObject.
		/// </summary>
		private IHashObject selectorPageParams = new HashObject();

		/// <summary>
		/// True from just before a popup is created until it reports Ok, closes or fails, or its
		/// creation throws.
		/// </summary>
		private bool hasPopup;

		public SelectorEdit()
			: base()
		{
		}

		/// <summary>
		/// Raised with the popup form as sender, after its handlers are attached and before
		/// ShowModal.
		/// </summary>
		protected internal event EventHandler BeforePopup;

		protected override void Initialize()
		{
			base.Initialize();
			// The Value setter skips the text refresh until the control is initialized, so a value
			// assigned earlier is shown here.
			DoValueChanged();
		}

		public override void OnApplyTemplate()
		{
			// When InitBindText is set, the last text assigned through Text is captured before the
			// base template step and written back afterwards, unless it is empty.
			string oldText = InitBindText ? lastText : "";
			base.OnApplyTemplate();
			if (!string.IsNullOrEmpty(oldText))
			{
				Text = oldText;
			}
		}

		private bool initBindText;

		public bool InitBindText
		{
			get { return initBindText; }
			set { initBindText = value; }
		}

		protected override string GetInputAction()
		{
			return "选择";
		}

		protected override bool NeedFilterChars()
		{
			return true;
		}

		private void DoValueChanged()
		{
			if (IsInPlace)
			{
				return;
			}
			Text = GetDisplayValue();
		}

		/// <summary>
		/// Starts from _value. When there is a value and a separate display field, that field is
		/// read from the form's data controller. If hand input is allowed, a null field keeps
		/// _value instead. Example: _value 42 with DisplayField null shows "" without hand input,
		/// or "42" with it.
		/// </summary>
		private string GetDisplayValue()
		{
			object displayValue = this._value;
			if (HasValue && HasDisplayField)
			{
				IFormDataController dataController = Form.DataController;
				object displayField = dataController.GetValue(DisplayField);
				if (!AllowHandInput || displayField != null)
				{
					displayValue = displayField;
				}
			}
			return displayValue == null ? string.Empty : displayValue.ToString();
		}

		protected override void DoSaveData(IFormDataController dataController, bool ignoreValidation)
		{
			base.DoSaveData(dataController, ignoreValidation);
			// With no value, the display field is reset to DefaultValue, but only when the data
			// source already has that key.
			if (!HasValue && HasDisplayField && dataController.DataSource.ContainsKey(DisplayField))
			{
				dataController.SetValue(DisplayField, DefaultValue);
			}
		}

		protected override void DoKeyDown(KeyEventArgs e)
		{
			// A Shortcut of None never matches, so such keys go to the base handling.
			if (KeyboardUtils.MatchShortcut(Shortcut, e))
			{
				RaiseShortcutPress();
				e.Handled = true;
			}
			else
			{
				base.DoKeyDown(e);
			}
		}

		protected override bool GetRealIsReadOnly()
		{
			// Setting IsSelectOnly also sets IsReadOnly, but a select-only editor is not treated
			// as read-only here.
			return IsReadOnly && !IsSelectOnly;
		}

		public void ShowSelector()
		{
			DoShowSelector();
		}

		protected override void DoButtonClick()
		{
			// Ignores clicks while a popup is open.
			if (hasPopup)
			{
				return;
			}
			base.DoButtonClick();
			DoShowSelector();
		}

		[TypeConverter(typeof(NullableBoolConverter))]
		public bool? CacheSelectorPage { get; set; }

		private void DoShowSelector()
		{
			// Without a visible button no selector opens, and focus moves on instead.
			if (!IsButtonVisible)
			{
				FocusNext();
				return;
			}
			if (IsReadOnly && !IsSelectOnly)
			{
				return;
			}
			// A SelectorInit handler can cancel the popup.
			if (!DoSelectorInit())
			{
				return;
			}
			if (!string.IsNullOrEmpty(SelectorPage))
			{
				// Set before the form is created so that re-entry is blocked. The catch clears it
				// again so a failed attempt does not leave the editor locked.
				hasPopup = true;
				try
				{
					bool isNew;
					Form popup;

					// An action type takes precedence over caching. A null CacheSelectorPage
					// counts as false, which creates a fresh form.
					if (SelectorPageActionType != null)
					{
						popup = CreateSelectorPageForm();
					}
					else if (CacheSelectorPage ?? false)
					{
						popup = Form.GetCachedForm(SelectorPage, out isNew);
					}
					else
					{
						popup = PageManager.CreateForm(SelectorPage);
					}

					// Handlers are attached on every show and removed by DoPopupClosed, so a
					// cached form does not collect duplicates.
					popup.PageParams = SelectorPageParams;
					popup.ParentForm = Form;
					popup.Loaded += new EventHandler(DoSelectorLoaded);
					popup.Ok += new EventHandler<CancelEventArgs>(DoSelectorSelected);
					popup.Closing += new EventHandler<CancelEventArgs>(DoSelectorClose);
					popup.Failed += new EventHandler(DoSelectorFailed);
					if (BeforePopup != null)
					{
						BeforePopup(popup, new EventArgs());
					}
					popup.ShowModal();
				}
				catch (Exception)
				{
					hasPopup = false;
					throw;
				}
			}
		}

		private Form CreateSelectorPageForm()
		{
			// The type must be a PageAction with a public parameterless constructor. Any other
			// type is instantiated and then rejected with a ControlException naming it.
			object instance = Activator.CreateInstance(SelectorPageActionType);
			if (!(instance is PageAction))
			{
				throw new ControlException("不支持的SelectorPageActionType " + instance.GetType().Name);
			}
			return (instance as PageAction).Form;
		}

		public event EventHandler<SelectorInitEventArgs> SelectorInit;

		public event EventHandler<SelectorLoadedEventArgs> SelectorLoaded;

		public event EventHandler<SelectorSelectedEventArgs> SelectorSelected;

		public event EventHandler<SelectorShortcutPressEventArgs> ShortcutPress;

		private bool DoSelectorInit()
		{
			SelectorInitEventArgs e = new SelectorInitEventArgs(this);
			if (SelectorInit != null)
			{
				SelectorInit(this, e);
			}
			// With no handlers attached, Cancel stays unset and the popup proceeds.
			return !e.Cancel;
		}

		private void DoSelectorLoaded(object sender, EventArgs e)
		{
			if (SelectorLoaded != null)
			{
				SelectorLoadedEventArgs le = new SelectorLoadedEventArgs(this, (Form)sender);
				SelectorLoaded(this, le);
			}
		}

		private void DoSelectorSelected(object sender, CancelEventArgs e)
		{
			Form popup = (Form)sender;
			DoPopupClosed(popup);
			SelectorSelectedEventArgs selectedEvent = new SelectorSelectedEventArgs(this, popup, e);
			// valueSetted is cleared first, so only Value assignments made by SelectorSelected
			// handlers lead to a change notification.
			valueSetted = false;
			DoSelectorSelected(selectedEvent);
		}

		protected virtual void DoSelectorSelected(SelectorSelectedEventArgs e)
		{
			// Cleared before the handlers run. Afterwards focus moves on only if no handler
			// cancelled and FocusNext is set.
			hasPopup = false;
			if (SelectorSelected != null)
			{
				SelectorSelected(this, e);
			}
			CheckRaiseValueChange();
			if (!e.Cancel && e.FocusNext)
			{
				if (IsInPlace)
				{
					PageManager.DisableActiveModalFormRestoreFocus(Form);
				}
				FocusNext();
			}
			// Clears the typed-text flag that DoEnterPressing checks.
			IsTextChanged = false;
		}

		private void DoPopupClosed(Form popup)
		{
			popup.ParentForm = null;
			popup.Loaded -= new EventHandler(DoSelectorLoaded);
			popup.Ok -= new EventHandler<CancelEventArgs>(DoSelectorSelected);
			popup.Closing -= new EventHandler<CancelEventArgs>(DoSelectorClose);
			popup.Failed -= new EventHandler(DoSelectorFailed);
		}

		private void DoSelectorFailed(object sender, EventArgs e)
		{
			Form popup = (Form)sender;
			DoPopupClosed(popup);
			hasPopup = false;
			// A failed cached form is evicted so the next show builds a new one.
			if (CacheSelectorPage ?? false)
			{
				Form.RemoveCachedForm(SelectorPage);
			}
		}

		private void DoSelectorClose(object sender, CancelEventArgs e)
		{
			DoPopupClosed((Form)sender);

			hasPopup = false;
			// Focus returns to the in-place owner when editing in place, otherwise to this editor.
			if (IsInPlace)
			{
				InPlaceOwner.Focus();
			}
			else
			{
				Focus();
			}
		}

		private void CheckRaiseValueChange()
		{
			// The flag is cleared before base.DoChange, so one selection raises one change.
			// Calling the base skips this class's DoChange filter.
			if (valueSetted)
			{
				valueSetted = false;
				base.DoChange();
			}
		}

		private bool valueSetted;

		internal bool IsValueSetted
		{
			get
			{
				return valueSetted;
			}
		}

		protected override void DoChange()
		{
			// Ordinary change notifications pass only with hand input or without a button.
			// Selection changes arrive through CheckRaiseValueChange instead.
			if (AllowHandInput || !IsButtonVisible)
			{
				base.DoChange();
			}
		}

		protected override void DoEnterPressing(EnterPressEventArgs e)
		{
			// Only AutoFocusNext true, with a value and unchanged text, swallows Enter and moves
			// focus. Null or false leaves Enter as it is.
			if (AutoFocusNext.HasValue)
			{
				if (AutoFocusNext == true && HasValue)
				{
					if (!IsTextChanged)
					{
						e.Cancel = true;
						e.FocusNext = true;
					}
					return;
				}
			}
		}

		protected override void DoEnterPressed()
		{
			CheckRaiseValueChange();
		}

		private void RaiseShortcutPress()
		{
			// A ShortcutPress handler can cancel the press. Otherwise it acts as a button click,
			// including the open-popup guard.
			EventHandler<SelectorShortcutPressEventArgs> handler1 = ShortcutPress;
			SelectorShortcutPressEventArgs e = new SelectorShortcutPressEventArgs(this);
			if (handler1 != null)
			{
				handler1(this, e);
			}
			if (!e.Cancel)
			{
				DoButtonClick();
			}
		}

		/// <summary>
		/// lastText is the last value given to the Text setter. textSetted tells whether that
		/// setter ran since focus was gained or the last commit.
		/// </summary>
		private string lastText;
		private bool textSetted;

		protected override void DoGotFocus(RoutedEventArgs e)
		{
			base.DoGotFocus(e);
			textSetted = false;
		}

		/// <summary>
		/// Empty text clears Value and raises a change only if there was a value before. Without
		/// hand input, typed text is discarded: with no value it is cleared, and with a value the
		/// last set text comes back unless Text was just set. Example: value chosen as "Beijing",
		/// user types "Bei" and leaves, so "Beijing" returns.
		/// </summary>
		protected override void DoCommitEdit()
		{
			base.DoCommitEdit();
			bool allowHandInput = AllowHandInput;
			if (string.IsNullOrEmpty(Text))
			{
				object oldValue = Value;
				Value = null;
				if (GetHasValue(oldValue))
				{
					base.DoChange();
				}
			}
			else
			{
				if (!HasValue)
				{
					if (!allowHandInput)
					{
						base.Text = string.Empty;
					}
				}
				else if (!textSetted && !allowHandInput)
				{
					base.Text = lastText;
				}
			}
			textSetted = false;
		}

		#region 属性

		private bool isSelectOnly;

		public bool IsTextChanged
		{
			get
			{
				// A select-only editor never reports typed changes.
				if (IsSelectOnly)
				{
					return false;
				}
				return this.isTextChanged;
			}
			set
			{
				this.isTextChanged = value;
			}
		}

		private object DefaultValue
		{
			get
			{
				return ClientSettings.DefaultSelectorValue;
			}
		}

		public override object Value
		{
			get
			{
				object value;
				// With hand input the typed text is the value. A null result becomes
				// ClientSettings.DefaultSelectorValue.
				if (AllowHandInput)
				{
					value = Text;
				}
				else
				{
					value = _value;
				}
				if (value == null)
				{
					value = DefaultValue;
				}
				return value;
			}
			set
			{
				// _value is always stored, but display and change tracking run only after
				// initialization. An empty new value counts as a change only if the old one was
				// not empty. Otherwise Equals decides. Example: "A" to "A" is no change, while "A"
				// to null is one.
				object old = _value;
				_value = value;
				if (IsInitialized)
				{
					DoValueChanged();
					if (!IsDataBinding)
					{
						valueSetted = ObjectUtils.IsNullOrEmpty(_value) ? !ObjectUtils.IsNullOrEmpty(old) : !_value.Equals(old);
					}
					else
					{
						valueSetted = false;
					}
				}
			}
		}

		private object _value;

		public override string Text
		{
			get
			{
				// Before initialization the text is worked out from _value.
				if (IsInitialized)
				{
					return base.Text;
				}
				else
				{
					return GetDisplayValue();
				}
			}
			set
			{
				// Writes to base.Text inside this class bypass lastText and textSetted.
				base.Text = value;
				lastText = value;
				textSetted = true;
			}
		}

		private bool HasValue
		{
			get
			{
				return GetHasValue(_value);
			}
		}

		private bool GetHasValue(object value)
		{
			// Null and the empty string mean no value. Any other object counts, including 0 and "
			// ".
			if (value == null)
			{
				return false;
			}
			else if (value.GetType() == typeof(string))
			{
				return !string.IsNullOrEmpty((string)value);
			}
			return true;
		}

		private bool HasDisplayField
		{
			get
			{
				// A display field equal to the data field is treated as absent.
				return !string.IsNullOrEmpty(DisplayField) && DisplayField != DataField;
			}
		}

		private string displayField;

		public string DisplayField
		{
			get { return displayField; }
			set { displayField = value; }
		}

		public bool IsSelectOnly
		{
			get
			{
				return isSelectOnly;
			}
			set
			{
				// Clearing IsSelectOnly also clears IsReadOnly.
				isSelectOnly = value;
				IsReadOnly = value;
			}
		}

		private Shortcut shortcut;

		public Shortcut Shortcut
		{
			get { return shortcut; }
			set { shortcut = value; }
		}

		private bool allowHandInput;

		public bool AllowHandInput
		{
			get { return allowHandInput; }
			set { allowHandInput = value; }
		}

		[TypeConverter(typeof(NullableBoolConverter))]
		public bool? AutoFocusNext { get; set; }

		public IHashObject SelectorPageParams
		{
			get { return selectorPageParams; }
			set { selectorPageParams = value; }
		}

		public Type SelectorPageActionType { get; set; }

		public string SelectorPage { get; set; }

		#endregion
	}
}
