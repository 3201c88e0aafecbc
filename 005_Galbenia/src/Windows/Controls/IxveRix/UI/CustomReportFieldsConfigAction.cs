/*
 * Drives a dialog that edits one field row of a custom report grid. Initialize reads the type
 * catalogue from ServerContext, then OnInit fills the number type, type name and data type lists
 * and shows the selected row. Picking any type name after the first entry turns the caption into a
 * dropdown of that type's display fields and fixes the data type from the first field; the first
 * entry keeps free text entry. Sure_Click writes the edited values back into the grid's selected
 * row and closes the form.
 */
using System;
using Galbenia.Collections;
using Galbenia.Windows.Gaml;
using Galbenia.Net;
using Galbenia.Windows;
using Galbenia.Windows.Controls.Primitives;
using Galbenia.IxveRix.Script.Proxy;
using System.Windows;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
	public class CustomReportFieldsConfigAction : PageAction<CustomReportFieldsConfigForm, Galbenia.IxveRix.UI.Proxy.CustomReportFieldsConfigServiceProxy>
	{
        /// <summary>
        /// Label for the first type name entry, under key "0"; a row whose TypeNameName equals it
        /// is edited in free text mode.
        /// </summary>
        private const string STR_NonBaseInfo = "非基本信息";
		public override void Initialize()
		{
			base.Initialize();
            // typeNames must be set before OnInit, because TypeNameDataBind and TypeName_Change
            // read it.
            typeNames = (IHashObject)ServerContext["TypeName"];

			OnInit();
		}
        //构造函数
        public CustomReportFieldsConfigAction(DataGrid dataGrid):this()
        {
            // The grid must be supplied here, since OnInit reads its SelectedRowData and
            // Sure_Click writes into it.
            this.dataGrid = dataGrid;
        }

        private DataGrid dataGrid;
        IHashObject typeNames;
        //保存
        internal void Sure_Click(object sender, EventArgs e)
        {
            IHashObject dataSource = Form.SaveData();
            // Visibility is stored as the string "true" or "false", not as a bool.
            dataSource["IsVisible"] = Form.isVisible.IsChecked ? "true" : "false";
            dataSource["TypeNameName"] = Form.typeName.Text;
            // numberType is only visible when the data type is Number (index 2), so TypeName keeps
            // its loaded value for other data types.
            if (Form.numberType.IsVisible)
            {
                dataSource["TypeName"] = Form.numberType.Value;
            }
            // In free text mode the typed caption is saved; otherwise the text of the chosen
            // display field is saved.
            dataSource["Caption"] = Form.textCaption.IsVisible ? Form.textCaption.Text : Form.caption.Text;

            dataGrid.ModifySelectedRowData(dataSource);
            Form.Close();
        }

        private void OnInit()
        {
            NumberTypeDataBind();

            TypeNameDataBind();
            DataTypeDataBind();

            // The lists are bound before the row is shown, so its values have entries to select.
            Form.DataSource = dataGrid.SelectedRowData;

            // For a free text row, the number type is chosen from the row's TypeName, and the type
            // name is forced back to its first entry.
            if (dataGrid.SelectedRowData!=null&&STR_NonBaseInfo.Equals(dataGrid.SelectedRowData.GetValue<string>("TypeNameName")))
            {
                SetNumberTypeSelectedIndex(Form.numberType.DataSource as IHashObject, dataGrid.SelectedRowData.GetValue<string>("TypeName"));
                Form.typeName.SelectedIndex = 0;
            }
            // Both handlers are called by hand so that visibility and enabled states match the
            // loaded row.
            TypeName_Change(null,null);
            DataType_Change(null,null);
        }
        private void TypeNameDataBind()
        {
            IHashObject temp = new HashObject();
            // Added first so that index 0 always means free text mode, which TypeName_Change
            // tests.
            temp.Add("0", STR_NonBaseInfo);
            foreach (var item in typeNames.Keys)
            {
                temp.Add(item,((IHashObject)typeNames[item]).GetValue<string>("DisplayName"));
                // A type with no DisplayName is shown as an empty string instead of null.
                if (temp[item] == null)
                {
                    temp[item] = "";
                }
            }
            Form.typeName.DataSource = temp;
            Form.typeName.SelectedIndex = 0;
        }
        void NumberTypeDataBind()
        {
            IHashObject numberType = (IHashObject)ServerContext["NumberType"];
            // Adds a "none" entry under the empty key; a row that is not Number selects index
            // Count - 1, taken as this added entry.
            numberType.Add("", "无");
            Form.numberType.DataSource = numberType;
            IHashObject dataSource = dataGrid.SelectedRowData;
            if (dataSource!=null&&dataSource.GetValue<string>("DataType") == "Number")
            {
                SetNumberTypeSelectedIndex(numberType, dataSource.GetValue<string>("TypeName"));
            }
            else
            {
                Form.numberType.SelectedIndex = numberType.Count - 1;
            }
        }
        /// <summary>
        /// Walks the keys in enumeration order and selects the position of the first key equal to
        /// typeName. For example, keys A, B and "" with typeName "B" give index 1. With no match
        /// the selection is left unchanged.
        /// </summary>
        private void SetNumberTypeSelectedIndex(IHashObject temp, string typeName)
        {
            int i = 0;
            foreach (var item in temp.Keys)
            {
                if (item.Equals(typeName))
                {
                    Form.numberType.SelectedIndex = i;
                    break;
                }
                i++;
            }
        }

        internal void TypeName_Change(object sender, EventArgs e)
        {
            Form.showFieldName.IsEnabled = false;
            // Index 0 is free text mode and -1 means nothing is selected; both take the else
            // branch.
            if (Form.typeName.SelectedIndex != 0 && Form.typeName.SelectedIndex!=-1)
            {
                IHashObject temp = (IHashObject)typeNames[Form.typeName.Value.ToString()];
                object[] displayFields = (object[])temp["DisplayFields"];
                Form.caption.DataTextField = "Caption";
                Form.caption.DataValueField = "DataField";
                Form.caption.DataSource = displayFields;
                Form.caption.Tag = displayFields;
                IHashObject ihash;
                for (int i = 0; i < displayFields.Length; i++)
                {
                    ihash = (IHashObject)displayFields[i];
                    if (ihash.GetValue<string>("Caption", "")==Form.textCaption.Text)
                    {
                        // The lambda captures i, and break leaves it unchanged, so the deferred
                        // call selects the matching field.
                        Form.Dispatcher.BeginInvoke(delegate() { Form.caption.SelectedIndex = i; Form.showFieldName.Text = Form.caption.Value.ToString(); });
                        break;
                    }
                }
                // Falls back to the first field and runs Caption_Change so that showFieldName and
                // textCaption follow it.
                if (Form.caption.SelectedIndex == -1 && displayFields.Length > 0)
                {
                    Form.caption.SelectedIndex = 0;
                    Caption_Change(Form.caption, e);
                }
                SetDataTypeByDataField(displayFields);
                Form.showFieldName.IsVisible = true;
                // The data type comes from the chosen field, so the user cannot change it here.
                Form.dataType.IsEnabled = false;
                Form.numberType.IsVisible = false;
                Form.textCaption.IsVisible = false;
                Form.caption.IsVisible = true;
            }
            else
            {
                Form.showFieldName.IsVisible = false;
                Form.typeName.SelectedIndex = 0;
                Form.dataType.IsEnabled = true;
                Form.textCaption.IsVisible = true;
                Form.caption.IsVisible = false;
            }

        }

        private void SetDataTypeByDataField(object[] list)
        {
            // An empty field list leaves the data type as it was.
            if (list.Length == 0)
            {
                return;
            }
            IHashObject temp = (IHashObject)list[0];
            // Only the first field's FiledType decides; parsing ignores case, and Enum.Parse
            // throws on a null or unknown name.
            switch ((XWFieldType)Enum.Parse(typeof(XWFieldType), temp.GetValue<string>("FiledType"), true))
            {
                case XWFieldType.Text:
                    // Indices follow the order in DataTypeDataBind: 1 String, 2 Number, 3
                    // DateTime, 0 Unknown.
                    Form.dataType.SelectedIndex = 1;
                    break;
                case XWFieldType.Number:
                    Form.dataType.SelectedIndex = 2;
                    break;
                case XWFieldType.Date:
                    Form.dataType.SelectedIndex = 3;
                    break;
                default:
                    Form.dataType.SelectedIndex = 0;
                    break;
            }
            //数据没有更新、这里进行更新
            Form.showFieldName.Text = Form.caption.Value==null?"":Form.caption.Value.ToString();
        }

        private void DataTypeDataBind()
        {
            IHashObject temp = new HashObject();
            // Insertion order sets the indices that SetDataTypeByDataField and DataType_Change
            // depend on.
            temp.Add("Unknown", "Unknown");
            temp.Add("String", "String");
            temp.Add("Number", "Number");
            temp.Add("DateTime", "DateTime");
            Form.dataType.DataSource = temp;
            Form.dataType.SelectedIndex = 0;
        }
        internal void Caption_Change(object sender, EventArgs e)
        {
            // Shows the chosen field's DataField value and copies its caption into textCaption,
            // which TypeName_Change later matches against.
            Form.showFieldName.Text = Form.caption.Value==null?"":Form.caption.Value.ToString();
            Form.textCaption.Text = Form.caption.Text;
        }

        internal void DataType_Change(object sender, EventArgs e)
        {
            // Index 2 is Number in the list built by DataTypeDataBind.
            Form.numberType.IsVisible = Form.dataType.SelectedIndex == 2;
        }

		public CustomReportFieldsConfigAction(CustomReportFieldsConfigForm form) : base(form) { }
		public CustomReportFieldsConfigAction() { }

		protected override CustomReportFieldsConfigForm CreateForm()
		{
			// The form layout is loaded from a GAML resource path.
			return GamlReader.LoadForm<CustomReportFieldsConfigForm>("IxveRix/UI/CustomReportFieldsConfig.gaml");
		}
	}
}
