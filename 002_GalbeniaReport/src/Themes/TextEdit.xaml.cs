/*
 * Edits one report text element in a dialog. The internal constructor copies the element's
 * borders, text, kind, format, decimal position and wrap flag into the form's controls. The line
 * style, line color and alignment handlers write into the element as soon as the selection
 * changes. Kind, text, wrap, widths, visibility, format and decimal position are written only in
 * Commit_Click. The kind radio switches between a static text box and a field list filled from the
 * engine's dataset. selectedKindIndex and selectedText carry the user's choice from the handlers
 * to the commit, which then re-renders the control and raises the editor's content change.
 */
#region

using System;
using System.Collections.Generic;
using System.Windows;
using Galbenia.Collections;
using Galbenia.Windows.Controls;
using Galbenia.Report.Controls;
using Galbenia.Report.Elements;
using Galbenia.Report.Kernel;
using Control=Galbenia.Windows.Controls.Control;

#endregion

namespace Galbenia.Report.Themes
{
    /// <summary>
    /// Interaction logic for TextEdit.xaml
    /// </summary>
    public partial class TextEdit : Form
    {

		 /// <summary>
		 /// Radio value of the chosen kind: 0 master, 1 system, 2 static, 3 total. It stays -1
		 /// until SetFieldKind or FieldStyleRadio_Change sets it. At -1, CheckFieldText passes and
		 /// GetFieldKind leaves the element's kind and text alone.
		 /// </summary>
		 private int selectedKindIndex = -1;

        /// <summary>
        /// Name of the field picked in the list. SetSelectItem and FieldListBox_Change fill it, and
        /// GetFieldKind copies it into the element for the master, system and total kinds.
        /// </summary>
        private string selectedText = string.Empty;

        /// <summary>
        /// element, control and reportEditor stay null here, so every handler guarded by element !=
        /// null writes nothing. The kind radio starts on the static value 2.
        /// </summary>
        public TextEdit()
        {
            this.InitializeComponent();
            this.FieldStyleRadio.Value = 2;
        }

        readonly TextElement element;
        readonly TextControl control;
        readonly ReportEditor reportEditor;
        /// <summary>
        /// InitializeComponent must run first so the named controls exist. element must be assigned
        /// before SetFieldKind, because the list selection inside it compares rows with
        /// element.Text. reportEditor is only needed at commit, so it can be set late.
        /// </summary>
        internal TextEdit(TextElement element, TextControl control, ReportEditor reportEditor)
        {
            this.InitializeComponent();
            this.element = element;
            this.control = control;

            //边框信息
            EditCommon.LoadLineColor(LeftLineColor, element.LeftLineColor);
            EditCommon.LoadLineStyle(LeftLineStyle, element.LeftLineKind);
            EditCommon.LoadLineColor(RightLineColor, element.RightLineColor);
            EditCommon.LoadLineStyle(RightLineStyle, element.RightLineKind);
            EditCommon.LoadLineColor(TopLineColor, element.TopLineColor);
            EditCommon.LoadLineStyle(TopLineStyle, element.TopLineKind);
            EditCommon.LoadLineColor(BottomLineColor, element.BottomLineColor);
            EditCommon.LoadLineStyle(BottomLineStyle, element.BottomLineKind);


            // Sets the kind radio, shows the matching panel and, for non-static kinds, fills the
            // field list and preselects the element's current field.
            SetFieldKind(element.FieldKind);

            this.LeftLineVisible.IsChecked = element.LeftLineVisible;
            this.RightLineVisible.IsChecked = element.RightLineVisible;
            this.TopLineVisible.IsChecked = element.TopLineVisible;
            this.BottomLineVisible.IsChecked = element.BottomLineVisible;
            this.StaticTextBox.Text = element.Text;

            // Also shows DotPosition only when the format is RetainDotPosition.
            SetFieldFormat(element.TextFormat);
            this.DotPosition.Value = element.DotPositon;
            this.WrapCheckBox.IsChecked = element.WordWrap;
            this.LeftLineWidth.Text = element.LeftLineWidth.ToString();
            this.RightLineWidth.Text = element.RightLineWidth.ToString();
            this.TopLineWidth.Text = element.TopLineWidth.ToString();
            this.BottomLineWidth.Text = element.BottomLineWidth.ToString();

            this.reportEditor = reportEditor;

            // Entries are "value=label" pairs. The total kind draws on detail fields, so it is
            // offered only when the dataset has at least two tables; with one table only values 0
            // to 2 are listed.
            FieldStyleRadio.ListItems = "0=表头表尾,1=系统,2=静态,3=总计";
            if (Engine.Instance.Dataset.DataSet.Tables.Count < 2)
                FieldStyleRadio.ListItems = "0=表头表尾,1=系统,2=静态";
        }




