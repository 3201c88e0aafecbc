/*
 * Edits a rectangle element's size and borders in a dialog. The internal constructor shows the
 * element's values in the controls and chooses between one shared border and four separate sides.
 * Line style and color are written to the element as soon as a combo box selection changes.
 * Widths, visibility and size are written only in Commit_Click, which then redraws the control,
 * tells the editor the content changed and calls DoOk. In shared mode, commit copies the common
 * width, color, style and visibility to all four sides.
 */
using System;

using System.Windows;

using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

using Galbenia.Common;
using Galbenia.Windows.Controls;
using Galbenia.Report.Elements;
using Galbenia.Report.Controls;

using Galbenia.Report.Kernel;
using System.Windows.Controls.Primitives;

namespace Galbenia.Report.Themes
{
    /// <summary>
    /// 图形编辑菜单类
    /// </summary>
    public partial class RectangleEdit
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public RectangleEdit()
            : base()
        {
            InitializeComponent();
            // This constructor leaves element, control and reportEditor null. The selection
            // handlers test element for null, so they do nothing on this path.
            BorderRadio.Value = 0;
        }

        /// <summary>
        /// These fields are set only by the internal constructor, and every handler below works on
        /// them.
        /// </summary>
        private RectangleElement element = null;
        private RectangleControl control = null;
        private ReportEditor reportEditor = null;

        internal RectangleEdit(RectangleElement element, RectangleControl control, ReportEditor reportEditor)
        {
            InitializeComponent();

            this.element = element;
            this.control = control;
            this.reportEditor = reportEditor;

            // Each side has its own color and style box as well as the common pair, and each box
            // starts from the element's current value for that side.
            EditCommon.LoadLineColor(LineColor, element.LineColor);
            EditCommon.LoadLineStyle(LineStyle, element.LineKind);
            EditCommon.LoadLineColor(LeftLineColor, element.LeftLineColor);
            EditCommon.LoadLineStyle(LeftLineStyle, element.LeftLineKind);
            EditCommon.LoadLineColor(RightLineColor, element.RightLineColor);
            EditCommon.LoadLineStyle(RightLineStyle, element.RightLineKind);
            EditCommon.LoadLineColor(TopLineColor, element.TopLineColor);
            EditCommon.LoadLineStyle(TopLineStyle, element.TopLineKind);
            EditCommon.LoadLineColor(BottomLineColor, element.BottomLineColor);
            EditCommon.LoadLineStyle(BottomLineStyle, element.BottomLineKind);

            // Values are rounded to two decimals for display, so a width of 12.3456 shows as
            // 12.35.
            controlWidth.Text = Math.Round(element.Width, 2).ToString();
            controlHeight.Text = Math.Round(element.Height, 2).ToString();

            var page = Engine.Instance.Template.CurrentPage;
            // The limit is the room left on the current page. For a page 210 wide and an element
            // at X = 50, the width box accepts at most 160.
            controlWidth.MaxValue = (decimal)(page.Width - element.X);
            controlHeight.MaxValue = (decimal)(page.Height - element.Y);

            // The radio value and the visible panel must agree, because Commit_Click reads the
            // radio value to decide which fields it takes from the dialog.
            if (element.IsEqualBorder)
            {
                BorderRadio.Value = 0;
                SetEqualBorder();
            }
            else
            {
                BorderRadio.Value = 1;
                SetNotEqualBorder();
            }
        }

        /// <summary>
        /// Throws AbortException with the caption placed before the message when the text is null
        /// or empty.
        /// </summary>
        private void CheckText(string text, string caption)
        {
            if (string.IsNullOrEmpty(text))
                throw new AbortException(caption + "输入非法，只能输入数字");
        }

