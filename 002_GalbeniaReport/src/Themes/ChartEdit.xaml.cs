/*
 * Dialog that edits a ChartElement's mode, data fields, grouping field, value-label kind, decimal
 * places and style flags. The internal constructor fills the group list and the field checkboxes
 * from the dataset's detail fields, then copies the element's current settings into the controls.
 * Mode buttons, field checkboxes, the group list and the label radio write to the element as soon
 * as they change. Commit validates, writes the remaining style, label and decimal settings,
 * re-renders the chart control and tells the editor the content changed.
 */
using System;
using System.Linq;
using Galbenia.Collections;
using Galbenia.Common;
using Galbenia.Data;
using Galbenia.Report.Elements;
using Galbenia.Report.Kernel;
using Galbenia.Windows.Controls;
using System.Collections.Generic;
using Galbenia.Report.Controls;

namespace Galbenia.Report.Themes
{
    public partial class ChartEdit:Form
    {
        private ChartElement element;
        private ChartControl control;
        private ReportEditor reportEditor;

        DataTable dataTable = Engine.Instance.Dataset.DetailTable;

        /// <summary>
        /// Display names used in validation messages. The checks look up only Bar, Curve or Pie,
        /// which are exactly the keys added in the constructor.
        /// </summary>
        IDictionary<ChartMode, string> chartChineseName = new Dictionary<ChartMode, string>();

        public ChartEdit()
        {
            InitializeComponent();
        }

        public override void Initialize() {
            base.Initialize();        
        }

        internal ChartEdit(ChartElement element, ChartControl control, ReportEditor reportEditor):this()
        {
            this.element = element;
            this.control = control;
            this.reportEditor = reportEditor;

            chartChineseName.Add(ChartMode.Bar,"柱状图");
            chartChineseName.Add(ChartMode.Curve, "曲线图");
            chartChineseName.Add(ChartMode.Pie, "饼图");
            
            // The lists must be bound before the element's values are selected in them, which is
            // why the Init calls come first.
            InitGroupListBox();
            InitFieldCheckBox();
            SetChartAttributes(element);
            this.ShowRadioButton.Value = (int)element.ValueLabelKind;
            setModeRadioButton(element);
        }