        /// <summary>
        /// If CheckFieldText fails, its message is shown and the dialog stays open. Otherwise the
        /// dialog closes even when a step throws, the exception text goes to ErrorMsg, and any
        /// assignments made before the exception remain on the element.
        /// </summary>
        private void Commit_Click(object sender, EventArgs e)
        {
            if (CheckFieldText())
            {
                try
                {
                    GetFieldKind();

                    element.WordWrap = WrapCheckBox.IsChecked;

                    GetFieldLineWidth();

                    element.LeftLineVisible = LeftLineVisible.IsChecked;
                    element.RightLineVisible = RightLineVisible.IsChecked;
                    element.TopLineVisible = TopLineVisible.IsChecked;
                    element.BottomLineVisible = BottomLineVisible.IsChecked;


                    element.TextFormat = GetTextFormat();
                    element.DotPositon = Convert.ToInt32(DotPosition.Value);

                    // Runs after every property is set, so the control draws the new values before
                    // the editor is told the content changed.
                    control.RenderControl();
                    this.reportEditor.RaiseContentChange();
                }
                catch (Exception ex)
                {
                    this.ErrorMsg.Text = ex.Message;
                }
                this.Close();
            }
        }

        /// <summary>
        /// Each width box, when loaded, re-reads its width from the element; these are the same
        /// values the constructor already wrote.
        /// </summary>
        private void RightLineWidth_Loaded(object sender, RoutedEventArgs e)
        {
            RightLineWidth.Text = Convert.ToString(element.RightLineWidth);
        }

        private void LeftLineWidth_Loaded(object sender, RoutedEventArgs e)
        {
            LeftLineWidth.Text = Convert.ToString(element.LeftLineWidth);
        }

        private void TopLineWidth_Loaded(object sender, RoutedEventArgs e)
        {
            TopLineWidth.Text = Convert.ToString(element.TopLineWidth);
        }

        private void BottomLineWidth_Loaded(object sender, RoutedEventArgs e)
        {
            BottomLineWidth.Text = Convert.ToString(element.BottomLineWidth);
        }




        /// <summary>
        /// SelectedIndex is cast straight to LineKind, so the style list must follow the enum
        /// order: index 2 becomes LineKind value 2. The null checks cover selection events raised
        /// while element is still unset.
        /// </summary>
        private void LeftLineStyle_SelectionChanged(object sender, EventArgs e)
        {
            if (LeftLineStyle != null && element != null && LeftLineStyle.SelectedItem != null)
            {
                int selectIndex = LeftLineStyle.SelectedIndex;
                element.LeftLineKind = (LineKind)selectIndex;
            }
        }

        private void RightLineStyle_SelectionChanged(object sender, EventArgs e)
        {
            if (RightLineStyle != null && element != null && RightLineStyle.SelectedItem != null)
            {
                int selectIndex = RightLineStyle.SelectedIndex;
                element.RightLineKind = (LineKind)selectIndex;
            }
        }

        private void TopLineStyle_SelectionChanged(object sender, EventArgs e)
        {
            if (TopLineStyle != null && element != null && TopLineStyle.SelectedItem != null)
            {
                int selectIndex = TopLineStyle.SelectedIndex;
                element.TopLineKind = (LineKind)selectIndex;
            }
        }

        private void BottomLineStyle_SelectionChanged(object sender, EventArgs e)
        {
            if (BottomLineStyle != null && element != null && BottomLineStyle.SelectedItem != null)
            {
                int selectIndex = BottomLineStyle.SelectedIndex;
                element.BottomLineKind = (LineKind)selectIndex;
            }
        }

