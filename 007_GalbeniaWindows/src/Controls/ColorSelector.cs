/*
 * Colour picker control. Initialize makes the template's button toggle the palette panel and fills
 * that panel with one clickable swatch per PaletteColors entry. Clicking a swatch makes its brush
 * the selection, hides the palette and raises ColorSelectorChange. The chosen brush and the
 * default flag are stored separately, so SelectedColor reads null while IsDefault is set.
 * RefreshColor and RefreshPalette push that state onto the template parts whenever it changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls
{
	/// <summary>
	/// 颜色选择器：单击颜色按钮（InnerControl）显示或隐藏调色板，单击调色板中的颜色选中它。
	/// 调色板的颜色块在代码中生成，放入模板的 ColorPalette 面板。
	/// </summary>
	[TemplatePart(Name = "InnerControl", Type = typeof(System.Windows.Controls.Primitives.ButtonBase))]
	[TemplatePart(Name = "ColorPalette", Type = typeof(Panel))]
	public class ColorSelector : Control
	{
		/// <summary>
		/// The colours of the palette, row by row.
		/// </summary>
		private static readonly string[] PaletteColors = new string[] {
			"#000000", "#993300", "#333300", "#003300", "#003366", "#000080", "#333399", "#333333",
			"#800000", "#FF6600", "#808000", "#008000", "#008080", "#0000FF", "#666699", "#808080",
			"#FF0000", "#FF9900", "#99CC00", "#339966", "#33CCCC", "#3366FF", "#800080", "#969696",
			"#FF00FF", "#FFCC00", "#FFFF00", "#00FF00", "#00FFFF", "#00CCFF", "#993366", "#C0C0C0",
			"#FF99CC", "#FFCC99", "#FFFF99", "#CCFFCC", "#CCFFFF", "#99CCFF", "#CC99FF", "#FFFFFF"
		};

		private System.Windows.Controls.Primitives.ButtonBase colorButton;
		private Panel colorPalette;
		/// <summary>
		/// Kept even while isDefault is true, so clearing IsDefault again shows the colour chosen
		/// before.
		/// </summary>
		private Brush selectedColor;
		private bool isDefault;
		private bool isShowColorPalette;

		/// <summary>
		/// 选中颜色时发生
		/// </summary>
		public event EventHandler ColorSelectorChange;

		public ColorSelector()
		{
			DefaultStyleKey = typeof(ColorSelector);
		}

		protected override void Initialize()
		{
			base.Initialize();

			colorButton = innerControl as System.Windows.Controls.Primitives.ButtonBase;
			if (colorButton != null)
			{
				colorButton.Click += ColorButton_Click;
			}
			colorPalette = GetTemplateChild("ColorPalette") as Panel;
			if (colorPalette != null)
			{
				foreach (string color in PaletteColors)
				{
					// 40 swatches, each 14 by 14 with a margin of 1 on every side, so each colour
					// takes 16 units of the panel; the panel's own layout decides how they wrap
					// into rows.
					Rectangle swatch = new Rectangle
					{
						Width = 14,
						Height = 14,
						Margin = new Thickness(1),
						Stroke = new SolidColorBrush(Colors.Gray),
						Fill = ColorUtils.CreateSolidColorBrush(color),
						Cursor = System.Windows.Input.Cursors.Hand
					};
					swatch.MouseLeftButtonUp += Swatch_MouseLeftButtonUp;
					colorPalette.Children.Add(swatch);
				}
			}
			// Applies a selection, default flag or palette state set before the template existed,
			// because the refresh methods do nothing while the parts are null.
			RefreshColor();
			RefreshPalette();
		}

		protected override void Dispose()
		{
			if (colorButton != null)
			{
				colorButton.Click -= ColorButton_Click;
			}
			base.Dispose();
		}

		/// <summary>
		/// 选中的颜色；IsDefault 时为 null，表示使用默认颜色。
		/// </summary>
		public Brush SelectedColor
		{
			get { return isDefault ? null : selectedColor; }
			set
			{
				selectedColor = value;
				// Any assignment, even of null, turns the default off; with null the button then
				// falls back to its template background anyway.
				isDefault = false;
				RefreshColor();
			}
		}

		/// <summary>
		/// 是否使用默认颜色。选中一种颜色后变为 false。
		/// </summary>
		public bool IsDefault
		{
			get { return isDefault; }
			set
			{
				isDefault = value;
				RefreshColor();
			}
		}

		/// <summary>
		/// 是否显示调色板。选中一种颜色后调色板隐藏。
		/// </summary>
		public bool IsShowColorPalette
		{
			get { return isShowColorPalette; }
			set
			{
				isShowColorPalette = value;
				RefreshPalette();
			}
		}

		private void ColorButton_Click(object sender, RoutedEventArgs e)
		{
			IsShowColorPalette = !IsShowColorPalette;
		}

		private void Swatch_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// The selection becomes the swatch's own brush object, the one ColorUtils created for
			// it.
			SelectedColor = ((Rectangle)sender).Fill;
			IsShowColorPalette = false;
			EventHandler handler = ColorSelectorChange;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The colour button shows the selected colour, or its template look while the default is
		/// used.
		/// </summary>
		private void RefreshColor()
		{
			if (colorButton == null) return;
			Brush color = SelectedColor;
			if (color == null)
			{
				// ClearValue removes the local value so the style or template background shows
				// again; assigning null would leave an explicit empty background instead.
				colorButton.ClearValue(System.Windows.Controls.Control.BackgroundProperty);
			}
			else
			{
				colorButton.Background = color;
			}
		}

		private void RefreshPalette()
		{
			if (colorPalette != null)
			{
				colorPalette.Visibility = isShowColorPalette ? Visibility.Visible : Visibility.Collapsed;
			}
		}
	}
}
