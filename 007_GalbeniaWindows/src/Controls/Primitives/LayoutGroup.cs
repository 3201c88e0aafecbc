/*
 * Lays out a panel's children in a Grid taken from its control template, putting each labelled
 * control's ControlLabel in the column just before the control. The constructor keeps the source
 * panel, its direction and its child list. OnApplyTemplate then picks a grid shape, adds border or
 * neighbour spacer rows, and moves every child out of its panel into the grid. A vertical group
 * whose children are all horizontal panels gets one row per panel and two columns per item of the
 * widest panel. In that case MeasureOverride later limits the labels in each column to the widest
 * label found there, using the grid and flags set by OnApplyTemplate.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Galbenia.Windows.Common;
using Galbenia.Silverlight.Extensions;
using System.Collections.Generic;

namespace Galbenia.Windows.Controls.Primitives {
    /// <summary>
    /// 布局窗口，为<see cref="RootPanel"/>的布局应用窗体样式 <see cref="UISkin"/>
    /// </summary>
    public class LayoutGroup : System.Windows.Controls.Control {
        /// <summary>
        /// Gap on both sides of a label, and the left inset of the grid when the group is bordered.
        /// </summary>
        private const int cLabelHSpace = 8;
        /// <summary>
        /// Right margin given to each placed control except nested panels.
        /// </summary>
        private const int cControlHSpace = 6;
        /// <summary>
        /// Height of spacer rows and top margin between stacked rows; the first visible row gets
        /// zero instead.
        /// </summary>
        internal const int cVSpace = 4;

        /// <summary>
        /// The child list is held by reference and only read later in OnApplyTemplate, so nothing
        /// is laid out until the template is applied.
        /// </summary>
        internal LayoutGroup(PanelBase panel, string caption, bool showBorder, IList children) {
            this.panel = panel;
            direction = panel.Direction;
            Caption = caption;
            ShowBorder = showBorder;
            this.children = children;
            foreach (object item in children) {
                if (item is IVersionPermitControlInit) {
                    (item as IVersionPermitControlInit).CheckInitVersionPermit();
                }
            }
            // Selects the LayoutGroup template that supplies the Border, Grid, Caption and
            // CaptionTextBlock parts read in OnApplyTemplate.
            DefaultStyleKey = typeof(LayoutGroup);
        }

        /// <summary>
        /// Becomes true only at the end of OnApplyTemplate, once every child has been moved into
        /// the grid.
        /// </summary>
        private bool isInitialized;
        internal bool IsInitialized {
            get {
                return isInitialized;
            }
        }

        /// <summary>
        /// Source panel; its Parent is checked for a RootPanel when deciding on spacer rows.
        /// </summary>
        private PanelBase panel;
        private LayoutDirection direction;
        private IList children;
        private Grid grid;
        /// <summary>
        /// Set by OnApplyTemplate and read by MeasureOverride to decide whether label widths are
        /// aligned per column.
        /// </summary>
        private bool isHPanelsInVPanel;
        private TextBlock textBlock;

        /// <summary>
        /// A non-empty caption also forces the border on, whatever ShowBorder says.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(string), typeof(LayoutGroup), null);

        public string Caption {
            get {
                return (string)GetValue(CaptionProperty);
            }
            set {
                SetValue(CaptionProperty, value);
            }
        }

        /// <summary>
        /// Read only in OnApplyTemplate, so changing it afterwards does not change the layout.
        /// </summary>
        private bool _ShowBorder;
        public bool ShowBorder {
            get { return _ShowBorder; }
            set {
                _ShowBorder = value;
            }
        }

        /// <summary>
        /// True only when at least one horizontal PanelBase has items and every other element child
        /// is a RowSpacer or a horizontal PanelBase; a vertical PanelBase or any other control
        /// counts as content. Example: HPanel(3 items), RowSpacer, HPanel(2 items) gives true with
        /// maxColChildCount 3, while adding a TextBox gives false. Items that are not
        /// FrameworkElements are ignored.
        /// </summary>
        internal static bool IsHPanelsInVPanel(IList children, out int maxColChildCount) {
            maxColChildCount = 0;
            bool hasContentChild = false;
            foreach (object item in children) {
                FrameworkElement child = item as FrameworkElement;
                if (child == null) {
                    continue;
                }
                if (child is PanelBase) {
                    PanelBase vPanel = (PanelBase)child;
                    if (vPanel.Direction == LayoutDirection.Horz) {
                        maxColChildCount = Math.Max(maxColChildCount, vPanel.Items.Count);
                    } else {
                        hasContentChild = true;
                    }
                } else if (!(child is RowSpacer)) {
                    hasContentChild = true;
                }
            }

            // Horizontal panels that are all empty leave the maximum at 0, so the result is false.
            return maxColChildCount > 0 && !hasContentChild;
        }

        public override void OnApplyTemplate() {
            base.OnApplyTemplate();

            Border border = GetTemplateChild("Border") as Border;
            // Pins the border to the top left so the group takes the size of its content instead
            // of stretching.
            border.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            border.HorizontalAlignment = HorizontalAlignment.Left;

            grid = GetTemplateChild("Grid") as Grid;
            FrameworkElement captionFE = GetTemplateChild("Caption") as FrameworkElement;
            textBlock = GetTemplateChild("CaptionTextBlock") as TextBlock;

            UISkin.InitFormTextBlockFont(textBlock);

            // The count includes RowSpacers and non-element items, because each one is given its
            // own row below.
            int childCount = children.Count;
            bool isVertical = direction == LayoutDirection.Vert;
            this.isHPanelsInVPanel = false;
            int columnCount;
            int rowCount;
            if (isVertical) {
                int maxColChildCount;
                isHPanelsInVPanel = IsHPanelsInVPanel(this.children, out maxColChildCount);
                if (isHPanelsInVPanel) {
                    // Each item needs a label column and a control column, so a widest row of 3
                    // items gives 6 columns.
                    columnCount = maxColChildCount * 2;
                    rowCount = childCount;
                } else {
                    columnCount = 2;
                    rowCount = childCount;
                }
            } else {
                // A horizontal group puts all its children in one row, so 4 children give 8
                // columns.
                columnCount = childCount * 2;
                rowCount = 1;
            }

            for (int i = 0; i < columnCount; i++) {
                ColumnDefinition columnDefinition = new ColumnDefinition();
                // Auto width lets each column size to its widest label or control.
                columnDefinition.Width = GridLength.Auto;
                grid.ColumnDefinitions.Add(columnDefinition);
            }

            //有标题栏
            bool hasCaption = !string.IsNullOrEmpty(Caption);
            bool hasBorder = ShowBorder;
            if (hasCaption) {
                hasBorder = true;
            }

            // Without a border the template's border lines are removed; with one, the grid is
            // inset so content clears the border edge.
            if (!hasBorder) {
                border.BorderThickness = new Thickness(0);
            } else {
                grid.Margin = new Thickness(cLabelHSpace, 0, 0, 0);
            }

            UIUtils.SetElementVisible(captionFE, hasCaption);

            // With a fixed width and a single centred child, the grid is centred as well, so the
            // child sits in the middle of the group.
            if (!double.IsNaN(this.Width) && childCount == 1) {
                FrameworkElement c = children[0] as FrameworkElement;
                if (c != null && c.HorizontalAlignment == System.Windows.HorizontalAlignment.Center) {
                    grid.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                }
            }

            // Index of the first content row; it moves down by one when a top spacer row is
            // inserted, and children are placed from here.
            int rowIndex = 0;
            // 标题栏或边框
            if (hasBorder) {
                // Bordered groups always get a top spacer row; unbordered horizontal groups get a
                // spacer of cVSpace + 1 only when their RootPanel neighbour calls for one.
                rowIndex++;
                AddVSpacerRow(grid);
            } else if (!isVertical) {
                if (GetNeedAddTopSpacer()) {
                    rowIndex++;
                    AddVSpacerRow(grid, LayoutGroup.cVSpace + 1);
                }
            }

            // 主布局
            for (int i = 0; i < rowCount; i++) {
                // One Auto-height row per child, matching rowCount.
                AddContentRow(grid);
            }

            // 标题栏或边框
            if (hasBorder) {
                // Matching bottom spacer, chosen by the same rules as the top one but asking about
                // the next item.
                AddVSpacerRow(grid);
            } else if (!isVertical) {
                if (GetNeedAddBottomSpacer()) {
                    AddVSpacerRow(grid, LayoutGroup.cVSpace + 1);
                }
            }

            if (isHPanelsInVPanel) {
                bool needBorderSpace = true;
                // Every child that is not a RowSpacer is cast to HPanel here, and each child gets
                // its own row.
                foreach (FrameworkElement item in children) {
                    HPanel hPanel = null;
                    if (item is RowSpacer) {
                        // A RowSpacer row takes a fixed height from the spacer's own Height.
                        grid.RowDefinitions[rowIndex].Height = new GridLength(item.Height);
                    } else {
                        hPanel = (HPanel)item;
                        hPanel.IsRenderedByParent = true;
                        // The fill rectangle is added before the row's items, so it is drawn
                        // beneath them and spans every column.
                        if (hPanel.BackColor != null || !double.IsNaN(hPanel.Width) || !double.IsNaN(hPanel.Height)) {
                            AddFillRect(grid, rowIndex, columnCount, hPanel.BackColor, hPanel.Width, hPanel.Height);
                        }
                        IList items = hPanel.Items;
                        // The panel's own ColSpan wins when greater than 1; otherwise the value
                        // from HPanel.GetColSpan is used.
                        int hPanelColSpan = hPanel.ColSpan > 1 ? hPanel.ColSpan : HPanel.GetColSpan(hPanel);
                        AddHChildren(grid, rowIndex, needBorderSpace, items, hasBorder, hPanelColSpan, hPanel.IsVisible);
                    }

                    // needBorderSpace stays true until the first row with a visible item, so
                    // leading hidden rows and RowSpacers (hPanel null) do not take the
                    // zero-top-margin first-row slot.
                    if (needBorderSpace && GetHPanelVisible(hPanel)) {
                        needBorderSpace = false;
                    }

                    rowIndex++;
                }
            } else if (isVertical) {
                AddVChildren(grid, rowIndex, children);
            } else {
                // A plain horizontal group treats its single row as the first row, so its controls
                // get no top margin.
                AddHChildren(grid, rowIndex, true, children, hasBorder, 0, true);
            }

            isInitialized = true;
        }

        /// <summary>
        /// False for RowSpacer rows (null), for a hidden panel, and for a panel whose items are all
        /// hidden.
        /// </summary>
        private bool GetHPanelVisible(HPanel hPanel) {
            if (hPanel == null) {
                return false;
            }

            if (!hPanel.IsVisible) {
                return false;
            }

            foreach (FrameworkElement item in hPanel.Items) {
                if (UIUtils.GetElementVisible(item)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Width and height are applied only when set, so without them the rectangle fills the
        /// row's cells.
        /// </summary>
        private void AddFillRect(Grid grid, int rowIndex, int colCount, Brush brush, double width, double height) {
            Rectangle rect = new Rectangle();
            if (brush != null) {
                rect.Fill = brush;
            }
            if (!double.IsNaN(width)) {
                rect.Width = width;
            }
            if (!double.IsNaN(height)) {
                rect.Height = height;
            }
            Grid.SetRow(rect, rowIndex);
            Grid.SetColumn(rect, 0);
            Grid.SetColumnSpan(rect, colCount);

            grid.Children.Add(rect);
        }

        /// <summary>
        /// A top spacer is needed only when the panel sits in a RootPanel after another item that
        /// is neither a VSpacer nor a HiddenField. Example: items [TextBox, panel] give true, while
        /// [VSpacer, panel] or the panel at index 0 give false.
        /// </summary>
        private bool GetNeedAddTopSpacer() {
            if (!(panel.Parent is RootPanel)) {
                return false;
            }

            RootPanel rootPanel = (RootPanel)panel.Parent;
            int index = rootPanel.Items.IndexOf(panel);

            // Covers both the first position and a panel not found (-1).
            if (index <= 0) {
                return false;
            }

            object preObject = rootPanel.Items[index - 1];
            if (preObject is VSpacer || preObject is HiddenField) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Unlike the top check, a HiddenField next to the panel still gets a spacer; only a
        /// following VSpacer, the last position or a missing panel suppress it.
        /// </summary>
        private bool GetNeedAddBottomSpacer() {
            if (!(panel.Parent is RootPanel)) {
                return false;
            }

            RootPanel rootPanel = (RootPanel)panel.Parent;
            int count = rootPanel.Items.Count;
            int index = rootPanel.Items.IndexOf(panel);

            if (index < 0 || index == count - 1) {
                return false;
            }

            object nextObject = rootPanel.Items[index + 1];
            if (nextObject is VSpacer) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// False until the first measure pass; GetLabelWidth uses GetWidth before it and
        /// MeasureWidth after it.
        /// </summary>
        private bool measured = false;
        protected override Size MeasureOverride(Size availableSize) {
            if (isHPanelsInVPanel) {
                // Maps grid column to the largest label width seen in that column; labels in
                // column 0 are skipped.
                IDictionary<int, double> maxColWidths = new Dictionary<int, double>();
                foreach (FrameworkElement item in grid.Children) {
                    if (!GetIsLabel(item)) {
                        continue;
                    }

                    int col = Grid.GetColumn(item);
                    if (col > 0) {
                        double width = GetLabelWidth(item);
                        if (!maxColWidths.ContainsKey(col)) {
                            maxColWidths[col] = width;
                        } else {
                            // Example: labels in column 2 with widths 40 and 60 leave 60 stored
                            // for column 2.
                            maxColWidths[col] = Math.Max(maxColWidths[col], width);
                        }
                    }
                }
                // Second pass, run only after every column's maximum is known, sets each label's
                // MaxWidth to its column's maximum.
                foreach (FrameworkElement item in grid.Children) {
                    if (!GetIsLabel(item)) {
                        continue;
                    }

                    int col = Grid.GetColumn(item);
                    if (col > 0) {
                        item.MaxWidth = maxColWidths[col];
                    }
                }
            }

            measured = true;
            // Only label limits are set here; the actual sizing is still done by the base measure.
            return base.MeasureOverride(availableSize);
        }

        private double GetLabelWidth(FrameworkElement element) {
            if (!measured) {
                return element.GetWidth();
            }
            return element.MeasureWidth();
        }

        internal static bool GetIsLabel(UIElement label) {
            return label is ControlLabel;
        }

        private static RowDefinition AddContentRow(Grid grid) {
            RowDefinition rowDefinition = AddRow(grid);
            rowDefinition.Height = GridLength.Auto;
            return rowDefinition;
        }
        private static RowDefinition AddRow(Grid grid) {
            RowDefinition rowDefinition = new RowDefinition();
            grid.RowDefinitions.Add(rowDefinition);
            return rowDefinition;
        }

        private static void AddVSpacerRow(Grid grid) {
            AddVSpacerRow(grid, cVSpace);
        }

        /// <summary>
        /// Fixed-height row used for spacing rather than content.
        /// </summary>
        private static void AddVSpacerRow(Grid grid, int spacing) {
            RowDefinition rowDefinition = AddRow(grid);
            rowDefinition.Height = new GridLength(spacing);
        }

        /// <summary>
        /// first stays true until the first visible child is placed, so hidden leading children and
        /// the first visible one get no top margin. Non-element items are skipped without moving
        /// rowIndex.
        /// </summary>
        private static void AddVChildren(Grid grid, int rowIndex, IList children) {
            bool first = true;
            foreach (object item in children) {
                FrameworkElement child = item as FrameworkElement;
                if (child == null) {
                    continue;
                }

                AddVChild(grid, rowIndex, first, child);
                if (first && UIUtils.GetElementVisible(child)) {
                    first = false;
                }
                rowIndex++;
            }
        }

        /// <summary>
        /// A labelled child puts its label in column 0 and itself in column 1; an unlabelled child
        /// spans both columns.
        /// </summary>
        private static void AddVChild(Grid grid, int rowIndex, bool first, FrameworkElement child) {
            bool showLabel;
            ILabeledControl labeledControl;
            ControlRendering(child, out showLabel, out labeledControl);

            int vSpace = GetVSpace(first);
            int hSpace = 0;

            int colIndex;
            if (showLabel) {
                AddSubLabel(grid, rowIndex, 0, labeledControl, vSpace, child.Visibility);
                colIndex = 1;
            } else {
                colIndex = 0;
                Grid.SetColumnSpan(child, 2);
            }

            AddChild(grid, child, rowIndex, colIndex, vSpace, hSpace);
        }

        private static int GetVSpace(bool first) {
            return first ? 0 : cVSpace;
        }

        /// <summary>
        /// Stretch alignments become Left and Center so each control keeps its own size inside Auto
        /// columns; HLine keeps stretching horizontally.
        /// </summary>
        private static void AddChild(Grid grid, FrameworkElement child, int rowIndex, int colIndex, int vSpace, int hSpace) {
            if (child.HorizontalAlignment == System.Windows.HorizontalAlignment.Stretch) {
                if (!(child is HLine)) {
                    child.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                }
            }
            if (child.VerticalAlignment == System.Windows.VerticalAlignment.Stretch) {
                child.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            }
            // Nested panels get no right margin because their own items already carry
            // cControlHSpace.
            int rightMagin = child is PanelBase ? 0 : cControlHSpace;
            child.Margin = new Thickness(hSpace, vSpace, rightMagin, 0);

            Grid.SetColumn(child, colIndex);
            Grid.SetRow(child, rowIndex);
            // The child is an item of this group's panel or of one of its horizontal panels.
            if (child.Parent is PanelBase) {
                ((PanelBase)child.Parent).ReleaseItem(child);
            }
            // Must follow ReleaseItem: an element can have only one parent, so adding it while it
            // is still in its panel would fail.
            grid.Children.Add(child);
        }

        /// <summary>
        /// Lets the child finish its own rendering before its ShowLabel is read; children that are
        /// not ILabeledControl never get a label.
        /// </summary>
        private static void ControlRendering(FrameworkElement child, out bool showLabel, out ILabeledControl labeledControl) {
            if (child is IControlRendering) {
                (child as IControlRendering).DoRendering();
            }
            labeledControl = child as ILabeledControl;
            showLabel = false;
            if (labeledControl != null) {
                showLabel = labeledControl.ShowLabel;
            }
        }
        internal static void AddSubLabel(Grid grid, int rowIndex, int colIndex, ILabeledControl labeledControl, int vSpace, Visibility visibility) {
            ControlLabel label = new ControlLabel();
            string text = labeledControl.Label;
            label.Text = text;
            label.AlignLength = labeledControl.LabelAlignLength;

            bool isFirstCol = colIndex == 0;
            // Labels in later columns with no align length are right-aligned so they sit against
            // their control; labels in the first column or with an align length stay left-aligned.
            label.HorizontalAlignment = !isFirstCol && labeledControl.LabelAlignLength <= 0 ? System.Windows.HorizontalAlignment.Right : System.Windows.HorizontalAlignment.Left;
            label.VerticalAlignment = System.Windows.VerticalAlignment.Center;

            // An empty label gets no margin, so it adds no width to its column.
            if (!string.IsNullOrEmpty(text)) {
                int leftMargin = !isFirstCol ? cLabelHSpace : 0;
                label.Margin = new Thickness(leftMargin, vSpace, cLabelHSpace, 0);
            }

            string labelTextColor = labeledControl.LabelTextColor;

            if (!string.IsNullOrEmpty(labelTextColor)) {
                label.Foreground = labelTextColor.CreateSolidColorBrush();
            }

            var labelClick = labeledControl as ILabeledControlLabelClick;

            if (labelClick != null && labelClick.HasLabelClickEvent) {
                label.Cursor = Cursors.Hand;
                // 若未设置labelTextColor，使用HyperLink的颜色
                if (string.IsNullOrEmpty(labelTextColor)) {
                    // Used only when no explicit label colour was set, so a configured colour
                    // wins.
                    label.Foreground = "#73A9D8".CreateSolidColorBrush();
                }
                label.MouseLeftButtonDown += (sender, e) => {
                    labelClick.RaiseLabelClick();
                };
            }

            // Copies the control's visibility so hiding the control at layout time also hides its
            // label.
            label.Visibility = visibility;
            Grid.SetColumn(label, colIndex);
            Grid.SetRow(label, rowIndex);
            grid.Children.Add(label);

            if (labeledControl is IHandleLabelRightButtonDown) {
                label.MouseRightButtonDown += (labeledControl as IHandleLabelRightButtonDown).OnLabelRightButtonDown;
            }
        }

        /// <summary>
        /// childIndex counts logical slots of two columns each. The panel's span applies only to
        /// its first item; the others use their attached span and then their own HPanel ColSpan.
        /// Example: items A (span 2), B and C take slots 0, 2 and 3, i.e. columns 0-3, 4-5 and 6-7.
        /// </summary>
        private static void AddHChildren(Grid grid, int rowIndex, bool firstRow, IList children, bool panelHasBorder, int panelColSpan, bool isPanelVisible) {
            int childIndex = 0;
            foreach (FrameworkElement item in children) {
                // A hidden panel hides every item it places, so their labels are hidden as well.
                if (!isPanelVisible) {
                    UIUtils.SetElementVisible(item, false);
                }
                int childColSpan = childIndex == 0 ? panelColSpan : 0;
                if (childColSpan <= 1) {
                    childColSpan = HPanel.GetColSpan(item);
                }
                if (childColSpan <= 1 && item is HPanel) {
                    childColSpan = ((HPanel)item).ColSpan;
                }
                AddHChild(grid, rowIndex, firstRow, childIndex, childIndex == 0, item, panelHasBorder, childColSpan);
                // A hidden item does not advance the slot, so the next visible item takes the same
                // columns.
                if (UIUtils.GetVisible(item)) {
                    childIndex += childColSpan > 1 ? childColSpan : 1;
                }
            }
        }

        private static void AddHChild(Grid grid, int rowIndex, bool firstRow, int childIndex, bool firstCol, FrameworkElement child, bool panelHasBorder, int childColSpan) {
            bool showLabel;
            ILabeledControl labeledControl;
            ControlRendering(child, out showLabel, out labeledControl);

            int vSpace = GetVSpace(firstRow);
            int hSpace = 0;

            // Example: slot 1 starts at column 2; a labelled child of span 2 puts its label in
            // column 2 and itself in column 3, spanning columns 3-5.
            int colIndex = childIndex * 2;
            bool isColSpan = childColSpan > 1;
            if (showLabel) {
                AddSubLabel(grid, rowIndex, colIndex, labeledControl, vSpace, child.Visibility);
                colIndex = colIndex + 1;
                if (isColSpan) {
                    Grid.SetColumnSpan(child, 2 * childColSpan - 1);
                }
            } else {
                // In a bordered panel, an unlabelled first control is inset by cLabelHSpace - 2 =
                // 6 to line up under the border.
                int borderSpace = panelHasBorder ? cLabelHSpace - 2 : 0;
                hSpace = firstCol ? borderSpace : 0;
                Grid.SetColumnSpan(child, isColSpan ? 2 * childColSpan : 2);
            }
            AddChild(grid, child, rowIndex, colIndex, vSpace, hSpace);
        }

        /// <summary>
        /// refresh the new UISkinConfig's style
        /// </summary>
        internal void InitCaptionTextBlockFont(InternalSkinConfigData skinConfig) {
            // Does nothing before the template has been applied, because textBlock is still null.
            if (textBlock != null)
                UISkin.InitFormTextBlockFont(textBlock, skinConfig);
        }

        /// <summary>
        /// Removes only the placed children; row and column definitions stay, and it does nothing
        /// before the template is applied.
        /// </summary>
        internal void Clear() {
            if (grid != null) {
                grid.Children.Clear();
            }
        }
    }
}