        /// <summary>
        /// Each color item holds a Line whose SolidColorBrush stroke gives the color. It is stored
        /// as text through Color.ToString, in #AARRGGBB form, for example #FFFF0000 for opaque red.
        /// </summary>
        private void RightLineColor_SelectionChanged(object sender, EventArgs e)
        {
            if (RightLineColor != null && element != null && ((ComboBoxItem)RightLineColor.SelectedItem).Content != null)
            {
                System.Windows.Shapes.Line c = (System.Windows.Shapes.Line)((ComboBoxItem)RightLineColor.SelectedItem).Content;
                element.RightLineColor = ((System.Windows.Media.SolidColorBrush)((System.Windows.Shapes.Shape)c).Stroke).Color.ToString();
            }
        }

        private void TopLineColor_SelectionChanged(object sender, EventArgs e)
        {
            if (TopLineColor != null && element != null && ((ComboBoxItem)TopLineColor.SelectedItem).Content != null)
            {
                System.Windows.Shapes.Line c = (System.Windows.Shapes.Line)((ComboBoxItem)TopLineColor.SelectedItem).Content;
                element.TopLineColor = ((System.Windows.Media.SolidColorBrush)((System.Windows.Shapes.Shape)c).Stroke).Color.ToString();
            }
        }

        private void BottomLineColor_SelectionChanged(object sender, EventArgs e)
        {
            if (BottomLineColor != null && element != null && ((ComboBoxItem)this.BottomLineColor.SelectedItem).Content != null)
            {
                System.Windows.Shapes.Line c = (System.Windows.Shapes.Line)((ComboBoxItem)this.BottomLineColor.SelectedItem).Content;
                element.BottomLineColor = ((System.Windows.Media.SolidColorBrush)((System.Windows.Shapes.Shape)c).Stroke).Color.ToString();
            }
        }

        private void LeftLineColor_SelectionChanged(object sender, EventArgs e)
        {
            if (LeftLineColor != null && element != null && ((ComboBoxItem)LeftLineColor.SelectedItem).Content != null)
            {
                System.Windows.Shapes.Line c = (System.Windows.Shapes.Line)((ComboBoxItem)LeftLineColor.SelectedItem).Content;
                element.LeftLineColor = ((System.Windows.Media.SolidColorBrush)((System.Windows.Shapes.Shape)c).Stroke).Color.ToString();
            }
        }




        /// <summary>
        /// The format radio is re-enabled first; SetFieldListBox disables it again for the system
        /// kind. Value 2 only swaps panels and keeps the old list. The decimal-position box is
        /// visible only while the format radio value is 5.
        /// </summary>
        private void FieldStyleRadio_Change(object sender, EventArgs e)
        {
            this.FieldFormatRadio.IsEnabled = true;
            if (Convert.ToInt32(FieldStyleRadio.Value) == 0)
            {
                SetFieldListBox(FieldKind.Master);
                NotStaticField();
            }
            if (Convert.ToInt32(FieldStyleRadio.Value) == 1)
            {
                SetFieldListBox(FieldKind.System);
                NotStaticField();

            }
            if (Convert.ToInt32(FieldStyleRadio.Value) == 2)
                StaticField();
            if (Convert.ToInt32(FieldStyleRadio.Value) == 3)
            {
                SetFieldListBox(FieldKind.Total);
                NotStaticField();

            }

            selectedKindIndex = FieldStyleRadio.SelectedIndex;
            if (Convert.ToInt32(FieldFormatRadio.Value) == 5)
                DotPosition.IsVisible = true;
            else
                DotPosition.IsVisible = false;

        }

        /// <summary>
        /// Index 0 is set first, then replaced by the element's TextHAlign number. With WPF's
        /// HorizontalAlignment (Left 0, Center 1, Right 2, Stretch 3), the list items must follow
        /// that order.
        /// </summary>
        private void comboBox1_Loaded(object sender, RoutedEventArgs e)
        {
            DropDownEdit cbx = (DropDownEdit)sender;
            cbx.SelectedIndex = 0;
            SetTextHAlign(cbx);
        }

        /// <summary>
        /// Same as the horizontal case, using VerticalAlignment (Top 0, Center 1, Bottom 2, Stretch
        /// 3) for the list order.
        /// </summary>
        private void comboBox2_Loaded(object sender, RoutedEventArgs e)
        {
            DropDownEdit cbx = (DropDownEdit)sender;
            cbx.SelectedIndex = 0;
            SetTextVAlign(cbx);
        }

        private void SetTextHAlign(DropDownEdit dde)
        {
            dde.SelectedIndex = Convert.ToInt32(element.TextHAlign);
        }

        private void SetTextVAlign(DropDownEdit dde)
        {
            dde.SelectedIndex = Convert.ToInt32(element.TextVAlign);
        }