        /// <summary>
        /// Colors and styles already reached the element through the selection handlers, so this
        /// method reads only the width boxes, the visibility check boxes and the size boxes.
        /// </summary>
        private void Commit_Click(object sender, EventArgs e)
        {
            //统一边框
            if (Convert.ToInt32(BorderRadio.Value) == 0)
            {
                EditCommon.CheckValueIsNullOrEmpty(LineWidth.Text, "线宽");

                element.LineWidth = Convert.ToInt32(LineWidth.Text);
                // Chained assignment: a common width of 2 sets LineWidth and all four side widths
                // to 2.
                element.LeftLineWidth = element.TopLineWidth = element.RightLineWidth = element.BottomLineWidth = element.LineWidth;
                // LineColor and LineKind are copied as the selection handlers left them; the combo
                // boxes are not read here.
                element.LeftLineColor = element.TopLineColor = element.RightLineColor = element.BottomLineColor = element.LineColor;
                element.LeftLineKind = element.TopLineKind = element.RightLineKind = element.BottomLineKind = element.LineKind;
                // LineVisible is copied unchanged, since this dialog has no control that edits it.
                element.LeftLineVisible = element.TopLineVisible = element.RightLineVisible = element.BottomLineVisible = element.LineVisible;
            }
            else
            {
                EditCommon.CheckValueIsNullOrEmpty(LeftLineWidth.Text, "左线宽");
                EditCommon.CheckValueIsNullOrEmpty(RightLineWidth.Text, "右线宽");
                EditCommon.CheckValueIsNullOrEmpty(TopLineWidth.Text, "上线宽");
                EditCommon.CheckValueIsNullOrEmpty(BottomLineWidth.Text, "下线宽");

                element.LeftLineWidth = Convert.ToInt32(LeftLineWidth.Text);
                element.RightLineWidth = Convert.ToInt32(RightLineWidth.Text);
                element.TopLineWidth = Convert.ToInt32(TopLineWidth.Text);
                element.BottomLineWidth = Convert.ToInt32(BottomLineWidth.Text);

                // The visibility check boxes are read only in per-side mode.
                element.LeftLineVisible = LeftLineVisible.IsChecked;
                element.RightLineVisible = RightLineVisible.IsChecked;
                element.TopLineVisible = TopLineVisible.IsChecked;
                element.BottomLineVisible = BottomLineVisible.IsChecked;
            }

            // If this check throws, the border values written above stay on the element, but the
            // redraw and DoOk are skipped.
            EditCommon.CheckControlSize(controlWidth, controlHeight);

            element.Width = Convert.ToDouble(controlWidth.Text);
            element.Height = Convert.ToDouble(controlHeight.Text);

            // The element is updated before this call, so the control draws the new values before
            // the editor is told the content changed.
            control.RenderControl();
            reportEditor.RaiseContentChange();

            DoOk();
        }


        /// <summary>
        /// 编辑框类型改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BorderRadio_Change(object sender, EventArgs e)
        {
            // Value 0 means one shared border; any other value means separate sides.
            if (Convert.ToInt32(BorderRadio.Value) == 0)
                SetEqualBorder();
            else
                SetNotEqualBorder();
        }

        /// <summary>
        /// 画笔样式改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LineStyle_SelectionChanged(object sender, EventArgs e)
        {
            // The null checks cover calls made while the element is not yet assigned, such as
            // during InitializeComponent.
            if (LineStyle != null && element != null && LineStyle.SelectedItem != null)
            {
                // The index is cast straight to LineKind, so the box items must follow the enum's
                // order: index 2 becomes LineKind value 2.
                var lineKind = LineStyle.SelectedIndex;
                element.LineKind = (LineKind)lineKind;
            }
        }

        private void LeftLineStyle_SelectionChanged(object sender, EventArgs e)
        {
            if (LeftLineStyle != null && element != null && LeftLineStyle.SelectedItem != null)
            {
                var lineKind = LeftLineStyle.SelectedIndex;
                element.LeftLineKind = (LineKind)lineKind;
            }
        }

        private void RightLineStyle_SelectionChanged(object sender, EventArgs e)
        {
            if (RightLineStyle != null && element != null && RightLineStyle.SelectedItem != null)
            {
                var lineKind = RightLineStyle.SelectedIndex;
                element.RightLineKind = (LineKind)lineKind;
            }
        }

