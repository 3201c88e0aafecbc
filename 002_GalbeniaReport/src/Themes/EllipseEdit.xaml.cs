/*
 * Property dialog for an ellipse element. The constructor loads line colour, style, width and size
 * into the inputs. It caps width and height so the ellipse cannot extend past the current page
 * from its position. Colour and style choices are written straight into the element as they
 * change. Line width and size are written only on Commit, which then redraws the control, reports
 * a content change to the editor and calls DoOk.
 */
using System;
using System.Windows.Media;
using System.Windows.Shapes;
using Galbenia.Report.Controls;
using Galbenia.Report.Elements;
using Galbenia.Windows.Common;
using Galbenia.Report.Kernel;
using Galbenia.Windows.Controls;

namespace Galbenia.Report.Themes
{
	/// <summary>
	/// EllipseEdit
	/// </summary>
	public partial class EllipseEdit : Form
	{
        private EllipseElement element;
		private EllipseControl control;
        ReportEditor reportEditor;

		/// <summary>
		/// With this constructor, element, control and editor stay null; the selection handlers
		/// check element, so the changes they make are then dropped.
		/// </summary>
		public EllipseEdit()
		{
			this.InitializeComponent();
		}
        internal EllipseEdit(EllipseElement element, EllipseControl control, ReportEditor reportEditor)
        {
            this.InitializeComponent();
            this.element = element;
            this.control = control;
            this.reportEditor = reportEditor;

            EditCommon.LoadLineColor(this.LineColor, element.LineColor);
            EditCommon.LoadLineStyle(this.LineStyle, element.LineKind);

            this.LineWidth.Text = element.LineWidth.ToString();
            this.controlWidth.Text = Math.Round(element.Width, 2).ToString();
            this.controlHeight.Text = Math.Round(element.Height, 2).ToString();

            this.controlWidth.Text = Math.Round(element.Width,2).ToString();
            this.controlHeight.Text = Math.Round(element.Height,2).ToString();
            Page Page = Engine.Instance.Template.CurrentPage;
            // The maximum size is the page extent minus the element's position. For example, a
            // page width of 210 and X of 30 allow a width of at most 180.
            this.controlWidth.MaxValue = (decimal)(Page.Width-element.X);
            this.controlHeight.MaxValue = (decimal)(Page.Height-element.Y);
        }

        private void Commit_Click(object sender, System.EventArgs e)
        {
            int lineWidth;
            // Line width must parse as a whole number, so "1.5" is rejected with a message.
            if (!int.TryParse(LineWidth.Text, out lineWidth))
            {
                MessageBox.Show("线宽输入值非法，只允许输入数值!");
                return;
            }
            // The line width is stored before the size checks, so it stays on the element even
            // when a later check returns early.
            element.LineWidth = lineWidth;

            if(string.IsNullOrEmpty(this.controlWidth.Text))
            {
                MessageBox.Show("宽度输入值非法，只允许输入数值!");
                return;
            }

            if(string.IsNullOrEmpty(this.controlHeight.Text))
            {
                MessageBox.Show("高度输入值非法，只允许输入数值!");
                return;
            }            

            element.Width = Convert.ToDouble(this.controlWidth.Text);
            element.Height = Convert.ToDouble(this.controlHeight.Text);

            this.control.RenderControl();

            reportEditor.RaiseContentChange();
            DoOk();
        }
        
        //线条颜色设值
        private void LineColor_SelectionChanged(object sender, System.EventArgs e)
        {
            // The handler returns when the combo box field is not yet assigned.
            if (LineColor == null)
            {
                return;
            }
            
            if (element != null && ((ComboBoxItem)LineColor.SelectedItem).Content != null)
            {
                // Each colour item's content is a Line whose stroke is a SolidColorBrush, and the
                // brush colour's string form is stored.
                Line line = (Line)((ComboBoxItem)LineColor.SelectedItem).Content;
                element.LineColor = ((SolidColorBrush)line.Stroke).Color.ToString();
            }
        }

        private void LineStyle_SelectionChanged(object sender, System.EventArgs e)
        {
            if (LineStyle == null)
            {
                return;
            }
            
            if (element != null && LineStyle.SelectedItem != null)
            {
                int index = LineStyle.SelectedIndex;
                // The selected position maps directly onto LineKind, so the list items must follow
                // the enum's order.
                element.LineKind = (LineKind)index;
            }
        }
	}
}
