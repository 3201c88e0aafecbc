/*
 * Edits a triangle element's border and size in a dialog with two modes chosen by BorderRadio.
 * Value 0 gives all sides one shared width, color and style, and value 1 gives each of the three
 * sides its own. The full constructor loads the element's values into the fields. The style and
 * color handlers write each pick straight onto the element. Commit_Click then reads the widths,
 * visibility and size, redraws the control, tells the editor the content changed and closes with
 * OK.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

using Galbenia.Common;
using Galbenia.Windows.Controls;

using Galbenia.Report.Elements;
using Galbenia.Report.Controls;
using Galbenia.Report.Kernel;
using Page = Galbenia.Report.Elements.Page;

namespace Galbenia.Report.Themes
{
	public partial class TriganleEdit : Form
	{
		/// <summary>
		/// Stays null when the parameterless constructor is used, which is why every selection
		/// handler checks it before writing.
		/// </summary>
		TriangleElement element;
		TriangleControl control;
		ReportEditor reportEditor;

		public TriganleEdit()
		{
			InitializeComponent( );
			BorderRadio.Value = 0;
		}

		internal TriganleEdit(TriangleElement element, TriangleControl control, ReportEditor reportEditor)
		{
			InitializeComponent( );
			this.element = element;
			this.control = control;
			this.reportEditor = reportEditor;

			// The shared pair and all three per-side color and style pairs are loaded whatever the
			// mode, so switching modes later needs no reload of these lists.
			EditCommon.LoadLineColor( LineColor, element.LineColor );
			EditCommon.LoadLineStyle( LineStyle, element.LineKind );
			EditCommon.LoadLineColor( FirstLineColor, element.FirstLineColor );
			EditCommon.LoadLineStyle( FirstLineStyle, element.FirstLineKind );
			EditCommon.LoadLineColor( SecondLineColor, element.SecondLineColor );
			EditCommon.LoadLineStyle( SecondLineStyle, element.SecondLineKind );
			EditCommon.LoadLineColor( ThirdLineColor, element.ThirdLineColor );
			EditCommon.LoadLineStyle( ThirdLineStyle, element.ThirdLineKind );

			// Sizes are shown rounded to two decimals, so a width of 12.3456 shows as 12.35.
			this.controlWidth.Text = Math.Round( element.Width, 2 ).ToString( );
			this.controlHeight.Text = Math.Round( element.Height, 2 ).ToString( );
			this.controlWidth.Text = Math.Round( element.Width, 2 ).ToString( );
			this.controlHeight.Text = Math.Round( element.Height, 2 ).ToString( );

			Page currentPage = Engine.Instance.Template.CurrentPage;
			// Caps the size so the triangle cannot run past the current page's right or bottom
			// edge: a page 210 wide with the element at X = 50 allows a width of at most 160.
			this.controlWidth.MaxValue = (decimal)( currentPage.Width - element.X );
			this.controlHeight.MaxValue = (decimal)( currentPage.Height - element.Y );


			// The starting mode follows the element's IsEqualBorder flag, and the matching Set
			// method fills that mode's fields.
			if ( element.IsEqualBorder )
			{
				this.BorderRadio.Value = 0;
				SetEqualBorder( );
			}
			else
			{
				this.BorderRadio.Value = 1;
				SetNotEqualBorder( );
			}
		}


		private void CheckText(string text, string caption)
		{
			if ( String.IsNullOrEmpty( text ) )
				throw new AbortException( caption + "输入非法，只能输入数字" );
		}


		private void Commit_Click(object sender, EventArgs e)
		{

			// In mode 0 the shared width is checked and parsed, and then the shared color, style,
			// visibility and width are copied onto all three sides so the per-side values agree.
			if ( Convert.ToInt32( this.BorderRadio.Value ) == 0 )
			{

				EditCommon.CheckValueIsNullOrEmpty( this.LineWidth.Text, "线宽" );
				this.element.LineWidth = Convert.ToInt32( this.LineWidth.Text );
				this.element.IsEqualBorder = true;
				this.element.FirstLineColor = this.element.SecondLineColor = this.element.ThirdLineColor = this.element.LineColor;
				this.element.FirstLineKind = this.element.SecondLineKind = this.element.ThirdLineKind = this.element.LineKind;
				this.element.FirstLineVisible = this.element.SecondLineVisible = this.element.ThirdLineVisible = this.element.LineVisible;
				this.element.FirstLineWidth = this.element.SecondLineWidth = this.element.ThirdLineWidth = this.element.LineWidth;

			}
			else
			{
				// In mode 1 colors and styles are not set here, because the selection handlers
				// already wrote them onto the element.
				EditCommon.CheckValueIsNullOrEmpty( this.FirstLineWidth.Text, "第一条边线宽" );
				EditCommon.CheckValueIsNullOrEmpty( this.SecondLineWidth.Text, "第二条边线宽" );
				EditCommon.CheckValueIsNullOrEmpty( this.ThirdLineWidth.Text, "第三条边线宽" );
				this.element.FirstLineWidth = Convert.ToInt32( this.FirstLineWidth.Text );
				this.element.SecondLineWidth = Convert.ToInt32( this.SecondLineWidth.Text );
				this.element.ThirdLineWidth = Convert.ToInt32( this.ThirdLineWidth.Text );
				this.element.FirstLineVisible = this.FirstLineVisible.IsChecked;
				this.element.SecondLineVisible = this.SecondLineVisible.IsChecked;
				this.element.ThirdLineVisible = this.ThirdLineVisible.IsChecked;

				this.element.IsEqualBorder = false;

			}


			// Width and Height are replaced only after EditCommon.CheckControlSize has been called
			// on both fields.
			EditCommon.CheckControlSize( this.controlWidth, this.controlHeight );
			this.element.Width = Convert.ToDouble( this.controlWidth.Text );
			this.element.Height = Convert.ToDouble( this.controlHeight.Text );
			// Redraw and notification come after every property is written, so the control shows
			// the new values before DoOk closes the dialog.
			control.RenderControl( );
			reportEditor.RaiseContentChange( );
			this.DoOk( );
		}

		private void LineStyle_SelectionChanged(object sender, EventArgs e)
		{
			if ( this.LineStyle != null && element != null && this.LineStyle.SelectedItem != null )
			{
				int index = this.LineStyle.SelectedIndex;
				// The selected index is cast straight to LineKind, so the list items must follow
				// the enum's order; the three per-side handlers rely on the same rule.
				this.element.LineKind = (LineKind)index;
			}
		}

		private void FirstLineStyle_SelectionChanged(object sender, EventArgs e)
		{
			if ( this.FirstLineStyle != null && element != null && this.FirstLineStyle.SelectedItem != null )
			{
				int index = this.FirstLineStyle.SelectedIndex;
				this.element.FirstLineKind = (LineKind)index;
			}
		}

		private void SecondLineStyle_SelectionChanged(object sender, EventArgs e)
		{
			if ( this.SecondLineStyle != null && element != null && this.SecondLineStyle.SelectedItem != null )
			{
				int index = this.SecondLineStyle.SelectedIndex;
				this.element.SecondLineKind = (LineKind)index;
			}
		}

		private void ThirdLineStyle_SelectionChanged(object sender, EventArgs e)
		{
			if ( this.ThirdLineStyle != null && element != null && this.ThirdLineStyle.SelectedItem != null )
			{
				int index = this.ThirdLineStyle.SelectedIndex;
				this.element.ThirdLineKind = (LineKind)index;
			}
		}

		private void LineColor_SelectionChanged(object sender, EventArgs e)
		{
			if ( this.LineColor != null && element != null && ( (Windows.Controls.ComboBoxItem)this.LineColor.SelectedItem ).Content != null )
			{
				// The item's content is a Line shape, and its SolidColorBrush stroke color is
				// stored as text in WPF's "#AARRGGBB" form.
				Line line = (Line)( (Windows.Controls.ComboBoxItem)this.LineColor.SelectedItem ).Content;
				this.element.LineColor = ( (SolidColorBrush)line.Stroke ).Color.ToString( );
			}
		}

		private void FirstLineColor_SelectionChanged(object sender, EventArgs e)
		{
			if ( this.FirstLineColor != null && element != null && ( (Windows.Controls.ComboBoxItem)this.FirstLineColor.SelectedItem ).Content != null )
			{
				Line line = (Line)( (Windows.Controls.ComboBoxItem)this.FirstLineColor.SelectedItem ).Content;
				this.element.FirstLineColor = ( (SolidColorBrush)line.Stroke ).Color.ToString( );
			}
		}

		private void SecondLineColor_SelectionChanged(object sender, EventArgs e)
		{
			if ( this.SecondLineColor != null && element != null && ( (Windows.Controls.ComboBoxItem)this.SecondLineColor.SelectedItem ).Content != null )
			{
				Line line = (Line)( (Windows.Controls.ComboBoxItem)this.SecondLineColor.SelectedItem ).Content;
				this.element.SecondLineColor = ( (SolidColorBrush)line.Stroke ).Color.ToString( );
			}
		}

		private void ThirdLineColor_SelectionChanged(object sender, EventArgs e)
		{
			if ( this.ThirdLineColor != null && element != null && ( (Windows.Controls.ComboBoxItem)this.ThirdLineColor.SelectedItem ).Content != null )
			{
				Line line = (Line)( (Windows.Controls.ComboBoxItem)this.ThirdLineColor.SelectedItem ).Content;
				this.element.ThirdLineColor = ( (SolidColorBrush)line.Stroke ).Color.ToString( );
			}
		}

		/// <summary>
		/// Switching writes nothing to the element; IsEqualBorder changes only in Commit_Click.
		/// </summary>
		private void BorderRadio_Change(object sender, EventArgs e)
		{
			if ( Convert.ToInt32( this.BorderRadio.Value ) == 0 )
				this.SetEqualBorder( );
			else
				this.SetNotEqualBorder( );
		}

		/// <summary>
		/// Only the width and visibility fields are refilled, since the color and style lists were
		/// loaded in the constructor.
		/// </summary>
		private void SetNotEqualBorder()
		{
			this.AllBorderPanel.IsVisible = false;
			this.BorderPanel.IsVisible = true;
			this.FirstLineVisible.IsChecked = element.FirstLineVisible;
			this.SecondLineVisible.IsChecked = element.SecondLineVisible;
			this.ThirdLineVisible.IsChecked = element.ThirdLineVisible;
			this.FirstLineWidth.Text = element.FirstLineWidth.ToString( );
			this.SecondLineWidth.Text = element.SecondLineWidth.ToString( );
			this.ThirdLineWidth.Text = element.ThirdLineWidth.ToString( );

		}

		private void SetEqualBorder()
		{
			this.AllBorderPanel.IsVisible = true;
			this.BorderPanel.IsVisible = false;
			this.LineWidth.Text = element.LineWidth.ToString( );
		}
	}
}
