/*
 * Abstract base for edit controls that read and write one field, named by DataField, through an
 * IFormDataController. Binding reads the field into Value and raises DataBind. While this runs,
 * IsDataBinding is true and the begin and end hooks wrap the work, so subclasses can tell binding
 * apart from user edits. Saving writes Value back, or the default-aware value of an
 * ISupportsDefaultValue control. Validation runs the Validate event, and commit and force-change
 * state are exposed through IEditControlCommit for subclasses to extend.
 */
using System;
using Galbenia.Windows.Common;
using Galbenia.Windows.Data;

namespace Galbenia.Windows.Controls
{
	public abstract class EditControl : Control, IDataBoundControl, IEditControl, IEditControlCommit, IValidation
	{
		/// <summary>
		/// True only inside IDataBoundControl.DataBind, and cleared in its finally block.
		/// </summary>
		private bool isDataBinding;
		/// <summary>
		/// Read and written through IEditControlCommit.IsForceChanged.
		/// </summary>
		protected bool isForceChanged;

		protected bool IsDataBinding
		{
			get { return isDataBinding; }
		}

		#region Value
		public abstract object Value { get; set; } 
		#endregion

		#region DataField
		private string dataField; 
		public string DataField
		{
			get { return dataField; }
			set { dataField = value; }
		} 
		#endregion

		#region Validate
		public event System.EventHandler<ValidateEventArgs> Validate;
		#endregion

		#region DataBind
		public event System.EventHandler DataBind;
		void IDataBoundControl.DataBind(IFormDataController dataController)
		{
			string name=this.DataField;
			// A control with no DataField is skipped: its Value is not set and DataBind is not
			// raised.
			if(String.IsNullOrEmpty(name)) return;
			object value=dataController.GetValue(name);

			// The flag is set before DoBeginDataBind and cleared after DoEndDataBind. The finally
			// block resets both even if the Value setter or a handler throws.
			this.isDataBinding=true;
			this.DoBeginDataBind();
			try
			{
				this.Value=value;
				EventHandler handler=this.DataBind;
				if (handler!=null)
				{
					handler(this, EventArgs.Empty);
				}

				// The after-bind hook runs last, still inside the binding window.
				if (this is IControlAfterDataBind)
				{
					(this as IControlAfterDataBind).DoAfterDataBind();
				}
			}
			finally
			{
				this.DoEndDataBind();
				this.isDataBinding=false;
			}
		}
		protected virtual void DoBeginDataBind()
		{
		}
		protected virtual void DoEndDataBind()
		{
		} 
		#endregion

		#region SaveData
		void IDataBoundControl.SaveData(IFormDataController dataController, bool ignoreValidation)
		{
			string name=this.DataField;
			if (String.IsNullOrEmpty(name)) return;

			object value;
			if (this is ISupportsDefaultValue)
			{
				// ignoreValidation is passed on as the flag that tells GetValue to recognize the
				// default value.
				bool recognizeDefaultValue=ignoreValidation;
				value=((ISupportsDefaultValue)this).GetValue(recognizeDefaultValue);
			}
			else
			{
				value=this.Value;
			}

			dataController.SetValue(name, value);
			// The subclass hook runs after the field value has already been stored.
			this.DoSaveData(dataController, ignoreValidation);
		}
		protected virtual void DoSaveData(IFormDataController dataController, bool ignoreValidation)
		{
		} 
		#endregion

		#region IValidation

		bool IValidation.Validate(ref string message)
		{
			return this.DoValidate(ref message);
		}

		protected virtual bool DoValidate(ref string message)
		{
			EventHandler<ValidateEventArgs> eh=this.Validate;
			// With no handlers the control counts as valid and message is left unchanged.
			if(eh!=null)
			{
				ValidateEventArgs args=new ValidateEventArgs();
				eh(this, args);

				// All handlers share one args object, so the Result and Message left by the last
				// handler decide the outcome; message is overwritten only on failure.
				if(!args.Result)
				{
					message=args.Message;
				}

				return args.Result;
			}
			return true;
		}

		#endregion

		#region IEditControlCommit
		void IEditControlCommit.CommitEdit()
		{
			this.DoCommitEdit();
		}

		bool IEditControlCommit.IsForceChanged
		{
			get
			{
				return this.isForceChanged;
			}
			set
			{
				this.isForceChanged=value;
			}
		}

		protected virtual void DoCommitEdit()
		{
		}

		bool IEditControlCommit.IsInitialized
        {
			get { return this.IsInitialized; }
		}
		#endregion
	}
}
