/*
 * Edits the settings of one report table cell in a dialog. The constructor takes a snapshot of the
 * cell and fills the form from it. Commit_Click writes the form back, re-renders the table
 * control, raises a content change on the editor and closes. FieldStyleRadio picks the field
 * source, and its option indexes shift by one when the dataset has a single table, because the
 * detail option is then removed. FieldStyleRadio_Change, GetFieldKind and PageControl_Selected map
 * the shown index back to the full numbering. Right and bottom border edits are also copied onto
 * adjoining cells, which are found by position in the TableElement.
 */
namespace Galbenia.Report.UI
{
    using System;
    using System.Collections.Generic;
    using Galbenia.Collections;
    using Galbenia.Report.Elements;
    using Galbenia.Report.Kernel;
    using Galbenia.Report.Toolkit.BarCode;
    using Galbenia.Windows.Common;
    using Galbenia.Windows.Controls;
    using ReportService = Galbenia.BaseOcx.Common.ReportService;
    using Galbenia.Report.Controls; using System.Windows.Media;

    public partial class CellEdit : Galbenia.Windows.Controls.Form
    {
        /// <summary>
        /// The cell being edited. Form changes are written straight into it, mostly during
        /// Commit_Click.
        /// </summary>
        Cell element;
        /// <summary>
        /// Snapshot made with the Cell copy constructor before any edit. Commit_Click copies it
        /// back into element when a step of the commit throws.
        /// </summary>
        Cell tempCell;

        /// <summary>
        /// Table control that hosts the cell. Its ReportElement is cast to TableElement to reach
        /// neighbouring cells, and it is re-rendered after commit or restore.
        /// </summary>
        TableControl control;
        ReportEditor reportEditor;

        /// <summary>
        /// Order matters here: InitializeComponent must create the controls before the line combos
        /// are loaded and DataBind reads them, and tempCell must be taken before any handler can
        /// write into element.
        /// </summary>
        internal CellEdit(Cell currentCell, TableControl control, ReportEditor reportEditor)
        {
            this.InitializeComponent();
            this.element = currentCell;
            this.control = control;
            this.reportEditor = reportEditor;
            this.tempCell = new Cell(currentCell);
            // Each side's colour and style combo is preset from the cell's current values. Commit
            // later reads these combos back through the SelectionChanged methods.
            EditCommon.LoadLineColor(this.LeftLineColor, this.element.LeftLineColor);
            EditCommon.LoadLineStyle(this.LeftLineStyle, this.element.LeftLineKind);
            EditCommon.LoadLineColor(this.RightLineColor, this.element.RightLineColor);
            EditCommon.LoadLineStyle(this.RightLineStyle, this.element.RightLineKind);
            EditCommon.LoadLineColor(this.TopLineColor, this.element.TopLineColor);
            EditCommon.LoadLineStyle(this.TopLineStyle, this.element.TopLineKind);
            EditCommon.LoadLineColor(this.BottomLineColor, this.element.BottomLineColor);
            EditCommon.LoadLineStyle(this.BottomLineStyle, this.element.BottomLineKind);
            this.DataBind();
        }

        /// <summary>
        /// Fills every form control from element. SetFieldKind and SetCellKind choose radio
        /// indexes, and the later calls to FieldStyleRadio_Change and CellKindRadio_Change build
        /// the field lists and panel visibility for those indexes.
        /// </summary>
        private void DataBind()
        {
            // 禁止增加表间数据行格式
            if (Engine.Instance.Dataset.DataSet.Tables.Count <= 1)
            {
               // Dropping item 1 moves the later options down one place. With one table, shown
               // index 1 means system fields and 2 means static text, and the code that reads this
               // radio adds one back.
               this.FieldStyleRadio.Items.RemoveAt(1);
            }

            // Barcode kinds must be bound before SetCellKind assigns BarCodeKind.Value for a
            // barcode cell.
            this.BarCodeKindDataBind();
            this.SetFieldKind(this.element.FieldKind);

            this.LeftLineVisible.IsChecked = this.element.LeftLineVisible;
            this.RightLineVisible.IsChecked = this.element.RightLineVisible;
            this.TopLineVisible.IsChecked = this.element.TopLineVisible;
            this.BottomLineVisible.IsChecked = this.element.BottomLineVisible;

            this.StaticTextBox.Text = this.element.Text;
            this.SetFieldFormat(this.element.TextFormat);
            this.DotPosition.Value = this.element.DotPositon;
            this.WrapCheckBox.IsChecked = this.element.WordWrap;

            this.SetCellKind();

            // The Loaded handlers are called directly with null arguments, only to copy the stored
            // line widths into the text boxes; they never read their arguments.
            this.RightLineWidth_Loaded(null, null);
            this.LeftLineWidth_Loaded(null, null);
            this.TopLineWidth_Loaded(null, null);
            this.BottomLineWidth_Loaded(null, null);
            // Called here so that panel visibility matches the cell kind already selected by
            // SetCellKind.
            this.CellKindRadio_Change(null, null);
            this.FieldStyleRadio_Change(null, null);
            this.ShowAccounttantLine.IsChecked = this.element.AccounttantLineVisble;
            this.DisplayEmptyForZero.IsChecked = this.element.DisplayEmptyForZero;
            this.AcccountCellWidth.Value = this.element.CellWidth;
        }

