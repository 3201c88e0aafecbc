/*
 * Edits one barcode element of a report in a dialog. The internal constructor copies the element's
 * data, label flag and source (static text or dataset field) into the controls, and the handlers
 * write changes back to that element. The static constructor fills a table of display names for
 * each kind, which is used to preselect the current kind in the dropdown. Commit stores either the
 * typed text or placeholder data plus the chosen field, re-renders the control and notifies the
 * editor. If any of that fails, the dialog shows the message and stays open.
 */
using Galbenia.Collections;
using Galbenia.Report.Controls;
using Galbenia.Report.Elements;
using Galbenia.Report.Kernel;
using Galbenia.Report.Toolkit.BarCode;
using Galbenia.Windows.Controls;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Galbenia.Report.Themes
{
    public partial class BarCodeEdit : Form
    {

        /// <summary>
        /// The barcode being edited. Kind and source changes are written to it as soon as the
        /// controls change, not only on commit.
        /// </summary>
        private BarCodeElement element;

        private BarCodeControl control;

        private ReportEditor reportEditor;

        #region InitializeComponents
        static BarCodeEdit()
        {
            names = new Dictionary<BarCodeKind, string>();
            addName();
        }

        public BarCodeEdit()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Every handler relies on the element, control and editor that are passed in here. Static
        /// elements show the text panel, while field-bound elements show the field list, loaded
        /// from the master dataset.
        /// </summary>
        internal BarCodeEdit(BarCodeElement element, BarCodeControl control, ReportEditor reportEditor)
        {
            this.InitializeComponent();
            this.element = element;
            this.control = control;
            this.reportEditor = reportEditor;
            this.BarCodeData.Text = element.RawData;
            this.ShowLabel.IsChecked = element.ShowLabel;
            if (!element.IsStatic)
            {
                SetNotStaticField();
                SourceRadio.SelectedIndex = 1;
            }
            else
            {
                SetStaticField();
                SourceRadio.SelectedIndex = 0;
            }
        }

        private void Commit_Click(object sender, EventArgs e)
        {
            // Kept so that a failed commit can put back the previous raw data of a static barcode.
            String text = element.RawData;
            if (element.IsStatic)
                element.RawData = this.BarCodeData.Text;
            else
            {
                // Field-bound barcodes get placeholder data chosen by kind, for example "11111111"
                // for EAN8, and the real value comes from FieldName.
                element.RawData = SetDefaultData();
                element.FieldName = FieldListBox.Text;
            }
            element.ShowLabel = ShowLabel.IsChecked;
            try
            {
                // A field-bound barcode with no field chosen is rejected here, before rendering,
                // so the catch block reports it like a render failure.
                if (!element.IsStatic && String.IsNullOrEmpty(element.FieldName))
                    throw new Exception("未选择数据表字段!");
                control.RenderControl();
                reportEditor.RaiseContentChange();
                this.Close();
            }
            catch (Exception err)
            {
                // Only static raw data is rolled back. The label flag and the field name keep
                // their new values, and the dialog stays open showing the error.
                if (element.IsStatic)
                {
                    element.RawData = text;
                }
                ErrorMsg.Text = err.Message;
            }
        }

        private void BarCodeType_Change(object sender, EventArgs e)
        {
            element.BarCodeKind = (BarCodeKind)BarCodeType.Value;
        }

        private void SourceRadio_Change(object sender, EventArgs e)
        {
            // Index 0 means static text, and any other value means a dataset field.
            if (Convert.ToInt32(SourceRadio.Value) == 0)
            {
                SetStaticField();
                element.IsStatic = true;
            }
            else
            {
                SetNotStaticField();
                element.IsStatic = false;
            }
        }

        #endregion

        #region BarCodeType

        /// <summary>
        /// Barcode kind dictionaly
        /// </summary>
        private static IDictionary<BarCodeKind, string> names;

        private void BarCodeType_Loaded(object sender, RoutedEventArgs e)
        {
            // Each item pairs a renderer display name with its kind, so the list offers exactly
            // the kinds in BarCodeRenderer.KindNames.
            DropDownEdit dde = (DropDownEdit)sender;
            IHashObjectList items = new HashObjectList();
            for (int i = 0; i < BarCodeRenderer.KindNames.Length; i++)
            {
                string name = BarCodeRenderer.KindNames[i];
                IHashObject item = new HashObject();
                item["Text"] = name;
                item["Value"] = BarCodeRenderer.GetKindByName(name);
                items.Add(item);
            }
            dde.DataTextField = "Text";
            dde.DataValueField = "Value";
            dde.DataSource = items;
            SetSelectItem(dde);
        }

        private void SetSelectItem(DropDownEdit dde)
        {
            // There is no break, so the last matching item wins. If nothing matches, the selection
            // is left unchanged.
            for (int i = 0; i < dde.ItemCount; i++)
            {
                if(dde.Items[i].Text == ConvertKindToString(element.BarCodeKind))
                    dde.SelectedIndex = i;
            }
        }

        /// <summary>
        /// Looks up the display name from the static table. A kind missing from addName throws, and
        /// that aborts the dropdown's Loaded handler.
        /// </summary>
        private String ConvertKindToString(BarCodeKind kindName)
        {
            String name;

            if (names.TryGetValue(kindName, out name))
            {
                return name;
            }
            else
            {
                throw new InvalidOperationException("EENCODE-2: Unsupported encoding type specified.");
            }
        }
        #endregion

        #region Field Source

        private void SetNotStaticField()
        {
            // Hides the free-text panel and shows the field panel, then rebuilds the field list
            // each time this source is chosen.
            TextFieldPanel.IsVisible = false;
            SystemFieldPanel.IsVisible = true;
            SetFieldListBox();
        }

        private void SetStaticField()
        {
            TextFieldPanel.IsVisible = true;
            SystemFieldPanel.IsVisible = false;
        }

        private void SetFieldListBox()
        {
            FieldListBox.Items.Clear();
            IHashObjectList items = new HashObjectList();
            IList<String> fields = Engine.Instance.Dataset.GetMasterFields(false);
            foreach (String field in fields)
            {
                IHashObject item = new HashObject();
                item["Text"] = field.ToString();
                items.Add(item);
            }
            FieldListBox.DataTextField = "Text";
            FieldListBox.DataValueField = "Text";
            FieldListBox.DataSource = items;
            // Guard needed because the overload below calls ToString on FieldName.
            if(!string.IsNullOrEmpty(element.FieldName))
                SetSelectItem(FieldListBox);
        }

        private void SetSelectItem(ListBox listBox)
        {
            IHashObjectList items = (IHashObjectList)listBox.DataSource;

            // Compares by the item's Text, which is the field name itself. The first match is
            // selected, and no match leaves the selection as it was.
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i]["Text"].ToString() == element.FieldName.ToString())
                {
                    listBox.SelectedIndex = i;
                    return;
                }
            }

        }

        #endregion

        #region Addname

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so each kind may appear only once. Runs once,
        /// from the static constructor.
        /// </summary>
        private static void addName()
        {
            names.Add(BarCodeKind.EAN13, "EAN-13");
            names.Add(BarCodeKind.EAN8, "EAN-8");
            names.Add(BarCodeKind.Code11, "Code 11");
            names.Add(BarCodeKind.Code39, "Code 39");
            names.Add(BarCodeKind.Code39Extended, "Code 39 Extended");
            names.Add(BarCodeKind.Code93, "Code 93");
            names.Add(BarCodeKind.Code128, "Code 128");
            names.Add(BarCodeKind.Code128A, "Code 128-A");
            names.Add(BarCodeKind.Code128B, "Code 128-B");
            names.Add(BarCodeKind.Code128C, "Code 128-C");
            names.Add(BarCodeKind.Codabar, "Codabar");
            names.Add(BarCodeKind.ISBN, "ISBN");
            names.Add(BarCodeKind.Interleaved2of5, "Interleaved 2 of 5");
            names.Add(BarCodeKind.Industrial2of5, "Industrial 2 of 5");
            names.Add(BarCodeKind.MSI_Mod10, "MSI");
            names.Add(BarCodeKind.UPC_A, "UPC-A");
            names.Add(BarCodeKind.UPC_E, "UPC-E");
            names.Add(BarCodeKind.UPC_Supp2, "UPC 2 Digit Ext");
            names.Add(BarCodeKind.UPC_Supp5, "UPC 5 Digit Ext");
        }

        #endregion

        /// <summary>
        /// Kinds not listed here, such as EAN13 or UPC_A, fall back to twelve digits.
        /// </summary>
        private string SetDefaultData()
        {
            switch (element.BarCodeKind)
            {
                case BarCodeKind.EAN8: return "11111111";
                case BarCodeKind.Codabar: return "A1111A";
                case BarCodeKind.ISBN: return "978111111111";
                case BarCodeKind.UPC_Supp2: return "11";
                case BarCodeKind.UPC_Supp5: return "11111";
                case BarCodeKind.UPC_E: return "111110";
                default: return "111111111111";
            }
        }
    }
}
