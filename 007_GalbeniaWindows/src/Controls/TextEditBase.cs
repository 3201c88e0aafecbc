/*
 * Text edit control that works through a TextBox template part. Until Initialize finds that part,
 * Text is held in a field. Afterwards it is read from the box and trimmed, and when
 * NeedFilterChars allows, it is checked for filtered characters and byte length, with errors
 * reported to the form. Focus events track whether the text changed and was checked, so losing
 * focus runs the check at most once and raises Change only after an edit. Enter presses pass
 * through a cancelable pre-step, the check, the EnterPress handlers and a post-step. Required adds
 * an emptiness test before the Validate handlers run.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel;
using Galbenia.Windows.Common;
using Galbenia.Common;

namespace Galbenia.Windows.Controls
{
	[TemplatePart(Name = "InnerControl", Type = typeof(System.Windows.Controls.TextBox))]
	public class TextEditBase : EditBase, ITextEditControl, IEditControlSetReadOnly
	{
		public static readonly DependencyProperty IsReadOnlyProperty =
			DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(TextEditBase), new PropertyMetadata(false, (d, e) => ((TextEditBase)d).IsReadOnly = (bool)e.NewValue));

		private EventHandler<EnterPressEventArgs> m_EnterPress;
		public event EventHandler<EnterPressEventArgs> EnterPress
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_EnterPress += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_EnterPress -= value;
			}
		}

		protected System.Windows.Controls.TextBox textBox;

		protected override void Initialize()
		{
			base.Initialize();

			// The InnerControl part must be a TextBox, because the next line dereferences the
			// result of this cast.
			textBox = innerControl as System.Windows.Controls.TextBox;
			textBox.MaxLength = GetMaxLength();
			textBox.IsReadOnly = IsReadOnly;

			textBox.TextChanged += ((sender, e) =>
			{
				DoTextChanged();
			});
			// Only the InnerTextEdit part reports double clicks; a plain TextBox part has none.
			Primitives.InnerTextEdit innerTextEdit = textBox as Primitives.InnerTextEdit;
			if (innerTextEdit != null)
			{
				innerTextEdit.DoubleClick += (sender, e) => DoDoubleClick();
			}

			// Pushes any text set before the template was applied into the new box.
			RefreshText();
			RefreshStyle();
		}

		protected bool isTextChanged;
		protected virtual void DoTextChanged()
		{
			// Any TextChanged counts, including text written by RefreshText, since setting
			// TextBox.Text raises that event.
			isTextChanged = true;
			RaiseTextChanged();
		}

		protected override void DoGotFocus(RoutedEventArgs e)
		{
			base.DoGotFocus(e);
			// Resetting both flags on focus means the next lost focus raises Change only for
			// changes made while focused. It also runs the check unless a Text read already ran it
			// in between.
			isTextChanged = false;
			DoSelectAllOnGotFocus();

			isTextChecked = false;
		}

		protected override void DoLostFocus(RoutedEventArgs e)
		{
			if (!isTextChecked)
			{
				NonInPlaceValidate();
			}
			base.DoLostFocus(e);
			// Change fires after the base lost-focus handling, and only if the text changed during
			// this focus.
			if (isTextChanged)
			{
				DoChange();
			}
		}

		protected internal override void DoFocus()
		{
			base.DoFocus();

			if (textBox != null)
			{
				textBox.SelectAll();
			}
		}

		/// <summary>
		/// Routes through InternalDoEnterPress, which is protected internal and so can also be
		/// called from elsewhere in the assembly.
		/// </summary>
		protected override void DoEnterPress(EnterPressEventArgs e)
		{
			InternalDoEnterPress(e);
		}

		/// <summary>
		/// DoEnterPressing runs first; when it cancels, the text is not validated and no EnterPress
		/// handler runs, and focus moves on only if it left FocusNext set. Otherwise the text is
		/// validated, the handlers run, and DoEnterPressed follows.
		/// </summary>
		protected internal virtual void InternalDoEnterPress(EnterPressEventArgs e)
		{
			DoEnterPressing(e);
			if (e.Cancel)
			{
				if (e.FocusNext)
				{
					FocusNext();
				}
				return;
			}

			NonInPlaceValidate();

			EventHandler<EnterPressEventArgs> handler = m_EnterPress;
			if (handler != null)
			{
				handler(this, e);
			}
			DoEnterPressed();
		}

		protected virtual void DoEnterPressing(EnterPressEventArgs e)
		{
		}

		protected virtual void DoEnterPressed()
		{
		}

		public override object Value
		{
			get
			{
				return Text;
			}
			set
			{
				// Null stays null, and any other value becomes its ToString; for example, 42 gives
				// "42".
				Text = (value == null) ? null : value.ToString();
			}
		}

		public override string Text
		{
			get
			{
				return GetText();
			}
			set
			{
				SetText(value);
			}
		}
		private string text = string.Empty;
		protected virtual string GetText()
		{
			// Before Initialize, the stored text is returned untrimmed and unchecked.
			if (textBox == null) return this.text;
			// For example, "  abc " is returned and checked as "abc".
			string text = textBox.Text.Trim();
			CheckTextValid(text);
			return text;
		}

		protected virtual void SetText(string value)
		{
			text = value;
			RefreshText();
		}

		/// <summary>
		/// Reads the text once so that its instant checks run; read-only and disabled boxes are not
		/// checked.
		/// </summary>
		protected void ValidateText()
		{
			GetText();
		}

		private void NonInPlaceValidate()
		{
			if (!IsInPlace)
			{
				// In-place editors skip this read, so the check does not run for them here.
				GetText();
			}
		}

		/// <summary>
		/// Stores the text and shows it, without going through SetText, so overrides of SetText
		/// can use it to show a formatted value.
		/// </summary>
		protected void RefreshText(string text)
		{
			this.text = text;
			RefreshText();
		}

		private void RefreshText()
		{
			if (textBox != null)
			{
				textBox.Text = text ?? string.Empty;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return (bool)GetValue(IsReadOnlyProperty);
			}
			set
			{
				SetValue(IsReadOnlyProperty, value);
				if (textBox != null)
				{
					textBox.IsReadOnly = value;
				}
			}
		}

		/// <summary>
		/// 只读时仍然引发回车事件（表格的单元格编辑时设置；本控件只读时回车总会引发）
		/// </summary>
		public bool AllowRaiseEnterPressIfReadOnly { get; set; }

		private string filterChars;

		/// <summary>
		/// 要过滤的字符。未设置（null）时从ClientSettings.EditFilterChars中读取；
		/// 设为String.Empty时不过滤任何字符。
		/// </summary>
		public string FilterChars
		{
			get
			{
				return filterChars ?? ClientSettings.EditFilterChars;
			}
			set
			{
				filterChars = value;
			}
		}

		private bool isTextChecked;

		private void CheckTextValid(string text)
		{
			// Runs only when a subclass returns true from NeedFilterChars and the box is editable
			// and enabled; isTextChecked is set only in that case.
			if (NeedFilterChars() && !IsReadOnly && IsEnabled)
			{
				isTextChecked = true;

				string message = null;
				if (!DoInstantValidate(text, ref message))
				{
					Form.ErrorAbort(message, this);
				}
				else
				{
					Form.ClearErrors(this);
				}
			}
		}

		private bool DoInstantValidate(string text, ref string message)
		{
			// Empty text passes here; Required is enforced in DoValidate.
			if (string.IsNullOrEmpty(text)) return true;

			string filterChars = this.FilterChars;

			if (!string.IsNullOrEmpty(filterChars))
			{
				foreach (char ch in text)
				{
					// The first filtered character in text order is the one named in the message.
					if (filterChars.IndexOf(ch) >= 0)
					{
						message = "输入的文字中含有本系统所不允许的非法字符“" + ch + "”！" + "\n" +
								"请重新输入或换用别的字符代替。";

						return false;
					}
				}
			}

			// A MaxByteLength of zero or less turns the byte-length check off.
			if (MaxByteLength > 0)
			{
				int byteLength = StringUtils.GetByteLength(text);
				if (byteLength > MaxByteLength)
				{
					message = "输入内容的长度（" + byteLength + "）超过了 " + MaxByteLength + " 个字符（一个汉字算两个字符）";
					return false;
				}
			}

			return true;
		}

		protected virtual bool NeedFilterChars()
		{
			return false;
		}

		#region InputMethod

		protected void SetIsInputMethodEnabled(bool value)
		{
			// Acts on the inner TextBox that Initialize sets.
			System.Windows.Input.InputMethod.SetIsInputMethodEnabled(textBox, value);
		}

		protected void DisableInputMethod()
		{
			SetIsInputMethodEnabled(false);
		}

		#endregion InputMethod


		public void Select(int start, int length)
		{
			if (textBox != null)
			{
				textBox.Select(start, length);
			}
		}

		public void SelectAll()
		{
			if (textBox != null)
			{
				textBox.SelectAll();
			}
		}

		public string SelectedText
		{
			get
			{
				return textBox != null ? textBox.SelectedText : string.Empty;
			}
			set
			{
				if (textBox != null)
				{
					textBox.SelectedText = value;
				}
			}
		}

		public int SelectionLength
		{
			get
			{
				return textBox != null ? textBox.SelectionLength : 0;
			}
			set
			{
				if (textBox != null)
				{
					textBox.SelectionLength = value;
				}
			}
		}

		public int SelectionStart
		{
			get
			{
				return textBox != null ? textBox.SelectionStart : 0;
			}
			set
			{
				if (textBox != null)
				{
					textBox.SelectionStart = value;
				}
			}
		}

		private bool isRequired;
		public bool Required
		{
			get
			{
				return isRequired;
			}
			set
			{
				isRequired = value;
			}
		}

		protected override bool DoValidate(ref string message)
		{
			bool isValid = true;
			if (Required)
			{
				object value = Value;
				// Only null or an empty string fails. Since Text is trimmed, "   " also fails, and
				// non-string values pass.
				if (value == null)
				{
					isValid = false;
				}
				else if (value is string)
				{
					isValid = !string.IsNullOrEmpty((string)value);
				}

				if (!isValid)
				{
					// For example, the label "*Name" gives the caption "Name"; an empty label
					// falls back to ReportField.
					string caption = Label;
					if (!string.IsNullOrEmpty(caption))
					{
						caption = caption.Trim('*');
					}
					if (string.IsNullOrEmpty(caption))
					{
						caption = ReportField;
					}

					message = string.Format("请{0}“{1}”", GetInputAction(), caption);
				}
			}
			// The Validate handlers run only after the Required check has passed.
			return isValid ? base.DoValidate(ref message) : false;
		}

		/// <summary>
		/// Supplies the verb placed in the Required message; subclasses can override it.
		/// </summary>
		protected virtual string GetInputAction()
		{
			return "输入";
		}

		private int maxLength;
		private int GetMaxLength()
		{
			// For example, MaxLength 0 and MaxByteLength 20 give the TextBox a limit of 20
			// characters, while the instant check counts bytes.
			return (maxLength > 0) ? maxLength : MaxByteLength;
		}

		public int MaxLength
		{
			get
			{
				return maxLength;
			}
			set
			{
				maxLength = value;
				// Before initialization only the field changes, and Initialize applies the limit
				// later.
				if (IsInitialized)
				{
					textBox.MaxLength = GetMaxLength();
				}
			}
		}

		private int maxByteLength;
		public int MaxByteLength
		{
			get
			{
				return maxByteLength;
			}
			set
			{
				// The TextBox's limit takes this value only in Initialize or when MaxLength is
				// set; setting MaxByteLength alone changes only the instant byte check.
				maxByteLength = value;
			}
		}

		/// <summary>
		/// Called each time the box gets focus; the whole text is selected so typing replaces it.
		/// </summary>
		protected virtual void DoSelectAllOnGotFocus()
		{
			SelectAll();
		}

		/// <summary>
		/// Called when the inner box is double-clicked.
		/// </summary>
		protected virtual void DoDoubleClick()
		{
		}

		/// <summary>
		/// Whether the box is read-only for every purpose; subclasses that set IsReadOnly only to
		/// stop typing return false here.
		/// </summary>
		protected virtual bool GetRealIsReadOnly()
		{
			return IsReadOnly;
		}

		private string hhHint;
		/// <summary>
		/// 旧窗体里使用的提示文本（截断前的完整标题）。
		/// </summary>
		public string HHHint
		{
			get
			{
				return hhHint;
			}
			set
			{
				hhHint = value;
			}
		}

		private string typeName;
		/// <summary>
		/// Type name of the edit; DoTypeNameChanged runs only when the name really changes.
		/// </summary>
		public string TypeName
		{
			get
			{
				return typeName;
			}
			set
			{
				if (typeName != value)
				{
					typeName = value;
					DoTypeNameChanged();
				}
			}
		}

		protected virtual void DoTypeNameChanged()
		{
		}

		#region 文本改变事件

		/// <summary>
		/// 文本改变时发生
		/// </summary>
		public event EventHandler TextChanged;

		private void RaiseTextChanged()
		{
			EventHandler handler = TextChanged;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		#endregion
	}
}
