/*
 * Keeps a frame formatting toolbar in step with the report editor's current selection, and writes
 * the user's edits back to that selection. OnApplyTemplate looks up each template part by name,
 * stores it in a field and hooks a handler to it. Each handler pushes one setting to
 * _reportEdit.SelectedControls and then calls RaiseContentChange. ChangeFrameToolbar works in the
 * other direction: it reads the selection's line color, kind, width, back color and edge
 * visibility into the buttons and combo boxes. _reportEdit must be set and the template applied
 * before any handler fires or ChangeFrameToolbar is called, because both use the fields without
 * null checks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Galbenia.Report.Elements;
using Galbenia.Report.UI;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls;
using ComboBox = Galbenia.Windows.Controls.ComboBox;
using ComboBoxItem = Galbenia.Windows.Controls.ComboBoxItem;
using Control = System.Windows.Controls.Control;

namespace Galbenia.Report.Controls
{
	public class FrameToolbar : Control
	{		
		/// <summary>
		/// Edge toggle buttons; allFrameButton and centerButton hold composite states that
		/// SetBorderVisible derives from the four edges and from the two center lines.
		/// </summary>
		ToolBarButton topButton;	
		ToolBarButton bottomButton;
		ToolBarButton leftButton;
		ToolBarButton rightButton;
		ToolBarButton allFrameButton;
		ToolBarButton hCenterButton;
		ToolBarButton vCenterButton;
		ToolBarButton centerButton;
		/// <summary>
		/// Each combo box matches its items differently: size by Content converted to an integer,
		/// style by item Name, fill color by the Content TextBlock's Name, and border color by that
		/// TextBlock's Tag.
		/// </summary>
		ComboBox borderColorComboBox;
		ComboBox fillColorComboBox;
		ComboBox borderStyleComboBox;
		ComboBox borderSizeComboBox;
		string[] splitString = new string[] { "Condtion." };
		
		private Design designForm;
		
		public Design DesignForm {
			get { return designForm; }
			set { designForm = value; }
		}
		
		private ReportEditor reportEdit;
		
		/// <summary>
		/// Editor whose SelectedControls every handler reads and writes; it must be assigned before
		/// the toolbar is used.
		/// </summary>
		public ReportEditor _reportEdit {
			get { return reportEdit; }
			set { reportEdit = value; }
		}

		#region 构造器
		public FrameToolbar() {				
			this.DefaultStyleKey = typeof(FrameToolbar);			
		}
		#endregion
				
		/// <summary>
		/// 清除选择的样式
		/// </summary>
		private void ClearStyle() {
			// Resets size and style to their first items, so that a null width or kind (which
			// skips SetBorderSize or SetBorderStyle below) shows index 0 instead of the previous
			// selection's value.
			this.borderSizeComboBox.SelectedIndex = 0;
			this.borderStyleComboBox.SelectedIndex = 0;
		}
		
		/// <summary>
		/// 根据控件对象是否设置属性改变工具栏的显示效果
		/// </summary>
		public void ChangeFrameToolbar() {
			ClearStyle();
			// A null kind or width skips the matching setter and keeps the ClearStyle defaults;
			// null visibility values are shown as unchecked by SetBorderVisible.
			string standarLineColor = _reportEdit.SelectedControls.GetLineColor();
			LineKind? standarLineKind = _reportEdit.SelectedControls.GetLineKind();
			int? standarLineWidth = _reportEdit.SelectedControls.GetLineWidth();
			string standarBackColor = _reportEdit.SelectedControls.GetBackColor();
			bool? standarLeftLine = _reportEdit.SelectedControls.GetLeftLineVisible();
			bool? standarTopLine = _reportEdit.SelectedControls.GetTopLineVisible();
			bool? standarRightLine = _reportEdit.SelectedControls.GetRightLineVisible();
			bool? standarBottomLine = _reportEdit.SelectedControls.GetBottomLineVisible();
			bool? standarAllLine = _reportEdit.SelectedControls.GetLeftLineVisible();
			bool? standarVCenterLine = _reportEdit.SelectedControls.GetVCenterLineVisible();
			bool? standarHCenterLine = _reportEdit.SelectedControls.GetHCenterLineVisible();
			// The color setters run even for null or empty strings, which they map to a black
			// border and a white fill.
			this.SetBorderColor(standarLineColor);
			if (standarLineKind != null) this.SetBorderStyle((LineKind)standarLineKind);
			if (standarLineWidth != null) this.SetBorderSize((int)standarLineWidth);
			this.SetFillColor(standarBackColor);
			this.SetBorderVisible(standarLeftLine,standarTopLine,standarRightLine,standarBottomLine,standarAllLine,standarVCenterLine,standarHCenterLine);
		}

		/// <summary>
		/// 设置边框的显示效果
		/// </summary>
		/// <param name="standarLeftLine"></param>
		/// <param name="standarTopLine"></param>
		/// <param name="standarRightLine"></param>
		/// <param name="standarBottomLine"></param>
		/// <param name="standarAllLine"></param>
		/// <param name="standarHCenterLine"></param>
		/// <param name="standarVCenterLine"></param>
		private void SetBorderVisible( bool? standarLeftLine, bool? standarTopLine, bool? standarRightLine, bool? standarBottomLine, bool? standarAllLine, bool? standarVCenterLine, bool? standarHCenterLine) {
			// A null state counts as unchecked.
			this.leftButton.IsChecked = standarLeftLine != null ? (bool)standarLeftLine : false;
			this.topButton.IsChecked = standarTopLine != null ? (bool)standarTopLine : false;
			this.rightButton.IsChecked = standarRightLine != null ? (bool)standarRightLine : false;
			this.bottomButton.IsChecked = standarBottomLine != null ? (bool)standarBottomLine : false;
			this.vCenterButton.IsChecked = standarVCenterLine != null ? (bool)standarVCenterLine : false;
			this.hCenterButton.IsChecked = standarHCenterLine != null ? (bool)standarHCenterLine : false;
			// The composite buttons are derived here rather than read. All-frame is checked only
			// when left, top, right and bottom all are; for example, left, top and right checked
			// with bottom null gives unchecked. Center needs both center lines.
			bool checkedAllFrame = leftButton.IsChecked && topButton.IsChecked && rightButton.IsChecked && bottomButton.IsChecked;
			this.allFrameButton.IsChecked = checkedAllFrame;
			bool checkedVCenterFrame = vCenterButton.IsChecked && hCenterButton.IsChecked;
			this.centerButton.IsChecked = checkedVCenterFrame;
		}

		/// <summary>
		/// 设置填充颜色效果
		/// </summary>
		/// <param name="standerFillColor"></param>
		private void SetFillColor(string standerFillColor) {
			// The FillColorLine template part shows the current fill as its stroke.
			Line fillColorLine = GetTemplateChild("FillColorLine") as Line;
			// Only null, empty or an exact lowercase "white" takes the shortcut to item 0; other
			// spellings such as "White" go through the search below, which compares parsed colors.
			if (string.IsNullOrEmpty(standerFillColor) || standerFillColor == "white") {
				this.fillColorComboBox.SelectedIndex = 0;
				fillColorLine.Stroke = ColorUtils.CreateSolidColorBrush("White");
			} else {
				fillColorLine.Stroke = ColorUtils.CreateSolidColorBrush(standerFillColor);
				// Finds the first item whose Content TextBlock Name parses to the same color; when
				// none matches, SelectedIndex keeps the value it held before.
				for (int i = 0; i < fillColorComboBox.Items.Count; i++) {
					ComboBoxItem comboBoxItem = (ComboBoxItem)fillColorComboBox.Items[i];
					if (comboBoxItem.Content == null)
						continue;
					string fillColorStr = ((TextBlock)comboBoxItem.Content).Name;
					if (ColorUtils.StrToColor(fillColorStr).Equals(ColorUtils.StrToColor(standerFillColor))) {
						this.fillColorComboBox.SelectedIndex = i;
						break;
					}
				}
			}

		}

		/// <summary>
		/// 设置边框尺寸的样式
		/// </summary>
		/// <param name="standerBorderSize"></param>
		private void SetBorderSize(int standerBorderSize) {
			// Selects the first item whose Content converts to the requested width, so 2 picks the
			// item with content 2; items with null Content are skipped, and no match leaves the
			// selection unchanged.
			for (int i = 0; i < borderSizeComboBox.Items.Count; i++) {
				ComboBoxItem comboBoxItem = (ComboBoxItem)borderSizeComboBox.Items[i];
				if (comboBoxItem.Content != null && Convert.ToInt32(comboBoxItem.Content) == standerBorderSize) {
					this.borderSizeComboBox.SelectedIndex = i;
					break;
				}
			}
		}

		/// <summary>
		/// 设置边框样式
		/// </summary>
		/// <param name="standerBordStyle"></param>
		private void SetBorderStyle(LineKind standerBordStyle) {
			// Items are matched by Name against the enum member name, so each item's Name must
			// spell a LineKind member exactly.
			for (int i = 0; i < borderStyleComboBox.Items.Count; i++) {
				ComboBoxItem comboBoxItem = (ComboBoxItem)borderStyleComboBox.Items[i];
				if (comboBoxItem.Name == standerBordStyle.ToString()) {
					this.borderStyleComboBox.SelectedIndex = i;
					break;
				}
			}
			// Non-solid kinds force width 1 and lock the size box; SetBorderSize(1) can only show
			// this if an item has content 1.
			if (standerBordStyle != LineKind.Solid) {
				SetBorderSize(1);
				this.borderSizeComboBox.IsEnabled = false;
			} else
				this.borderSizeComboBox.IsEnabled = true;
		}

		/// <summary>
		/// 设置边框的颜色
		/// </summary>
		/// <param name="standerBorderColor"></param>
		private void SetBorderColor(string standerBorderColor) {
			Line frameColorLine = GetTemplateChild("FrameColorLine") as Line;
			// Mirrors SetFillColor with black as the default: null, empty or an exact lowercase
			// "black" selects item 0.
			if (string.IsNullOrEmpty(standerBorderColor) || standerBorderColor == "black") {
				this.borderColorComboBox.SelectedIndex = 0;
				frameColorLine.Stroke = ColorUtils.CreateSolidColorBrush("Black");
			} else {
				frameColorLine.Stroke = ColorUtils.CreateSolidColorBrush(standerBorderColor);
				// Border items are matched by their TextBlock Tag rather than Name, and both sides
				// are parsed and compared as colors.
				for (int i = 0; i < borderColorComboBox.Items.Count; i++) {
					ComboBoxItem comboBoxItem = (ComboBoxItem)borderColorComboBox.Items[i];
					if (comboBoxItem.Content != null) {
						string colorName = ((TextBlock)comboBoxItem.Content).Name;
						string colorStr = ((TextBlock)comboBoxItem.Content).Tag.ToString();
						if (ColorUtils.StrToColor(colorStr).Equals(ColorUtils.StrToColor(standerBorderColor))) {
							borderColorComboBox.SelectedIndex = i;
							break;
						}
					}
				}
			}
		}


		public override void OnApplyTemplate() {
			// Each Set* call below fetches its template part into a field before hooking its
			// event. ConvertLanguage comes last because it needs fillColorComboBox and
			// borderColorComboBox to be filled.
			base.OnApplyTemplate();
			this.SetTopFrame();
			this.SetLeftFrame();
			this.SetBottomFrame();
			this.SetRightFrame();
			this.SetAllFrame();
			this.SetBorderColor();
			this.SetFillColor();
			this.SetBorderKind();
			this.SetBorderSize();
			this.SetHCenterFrame();
			this.SetVCenterFrame();
			this.SetCenterFrame();
			this.ConvertLanguage();
		}

		/// <summary>
		/// 设置边框尺寸的事件
		/// </summary>
		private void SetBorderSize() {
			// The Change handler uses the selected item's text as the width; for example, "3" sets
			// line width 3 on the selection.
			borderSizeComboBox = GetTemplateChild("BorderSize") as ComboBox;
			borderSizeComboBox.Change += new EventHandler((sender, e) => {
				ComboBox comboBox = (ComboBox)sender;
				this._reportEdit.SelectedControls.SetLineWidth(Convert.ToInt32(comboBox.SelectedBoxItem.ToString()));
				_reportEdit.RaiseContentChange();
			});
		}

		/// <summary>
		/// 设置边框种类的事件
		/// </summary>
		private void SetBorderKind() {
			// Parses the selected item's Name into a LineKind, case-sensitively. A failed parse
			// falls back to Solid, and the finally block always applies the kind and raises the
			// change, so a bad item still writes Solid to the selection.
			borderStyleComboBox = GetTemplateChild("BorderStyle") as ComboBox;
			borderStyleComboBox.Change += new EventHandler((sender, e) => {
				ComboBox comboBox = (ComboBox)sender;
				ComboBoxItem comboBoxItem= comboBox.SelectedComboBoxItem;
				LineKind lineKind = LineKind.Solid;
				try {					 
					lineKind = (LineKind)Enum.Parse(typeof(LineKind),comboBoxItem.Name,false);
					if (lineKind != LineKind.Solid) {						
						this.borderSizeComboBox.IsEnabled = false;						
						this.borderSizeComboBox.SelectedIndex = 0;//线条样式非实线时，边框尺寸为1
						// Width 1 is written to the selection here as well as being shown in the
						// size box.
						this._reportEdit.SelectedControls.SetLineWidth(1);
					} else {
						this.borderSizeComboBox.IsEnabled = true;
					}					
				} catch {					
					lineKind = LineKind.Solid;//转换失败时，默认给实线
				}finally{
				   this._reportEdit.SelectedControls.SetLineKind(lineKind);
				   this._reportEdit.RaiseContentChange();
				}
			});
		}

		private void SetFillColor() {
			// The fill color comes from the clicked item's TextBlock Foreground, not its Name, and
			// is written as the Color's string form, such as "#FFFF0000" for red. The change event
			// is raised even when the item is not a TextBlock.
			fillColorComboBox = GetTemplateChild("FillColor") as ComboBox;
			fillColorComboBox.ItemClick += new EventHandler((sender, e) => {
				ComboBox comboBox = (ComboBox)sender;
				TextBlock textBlock = comboBox.SelectedBoxItem as TextBlock;
				if (textBlock != null) {
					Line fillColorLine = GetTemplateChild("FillColorLine") as Line;
					fillColorLine.Stroke = ColorUtils.CreateSolidColorBrush(((System.Windows.Media.SolidColorBrush)textBlock.Foreground).Color.ToString());
					this._reportEdit.SelectedControls.SetBackColor(((System.Windows.Media.SolidColorBrush)textBlock.Foreground).Color.ToString());
				}
				_reportEdit.RaiseContentChange();
			});
		}

		private void SetBorderColor() {
			// Same as the fill handler, but it updates FrameColorLine and the selection's line
			// color.
			borderColorComboBox = GetTemplateChild("BorderColor") as ComboBox;
			borderColorComboBox.ItemClick += new EventHandler((sender, e) => {
				ComboBox comboBox = (ComboBox)sender;
				TextBlock textBlock = comboBox.SelectedBoxItem as TextBlock;
				if (textBlock != null) {
					Line borderColorLine = GetTemplateChild("FrameColorLine") as Line;
					borderColorLine.Stroke = ColorUtils.CreateSolidColorBrush(((System.Windows.Media.SolidColorBrush)textBlock.Foreground).Color.ToString());
					this._reportEdit.SelectedControls.SetLineColor(((System.Windows.Media.SolidColorBrush)textBlock.Foreground).Color.ToString());
				}
				_reportEdit.RaiseContentChange();
			});
		}

		private void SetAllFrame() {
			// All-frame applies its checked state to every edge through SetLineVisible, then
			// ChangeFrameToolbar re-reads the selection so every button matches what was stored.
			allFrameButton = GetTemplateChild("AllFrame") as ToolBarButton;
			allFrameButton.Click += new EventHandler((sender, e) => {
				this._reportEdit.SelectedControls.SetLineVisible(new bool?(allFrameButton.IsChecked));
				_reportEdit.RaiseContentChange();
				ChangeFrameToolbar();
			});
		}

		private void SetRightFrame() {
			// Each edge handler writes one edge, then ChangeFrameToolbar refreshes the whole
			// toolbar, which also recomputes the all-frame and center buttons from the new state.
			rightButton = GetTemplateChild("RightFrame") as ToolBarButton;
			rightButton.Click += new EventHandler((sender, e) => {
				this._reportEdit.SelectedControls.SetRightLineVisible(rightButton.IsChecked);
				_reportEdit.RaiseContentChange();
				ChangeFrameToolbar();
			});
		}

		private void SetBottomFrame() {			
			bottomButton = GetTemplateChild("BottomFrame") as ToolBarButton;
			bottomButton.Click += new EventHandler((sender, e) => {
				this._reportEdit.SelectedControls.SetBottomLineVisible(bottomButton.IsChecked);
				_reportEdit.RaiseContentChange();
				ChangeFrameToolbar();
			});
		}

		private void SetLeftFrame() {
			 leftButton = GetTemplateChild("LeftFrame") as ToolBarButton;
			leftButton.Click += new EventHandler((sender, e) => {
				this._reportEdit.SelectedControls.SetLeftLineVisible(leftButton.IsChecked);
				_reportEdit.RaiseContentChange();
				ChangeFrameToolbar();
			});			
		}

		private void SetTopFrame() {
			topButton = GetTemplateChild("TopFrame") as ToolBarButton;
			topButton.Click += new EventHandler((sender, e) => {				
				this._reportEdit.SelectedControls.SetTopLineVisible(topButton.IsChecked);
				_reportEdit.RaiseContentChange();
				ChangeFrameToolbar();
			});
		}

		private void SetHCenterFrame() {
			hCenterButton = GetTemplateChild("HCenterFrame") as ToolBarButton;
			hCenterButton.Click += new EventHandler((sender, e) => {
				this._reportEdit.SelectedControls.SetHCenterLineVisible(new bool?(hCenterButton.IsChecked)); 
				_reportEdit.RaiseContentChange();
				ChangeFrameToolbar();
			});
		}

		private void SetVCenterFrame() {
			vCenterButton = GetTemplateChild("VCenterFrame") as ToolBarButton;
			vCenterButton.Click += new EventHandler((sender, e) => {
				this._reportEdit.SelectedControls.SetVCenterLineVisible(new bool?(vCenterButton.IsChecked)); 
				_reportEdit.RaiseContentChange();
				ChangeFrameToolbar();
			});
		}

		private void SetCenterFrame() {
			// One click sets both the vertical and the horizontal center lines to this button's
			// checked state.
			centerButton = GetTemplateChild("CenterFrame") as ToolBarButton;
			centerButton.Click += new EventHandler((sender, e) => {
				this._reportEdit.SelectedControls.SetVCenterLineVisible(new bool?(centerButton.IsChecked)); 
				this._reportEdit.SelectedControls.SetHCenterLineVisible(new bool?(centerButton.IsChecked)); 
				_reportEdit.RaiseContentChange();
				ChangeFrameToolbar();
			});
		}

		private void ConvertLanguage() {
			// Only the two color boxes have their item texts translated. ChangeItemsText casts
			// every item's Content to TextBlock, so each item in these boxes must hold one.
			this.ChangeItemsText(this.fillColorComboBox);
			this.ChangeItemsText(this.borderColorComboBox);
		}

		private void ChangeItemsText(ComboBox comboBox) {
			foreach (ComboBoxItem comboItem in comboBox.Items) {
				TextBlock child = (TextBlock)comboItem.Content;
				// Replaces each item's text with the result of UIUtils.ConvertLanguage for it.
				child.Text = UIUtils.ConvertLanguage(child.Text);
			}
		}
		
	}
}
