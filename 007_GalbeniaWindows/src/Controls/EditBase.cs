/*
 * Abstract edit control that adds Change and KeyPress events and report output to EditControl. A
 * change goes through DoChange: the control is revalidated on its own through its Form, and Change
 * is raised only if that check passes. For a standalone data-bound control, the form's own change
 * notification is raised as well. A key press is turned into a character through KeyboardUtils and
 * raised as KeyPress before the base key handling runs.
 */
using System;
using Galbenia.Windows.Common;
using System.Windows.Input;
using Galbenia.Windows.Gaml;
using Galbenia.Windows.Data;

namespace Galbenia.Windows.Controls
{
	public abstract class EditBase : EditControl, IReportControl
	{
		public event EventHandler Change;
		public event EventHandler<KeyPressEventArgs> KeyPress;

		#region Text
		public abstract string Text { get; set; }
		#endregion

		protected override void Initialize()
		{
			base.Initialize();
		}

		#region ReportField
		private string reportField; 
		public string ReportField
		{
			get { return reportField; }
			set { reportField = value; }
		} 
		#endregion

		#region ReportVisible
		private bool isReportVisible=true; 
		public bool ReportVisible
		{
			get { return this.isReportVisible; }
			set { this.isReportVisible = value; }
		} 
		#endregion

		#region IReportControl
		/// <summary>
		/// The interface property forwards to the overridable GetReportText, so subclasses can
		/// report something other than Text.
		/// </summary>
		string IReportControl.ReportText
		{
			get { return this.GetReportText(); }
		}
		protected virtual string GetReportText()
		{
			return this.Text;
		} 
		#endregion

		protected virtual void DoChange()
		{
			// A failed check stops here, so neither this control's Change nor the form's change is
			// raised.
			if(!this.Revalidate()) return;
			this.RaiseChange();
		}

		public void RaiseChange()
		{
			EventHandler handler = this.Change;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}

			// The form is told of the change only if the control is not in place, has a DataField
			// and is not an IChildControl.
			if (!this.IsInPlace && !String.IsNullOrEmpty(this.DataField) && !(this is IChildControl))
			{
				this.Form.RaiseChange();
			}
		}

		private bool Revalidate()
		{
			//采用“单控件检查”，从而避免非本控件引起的验证错误。
			//一定要紧靠改值控件提示验证错误，而且要提供论证消息，才行。否则用户无法修改（其他满足验证也无法修改）

			if (this.IsInPlace) return true;
			if (this is IChildControl) return true;
			// In-place and child controls return true before this point, so their changes are
			// never blocked by validation.
			return this.Form.RevalidateControl(this);
		}

		#region OnKeyDown, KeyPress
		protected override void DoKeyDown(System.Windows.Input.KeyEventArgs e)
		{
			// Keys with no character give null, and KeyPress is then not raised for them.
			System.Nullable<Char> keyChar= KeyboardUtils.KeyToChar(e);
			if(keyChar.HasValue)
			{
				this.DoKeyPress(new KeyPressEventArgs(e, keyChar.Value));
			}

			// Base key handling runs only while e is still not marked handled.
			if(!e.Handled)
			{
				base.DoKeyDown(e);
			}
		}
		protected virtual void DoKeyPress(KeyPressEventArgs e)
		{
			EventHandler<KeyPressEventArgs> handler=this.KeyPress;
			if(handler!=null)
			{
				handler(this, e);
			}
		} 
		#endregion
	}
}
