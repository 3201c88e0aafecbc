/*
 * A selector whose button opens a modal selection page for a project data type and writes the
 * picked row back to its editor. The type number comes from the trailing digits of the owning
 * edit's TypeName. The page's Ok event feeds DoSelectorSelected, which fills either a standalone
 * editor or the owning grid's selected row.
 */
namespace Galbenia.Windows.Controls.Editors
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Galbenia.Collections;
    using Galbenia.Windows.Controls.IxveRix.UI;

    /// <summary>
    /// 表示项目自定义数据选择器。
    /// </summary>
    internal class XWSelfDataSelector : XWSelector
    {
        /// <summary>
        /// 数据类型编号。
        /// </summary>
        private int selfDataTypeId;

		/// <summary>
		/// 构造函数。
		/// </summary>
		public XWSelfDataSelector()
		{
			DefaultDataField = "typeid";
			DefaultDisplayField = "fullname";
			DefaultAutoFocusNext = true;
			DefaultSelectorPageActionType = typeof(XWSelfDataSelectorPageAction);
		}

		/// <summary>
		/// 构造函数。
		/// </summary>
		/// <param name="selfDataTypeId">数据类型编号</param>
		public XWSelfDataSelector(int selfDataTypeId)
		{
			this.selfDataTypeId = selfDataTypeId;
		
		}

		/// <summary>
		/// Called when the <see cref="E:Galbenia.Windows.Controls.Editors.XWSelfDataSelector.ButtonClick"/> event is thrown.
		/// </summary>
		protected override void DoButtonClick()
		{
			base.DoButtonClick();

			SelectorEdit edit = this.OwningEdit;
			//取类型编号
			string typeName = edit.TypeName;
			string typeId = "";
			// Collects digits from the end of TypeName back to the first non-digit; for
			// "SelfData12" it yields "12". A name without trailing digits leaves the string empty,
			// and Convert.ToInt32 then throws FormatException.
			for (int i = typeName.Length - 1; i >= 0; i--)
			{
				if (!char.IsNumber(typeName[i]))
					break;
				else
					typeId = typeName[i] + typeId;
			}
			int selfTypeId = Convert.ToInt32(typeId);
			XWSelfDataSelectorPageAction action = new XWSelfDataSelectorPageAction(selfTypeId);
			action.ExecuteModal();

			// The handler marks the result to move focus to the next field without cancelling,
			// then writes the selection through DoSelectorSelected.
			action.Form.Ok += (sender, e) =>
			{
				SelectorSelectedEventArgs args = new SelectorSelectedEventArgs(edit, action.Form, e);
				args.FocusNext = true;
				args.Cancel = false;

				this.DoSelectorSelected(args);
			};
		}

		/// <summary>
		/// Called when the <see cref="E:Galbenia.Windows.Controls.Editors.XWSelfDataSelctor.SelectorSelected"/> event is thrown.
		/// </summary>
		///<param name="e">自定义表选择结果事件参数。</param>
		/// <returns>
		/// 选择的表数据对象。
		/// </returns>
		protected override object DoSelectorSelected(SelectorSelectedEventArgs e)
		{
			base.DoSelectorSelected(e);

			//设置编辑器的值和编辑器前端显示
			IHashObject rowData = (e.Form.Action as ISelectSinglePageAction).SelectedRowData;
			// These literal keys must be present in the picked row, matching the default data and
			// display fields set in the parameterless constructor.
			string typeid = rowData["typeid"].ToString();
			string fullname = rowData["fullname"].ToString();
			XWGrid owningGrid = this.OwningGrid;
			if (owningGrid == null)
			{
				XWSelectorEdit edit = (XWSelectorEdit)e.Edit;
				edit.Form.DataController.SetValue(edit.DisplayField, fullname);
				edit.Text = fullname;
				edit.Value = typeid;
			}
			else
			{
				XWSelectorColumn column = this.OwningColumn;
				// With no selected row a new row object is created. Its data field receives typeid
				// and its display field receives fullname.
				IHashObject hob = owningGrid.SelectedRowData ?? owningGrid.CreateRowData();
				hob[column.DataField] = typeid;
 				hob[column.DisplayField] = fullname;
				// Every column of the picked row is copied with the data field as a prefix; for
				// example, data field "ctype" and key "fullname" become "ctype_fullname".
				foreach (string key in rowData.Keys)
				{
					hob[column.DataField + "_" + key] = rowData[key];
				}

				owningGrid.ModifySelectedRowData(hob);
			}
			return rowData;
		}
	}
}
