/*
 * Edit dialog for one image element. The three-argument constructor copies the element's four
 * borders (color, style, visibility, width), its image style and its source mode into the
 * controls. The style and color handlers, the source radio and the field list write to the element
 * at once, while widths, visibility and image style are copied only on Commit. The image comes
 * either from a file path in FileSource or from a binary field of the engine's master table listed
 * in FieldListBox. Commit re-renders the bound ImageControl, tells the ReportEditor the content
 * changed and closes, showing any exception from that step in ErrorMsg.
 */
using System;
using Galbenia.Windows.Controls;
using Galbenia.Report.Controls.Internal;
using Galbenia.Collections;
using Galbenia.Report.Controls;
using Galbenia.Report.Devices;
using System.Collections;
using Galbenia.Report.Common;
using System.Collections.Generic;
using Galbenia.Data;
using Galbenia.Report.Elements;
using Galbenia.Report.Kernel;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Galbenia.Report.Themes
{
    /// <summary>
    /// 图片编辑
    /// </summary>
    public partial class ImageEdit : Form
    {
        /// <summary>
        /// 图片元素
        /// </summary>
        private ImageElement element;

        /// <summary>
        /// 图片控件
        /// </summary>
        private ImageControl control;

        /// <summary>
        /// 编辑报表的编辑器
        /// </summary>
        private ReportEditor reportEditor;

        /// <summary>
        /// 初始化ImageEdit类的新实例
        /// </summary>
        public ImageEdit()
        {
            // Only builds the controls; element, control and reportEditor stay null, so the
            // handlers that test element do nothing.
            InitializeComponent();
        }

        /// <summary>
        /// 初始化ImageEdit类的新实例,初始化时需要指定图片元素、图片控件、文件所属编辑器
        /// </summary>
        /// <param name="element">图片元素</param>
        /// <param name="control">图片控件</param>
        /// <param name="reportEditor">文件所属编辑器</param>
        public ImageEdit(ImageElement element, ImageControl control,ReportEditor reportEditor)
        {
            // The controls are built before the fields are assigned, and element stays null until
            // the assignments below, which is why the selection handlers check it.
            InitializeComponent();
            this.element = element;
            this.control = control;
            this.reportEditor = reportEditor;
            //边线 样式  颜色  
            EditCommon.LoadLineColor(LeftLineColor,element.LeftLineColor);
            EditCommon.LoadLineStyle(LeftLineStyle,element.LeftLineKind);
            EditCommon.LoadLineColor(RightLineColor, element.RightLineColor);
            EditCommon.LoadLineStyle(RightLineStyle, element.RightLineKind);
            EditCommon.LoadLineColor(TopLineColor, element.TopLineColor);
            EditCommon.LoadLineStyle(TopLineStyle, element.TopLineKind);
            EditCommon.LoadLineColor(BottomLineColor, element.BottomLineColor);
            EditCommon.LoadLineStyle(BottomLineStyle, element.BottomLineKind);
            //图片选择
            ImageStyle.Value = Convert.ToInt32(element.ImageStyle);
            //数据源
            //判断是否文件数据
            if (element.IsFileSource)
            {
                //文件数据
                SetStaticField();
                // 0 marks a file source and 1 a field source, the same values SourceRadio_Change
                // tests.
                SourceRadio.Value = 0;
                // In file mode ImageSource holds the path text shown in FileSource.
                FileSource.Text = element.ImageSource;
            }
            else//系统量
            {
                SetNotStaticField();
                SourceRadio.Value = 1;
                // Field mode fills FieldListBox from the binary fields of the master table.
                this.SetFieldListBox();
            }
            //线条显示及粗细
            LeftLineVisible.IsChecked = this.element.LeftLineVisible;
            RightLineVisible.IsChecked = this.element.RightLineVisible;
            TopLineVisible.IsChecked = this.element.TopLineVisible;
            BottomLineVisible.IsChecked = this.element.BottomLineVisible;
            // Widths are shown as stored; Commit reads them back from the Text of these controls
            // and converts them to int.
            LeftLineWidth.Value = element.LeftLineWidth;
            RightLineWidth.Value = element.RightLineWidth;
            TopLineWidth.Value = element.TopLineWidth;
            BottomLineWidth.Value = element.BottomLineWidth;
        }

        /// <summary>
        /// 提交按钮事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">参数</param>
        private void Commit_Click(object sender, EventArgs e)
        {
            // These checks sit outside the try below, so an exception from them does not reach
            // ErrorMsg.
            EditCommon.CheckValueIsNullOrEmpty(LeftLineWidth.Text, "左线宽");
            EditCommon.CheckValueIsNullOrEmpty(RightLineWidth.Text, "右线宽");
            EditCommon.CheckValueIsNullOrEmpty(TopLineWidth.Text, "上线宽");
            EditCommon.CheckValueIsNullOrEmpty(BottomLineWidth.Text, "下线宽");
            // The control value is cast straight to ImageRenderStyle, mirroring the int conversion
            // in the constructor, so the control's values must follow the enum's numbering.
            element.ImageStyle = (ImageRenderStyle)this.ImageStyle.Value;
            //左右边线
            element.LeftLineWidth = Convert.ToInt32(LeftLineWidth.Text);
            element.RightLineWidth = Convert.ToInt32(RightLineWidth.Text);
            //上下边线
            element.TopLineWidth = Convert.ToInt32(TopLineWidth.Text);
            element.BottomLineWidth = Convert.ToInt32(BottomLineWidth.Text);


            element.LeftLineVisible = LeftLineVisible.IsChecked;
            element.RightLineVisible = RightLineVisible.IsChecked;
            element.TopLineVisible = TopLineVisible.IsChecked;
            element.BottomLineVisible = BottomLineVisible.IsChecked;
            
            // ImageSource is cleared before the branch; only the file branch below sets it again,
            // and that branch also empties FieldName.
            element.ImageSource = "";
            try
            {
                // IsFileSource already reflects the radio choice, because SourceRadio_Change
                // writes it whenever the selection changes.
                if (element.IsFileSource)
                {
                    //图片
                    element.FieldName = "";
                    //对应从文件一列取得的是文件路径
                    element.ImageSource = FileSource.Text;
                }

                // Re-rendering and the change notice come only after all values are written; if
                // either throws, the message goes to ErrorMsg and the dialog stays open.
                control.RenderControl();
                reportEditor.RaiseContentChange();
                Close();
            }
            catch (Exception ex)
            {
                ErrorMsg.Text = ex.Message;
            }
        }

        /// <summary>
        /// 字段选择编辑框，选择转换字段事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">参数</param>
        private void FieldListBox_Change(object sender, EventArgs e)
        {
         
            // FieldName takes the shown field name, and ImageSource takes that field's first-row
            // value cast to byte[] and converted by ConvertUtils. If the conversion throws, the
            // field name text is stored as ImageSource instead.
            try
            {
                element.FieldName = FieldListBox.Text;
                element.ImageSource = ConvertUtils.BytesToString(FieldListBox.Value as byte[]);
            }
            catch 
            {
                element.ImageSource = FieldListBox.Text;
            }
        }
        /// <summary>
        /// 单选按钮组事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">参数</param>
        private void SourceRadio_Change(object sender, EventArgs e)
        {
            // Value 0 selects a file path and shows the text panel. Any other value switches to a
            // master-table field, shows the field panel and rebuilds the field list from the
            // current data.
            if (Convert.ToInt32(SourceRadio.Value) == 0)//获取图片源属性
            {
                element.IsFileSource = true;
                SetStaticField();
            }
            else
            {
                element.IsFileSource = false;
                SetNotStaticField();
                SetFieldListBox();
            }
        }

        /// <summary>
        /// 打开图像文件按钮事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">参数</param>
        private void Button_Click(object sender, EventArgs e)
        {
            // If the dialog is confirmed, the bytes are read from its FullName, FileSource shows
            // its FileName, and the data is saved again under rwx/ plus that shown text, so
            // logo.png is saved as rwx/logo.png.
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "图像文件（*.jpg;*.png)|*.jpg;*.png";
            if (dialog.ShowDialog() == true)
            {

                //读取二进制文件
                byte[] data = ReportService.Instance.LoadBinaryFile(dialog.FullName);
                //获取路径
                FileSource.Text = dialog.FileName;
                //保存二进制
                ReportService.Instance.SaveBinaryFile("rwx/" + FileSource.Text, data);

            }
        }

        /// <summary>
        /// 左线样式下拉列表事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">参数</param>
        private void LeftLineStyle_SelectionChanged(object sender, EventArgs e)
        {
            //线样式
            if (LeftLineStyle != null && element != null && LeftLineStyle.SelectedItem != null)
            {
                // The selected index is cast straight to LineKind, so the list items must be in
                // enum order; index 2 becomes (LineKind)2.
                int lasPa = LeftLineStyle.SelectedIndex;
                element.LeftLineKind = (LineKind)lasPa;
            }
        }
        /// <summary>
        /// 右线样式下拉列表事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">参数</param>
        private void RightLineStyle_SelectionChanged(object sender, EventArgs e)
        {
            // Uses the same guards and the same index-to-LineKind cast as the left border, and
            // does nothing before element is assigned or when nothing is selected.
            if (RightLineStyle != null && element != null && RightLineStyle.SelectedItem != null)
            {
                int lasPa = RightLineStyle.SelectedIndex;
                element.RightLineKind = (LineKind)lasPa;
            }
        }
        /// <summary>
        /// 上线样式下拉列表事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">参数</param>
        private void TopLineStyle_SelectionChanged(object sender, EventArgs e)
        {
            if (TopLineStyle != null && element != null && TopLineStyle.SelectedItem != null)
            {
                // The index maps to LineKind for the top border in the same way.
                int topPa = TopLineStyle.SelectedIndex;
                element.TopLineKind = (LineKind)topPa;
            }
        }
        /// <summary>
        /// 下线样式下拉列表事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">参数</param>
        private void BottomLineStyle_SelectionChanged(object sender, EventArgs e)
        {
            if (BottomLineStyle != null && element != null && BottomLineStyle.SelectedItem != null)
            {
                // The index maps to LineKind for the bottom border in the same way.
                int bottomPa = BottomLineStyle.SelectedIndex;
                element.BottomLineKind = (LineKind)bottomPa;
            }
        }
        /// <summary>
        /// 右线颜色下拉框事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">参数</param>
        private void RightLineColor_SelectionChanged(object sender, EventArgs e)
        {
            //颜色
            if (RightLineColor != null && element != null && ((ComboBoxItem)RightLineColor.SelectedItem).Content !=null)
            {
                // Each color item's Content is a Line whose Stroke must be a SolidColorBrush; the
                // brush color is stored in string form, such as #FFFF0000 for opaque red. Any
                // other content or brush type makes the cast throw InvalidCastException.
                Line lineColor =(Line)((ComboBoxItem)RightLineColor.SelectedItem).Content;
                element.RightLineColor = ((SolidColorBrush)lineColor.Stroke).Color.ToString();
            }
        }
        /// <summary>
        /// 上线颜色下拉框事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">参数</param>
        private void TopLineColor_SelectionChanged(object sender, EventArgs e)
        {
            if (TopLineColor != null && element != null && ((ComboBoxItem)TopLineColor.SelectedItem).Content != null)
            {
                // Uses the same Line-stroke lookup as the right border color.
                Line lineColor = (Line)((ComboBoxItem)TopLineColor.SelectedItem).Content;
                element.TopLineColor = ((SolidColorBrush)lineColor.Stroke).Color.ToString();
            }
        }
        /// <summary>
        /// 下线颜色下拉框事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">参数</param>
        private void BottomLineColor_SelectionChanged(object sender, EventArgs e)
        {
            if (BottomLineColor != null && element != null && ((ComboBoxItem)BottomLineColor.SelectedItem).Content != null)
            {
                // Uses the same Line-stroke lookup for the bottom border.
                Line lineColor = (Line)((ComboBoxItem)BottomLineColor.SelectedItem).Content;
                element.BottomLineColor = ((SolidColorBrush)lineColor.Stroke).Color.ToString();
            }
        }
        /// <summary>
        /// 左线颜色下拉框事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">参数</param>
        private void LeftLineColor_SelectionChanged(object sender, EventArgs e)
        {
            if (LeftLineColor != null && element != null && ((ComboBoxItem)LeftLineColor.SelectedItem).Content != null)
            {
                // Uses the same Line-stroke lookup for the left border.
                Line lineColor = (Line)((ComboBoxItem)LeftLineColor.SelectedItem).Content;
                element.LeftLineColor = ((SolidColorBrush)lineColor.Stroke).Color.ToString();
            }
        }

        /// <summary>
        /// 设置为非静态列
        /// </summary>
        private void SetNotStaticField()
        {
            // Field mode hides the file path panel and shows the system field panel.
            TextFieldPanel.IsVisible = false;
            SystemFieldPanel.IsVisible = true;
        }

        /// <summary>
        /// 设置为静态列
        /// </summary>
        private void SetStaticField()
        {
            // File mode is the reverse of SetNotStaticField.
            TextFieldPanel.IsVisible = true;
            SystemFieldPanel.IsVisible = false;
        }

        /// <summary>
        /// 设置字段列表框
        /// </summary>
        private void SetFieldListBox()
        {
            // A new list replaces the previous data source on each call, so switching modes
            // reloads the fields.
            IHashObjectList hashList = new HashObjectList();
            // Every value is read from the first row of the master table. With no rows, the values
            // are null.
            DataTable dataTable = Kernel.Engine.Instance.Dataset.MasterTable;
            // Each binary field name of the master table becomes one item: Text is the name, and
            // Value is that column's first-row value, or null when the table has no rows.
            System.Collections.Generic.IList<string> list = Kernel.Engine.Instance.Dataset.GetMasterBinaryFields();
            foreach (string ss in list)
            {
                IHashObject hashObject = new HashObject();
                hashObject["Text"] = ss.ToString();
                hashObject["Value"] = dataTable.Rows.Count > 0 ? dataTable.Rows[0][ss.ToString()] : null;
                //控件列表
                hashList.Add(hashObject);
            }
            // The box shows Text and returns Value, which FieldListBox_Change and SetSelectItem
            // later cast to byte[] and convert.
            FieldListBox.DataTextField = "Text";
            FieldListBox.DataValueField = "Value";
            FieldListBox.DataSource = hashList;

        }

        /// <summary>
        /// 设置选项项
        /// </summary>
        /// <param name="FieldListBox">编辑控件字段列表框</param>
        private void SetSelectItem(ListBox FieldListBox)
        {
            // The data source must be the IHashObjectList built by SetFieldListBox; any other type
            // makes this cast throw.
            IHashObjectList hashList = (IHashObjectList)FieldListBox.DataSource;
            for (int i = 0; i < hashList.Count; i++)
            {
                // The first item whose Text equals element.FieldName is selected and its bytes are
                // converted into ImageSource. With no match, the selection and ImageSource stay
                // unchanged.
                if (hashList[i]["Text"].ToString() == element.FieldName)
                {
                    FieldListBox.SelectedIndex = i;
                    try
                    {
                        
                        element.ImageSource = ConvertUtils.BytesToString(hashList[i]["Value"] as byte[]);

                    }
                    catch 
                    {
                        // Any conversion failure is replaced by a new Exception with a fixed
                        // message asking to check the image format, and the original exception is
                        // not kept.
                        throw new Exception("请检查图片格式是否正确！");
                    }
                    // Stops at the first match, so later items with the same name are never
                    // reached.
                    return;
                }
            }
        }
    }
}
