/*
 * Base for controls whose Value is tied, through DataField, to a field of a form data controller.
 * DataBind copies the field into Value and raises the DataBind event. SaveData writes Value back
 * and then calls DoSaveData. Validate consults the Validate handlers. An empty DataField makes
 * both data calls do nothing.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Resources;
using Galbenia.Windows.Data;

namespace Galbenia.Windows.Controls.Primitives
{
	public abstract class EditControl : Control, IDataBoundControl, IEditControl, IValidation
	{
		private bool isDataBinding;

		public abstract object Value
		{
			get;
			set;
		}

		private string dataField;

		public string DataField
		{
			get
			{
				return dataField;
			}
			set
			{
				dataField = value;
			}
		}

		private EventHandler<ValidateEventArgs> m_Validate;
		public event EventHandler<ValidateEventArgs> Validate
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_Validate += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_Validate -= value;
			}
		}

		private EventHandler m_DataBind;
		public event EventHandler DataBind
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_DataBind += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_DataBind -= value;
			}
		}

		void IDataBoundControl.DataBind(IFormDataController dataController)
		{
			string dataField = this.DataField;
			if (string.IsNullOrEmpty(dataField)) return;

			object value = dataController.GetValue(dataField);
			// IsDataBinding is true only while Value is set from data and the DataBind handlers
			// run; the finally block clears it even when the setter throws.
			isDataBinding = true;
			try
			{
				this.Value = value;
				EventHandler handler = m_DataBind;
				if (handler != null)
				{
					handler(this, EventArgs.Empty);
				}
			}
			finally
			{
				isDataBinding = false;
			}
		}

		protected bool IsDataBinding
		{
			get
			{
				return isDataBinding;
			}
		}

		void IDataBoundControl.SaveData(IFormDataController dataController, bool ignoreValidation)
		{
			string dataField = this.DataField;
			if (string.IsNullOrEmpty(dataField)) return;

			object value;
			if (this is ISupportsDefaultValue)
			{
				// Controls that support a default value receive the ignoreValidation flag and
				// choose the value to save themselves.
				bool validationFailed = ignoreValidation;
				value = ((ISupportsDefaultValue)this).GetValue(validationFailed);
			}
			else
			{
				value = Value;
			}

			dataController.SetValue(dataField, value);

			DoSaveData(dataController, ignoreValidation);
		}

		protected virtual void DoSaveData(IFormDataController dataController, bool ignoreValidation)
		{
		}

		bool IValidation.Validate(ref string message)
		{
			return DoValidate(ref message);
		}

		protected virtual bool DoValidate(ref string message)
		{
			EventHandler<ValidateEventArgs> handler = m_Validate;
			if (handler != null)
			{
				// All handlers share one args object, so the Result and Message left by the last
				// handler to write them decide the outcome. The message is changed only on
				// failure.
				ValidateEventArgs e = new ValidateEventArgs();
				handler(this, e);
				if (!e.Result) {
					message = e.Message;
				}
				return e.Result;
			}
			return true;
		}
	}
}