        private void setModeRadioButton(ChartElement element)
        {
            switch (element.Mode)
            {
                case ChartMode.Bar:
                    rbtnimage1.IsChecked = true;
                    break;
                case ChartMode.Pie:
                    rbtnimage2.IsChecked = true;
                    break;
                case ChartMode.Curve:
                    rbtnimage3.IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// Pie charts accept a single data field. A null selection or more than one item aborts; an
        /// empty selection passes here and is caught later in Commit.
        /// </summary>
        private void CheckChartPie()
        {
            if (element.Mode != ChartMode.Pie) return;
            if (FieldCheckBox.SelectedItems == null || FieldCheckBox.SelectedItems.Count > 1)
                throw new AbortException("【" + chartChineseName[element.Mode] + "】只能选择一个数据字段");
        }

        private void CheckValueLabelKind()
        {
            // Bar and curve charts allow only the YValue label kind; pie charts accept any kind.
            if(element.Mode == ChartMode.Bar || element.Mode == ChartMode.Curve)
            {
                if(!((ValueLabelKind)this.ShowRadioButton.Value == ValueLabelKind.YValue ))
                {
                    throw new AbortException("【" + chartChineseName[element.Mode] + "】标记样式不对,只能选择显示值选项");
                }
            }
        }

        private void Commit_Click(object sender, EventArgs e)
        {
            // The two checks read element.Mode, which the mode buttons have already changed, so
            // they validate the mode chosen in this dialog.
            CheckValueLabelKind();
            CheckChartPie();
            int decimalScale;
            if (!int.TryParse(DecimalScale.Text, out decimalScale))
                throw new AbortException("小数位数必须为整数");
            // The style flags, label kind and decimal places are written before the field and
            // group checks below. If those checks fail, the element keeps these new settings while
            // the dialog stays open.
            SetChartStyle();
            element.ValueLabelKind = (ValueLabelKind)Convert.ToInt32(ShowRadioButton.Value);
            // Parsed and validated above, before any element property is written.
            element.DecimalScale = decimalScale;
            try
            {
                var selectValues = (object[]) FieldCheckBox.Value;
                // These errors are plain Exceptions, so the second catch shows them in ErrorMsg
                // and leaves the dialog open for correction.
                if (selectValues.Length < 1)
                    throw new Exception("请选择需要显示的字段！");
                if (string.IsNullOrEmpty(this.GroupListBox.Text))
                    throw new Exception("分组字段不能为空！");
                control.RenderControl();
                reportEditor.RaiseContentChange();
                Close();
            }
            catch (NullReferenceException err)
            {
                ErrorMsg.Text = err.Message;
                control.RenderControl();
                Close();
            }
            catch (Exception ex)
            {
                ErrorMsg.Text = ex.Message;
            }
        }

        private void FieldCheckBox_Change(object sender, EventArgs e)
        {
            var cfc = new ChartFieldCollection();
            var val = (object[])FieldCheckBox.Value;
            // An empty selection returns early, so the element keeps its previous chart fields
            // instead of being left with none.
            if (val.Length < 1)
                return;
            for (int i =0; i< val.Length; i++)
            {
                cfc.Add(new ChartField(val[i].ToString()));
            }
            element.AssignChartFields(cfc);
        }

        /// <summary>
        /// The mode buttons set element.Mode at once, before Commit, so the change stays on the
        /// element even if the dialog is left without committing.
        /// </summary>
        private void image1_Click(object sender, EventArgs e)
        {
            element.Mode = ChartMode.Bar;
        }

        private void image2_Click(object sender, EventArgs e)
        {
            element.Mode = ChartMode.Pie;
        }

        private void image3_Click(object sender, EventArgs e)
        {
            element.Mode = ChartMode.Curve;
        }

        

        private void GroupListBox_Change(object sender, EventArgs e)
        {
            element.GroupFeildName = GroupListBox.Text;
        }

        private void InitGroupListBox()
        {
            // Each item shows the field name and uses its position as the value; the group field
            // is later read back from GroupListBox.Text, not from the value.
            IHashObjectList hcItems = new HashObjectList();
            var fields = Engine.Instance.Dataset.GetDetailFields(false);
            int i = 0;
            foreach (var field in fields)
            {
                var hash = new HashObject();
                hash["Text"] = field;
                hash["Value"] = i;
                i++;
                hcItems.Add(hash);
            }
            this.GroupListBox.DataTextField = "Text";
            this.GroupListBox.DataValueField = "Value";
            this.GroupListBox.DataSource = hcItems;
            SetSelectItem(GroupListBox);
        }

        private void InitFieldCheckBox()
        {
            IHashObjectList hcItems = new HashObjectList();
            int i = 0;
            var fields = Engine.Instance.Dataset.GetDetailFields(false);
            IList<string> allFields = new List<string>();
            foreach (var field in fields)
            {
                var hash = new HashObject();
                hash["Text"] = field;
                hash["Value"] = i;
                allFields.Add(field);
                i++;
                hcItems.Add(hash);
            }
            this.FieldCheckBox.DataTextField = "Text";
            // Here the value field is the text, so the selected values are field names, which
            // FieldCheckBox_Change turns into ChartField entries.
            this.FieldCheckBox.DataValueField = "Text";
            this.FieldCheckBox.DataSource = hcItems;
            SetSelecShowFieldtItem();

        }

        private void SetSelecShowFieldtItem()
        {
            var cbo = (IHashObjectList)this.FieldCheckBox.DataSource;
            var cfc = element.ChartFields;
            var selectedField = new List<string>();
            // An element with no chart fields starts with every detail field checked. Otherwise
            // only its saved field names are checked.
            if (cfc == null || cfc.Count == 0)
            {
                for (int i = 0; i < cbo.Count; i++)
                {
                    selectedField.Add(cbo[i]["Text"].ToString());
                }
            }
            else
            {
                foreach (var cf in cfc)
                    selectedField.Add(cf.FieldName);
                
            }
            FieldCheckBox.Value = selectedField.ToArray();
        }

        private void SetSelectItem(DropDownEdit dde)
        {
            // Selects the first item whose text equals the element's group field name. When no
            // item matches, the selection is left as it is.
            for (int i = 0; i < dde.ItemCount; i++)
            {
                if (dde.Items[i].Text == element.GroupFeildName)
                {
                    dde.SelectedIndex = i;
                    break;
                }
            }
        }
        private void SetChartStyle()
        {
            // All three flags are cleared first so unchecked boxes turn them off. For example,
            // checked values {1, 2} give View3D false, IsValueVisible true and ScrollingEnabled
            // true.
            element.View3D = false;
            element.IsValueVisible = false;
            element.ScrollingEnabled = false;
            foreach (object i in (object[])StyleCheckBox.Value)
            {
                if (Convert.ToInt32(i) == 0) element.View3D = true;
                if (Convert.ToInt32(i) == 1) element.IsValueVisible = true;
                if (Convert.ToInt32(i) == 2) element.ScrollingEnabled = true;
            }
        }

        private void SetChartAttributes(ChartElement element)
        {
            DecimalScale.Text = element.DecimalScale.ToString();
            var indexs = GetCheckBoxValue(element);
            StyleCheckBox.Value = indexs.ToArray();
        }

        /// <summary>
        /// The inverse of SetChartStyle: the same indices 0, 1 and 2 map to View3D, IsValueVisible
        /// and ScrollingEnabled.
        /// </summary>
        private static IList<int> GetCheckBoxValue(ChartElement element)
        {
            IList<int> indexs = new List<int>();
            if (element.View3D) indexs.Add(0);
            if (element.IsValueVisible) indexs.Add(1);
            if (element.ScrollingEnabled) indexs.Add(2);
            return indexs;
        }

        private void ShowRadioButton_Change(object sender, EventArgs e)
        {
            // The check runs before the assignment, so a disallowed kind for bar or curve charts
            // throws and the element keeps its previous kind.
            CheckValueLabelKind();
            element.ValueLabelKind = (ValueLabelKind)ShowRadioButton.Value;
        }
    }
}
