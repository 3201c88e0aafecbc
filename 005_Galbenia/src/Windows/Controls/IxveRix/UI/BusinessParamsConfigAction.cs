/*
 * Edits the parameter values of a named business data on behalf of another form. Initialize asks
 * the service for the parameter descriptions and lists them. Picking one shows the editor that
 * matches its Kind and loads the current value from paramValues. For typed parameters it also
 * fills a dropdown with the target form's matching selector edit and its grids. Each value change
 * writes back into paramValues under the parameter's ParamName. Because that is the caller's own
 * object, the caller sees every change.
 */
using System;
using System.Collections.Generic;
using Galbenia.Collections;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Gaml;
using Galbenia.IxveRix.UI.Proxy;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
	public class BusinessParamsConfigAction : PageAction<BusinessParamsConfigForm, BusinessParamsConfigServiceProxy>
	{
		private Form targetForm;
		private string businessDataName;
		/// <summary>
		/// This empty object is replaced by the caller's object in the three-argument constructor;
		/// only the other constructors keep it.
		/// </summary>
		private IHashObject paramValues = new HashObject();

		public BusinessParamsConfigAction(Form form, string businessDataName, IHashObject businessDataParmaValues)
		{
			this.targetForm = form;
			this.businessDataName = businessDataName;
			this.paramValues = businessDataParmaValues;
		}

		public override void Initialize()
		{
			base.Initialize();

			// Each element is expected to be a HashObject carrying DisplayName, Kind, ParamName
			// and TypeName.
			var list = Service.GetBusinessDataParams(this.businessDataName) as object[];
			this.InitUI(list);
		}

		string ph;

		/// <summary>
		/// Set only when a value is saved while the dropdown editor is showing.
		/// </summary>
		internal string BindParamName
		{
			get { return ph; }
			set { ph = value; }
		}

		private void InitUI(object[] list)
		{
			var items = new HashObjectList();
			foreach (var mask in list)
			{
				var row = mask as HashObject;
				items.Add(this.GetItem(row.GetValue<string>("DisplayName"), row));
			}

			Form.lstParams.DataSource = items;
			Form.lstParams.SelectedIndex = 0;
		}

		private IHashObject GetItem(string text, object value)
		{
			var row = new HashObject();
			row["Text"] = text;
			row["Value"] = value;
			return row;
		}

		/// <summary>
		/// Lists the selector edit bound to typeName first, if there is one, and then one entry per
		/// grid. Each entry's value names the control to bind and the grid column's data field,
		/// which is null when no column matches.
		/// </summary>
		private void SetDrpParamDataSource(string typeName)
		{
			var items = new HashObjectList();
			var item = this.FindXWSelectorEditName(typeName);
			if (item != null)
				items.Add(item);

			var grids = this.FindDataGridNames();
			var gridText = "表格";
			int index=1;
			foreach (var gridName in grids)
			{
				var dataField = this.FindColumnDataField(gridName, typeName);
				var value = new HashObject(
					new string[] { "BindControl", "BindDataField" },
					new object[]{gridName,dataField}
					);
				
				items.Add(this.GetItem(gridText, value));
				// The labels grow cumulatively: the first grid is "表格", the second "表格1" and the
				// third "表格12".
				gridText += index;
				index++;
			}

			Form.drpParamValue.DataSource = items;
			Form.drpParamValue.SelectedIndex = 0;
		}


		/// <summary>
		/// Returns the first XWSelectorEdit of the given type. Its BindDataField is null because
		/// the control itself holds the value.
		/// </summary>
		private IHashObject FindXWSelectorEditName(string typeName)
		{
			var item = new HashObject();
			foreach (var cc in targetForm.Controls)
			{
				if (cc is XWSelectorEdit)
				{
					var c = cc as XWSelectorEdit;
					if (c.TypeName != typeName)
						continue;

					item["Text"] = c.Label;
					item["Value"] = new HashObject(new string[] { "BindControl", "BindDataField" }, new object[] { c.Name, null });
					return item;
				}
			}
			return null;
		}

		private IList<string> FindDataGridNames()
		{
			IList<string> items = new List<string>();
			foreach (var cc in targetForm.Controls)
			{
				if (cc is DataGrid)
				{
					items.Add(cc.Name);
				}
			}
			return items;
		}


		/// <summary>
		/// Returns the DataField of the first XWSelectorColumn with the given type name, or null.
		/// </summary>
		private string FindColumnDataField(string gridName, string typeName)
		{
			var grid = targetForm.FindControl<DataGrid>(gridName);
			if (grid == null) return null;

			foreach (var column in grid.ColumnsInternal)
			{
				if (!(column is XWSelectorColumn))
				{
					continue;

				}

				{
					var c = column as XWSelectorColumn;
					if (c.TypeName == typeName)
						return c.DataField;
				}
			}
			return null;
		}

		private void SetParamName()
		{
			if (Form.lstParams.Value == null) return;

			var row = Form.lstParams.Value as HashObject;
			// Kind 0 uses the text editor, 1 the number editor and 2 the dropdown. Any other value
			// hides all three.
			var kind = row.GetValue<int>("Kind");
			Form.edtParamValue.IsVisible = (kind == 0);
			Form.numParamValue.IsVisible = (kind == 1);
			Form.drpParamValue.IsVisible = (kind == 2);
			var fieldName = row.GetValue<string>("DisplayName");
			Form.edtParamValue.Label = fieldName;
			Form.drpParamValue.Label = fieldName;
			Form.numParamValue.Label = fieldName;
			var paramName = row.GetValue<string>("ParamName");
			// Values load only into visible editors. The dropdown gets its items below and is not
			// given a value here.
			SetEditBaseValue(Form.edtParamValue, paramName);
			SetEditBaseValue(Form.numParamValue, paramName);
			var typeName = row.GetValue<string>("TypeName");
			if (!string.IsNullOrEmpty(typeName))
				SetDrpParamDataSource(typeName);
		}

		private void SetEditBaseValue(EditBase editBase, string paramName)
		{
			if (editBase.IsVisible)
				editBase.Value = paramValues.GetValue<object>(paramName);
		}

		/// <summary>
		/// Checks the editors in a fixed order. When none is visible it falls back to the number
		/// editor.
		/// </summary>
		private EditBase GetParamEdit()
		{
			if (Form.edtParamValue.IsVisible)
				return Form.edtParamValue;
			if (Form.drpParamValue.IsVisible)
				return Form.drpParamValue;
			if (Form.numParamValue.IsVisible)
				return Form.numParamValue;

			return Form.numParamValue;
		}

		private void SetParamValue()
		{
			var row = Form.lstParams.Value;
			if (row == null) return;

			var rowObj = row as HashObject;
			var editBase = GetParamEdit();
			var paramName = rowObj.GetValue<string>("ParamName");
			if (Form.drpParamValue.IsVisible)
			{
				BindParamName = paramName;
			}
			paramValues[paramName] = editBase.Value;
		}

		internal void DoParamNameChange(object sender, EventArgs e)
		{
			SetParamName();
		}

		internal void DoParamValueChange(object sender, EventArgs e)
		{
			SetParamValue();
		}

		/// <summary>
		/// Running both steps on load shows the right editor and at once stores its value in
		/// paramValues.
		/// </summary>
		internal void DoLoaded(object sender, EventArgs e)
		{
			this.SetParamName();
			this.SetParamValue();
		}




		public BusinessParamsConfigAction(BusinessParamsConfigForm form) : base(form) { }

		public BusinessParamsConfigAction() { }

		protected override BusinessParamsConfigForm CreateForm()
		{
			return GamlReader.LoadForm<BusinessParamsConfigForm>("IxveRix/UI/BusinessParamsConfig.gaml");
		}
	}
}