        private void TopLineStyle_SelectionChanged(object sender, EventArgs e)
        {
            if (TopLineStyle != null && element != null && TopLineStyle.SelectedItem != null)
            {
                var lineKind = TopLineStyle.SelectedIndex;
                element.TopLineKind = (LineKind)lineKind;
            }
        }

        private void BottomLineStyle_SelectionChanged(object sender, EventArgs e)
        {
            if (BottomLineStyle != null && element != null && BottomLineStyle.SelectedItem != null)
            {
                var lineKind = BottomLineStyle.SelectedIndex;
                element.BottomLineKind = (LineKind)lineKind;
            }
        }

        /// <summary>
        /// 设置不相等边框显示
        /// </summary>
        private void SetNotEqualBorder()
        {
            // The side fields are refilled from the element every time, so widths typed but not
            // committed are lost when the mode changes.
            AllBorderPanel.IsVisible = false;
            BorderPanel.IsVisible = true;

            LeftLineVisible.IsChecked = element.LeftLineVisible;
            RightLineVisible.IsChecked = element.RightLineVisible;
            TopLineVisible.IsChecked = element.TopLineVisible;
            BottomLineVisible.IsChecked = element.BottomLineVisible;

            BottomLineWidth.Text = element.BottomLineWidth.ToString();
            LeftLineWidth.Text = element.LeftLineWidth.ToString();
            RightLineWidth.Text = element.RightLineWidth.ToString();
            TopLineWidth.Text = element.TopLineWidth.ToString();
            BottomLineWidth.Text = element.BottomLineWidth.ToString();
        }

        /// <summary>
        /// 设置相等边框显示
        /// </summary>
        private void SetEqualBorder()
        {
            AllBorderPanel.IsVisible = true;
            BorderPanel.IsVisible = false;

            // Only the common width is reloaded here; the common color and style boxes keep their
            // current selection.
            LineWidth.Text = element.LineWidth.ToString();
        }

        private void LineColor_SelectionChanged(object sender, EventArgs e)
        {
            // Each color item holds a Line whose Stroke is a SolidColorBrush. The color's ToString
            // gives a "#AARRGGBB" string, and that string is what the element stores.
            if (LineColor != null && element != null && (LineColor.SelectedItem as ComboBoxItem).Content != null)
            {
                var line = (Line)(LineColor.SelectedItem as ComboBoxItem).Content;
                element.LineColor = (line.Stroke as SolidColorBrush).Color.ToString();
            }

        }

        private void RightLineColor_SelectionChanged(object sender, EventArgs e)
        {
            if (RightLineColor != null && element != null && (RightLineColor.SelectedItem as ComboBoxItem).Content != null)
            {
                var line = (Line)(RightLineColor.SelectedItem as ComboBoxItem).Content;
                element.RightLineColor = (line.Stroke as SolidColorBrush).Color.ToString();
            }
        }

        private void TopLineColor_SelectionChanged(object sender, EventArgs e)
        {
            if (TopLineColor != null && element != null && (TopLineColor.SelectedItem as ComboBoxItem).Content != null)
            {
                var line = (Line)(TopLineColor.SelectedItem as ComboBoxItem).Content;
                element.TopLineColor = (line.Stroke as SolidColorBrush).Color.ToString();
            }
        }

        private void BottomLineColor_SelectionChanged(object sender, EventArgs e)
        {
            if (BottomLineColor != null && element != null && (BottomLineColor.SelectedItem as ComboBoxItem).Content != null)
            {
                var line = (Line)(BottomLineColor.SelectedItem as ComboBoxItem).Content;
                element.BottomLineColor = (line.Stroke as SolidColorBrush).Color.ToString();
            }
        }

        private void LeftLineColor_SelectionChanged(object sender, EventArgs e)
        {
            if (LeftLineColor != null && element != null && (LeftLineColor.SelectedItem as ComboBoxItem).Content != null)
            {
                var line = (Line)(LeftLineColor.SelectedItem as ComboBoxItem).Content;
                element.LeftLineColor = (line.Stroke as SolidColorBrush).Color.ToString();
            }
        }
    }
}
