/*
 * Edits one report line element in a dialog. The constructor copies the element's color, style,
 * width and orientation into the form's controls. The color and style lists write each new choice
 * straight back to the element as soon as it changes. The commit handler applies width and
 * orientation, sets the element's width and height to match, checks that the line still fits
 * inside the designer canvas, then redraws the control and tells the editor the content changed.
 * Any failure during commit restores the saved geometry and is rethrown as an AbortException.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Galbenia.Report.Controls;
using Galbenia.Report.Elements;
using Galbenia.Windows.Controls;
using Galbenia.Common;

namespace Galbenia.Report.Themes
{
    /// <summary>
    ///	<see cref="LineEdit" />是一个线条设计表单对象。<br />
    /// </summary>
    public partial class LineEdit : Form
    {
        /// <summary>
        /// Element edited in place. It stays null when the parameterless constructor is used, which
        /// is why the selection handlers check it before writing.
        /// </summary>
        private LineElement element;                //线条元素
        private LineControl control;                //线条控件
        private ReportEditor reportEditor;          //报表设计器

        /// <summary>
        /// 线条设计表单构造函数
        /// </summary>
        public LineEdit()
        {
            InitializeComponent();
        }
	
        /// <summary>
        ///  线条设计表单构造函数
        /// </summary>
        /// <param name="element">线条元素</param>
        /// <param name="control">线条控件</param>
        /// <param name="reportEditor">报表设计器</param>
        internal LineEdit(LineElement element, LineControl control, ReportEditor reportEditor)
        {
            InitializeComponent();

            this.element = element;
            this.control = control;
            this.reportEditor = reportEditor;

            //初始化控件状态
            EditCommon.LoadLineColor(this.LineColor, this.element.LineColor);
            EditCommon.LoadLineStyle(this.LineStyle, element.LineKind);

            this.LineWidth.Text = element.LineWidth.ToString();
            this.Horizontal.Value = element.IsHorizontal;
        }

        //确认设置处理
        private void Commit_Click(object sender, EventArgs e)
        {
            EditCommon.CheckValueIsNullOrEmpty(this.LineWidth.Text, "线宽");

            // Captures every value the commit may change, so the catch block can put the element
            // back as it was if the conversion or the range check fails.
            var oldLineWidth = element.LineWidth;
            bool oldHorizontal = element.IsHorizontal;
            double oldWidth = element.Width, oldHeight = element.Height;
            double length = element.Length;
            try
            {

                // Convert.ToInt32 throws FormatException on text such as "1.5" or "abc". The catch
                // block turns that into an AbortException after restoring the element.
                element.LineWidth = Convert.ToInt32(this.LineWidth.Text);
                element.IsHorizontal = (bool)this.Horizontal.Value;
                //判断线条长度绘制后是否在设计范围内
                double maxLength = 0.0;
                // A horizontal line spans Length along X and is LineWidth thick, and a vertical
                // one swaps the two. For example, a canvas width converted to 210 mm with X = 20
                // mm gives maxLength 190, so a 200 mm line is refused.
                if (element.IsHorizontal)
                {
                    element.Width = element.Length;
                    element.Height = element.LineWidth;

                    maxLength = reportEditor.Screen.XPixieToMM(reportEditor.Canvas.Width) - element.X;
                    
                    if (length > maxLength)
                        throw new AbortException("线条长度将超出设计器，不允许操作!");
                }
                else
                {
                    maxLength = reportEditor.Screen.YPixieToMM(reportEditor.Canvas.Height) - element.Y;
                    if (length > maxLength)
                        throw new AbortException("线条长度将超出设计器，不允许操作!");
                    
                    element.Height = element.Length;
                    element.Width = element.LineWidth;
                }

                // Redrawing and the change notice run only once the new size has passed the range
                // check.
                this.control.RenderControl();
                this.reportEditor.RaiseContentChange();
                base.DoOk();
            }
            catch(Exception ex)
            {
                element.LineWidth = oldLineWidth;
                element.Length = length;
                element.Width  = oldWidth;
                element.Height = oldHeight;
                element.IsHorizontal = oldHorizontal;

                throw new AbortException(ex.Message);
            }
        }

        /// <summary>
        /// 修改色彩下拉列表状态量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LineColor_SelectionChanged(object sender, EventArgs e)
        {
            if (LineColor != null && element != null && LineColor.SelectedItem.Content != null)
            {
                Line line = (Line)LineColor.SelectedItem.Content;
                // Stores the color in its text form, such as "#FFFF0000" for opaque red, taken
                // from the sample line shown in the chosen item. The cast expects that stroke to
                // be a solid brush.
                element.LineColor = ((SolidColorBrush)line.Stroke).Color.ToString();
            }
        }

        /// <summary>
        /// 修改线条类型下拉列表状态量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LineStyle_SelectionChanged(object sender, EventArgs e)
        {
            if (LineStyle != null && element != null && LineStyle.SelectedItem != null)
            {
                // The selected position is cast directly to LineKind, so the order of the style
                // list must match the enum's values.
                int lineKind = LineStyle.SelectedIndex;
                element.LineKind = (LineKind)lineKind;
            }
        }
    }
}
