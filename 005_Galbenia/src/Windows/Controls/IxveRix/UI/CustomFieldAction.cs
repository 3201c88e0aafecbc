/*
 * Runs the custom-field dialog for an XWGrid and turns saved field settings into a number column.
 * Initialize asks the page service for the number configuration and binds the result to the
 * field-kind drop-down; Sure_Click only confirms the form. CreateXWNumberColumn is static and maps
 * a hash of settings to an XWCustomerEmpolderColumn.
 */
using System;
using Galbenia.Windows.Controls;
using Galbenia.Collections;
using Galbenia.Windows.Controls.Primitives;
using Galbenia.Net;
using Galbenia.IxveRix.UI.Proxy;
using Galbenia.Common;
using Galbenia.Windows.Common;
using System.Windows.Controls;
using Galbenia.Windows.Controls;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class CustomFieldAction : PageAction<CustomFieldForm, CustomFieldServiceProxy>
    {
        XWGrid xwGrid;

        public CustomFieldAction(XWGrid xwGrid)
        {
            this.xwGrid = xwGrid;
        }

        public override void Initialize()
        {
            base.Initialize();
            // Keys become the shown text and values the selected value; a null result is still
            // bound, but no item is selected.
            Service.GetNumberConfig(delegate(IHashObject data)
            {
                Form.dropFieldKind.DataTextField = "key";
                Form.dropFieldKind.DataValueField = "value";
                Form.dropFieldKind.DataSource = data;
                if (data != null)
                    Form.dropFieldKind.SelectedIndex = 0;
            });
        }

        internal void Sure_Click(object sender, EventArgs e)
        {
            Form.DoOk();
        }

        public static XWNumberColumn CreateXWNumberColumn(IHashObject data)
        {
            XWCustomerEmpolderColumn column = new XWCustomerEmpolderColumn();
            column.Caption = data.GetValue<string>("fieldName");
            column.DataField = data.GetValue<string>("dataField");
            column.TypeName = data.GetValue<string>("fieldKind");
            // A missing key gets a new GUID, which is written back into data so that later calls
            // with the same hash reuse it.
            column.ColumnPrimaryKey = data.GetValue<string>("ColumnPrimaryKey") ?? Guid.NewGuid().ToString();
            data["ColumnPrimaryKey"] = column.ColumnPrimaryKey;
            return column;
        }

        public CustomFieldAction(CustomFieldForm form)
            : base(form)
        {

        }

        public CustomFieldAction()
        {
            
        }

        protected override CustomFieldForm CreateForm()
        {
            return Gaml.GamlReader.LoadForm<CustomFieldForm>("IxveRix/UI/CustomField.gaml");
        }

    }
}