        /// <summary>
        /// Inverse of SetTextHAlign: the selected index is cast back to HorizontalAlignment and
        /// stored at once.
        /// </summary>
        private void comboBox1_Change(object sender, EventArgs e)
        {
            if (this.comboBox1 != null && element != null)
                element.TextHAlign = (System.Windows.HorizontalAlignment)this.comboBox1.SelectedIndex;
        }

        /// <summary>
        /// Inverse of SetTextVAlign, written straight to the element.
        /// </summary>
        private void comboBox2_Change(object sender, EventArgs e)
        {
            if (this.comboBox2 != null && element != null)
                element.TextVAlign = (System.Windows.VerticalAlignment)this.comboBox2.SelectedIndex;
        }


        /// <summary>
        /// Exactly one of the two panels is visible; NotStaticField shows the field list.
        /// </summary>
        private void NotStaticField()
        {
            this.StaticFieldPanel.IsVisible = false;
            this.NotStaticFieldPanel.IsVisible = true;
        }

        private void StaticField()
        {
            this.StaticFieldPanel.IsVisible = true;
            this.NotStaticFieldPanel.IsVisible = false;
        }

        /// <summary>
        /// Total fields come from the detail table, master fields from the master table, and system
        /// fields from a fixed list. FieldKind.None throws, so it must not reach this method;
        /// SetFieldListBox is only given Master, System or Total.
        /// </summary>
        private IList<string> GetFieldList(FieldKind fieldKind)
        {
            switch (fieldKind)
            {
                case FieldKind.Master:
                    return Engine.Instance.Dataset.GetMasterFields(false);
                case FieldKind.System:
                    return Dataset.SystemFields;
                case FieldKind.Total:
                    return Engine.Instance.Dataset.GetDetailFields(false);
                default:
                    throw new ArgumentOutOfRangeException("fieldKind");
            }
        }

        /// <summary>
        /// Rebuilds the list as rows with a single "Text" key, bound as both the display text and
        /// the value, then reselects the element's field. Choosing the system kind disables the
        /// format radio and resets it to its first option.
        /// </summary>
        private void SetFieldListBox(FieldKind fieldKind)
        {
            int selectedIndex = FieldListBox.SelectedIndex;

            FieldListBox.Items.Clear();
            HashObjectList ds = new HashObjectList();
            IList<string> fieldList = GetFieldList(fieldKind);

            foreach (string column in fieldList)
            {
                //合计不显示二进制字段
                if (fieldKind == FieldKind.Total)
                    if (Engine.Instance.Dataset.DetailTable.Columns.Find(column).DataType == typeof(byte[])) continue;

                //非会计凭证报表不提供凭证页码字段
                if (IsNotAccountReport(column)) continue;

                // Each column name becomes one row keyed "Text", the key SetSelectItem and the
                // bindings read.
                IHashObject hash = new HashObject();
                hash["Text"] = column.ToString();
                ds.Add(hash);
            }

            FieldListBox.DataTextField = "Text";
            FieldListBox.DataValueField = "Text";
            FieldListBox.DataSource = ds;
            
            SetSelectItem(FieldListBox);
            if (fieldKind == FieldKind.System)
			{
				FieldFormatRadio.IsEnabled = false;
				FieldFormatRadio.SelectedIndex = 0;
			}else
				FieldFormatRadio.IsEnabled = true;
        }

        //非会计凭证报表不提供凭证页码字段
        private bool IsNotAccountReport(string column)
        {
            // For an account report this is false for every column; otherwise it is true only for
            // the two voucher page-number fields.
            return Engine.Instance.Template.ReportKind != ReportKind.AcountReport &&
                (column == "凭证当前页码" || column == "凭证总页码");
        }