        #region 条码设置
        /// <summary>
        /// 绑定条码种类
        /// </summary>
        void BarCodeKindDataBind()
        {
            // Builds one Text/Value entry per barcode kind name. Value is the kind's ToString
            // form, so SetCellKind can select an entry by assigning
            // element.BarcodeKind.ToString().
            IHashObjectList hol = new HashObjectList();
            for (int i = 0; i < BarCodeRenderer.KindNames.Length; i++)
            {
                IHashObject ho = new HashObject();
                string name = BarCodeRenderer.KindNames[i];
                string value = BarCodeRenderer.GetKindByName(name).ToString();
                ho["Text"] = name;
                ho["Value"] = value;
                hol.Add(ho);
            }
            BarCodeKind.DataTextField = "Text";
            BarCodeKind.DataValueField = "Value";
            BarCodeKind.DataSource = hol;
        }
        #endregion

        /// <summary>
        /// Commit order: validate, field kind and text, word wrap, borders (which also write
        /// neighbour cells), visibility, format, decimals, accountant options, then cell kind last.
        /// If validation fails, ErrorMsg is set and the dialog stays open with nothing written.
        /// </summary>
        private void Commit_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.CheckFieldText())
                {
                    this.GetFieldKind();
                    this.element.WordWrap = this.WrapCheckBox.IsChecked;
                    // Runs every line colour and style handler before the widths are read, so
                    // element holds the current combo choices.
                    this.GetFieldLineWidth();
                    // The four line-visibility flags are set on the TableControl, not on the cell.
                    this.control.LeftLineVisible = this.LeftLineVisible.IsChecked;
                    this.control.RightLineVisible = this.RightLineVisible.IsChecked;
                    this.control.TopLineVisible = this.TopLineVisible.IsChecked;
                    this.control.BottomLineVisible = this.BottomLineVisible.IsChecked;
                    this.element.TextFormat = this.GetTextFormat();
                    // Convert.ToInt32 throws on a value that can't be converted, which sends
                    // control to the catch block and restores the snapshot.
                    this.element.DotPositon = Convert.ToInt32(DotPosition.Value);
                    this.element.AccounttantLineVisble = this.ShowAccounttantLine.IsChecked;
                    this.element.DisplayEmptyForZero = this.DisplayEmptyForZero.IsChecked;
                    this.element.CellWidth = Convert.ToDouble(this.AcccountCellWidth.Value);
                    // Must come after GetFieldKind, because GetCellKind tests element.Text, which
                    // GetFieldKind has just set, against the image fields.
                    this.GetCellKind();
                    this.control.RenderControl();
                    this.reportEditor.RaiseContentChange();
                    this.Close();
                }
            }
            catch (Exception err)
            {
                //恢复原有状态
                this.element.CopyProperty(this.tempCell, true);
                this.control.RenderControl();
                MessageBox.Show(err.Message);
            }
        }

        #region 右边线
        private void RightLineWidth_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.RightLineWidth.Text = Convert.ToString(this.element.RightLineWidth);
        }
        #endregion

        #region 左边线
        private void LeftLineWidth_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.LeftLineWidth.Text = Convert.ToString(this.element.LeftLineWidth);
        }

        /// <summary>
        /// The selected index is cast straight to LineKind, so the order of the combo entries must
        /// match the enum order. Nothing is written until both element and a selection exist.
        /// </summary>
        private void LeftLineStyle_SelectionChanged()
        {
            if (this.LeftLineStyle != null && null != this.element && null != this.LeftLineStyle.SelectedItem)
            {
                int index = this.LeftLineStyle.SelectedIndex;
                this.element.LeftLineKind = (LineKind)index;
            }
        }
        #endregion

        #region 上边线
        private void TopLineWidth_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.TopLineWidth.Text = Convert.ToString(this.element.TopLineWidth);
        }

        /// <summary>
        /// Besides setting this cell's right line kind, passes the same kind to the adjoining
        /// cell's LeftLineKind through SetRightCellLineStyle, so the shared edge is drawn with the
        /// same kind from both sides.
        /// </summary>
        private void RightLineStyle_SelectionChanged()
        {
            if (this.RightLineStyle != null && null != this.element && null != this.RightLineStyle.SelectedItem)
            {
                int index = this.RightLineStyle.SelectedIndex;
                this.element.RightLineKind = (LineKind)index;
                this.SetRightCellLineStyle("LeftLineKind", this.element.RightLineKind);
            }
        }
        private void TopLineStyle_SelectionChanged()
        {
            if (this.TopLineStyle != null && null != this.element && null != this.TopLineStyle.SelectedItem)
            {
                int index = this.TopLineStyle.SelectedIndex;
                this.element.TopLineKind = (LineKind)index;
            }
        }
        #endregion

        #region 底边线
        private void BottomLineWidth_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.BottomLineWidth.Text = Convert.ToString(this.element.BottomLineWidth);
        }

        /// <summary>
        /// Also passes the bottom line kind to TopLineKind of the cells below, through
        /// SetBottomCellLineStyle.
        /// </summary>
        private void BottomLineStyle_SelectionChanged()
        {
            if (this.BottomLineStyle != null && null != this.element && null != this.BottomLineStyle.SelectedItem)
            {
                int index = this.BottomLineStyle.SelectedIndex;
                this.element.BottomLineKind = (LineKind)index;
                this.SetBottomCellLineStyle("TopLineKind", this.element.BottomLineKind);
            }
        }
        #endregion



        /// <summary>
        /// Each colour combo item holds a Line shape, and its stroke must be a SolidColorBrush. The
        /// WPF Color string, in #AARRGGBB form, is stored on the cell and copied to the left colour
        /// of the adjoining cell.
        /// </summary>
        private void RightLineColor_SelectionChanged()
        {
            if (this.RightLineColor != null && null != this.element && null != this.RightLineColor.SelectedItem && null != ((ComboBoxItem)this.RightLineColor.SelectedItem).Content)
            {
                System.Windows.Shapes.Line line = (System.Windows.Shapes.Line)((ComboBoxItem)this.RightLineColor.SelectedItem).Content;
                this.element.RightLineColor = ((SolidColorBrush)line.Stroke).Color.ToString();
                this.SetRightCellLineStyle("LeftLineColor", this.element.RightLineColor);
            }
        }

        /// <summary>
        /// Finds, in each row this cell spans, the first cell whose X lies within 0.1 of this
        /// cell's right edge and whose bottom is no lower than this cell's bottom plus 0.1. The
        /// named property is set on that cell by reflection. Example: X 100 and OrigWidth 50 give
        /// an edge of 150, so a cell at X 150.05 matches. The method exits early when the cell's
        /// column index is the last in its row. A name that isn't a public Cell property makes
        /// GetProperty return null, and the SetValue call then throws.
        /// </summary>
        private void SetRightCellLineStyle(string propertyName, object value)
        {
            Galbenia.Report.Elements.TableElement tableElement = (Galbenia.Report.Elements.TableElement)control.ReportElement;
            if (tableElement.Rows[this.element.RowIndex].Cells.Count <= this.element.ColumnIndex + 1) return;
            double rightX = this.element.X + this.element.OrigWidth;
            // Rows are taken as RowIndex through RowIndex plus RowSpan minus 1, so a merged cell
            // updates the neighbour in every row it covers.
            for (int i = 0; i < this.element.RowSpan; i++)
            {
                Row row = tableElement.Rows[this.element.RowIndex + i];
                for (int j = 0; j < row.Cells.Count; j++)
                {
                    if (rightX > row.Cells[j].X - 0.1 && rightX < row.Cells[j].X + 0.1 && row.Cells[j].Y + row.Cells[j].Height <= this.element.Y + this.element.Height + 0.1)
                    {
                        row.Cells[j].GetType().GetProperty(propertyName).SetValue(row.Cells[j], value, null);
                        // Only the first matching cell per row is changed.
                        break;
                    }
                }
            }
        }

        

        private void TopLineColor_SelectionChanged()
        {
            if (this.TopLineColor != null && null != this.element
                && null != this.TopLineColor.SelectedItem
                && null != ((ComboBoxItem)this.TopLineColor.SelectedItem).Content)
            {
                System.Windows.Shapes.Line line = (System.Windows.Shapes.Line)((ComboBoxItem)this.TopLineColor.SelectedItem).Content;
                this.element.TopLineColor = ((SolidColorBrush)line.Stroke).Color.ToString();
            }
        }

        private void BottomLineColor_SelectionChanged()
        {
            if (this.BottomLineColor != null && null != this.element && null != this.BottomLineColor.SelectedItem &&
                null != ((ComboBoxItem)this.BottomLineColor.SelectedItem).Content)
            {
                System.Windows.Shapes.Line line = (System.Windows.Shapes.Line)((ComboBoxItem)this.BottomLineColor.SelectedItem).Content;
                this.element.BottomLineColor = ((SolidColorBrush)line.Stroke).Color.ToString();
                this.SetBottomCellLineStyle("TopLineColor", this.element.BottomLineColor);
            }
        }

        /// <summary>
        /// Sets the named property on every cell in the next row that lies horizontally inside this
        /// cell's span, with 0.1 of tolerance. Example: X 100 and width 50 match cells with X above
        /// 99.9 and a right edge below 150.1. The last row has no row below and returns at once.
        /// </summary>
        private void SetBottomCellLineStyle(string propertyName, object value)
        {
            Galbenia.Report.Elements.TableElement tableElement = (Galbenia.Report.Elements.TableElement)control.ReportElement;
            if (tableElement.Rows.Count <= this.element.RowIndex + 1) return;
            double rightX = this.element.X + this.element.OrigWidth;
            for (int j = 0; j < tableElement.Rows[this.element.RowIndex + 1].Cells.Count; j++)
            {
                Cell cell = tableElement.Rows[this.element.RowIndex + 1].Cells[j];
                if (cell.X > this.element.X - 0.1 && cell.X + cell.OrigWidth < this.element.X + this.element.OrigWidth + 0.1)
                {
                    cell.GetType().GetProperty(propertyName).SetValue(cell, value, null);
                }
            }
        }


        private void LeftLineColor_SelectionChanged()
        {
            if (this.LeftLineColor != null && null != this.element && null != this.LeftLineColor.SelectedItem && null != ((ComboBoxItem)this.LeftLineColor.SelectedItem).Content)
            {
                System.Windows.Shapes.Line line = (System.Windows.Shapes.Line)((ComboBoxItem)this.LeftLineColor.SelectedItem).Content;
                this.element.LeftLineColor = ((SolidColorBrush)line.Stroke).Color.ToString();
            }
        }


        /// <summary>
        /// Rebuilds the field panels for the chosen source. It first hides the total-way panel and
        /// spacer, resets widths and enables the format radio, then shows only what the selected
        /// source needs.
        /// </summary>
        private void FieldStyleRadio_Change(object sender, EventArgs e)
        {
            this.TotalWayFieldPanel.IsVisible = false;
            this.Spacer.IsVisible = false;
            this.NotStaticFieldPanel.Width = this.StaticFieldPanel.Width;
            this.FieldListBox.Width = this.StaticTextBox.Width - 15;
            int index = this.FieldStyleRadio.SelectedIndex; 
            this.FieldFormatRadio.IsEnabled = true;
            // Example: with one table, shown index 1 becomes 2, so case 2 (system fields) runs,
            // and shown index 2 becomes 3 (static text).
            if (Engine.Instance.Dataset.DataSet.Tables.Count == 1 && index >= 1)
            {
                index = index + 1;
            }

            switch (index)
            {
                case 0:
                    this.SetFieldListBox(FieldKind.Master);
                    this.NotStaticField(FieldKind.Master);
                    this.ImageFieldDataBind();
                    break;
                case 1:
                    this.SetFieldListBox(FieldKind.Detail);
                    this.TotalWayFieldPanel.IsVisible = true;
                    this.NotStaticField(FieldKind.Detail);
                    // The total-way radio is given the same height as the field list so the two
                    // sit side by side.
                    this.TotalWayRadio.Height = this.FieldListBox.Height;
                    this.Spacer.IsVisible = true;
                    this.ImageFieldDataBind();
                    break;
                case 2:
                    this.SetFieldListBox(FieldKind.System);
                    this.NotStaticField(FieldKind.System);
                    break;
                case 3:
                    this.StaticField();
                    break;
            }
            // The decimal-places box is shown only for the RetainDotPosition format.
            // SetFieldFormat keeps the same rule.
            if (Convert.ToInt32(this.FieldFormatRadio.Value) == (int)FieldFormat.RetainDotPosition) this.DotPosition.IsVisible = true;
            else this.DotPosition.IsVisible = false;
        }

        /// <summary>
        /// Fills the horizontal alignment drop-down with values 0 to 2. These match the WPF
        /// HorizontalAlignment order Left, Center, Right, so the stored alignment is selected by
        /// casting it to an index.
        /// </summary>
        private void comboBox1_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            DropDownEdit dde = (DropDownEdit)sender;
            IHashObjectList hol = new HashObjectList();
            IHashObject ho = new HashObject();
            ho["Text"] = "左对齐";
            ho["Value"] = 0;
            hol.Add(ho);
            IHashObject ho1 = new HashObject();
            ho1["Text"] = "居中对齐";
            ho1["Value"] = 1;
            hol.Add(ho1);
            IHashObject ho2 = new HashObject();
            ho2["Text"] = "右对齐";
            ho2["Value"] = 2;
            hol.Add(ho2);

            dde.DataTextField = "Text";
            dde.DataValueField = "Value";
            dde.DataSource = hol;
            dde.SelectedIndex = (int)this.element.TextHAlign;
        }

        /// <summary>
        /// The same for vertical alignment. Values 0 to 2 follow the VerticalAlignment order Top,
        /// Center, Bottom.
        /// </summary>
        private void comboBox2_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            DropDownEdit dde = (DropDownEdit)sender;
            IHashObjectList hol = new HashObjectList();
            IHashObject ho = new HashObject();
            ho["Text"] = "上对齐";
            ho["Value"] = 0;
            hol.Add(ho);
            IHashObject ho1 = new HashObject();
            ho1["Text"] = "居中对齐";
            ho1["Value"] = 1;
            hol.Add(ho1);
            IHashObject ho2 = new HashObject();
            ho2["Text"] = "下对齐";
            ho2["Value"] = 2;
            hol.Add(ho2);

            dde.DataTextField = "Text";
            dde.DataValueField = "Value";
            dde.DataSource = hol;
            dde.SelectedIndex = (int)this.element.TextVAlign;
        }

        /// <summary>
        /// Writes the alignment straight into element as soon as the selection changes. A cancelled
        /// dialog is not rolled back here; only an exception during commit restores the snapshot.
        /// </summary>
        private void comboBox1_Change(object sender, EventArgs e)
        {
            if (this.comboBox1 != null && null != this.element && null != this.comboBox1.SelectedItem)
                this.element.TextHAlign = (System.Windows.HorizontalAlignment)this.comboBox1.SelectedIndex;
        }

        private void comboBox2_Change(object sender, EventArgs e)
        {
            if (this.comboBox2 != null && null != this.element && null != this.comboBox2.SelectedItem)
                this.element.TextVAlign = (System.Windows.VerticalAlignment)this.comboBox2.SelectedIndex;
        }

        /// <summary>
        /// Cell kind indexes: 0 is default, 1 is barcode, 2 is fiscal header, 3 is fiscal body, the
        /// same mapping as SetCellKind and GetCellKind. The data and marks sections are shown only
        /// for index 0.
        /// </summary>
        private void CellKindRadio_Change(object sender, EventArgs e)
        {
            this.SetFieldStyleRadioIsEnabled();
            this.BarCodeFieldPanel.IsVisible = false;
            this.AccountantFieldPanel.IsVisible = false;           
            
            switch (this.CellKindRadio.SelectedIndex)
            {
                case 0:
                    this.Data.IsVisible = true;
                    this.Marks.IsVisible = true;
                    break;
                case 1:
                    this.BarCodeFieldPanel.IsVisible = true;
                    this.Data.IsVisible = false;
                    this.Marks.IsVisible = false;
                    // A barcode kind is always preselected, because GetCellKind reads
                    // BarCodeKind.Items at SelectedIndex, and an index of -1 would fail there.
                    if (this.BarCodeKind.SelectedIndex == -1) this.BarCodeKind.SelectedIndex = 0;
                    break;
                case 2:
                case 3:
                    this.AccountantFieldPanel.IsVisible = true;
                    this.Data.IsVisible = false;
                    this.Marks.IsVisible = false;
                    break;
            }
        }

        /// <summary>
        /// The system-field index is 1 with one table and 2 otherwise, matching the item removed in
        /// DataBind.
        /// </summary>
        private void SetFieldStyleRadioIsEnabled()
        {
            // For system fields the format choice is reset to the first option and locked.
            if (this.FieldStyleRadio.SelectedIndex == (Engine.Instance.Dataset.DataSet.Tables.Count == 1 ? 1 : 2))
            {              
                this.FieldFormatRadio.SelectedIndex = 0;
                this.FieldFormatRadio.IsEnabled = false;
                
            }
            else
            {
                this.FieldFormatRadio.IsEnabled = true;
            }
        }

        /// <summary>
        /// Binds the image list to the binary fields of the master (index 0) or detail (index 1)
        /// source. Any other index binds a null source. For an image cell it selects the field
        /// whose name equals the cell text, or the first one if none matches.
        /// </summary>
        private void ImageFieldDataBind()
        {
            this.ImageFieldListBox.Items.Clear();
            this.ImageFieldListBox.DataTextField = "text";
            this.ImageFieldListBox.DataValueField = "text";
            IList<string> objectList = null; 
            if (this.FieldStyleRadio.SelectedIndex == 1)
            {               
                objectList = Engine.Instance.Dataset.GetDetailBinaryFields();
            }
            if (this.FieldStyleRadio.SelectedIndex == 0)
            {
                objectList = Engine.Instance.Dataset.GetMasterBinaryFields();
            }
            
            this.ImageFieldListBox.DataSource = objectList;
            if (this.element.CellKind == CellKind.Image && null != objectList && objectList.Count > 0)
            {
                bool fo = false; int i = 0;
                for (; i < objectList.Count; i++)
                {
                    if (objectList[i].ToString() == this.element.Text)
                    {
                        fo = true;
                        break;
                    }
                }
                this.ImageFieldListBox.SelectedIndex = fo ? i : 0;
            }
        }

        /// <summary>
        /// Detail fields have their own panel. Master and system fields share NotStaticFieldPanel.
        /// Both the static text panel and the image path panel are hidden.
        /// </summary>
        private void NotStaticField(FieldKind kind)
        {
            if (kind == FieldKind.Detail)
            {
                this.DetailFieldPanel.IsVisible = true;
                this.NotStaticFieldPanel.IsVisible = false;
            }
            else
            {
                this.DetailFieldPanel.IsVisible = false;
                this.NotStaticFieldPanel.IsVisible = true;
            }
            this.StaticFieldPanel.IsVisible = false;
            this.ImagePathPanel.IsVisible = false;
        }

        private void StaticField()
        {
            this.StaticFieldPanel.IsVisible = true;
            this.ImagePathPanel.IsVisible = true;
            this.DetailFieldPanel.IsVisible = false;
            this.NotStaticFieldPanel.IsVisible = false;
        }

        private void ClearAllListBoxItems(ListBox FieldListBox)
        {
            while (FieldListBox.Items.Count > 0)
            {
                FieldListBox.Items.RemoveAt(0);
            }
        }

        /// <summary>
        /// Fills the list for the given kind and selects the entry equal to element.Text. The index
        /// counts the entries before the match and falls back to 0 when nothing matches. Example:
        /// fields A, B, C and text B give index 1. Detail fields go to DetailFieldListBox; master
        /// and system fields go to FieldListBox.
        /// </summary>
        private void SetFieldListBox(FieldKind fieldKind)
        {
            int index = 0;
            bool isSelected = false;
            ListBox targetListBox = fieldKind == FieldKind.Detail ? this.DetailFieldListBox : this.FieldListBox;
            ClearAllListBoxItems(targetListBox);
            IHashObjectList hol = new HashObjectList();
            this.FieldFormatRadio.IsEnabled = true;
            //当前为表头域为主表域
            if (fieldKind == FieldKind.Master)
            {
                // The overload without a table is used here. It returns only the index, and the
                // isSelected passed in is not updated.
                index = GetCollectionFromDataTable(index, isSelected, hol);
            }
            // 当前为表体域
            if (fieldKind == FieldKind.Detail)
            {                               
                IList<string> tables = Engine.Instance.Dataset.GetDetailFields();
                foreach (string table in tables)
                {
                    IHashObject ho = new HashObject();
                    ho["Text"] = table.ToString();

                    if (!isSelected && table.ToString() != element.Text) index++;
                    else isSelected = true;
                    hol.Add(ho);
                }

                if (!isSelected)
                {
                    index = 0;
                }
            }
            // 当前为系统字段
            if (fieldKind == FieldKind.System)
            {
                this.FieldFormatRadio.IsEnabled = false;
                this.FieldFormatRadio.SelectedIndex = 0;

                foreach (object label in Dataset.SystemFields)
                {
                    string labelName = label.ToString();
                    // System field names that contain this substring are listed only in
                    // AcountReport reports.
                    if (Engine.Instance.Template.ReportKind != Galbenia.Report.Elements.ReportKind.AcountReport && labelName.IndexOf("凭证") > -1) continue;

                    IHashObject ho = new HashObject();
                    ho["Text"] = labelName;

                    // When the page allows grouping, the grouping field is neither listed nor
                    // counted toward the index, so the index still points at the right entry.
                    if (!isSelected && label.ToString() != element.Text) { if (!(Engine.Instance.Template.CurrentPage.IsAllowGrouping && label.ToString().Trim() == Engine.Instance.Template.CurrentPage.GroupingField.FieldName)) index++; }
                    else isSelected = true;
                    if (Engine.Instance.Template.CurrentPage.IsAllowGrouping && label.ToString().Trim() == Engine.Instance.Template.CurrentPage.GroupingField.FieldName)
                    { 
                    }
                    else
                       hol.Add(ho);
                }

                if (!isSelected)
                {
                    index = 0;
                }
            }

            //绑定数据
            targetListBox.DataTextField = "Text";
            targetListBox.DataValueField = "Text";
            targetListBox.DataSource = hol;
            targetListBox.SelectedIndex = index;
        }

        /// <summary>
        /// Inverse of the inner switch in GetFieldKind: Detail 0, CurPageSum 1, Total 2,
        /// ToCurPageSum 3, GroupSum 4. Other kinds leave the radio unchanged.
        /// </summary>
        private void SetTotalWayRadio(FieldKind fieldKind)
        {
            switch (fieldKind)
            {
                case FieldKind.Total:
                    this.TotalWayRadio.SelectedIndex = 2;
                    break;
                case FieldKind.ToCurPageSum:
                    this.TotalWayRadio.SelectedIndex = 3;
                    break;
                case FieldKind.GroupSum:
                    this.TotalWayRadio.SelectedIndex = 4;
                    break;
                case FieldKind.CurPageSum:
                    this.TotalWayRadio.SelectedIndex = 1;
                    break;
                case FieldKind.Detail:
                    this.TotalWayRadio.SelectedIndex = 0;
                    break;
            }
        }

        /// <summary>
        /// Lists a table's columns, skipping byte[] columns so binary data can't be picked as a
        /// text field. It uses the same counting rule as SetFieldListBox and returns 0 when no
        /// column name equals the cell text.
        /// </summary>
        private int GetCollectionFromDataTable(int _index, bool _isSelected, IHashObjectList hol, Galbenia.Data.DataTable table)
        {
            foreach (Galbenia.Data.DataColumn label in table.Columns)
            {
                if (label.DataType == typeof(byte[]))
                {
                    continue;
                }
               
                IHashObject ho = new HashObject();
                ho["Text"] = label.ColumnName;

                if (!_isSelected && label.ColumnName != element.Text) _index++;
                else _isSelected = true;

                hol.Add(ho);
            }
            if (!_isSelected)
            {
                _index = 0;
            }
            return _index;
        }

        /// <summary>
        /// Lists the master fields after removing the two style fields, which the adjacent comment
        /// says are not shown. Each name is removed at most once. The selected index is computed
        /// the same way as in the other overload.
        /// </summary>
        private int GetCollectionFromDataTable(int _index, bool _isSelected, IHashObjectList hol)
        {

            IList<string> tables = Engine.Instance.Dataset.GetMasterFields(true);
           
            //样式字段不显示
            int styleIndex = tables.IndexOf("样式编号");
            if (styleIndex > -1) tables.RemoveAt(styleIndex);
            styleIndex = tables.IndexOf("样式名称");
            if (styleIndex > -1) tables.RemoveAt(styleIndex);

            foreach (string table in tables)
            {
                IHashObject ho = new HashObject();
                ho["Text"] = table;

                if (!_isSelected && table != element.Text) _index++;
                else _isSelected = true;

                hol.Add(ho);
            }

            if (!_isSelected)
            {
                _index = 0;
            }
            return _index;
        }

        /// <summary>
        /// Returns false and sets ErrorMsg when an image option (cell kind 4 with the image panel
        /// showing) has no selected field. It also returns false when the master source, or the
        /// detail source with more than one table, has no selected field. Static and system sources
        /// always pass.
        /// </summary>
        private bool CheckFieldText()
        {
            if (this.CellKindRadio.SelectedIndex == 4 && this.ImageFieldPanel.IsVisible)
            {
                if (this.ImageFieldListBox.SelectedIndex != -1)
                {
                    return true;
                }
                else
                {
                    this.ErrorMsg.Text = "未选择图片字段！";
                    return false;
                }
            }
            else if ((this.FieldStyleRadio.SelectedIndex == 0 && this.FieldListBox.SelectedIndex == -1) ||
                (Engine.Instance.Dataset.DataSet.Tables.Count != 1 && this.FieldStyleRadio.SelectedIndex == 1 && this.DetailFieldListBox.SelectedIndex == -1))
            {
                this.ErrorMsg.Text = "未选择任何数据字段！";
                return false;
            }
            return true;
        }

        /// <summary>
        /// FieldFormatRadio.Value is converted to int and cast to FieldFormat, so the radio values
        /// must be the enum's numeric values.
        /// </summary>
        private FieldFormat GetTextFormat()
        {
            int index = Convert.ToInt32(this.FieldFormatRadio.Value);
            return (FieldFormat)index;
        }

        /// <summary>
        /// Selects the field source radio for a stored kind. The four total kinds all map to the
        /// detail option, with the total way set separately. In the one-table cases only the index
        /// is set, and the panels are built later by FieldStyleRadio_Change in DataBind.
        /// </summary>
        private void SetFieldKind(FieldKind fieldKind)
        {
            switch (fieldKind)
            {
                case FieldKind.Master:
                    this.FieldStyleRadio.SelectedIndex = 0;
                    this.NotStaticField(FieldKind.Master);
                    this.SetFieldListBox(FieldKind.Master);
                    break;
                case FieldKind.Detail:
                case FieldKind.CurPageSum:
                case FieldKind.ToCurPageSum:
                case FieldKind.GroupSum:
                case FieldKind.Total:
                    this.FieldStyleRadio.SelectedIndex = 1;
                    this.NotStaticField(FieldKind.Detail);
                    this.SetFieldListBox(FieldKind.Detail);
                    this.SetTotalWayRadio(fieldKind);
                    break;
                case FieldKind.System:
                    if (Engine.Instance.Dataset.DataSet.Tables.Count == 1)
                    {
                        // With one table the detail option is gone, so system fields sit at index
                        // 1 and static text at index 2.
                        this.FieldStyleRadio.SelectedIndex = 1;
                    }
                    else 
                    {
                        this.FieldStyleRadio.SelectedIndex = 2;
                        this.NotStaticField(FieldKind.System);
                        this.SetFieldListBox(FieldKind.System);
                    }
                    break;
                default:
                    if (Engine.Instance.Dataset.DataSet.Tables.Count == 1)
                    {
                        this.FieldStyleRadio.SelectedIndex = 2;
                    }
                    else
                    {
                        this.FieldStyleRadio.SelectedIndex = 3;
                        this.StaticField();
                    }
                    break;
            }
        }

        private void SetFieldFormat(FieldFormat fieldFormat)
        {
            this.FieldFormatRadio.Value = Convert.ToInt32(fieldFormat);
            if (fieldFormat == FieldFormat.RetainDotPosition) this.DotPosition.IsVisible = true; else this.DotPosition.IsVisible = false;
        }

        /// <summary>
        /// An image cell is shown as the default kind. The image path panel appears only when it is
        /// a static image (FieldKind None), and the stored text is preselected in the image list.
        /// </summary>
        private void SetCellKind()
        {
            this.SetFieldStyleRadioIsEnabled();
            this.Data.IsEnabled = true;
            switch (this.element.CellKind)
            {
                case CellKind.Default:
                    this.CellKindRadio.SelectedIndex = 0;
                    break;
                case CellKind.FiscalBody:
                    this.CellKindRadio.SelectedIndex = 3;
                    break;
                case CellKind.FiscalHeader:
                    this.CellKindRadio.SelectedIndex = 2;
                    break;
                case CellKind.Barcode:
                    this.CellKindRadio.SelectedIndex = 1;
                    this.IsData.IsChecked = element.ShowLabel;
                    this.BarCodeKind.Value = element.BarcodeKind.ToString();
                    this.Data.IsEnabled = false;
                    break;
                case CellKind.Image:
                    this.CellKindRadio.SelectedIndex = 0;
                    if (element.FieldKind == FieldKind.None)
                    {
                        this.ImagePathPanel.IsVisible = true;                        
                    }
                    this.ImageFieldListBox.Value = this.element.Text;
                    break;
            }
        }

        /// <summary>
        /// Reads CellKindRadio.Value rather than SelectedIndex. The two image checks that follow
        /// can override the result, and the last one that applies wins.
        /// </summary>
        private void GetCellKind()
        {
            if (this.CellKindRadio.Items.Count == 0) return;
            switch (Convert.ToInt32(this.CellKindRadio.Value))
            {
                case 0:
                    this.element.CellKind = CellKind.Default;
                    break;
                case 1:
                    this.element.CellKind = CellKind.Barcode;
                    this.element.ShowLabel = this.IsData.IsChecked;
                    // The barcode kind is looked up by the selected item's display text.
                    // CellKindRadio_Change makes sure an item is selected.
                    this.element.BarcodeKind = BarCodeRenderer.GetKindByName(this.BarCodeKind.Items[this.BarCodeKind.SelectedIndex].Text);
                    if (this.FieldStyleRadio.SelectedIndex == 3)
                    {
                        this.element.Text = this.StaticTextBox.Text;
                    }
                    break;
                case 2:
                    this.element.CellKind = CellKind.FiscalHeader;
                    break;
                case 3:
                    this.element.CellKind = CellKind.FiscalBody;
                    break;
            }

            // A cell whose text is an image field name of the master or detail source becomes an
            // image cell. DealSelectedImageField also resets the kind radio and panels as it
            // searches.
            if (this.DealSelectedImageField(element.Text))
            {
                if (this.FieldStyleRadio.SelectedIndex == 0 || this.FieldStyleRadio.SelectedIndex == 1)
                {
                    element.CellKind = CellKind.Image;
                }
            }

            // A file picked through OpenImageFile, with the static option selected (index 2 with
            // one table, 3 otherwise), makes the cell a static image whose text is the file name.
            if (this.ImageName.Text != "" && this.FieldStyleRadio.SelectedIndex == (Engine.Instance.Dataset.DataSet.Tables.Count == 1 ? 2 : 3))
            {
                this.element.CellKind = CellKind.Image;
                this.element.Text = this.ImageName.Text;
            }
        }

        /// <summary>
        /// Copies the side widths from the text boxes and writes the combo selections through the
        /// eight handlers. Any side whose line kind is not the zero enum value is forced to width
        /// 1, and one message reports it. Example: a non-zero kind with width text 3 stores 1.
        /// Non-numeric width text throws from Convert.ToInt32, and Commit_Click then restores the
        /// snapshot.
        /// </summary>
        private void GetFieldLineWidth()
        {
            #region 解决线型为其他类型时宽度不为1问题
            this.TopLineColor_SelectionChanged();
            this.TopLineStyle_SelectionChanged();
            this.RightLineColor_SelectionChanged();
            this.RightLineStyle_SelectionChanged();
            this.BottomLineColor_SelectionChanged();
            this.BottomLineStyle_SelectionChanged(); 
            this.LeftLineColor_SelectionChanged();
            this.LeftLineStyle_SelectionChanged();
            bool isFlash = false;

            //左边框
            if (!string.IsNullOrEmpty(this.LeftLineWidth.Text)) this.element.LeftLineWidth = Convert.ToInt32(this.LeftLineWidth.Text);
            // The char literal is compared as 0, so only line kind value 0 keeps a width other
            // than 1.
            if (((int)this.element.LeftLineKind) != '\0' && this.element.LeftLineWidth != 1)
            {
                this.element.LeftLineWidth = 1;
                isFlash = true;
            }
               
            //上边框
            if (!string.IsNullOrEmpty(this.TopLineWidth.Text)) this.element.TopLineWidth = Convert.ToInt32(this.TopLineWidth.Text);
            if (((int)this.element.TopLineKind) != '\0' && this.element.TopLineWidth != 1)
            {
                this.element.TopLineWidth = 1;
                isFlash = true;
            }
            //右边框 
            if (!string.IsNullOrEmpty(this.RightLineWidth.Text))
            {
                this.element.RightLineWidth = Convert.ToInt32(this.RightLineWidth.Text);
                if (((int)this.element.RightLineKind) != '\0' && this.element.RightLineWidth != 1)
                {
                    this.element.RightLineWidth = 1;
                    isFlash = true;
                }
                Galbenia.Report.Elements.TableElement tableElement = control.ReportElement as Galbenia.Report.Elements.TableElement;
                // Unless the cell is last in its row, the next cell by column index gets the final
                // right width as its left width. This runs after the forced correction, so both
                // sides agree.
                if (tableElement.Rows[this.element.RowIndex].Cells.Count - 1 != this.element.ColumnIndex)
                {
                    tableElement.Rows[this.element.RowIndex].Cells[this.element.ColumnIndex + 1].LeftLineWidth = this.element.RightLineWidth;
                }
            }
            //下边框
            if (!string.IsNullOrEmpty(this.BottomLineWidth.Text)) this.element.BottomLineWidth = Convert.ToInt32(this.BottomLineWidth.Text);
            if (((int)this.element.BottomLineKind) != '\0' && this.element.BottomLineWidth != 1)
            {
                this.element.BottomLineWidth = 1;
                isFlash = true;
            }
            if (isFlash) MessageBox.Show("边框线不是实线时宽度只能为1,已自动修正");
            #endregion
        }

        /// <summary>
        /// Looks for an image list entry whose text equals the field name. On a match it selects
        /// that entry, resets the cell kind radio to 0 and hides the barcode and accountant panels,
        /// then reports whether one was found.
        /// </summary>
        private bool DealSelectedImageField(string fieldName)
        {
            bool isFind = false;
            for (int i = 0; i < this.ImageFieldListBox.ItemCount; i++)
            {
                if (fieldName == this.ImageFieldListBox.Items[i].Text)
                {
                    this.BarCodeFieldPanel.IsVisible = false;
                    this.AccountantFieldPanel.IsVisible = false;
                    this.CellKindRadio.SelectedIndex = 0;

                    this.ImageFieldListBox.SelectedIndex = i;
                    isFind = true;
                    break;
                }
            }
            return isFind;
        }

        /// <summary>
        /// Maps the field source radio to a FieldKind and takes the cell text from the matching
        /// input. The shown index is remapped as in FieldStyleRadio_Change.
        /// </summary>
        private void GetFieldKind()
        {
            int fieldKind = this.FieldStyleRadio.SelectedIndex;
            if (Engine.Instance.Dataset.DataSet.Tables.Count == 1 && fieldKind >= 1)
            {
                fieldKind = fieldKind + 1;
            }
            switch (fieldKind)
            {
                case 0:
                    this.element.FieldKind = FieldKind.Master;
                    this.element.Text = this.FieldListBox.Text;
                    break;
                case 1:
                    this.element.FieldKind = FieldKind.Detail;
                    // Total way 0, or any index not listed below, keeps plain Detail.
                    fieldKind = TotalWayRadio.SelectedIndex;
                    switch (fieldKind)
                    {
                        case 1:
                            this.element.FieldKind = FieldKind.CurPageSum;
                            break;
                        case 2:
                            this.element.FieldKind = FieldKind.Total;
                            break;
                        case 3:
                            this.element.FieldKind = FieldKind.ToCurPageSum;
                            break;
                        case 4:
                            this.element.FieldKind = FieldKind.GroupSum;
                            break;
                    }
                    this.element.Text = this.DetailFieldListBox.Text;
                    break;
                case 2:
                    this.element.FieldKind = FieldKind.System;
                    this.element.Text = this.FieldListBox.Text;
                    break;
                case 3:
                    this.element.FieldKind = FieldKind.None;
                    this.element.Text = this.StaticTextBox.Text;
                    break;
            }
        }

        /// <summary>
        /// The chosen jpg or png is read with LoadBinaryFile and saved through the report service
        /// under the rwx/ prefix and its file name. ImageName keeps only the file name, and
        /// GetCellKind stores that name as the cell text.
        /// </summary>
        private void OpenImageFile(object sender, EventArgs e)
        {
            Galbenia.Report.Controls.Internal.OpenFileDialog ofd = new Galbenia.Report.Controls.Internal.OpenFileDialog(); 
            ofd.Filter = "图像文件（*.jpg;*.png)|*.jpg;*.png";
            bool? result = ofd.ShowDialog();
            if (result == true)
            {
                byte[] fileData = ReportService.Instance.LoadBinaryFile(ofd.FullName);
                ReportService.Instance.SaveBinaryFile("rwx/"+ofd.FileName, fileData);
                this.ImageName.Text = ofd.FileName;
            }          
        }

        /// <summary>
        /// Reruns the image field lookup with the current master or detail field when tab index 1
        /// is opened. The same index remapping applies, and other sources are ignored.
        /// </summary>
        private void PageControl_Selected(object sender, EventArgs e)
        {
            //防止用户先将领域选为图片，再选取带图片的样式后，下拉列表为空
            if (this.pgControl.SelectedTabIndex == 1)
            {
                int fieldKind = this.FieldStyleRadio.SelectedIndex;
                if (Engine.Instance.Dataset.DataSet.Tables.Count == 1 && fieldKind >= 1)
                {
                    fieldKind = fieldKind + 1;
                }
                switch (fieldKind)
                {
                    case 0:
                        this.DealSelectedImageField(this.FieldListBox.Text);
                        break;
                    case 1:
                        this.DealSelectedImageField(this.DetailFieldListBox.Text);
                        break;
                }
            }
            
        }


    }
}