        /// <summary>
        /// Picks the first row whose Text equals element.Text. If none matches and SelectedIndex is
        /// -1, it falls back to row 0. Example: element.Text "Amount" with rows Date and Qty
        /// selects Date, and selectedText becomes "Date". With an empty list, selectedText keeps
        /// its previous value.
        /// </summary>
        private void SetSelectItem(ListBox listBox)
        {
            IHashObjectList items = (IHashObjectList)listBox.DataSource;
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i]["Text"].ToString() == element.Text.ToString())
                {
                    listBox.SelectedIndex = i;
                    break;
                }
            }

            if (listBox.SelectedIndex == -1)
                if (listBox.DataSource != null && items.Count > 0)
                    listBox.SelectedIndex = 0;

            if (listBox.SelectedIndex > -1 && items.Count > listBox.SelectedIndex)
                selectedText = items[listBox.SelectedIndex]["Text"].ToString();
        }


        /// <summary>
        /// Only the master (0) and system (1) kinds require a chosen field. Total (3) and static
        /// (2) pass even when selectedText is empty, and a failure leaves the dialog open with the
        /// error shown.
        /// </summary>
        private bool CheckFieldText()
        {
            if (selectedKindIndex == 0 || selectedKindIndex == 1)
            {
                if (string.IsNullOrEmpty(selectedText))
                {
                    this.ErrorMsg.Text = "未选择任何字段！";
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The radio values must match FieldFormat's numeric values; SetFieldFormat relies on the
        /// same mapping through Convert.ToInt32.
        /// </summary>
        private FieldFormat GetTextFormat()
        {
            return (FieldFormat)FieldFormatRadio.Value;
        }

        /// <summary>
        /// Master, system and total map to radio values 0, 1 and 3; any other kind becomes static
        /// value 2 and leaves the list unfilled. selectedKindIndex is then read back from the radio
        /// value.
        /// </summary>
        private void SetFieldKind(FieldKind fieldKind)
        {
            switch (fieldKind)
            {
                case FieldKind.Master:
                    this.FieldStyleRadio.Value = 0;
                    NotStaticField();
                    SetFieldListBox(FieldKind.Master);
                    break;
                case FieldKind.System:
                    this.FieldStyleRadio.Value = 1;
                    NotStaticField();
                    SetFieldListBox(FieldKind.System);
                    break;
                case FieldKind.Total:
                    this.FieldStyleRadio.Value = 3;
                    NotStaticField();
                    SetFieldListBox(FieldKind.Total);
                    break;
                default:
                    this.FieldStyleRadio.Value = 2;
                    StaticField();
                    break;
            }
            selectedKindIndex = (int)FieldStyleRadio.Value;
        }

        private void SetFieldFormat(FieldFormat fieldFormat)
        {
            this.FieldFormatRadio.Value = Convert.ToInt32(fieldFormat);
            if (fieldFormat == FieldFormat.RetainDotPosition)
                DotPosition.IsVisible = true;
            else
                DotPosition.IsVisible = false;
        }

        /// <summary>
        /// An empty box leaves that width unchanged. Non-numeric text, such as "abc", makes
        /// Convert.ToInt32 throw a FormatException, which Commit_Click catches.
        /// </summary>
        private void GetFieldLineWidth()
        {
            if (!string.IsNullOrEmpty(LeftLineWidth.Text))
                element.LeftLineWidth = Convert.ToInt32(LeftLineWidth.Text);
            if (!string.IsNullOrEmpty(RightLineWidth.Text))
                element.RightLineWidth = Convert.ToInt32(RightLineWidth.Text);
            if (!string.IsNullOrEmpty(TopLineWidth.Text))
                element.TopLineWidth = Convert.ToInt32(TopLineWidth.Text);
            if (!string.IsNullOrEmpty(BottomLineWidth.Text))
                element.BottomLineWidth = Convert.ToInt32(BottomLineWidth.Text);
        }

        /// <summary>
        /// Index 2 stores FieldKind.None with the static box's text; 0, 1 and 3 store the list
        /// choice. Any other index, such as -1, changes nothing.
        /// </summary>
        private void GetFieldKind()
        {
            if (selectedKindIndex == 0)
            {
                element.FieldKind = FieldKind.Master;
                element.Text = selectedText;
            }
            if (selectedKindIndex == 1)
            {
                element.FieldKind = FieldKind.System;
                element.Text = selectedText;
            }
            if (selectedKindIndex == 3)
            {
                element.FieldKind = FieldKind.Total;
                element.Text = selectedText;
            }
            if (selectedKindIndex == 2)
            {
                element.FieldKind = FieldKind.None;
                element.Text = StaticTextBox.Text;
            }
        }

        /// <summary>
        /// The list's Text is its display text, which equals the value because both are bound to
        /// "Text".
        /// </summary>
        private void FieldListBox_Change(object sender, EventArgs e)
        {
            selectedText = this.FieldListBox.Text;
        }
    }
}
