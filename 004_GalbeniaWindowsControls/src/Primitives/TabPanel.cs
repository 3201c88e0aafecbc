/*
 * Lays out the header strip of an InnerTabControl, which it finds by walking up the visual tree.
 * For Top, Bottom and ImageTop placement, MeasureOverride either sums header widths for one
 * scrolling line or wraps headers into rows. ArrangeHorizontal then balances those rows with
 * CalculateHeaderDistribution and rotates them so the selected row sits next to the content; Left
 * and Right placement simply stacks the children. In single-line mode a TabNavButtons child
 * scrolls the strip: each click moves HorizontalOffset by one header width and may shift the
 * parent's selection. HorizontalOffset, NavIndex, FullWidth and AvailableWidth carry state between
 * measure, arrange and clicks, and the single-line paths rely on the buttons existing whenever
 * IsSingleLine is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Galbenia.Windows.Controls.Primitives
{
    /// <summary>
    ///     This is a custom implementation of panel which is used for TabControl header.
    /// </summary>
    public class TabPanel : Panel
    {
        #region Fields

        /// <summary>
        /// Backing field for IsSingleLine; it is changed only through the property so that the nav
        /// buttons are created or removed along with it.
        /// </summary>
        private bool isSingleLine;

        /// <summary>
        /// Nav buttons child; it exists only while IsSingleLine is true. ArrangeHorizontal sets its
        /// ZIndex to 2 when shown and -1 when hidden, and the click handler reads that value.
        /// </summary>
        private TabNavButtons buttons;
        /// <summary>
        /// Extra element docked at the right edge of the strip; header layout and GetVisibleItems
        /// skip it.
        /// </summary>
        private FrameworkElement customElement;

        #endregion

        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="TabPanel"/> class.
        /// </summary>
        public TabPanel()
        {
            // Measure resets this to 1 on every pass as well; setting it here gives the arrange
            // code a valid row count before the first measure.
            NumberOfRows = 1;
        }

        #endregion

        #region Access modifiers

        /// <summary>
        /// Setting true creates the buttons once, adds them as a child and hooks their click;
        /// setting true again does not add a second set. Setting false unhooks and removes them and
        /// clears the field.
        /// </summary>
        internal bool IsSingleLine
        {
            get { return isSingleLine; }
            set
            {
                isSingleLine = value;
                if (value == false)
                {
                    if (buttons != null)
                    {
                        buttons.ButtonClick -= NavButtons_ButtonClick;
                        Children.Remove(buttons);
                    }

                    buttons = null;
                }
                else
                {
                    if (buttons == null)
                    {
                        buttons = new TabNavButtons();
                        Children.Add(buttons);
                        buttons.ButtonClick += NavButtons_ButtonClick;
                    }
                }
            }
        }

        /// <summary>
        /// Replacing the element removes the old one from Children before adding the new one;
        /// assigning the same instance does nothing.
        /// </summary>
        internal FrameworkElement CustomElement
        {
            get
            {
                return customElement;
            }

            set
            {
                if (customElement == value)
                {
                    return;
                }

                if (customElement != null)
                {
                    Children.Remove(customElement);
                }

                if (value != null)
                {
                    Children.Add(value);
                    // Measured at once with unlimited space so its DesiredSize is already usable
                    // by CustomElementActualWidth and GetExtraCtrlWidth before the next layout
                    // pass.
                    value.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                }

                customElement = value;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Uses DesiredSize rather than the rendered width, and is 0 when no custom element is set.
        /// </summary>
        private double CustomElementActualWidth
        {
            get
            {
                return customElement == null ? 0 : customElement.DesiredSize.Width;
            }
        }

        #endregion

        #region Private methods

        private void NavButtons_ButtonClick(object sender, TabNavButtonClickEventArgs e)
        {
            // The boxed ZIndex equals 2 only while ArrangeHorizontal shows the buttons, so clicks
            // on the transparent, hidden buttons are ignored.
            if (!buttons.GetValue(Canvas.ZIndexProperty).Equals(2))
            {
                return;
            }

            // The nav helpers clear this when they change the parent's SelectedIndex instead of
            // scrolling on their own.
            bool needInvalidate = true;

            if (Children.Count < 2)
            {
                throw new InvalidOperationException();
            }

            if (!e.IsNext)
            {
                DoNavPrev(ref needInvalidate);
            }
            else
            {
                DoNavNext(ref needInvalidate);
            }

            if (needInvalidate)
            {
                InvalidateArrange();
            }
        }

        /// <summary>
        /// Lazily yields children in Children order, skipping the nav buttons, the custom element
        /// and anything not Visible (Hidden as well as Collapsed).
        /// </summary>
        private IEnumerable<UIElement> GetVisibleItems()
        {
            foreach (UIElement child in Children)
            {
                if (child.Visibility != Visibility.Visible || child == buttons || child == customElement)
                {
                    continue;
                }

                yield return child;
            }
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Resets the index DoNavPrev uses to choose which child's width to scroll back by.
        /// </summary>
        internal void RefreshNavIndex()
        {
            NavIndex = 0;
        }

        private void DoNavPrev(ref bool needInvalidate)
        {
            // Counts back from the end of Children by NavIndex, skipping 2 trailing slots, or 3
            // when a visible custom element is present. For example, with 6 children, no custom
            // element and NavIndex 0, ix is 4.
            int ix = Children.Count - NavIndex - (customElement != null && customElement.Visibility == Visibility.Visible ? 3 : 2);
            UIElement child = Children[ix];
            double adv = child.RenderSize.Width;
            // Scrolls left by that child's rendered width; the offset is clamped so it never goes
            // below 0.
            HorizontalOffset = Math.Max(HorizontalOffset - adv, 0);
            double tmpOffset = -HorizontalOffset;

            // Only the first InnerTabItem found is tested, because the loop breaks there; children
            // before it only advance the running x position.
            foreach (var item in GetVisibleItems())
            {
                double sz = item.RenderSize.Width;
                var headr = item as InnerTabItem;
                if (headr != null)
                {
                    // If that header would still end past the room left beside the nav controls,
                    // the selection moves one tab left instead of relying on the scroll alone.
                    if (tmpOffset + sz + GetExtraCtrlWidth() > AvailableWidth)
                    {
                        needInvalidate = false;
                        var parentTab = TabControlParent;
                        if (parentTab.SelectedIndex > 0)
                        {
                            parentTab.SelectedIndex--;
                        }
                    }

                    break;
                }

                tmpOffset += sz;
            }

            // NavIndex grows only while ix has not yet reached the first child.
            if (ix > 0)
            {
                NavIndex++;
            }
        }

        /// <summary>
        /// Scrolls right by the width of the first header that does not fully fit. With
        /// AvailableWidth 300, extra controls 40, offset 0 and widths 100, 100, 100, the third
        /// header gives 200+100+40 = 340 &gt; 300, so the offset grows by 100.
        /// </summary>
        private void DoNavNext(ref bool needInvalidate)
        {
            double tmpOffset = -HorizontalOffset; //start at zero   
            double width = double.NaN;
            //find the first invisible item to the right
            foreach (var item in GetVisibleItems())
            {
                double iw = item.RenderSize.Width;
                if (tmpOffset + iw + GetExtraCtrlWidth() > AvailableWidth)
                {
                    //if this item is invisible, then advance to it by its width
                    width = iw;
                    break;
                }
                tmpOffset += iw;
            }

            // When everything fits, this returns with needInvalidate still true and NavIndex
            // unchanged, so the caller only re-arranges.
            if (double.IsNaN(width))
            {
                return;
            }

            HorizontalOffset += width;
            tmpOffset = -HorizontalOffset;
            //do the real work here - find selected item and 
            //set the tabcontrol selection appropriately
            foreach (var item in GetVisibleItems())
            {
                double sz = item.RenderSize.Width;
                var headr = item as InnerTabItem;
                // After scrolling, a selected header whose left edge is now left of 0 has scrolled
                // out of view, so the next tab is selected, if there is one.
                if (headr != null && headr.IsSelected)
                {
                    if (tmpOffset < 0)
                    {
                        needInvalidate = false;
                        var parentTab = TabControlParent;
                        if (parentTab.SelectedIndex < parentTab.Items.Count - 1)
                        {
                            parentTab.SelectedIndex++;
                        }
                    }

                    break;
                }
                tmpOffset += sz;
            }

            if (NavIndex > 0)
            {
                NavIndex--;
            }
        }

        #endregion

        #region Override methods

        /// <summary>
        /// Resets NumberOfRows and RowHeight on every pass; the arrange code and
        /// CalculateHeaderDistribution size their arrays from NumberOfRows.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            var panelDesiredSize = new Size();

            var tabStripPlacement = TabAlignment;
            NumberOfRows = 1;
            RowHeight = 0;

            if (tabStripPlacement == Dock.Top ||
                tabStripPlacement == Dock.Bottom ||
                tabStripPlacement == Dock.ImageTop)
            {
                int lineItemsCount = 0;
                double currentLineWidth = 0.0;
                double maxItemLinesWidth = 0.0;
                if (IsSingleLine)
                {
                    // Single-line mode restarts the width total and records the width later used
                    // by the nav helpers and the overflow test in ArrangeHorizontal.
                    FullWidth = 0;
                    AvailableWidth = availableSize.Width;
                    buttons.Measure(availableSize);
                }

                foreach (UIElement child in Children)
                {
                    // The buttons and custom element are not headers here; they are measured
                    // separately.
                    if (child.Visibility == Visibility.Collapsed ||
                        child == buttons || child == customElement)
                    {
                        continue;
                    }
                    child.Measure(availableSize);
                    // RowHeight ends as the tallest margin-less header height, and every row uses
                    // it.
                    Size childMeasure = GetDesiredSizeWithoutMargin(child);
                    if (RowHeight < childMeasure.Height)
                    {
                        RowHeight = childMeasure.Height;
                    }

                    if (IsSingleLine)
                    {
                        double itemWidth = childMeasure.Width;
                        FullWidth += itemWidth;
                        if (child is InnerTabItem)
                        {
                            // oldFw is this header's right edge after scrolling and neww the room
                            // left of the controls. With neww 260 and FullWidth 300 at offset 0,
                            // the offset becomes 40; a following 100-wide header then adds another
                            // 100, so an overflowing header is pushed to end at the edge.
                            double oldFw = FullWidth - HorizontalOffset;
                            double neww = AvailableWidth - GetExtraCtrlWidth();
                            if (oldFw > neww)
                            {
                                if (HorizontalOffset > 0)
                                {
                                    HorizontalOffset += oldFw - neww;
                                }
                                else
                                {
                                    HorizontalOffset = Math.Max(oldFw - neww, 0);
                                }
                            }
                            else if (oldFw - itemWidth < 0)
                            {
                                // A header whose left edge lies left of the view resets the offset
                                // so the strip ends at the edge, or to 0 when everything fits.
                                HorizontalOffset = Math.Max(FullWidth - neww, 0);
                            }
                        }
                    }
                    else if (lineItemsCount > 0 && currentLineWidth + childMeasure.Width > availableSize.Width)
                    {
                        // Wraps only when the line already holds a header, so a single header
                        // wider than the available width still gets a line of its own. With 250
                        // available and widths 100, 100, 100 this gives two rows and a widest line
                        // of 200.
                        if (maxItemLinesWidth < currentLineWidth)
                        {
                            maxItemLinesWidth = currentLineWidth;
                        }

                        currentLineWidth = childMeasure.Width;
                        lineItemsCount = 1;
                        NumberOfRows++;
                    }
                    else
                    {
                        currentLineWidth += childMeasure.Width;
                        lineItemsCount++;
                    }
                }

                if (maxItemLinesWidth < currentLineWidth)
                {
                    maxItemLinesWidth = currentLineWidth;
                }

                // In single-line mode NumberOfRows stays 1, and the height is raised to the custom
                // element's height when that is taller.
                panelDesiredSize.Height = RowHeight * NumberOfRows;
                if (customElement != null)
                {
                    panelDesiredSize.Height = Math.Max(panelDesiredSize.Height, customElement.DesiredSize.Height);
                }

                // The Width being tested is still 0 here, so the result is the widest line when
                // that is under the available width, and otherwise the available width; an
                // infinite available width never leaks out. Single-line mode never accumulates
                // line widths, so it reports 0 unless the available width is 0 or less.
                if (double.IsInfinity(panelDesiredSize.Width) || double.IsNaN(panelDesiredSize.Width) || maxItemLinesWidth < availableSize.Width)
                {
                    panelDesiredSize.Width = maxItemLinesWidth;
                }
                else
                {
                    panelDesiredSize.Width = availableSize.Width;
                }
            }
            else if (tabStripPlacement == Dock.Left || tabStripPlacement == Dock.Right)
            {
                // The vertical path measures every non-collapsed child, including the nav buttons
                // and custom element, taking the widest width and summing the heights.
                foreach (UIElement child in Children)
                {
                    if (child.Visibility == Visibility.Collapsed)
                    {
                        continue;
                    }
                    child.Measure(availableSize);
                    Size childMeasure = GetDesiredSizeWithoutMargin(child);
                    if (panelDesiredSize.Width < childMeasure.Width)
                    {
                        panelDesiredSize.Width = childMeasure.Width;
                    }

                    panelDesiredSize.Height += childMeasure.Height;
                }
            }

            return panelDesiredSize;
        }

        /// <summary>
        /// Placements other than the five handled here arrange nothing but still report the full
        /// final size.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            var tabStripPlacement = TabAlignment;

            if (tabStripPlacement == Dock.Top ||
                tabStripPlacement == Dock.Bottom ||
                tabStripPlacement == Dock.ImageTop)
            {
                ArrangeHorizontal(finalSize);
            }
            else if (tabStripPlacement == Dock.Left || tabStripPlacement == Dock.Right)
            {
                ArrangeVertical(finalSize);
            }

            return finalSize;
        }

        private void ArrangeHorizontal(Size arrangeSize)
        {
            Dock placement = TabAlignment;
            bool isMultiline = NumberOfRows > 1;
            int activeRow = 0;
            var rowDistributionSolution = new int[0];
            var offset = new Size(0, 0);
            // Indexed by position in Children, including non-header children.
            double[] itemHeaderWidth = GetHeadersSize();

            // CalculateHeaderDistribution widens itemHeaderWidth in place so each row fills the
            // width, and returns the index of the last header in each row except the final one.
            if (isMultiline)
            {
                //handle multiline distribution
                rowDistributionSolution = CalculateHeaderDistribution(arrangeSize.Width, itemHeaderWidth);
                activeRow = GetActiveRow(rowDistributionSolution);

                //handle multiline alignment
                if (placement == Dock.Top || placement == Dock.ImageTop)
                {
                    // Rows are rotated so the active row is drawn nearest the content. With Top, 3
                    // rows and active row 1, row 0 starts at one row down, row 1 goes to the
                    // bottom slot, and the reset after it puts row 2 at 0.
                    offset.Height = (NumberOfRows - 1 - activeRow) * RowHeight;
                }
                if (placement == Dock.Bottom && activeRow != 0)
                {
                    // For Bottom the active row goes to the top slot; active row 0 needs no
                    // offset, so row order stays unchanged.
                    offset.Height = (NumberOfRows - activeRow) * RowHeight;
                }
            }

            int p2 = 0;
            int rowOffset = 0;

            double left = 0, width = 0;
            foreach (UIElement child in Children)
            {
                if (child == buttons || child == customElement)
                {
                    continue; //skip our nav buttons
                }

                var margin = (Thickness)child.GetValue(FrameworkElement.MarginProperty);
                double leftMargin = margin.Left;
                double rightMargin = margin.Right;
                double topMargin = margin.Top;
                double bottomMargin = margin.Bottom;
                // A header ends its row when its index matches the recorded row end or it is the
                // last child; single-line and single-row layouts never mark one.
                bool isLast = isMultiline && ((rowOffset < rowDistributionSolution.Length && rowDistributionSolution[rowOffset] == p2) || p2 == Children.Count - 1);
                var itemSize = new Size(itemHeaderWidth[p2], RowHeight);

                if (isLast)
                {
                    // The last header in a row stretches to fill whatever width the row has left.
                    itemSize.Width = arrangeSize.Width - offset.Width;
                }

                var headerItem = child as InnerTabItem;

                if (headerItem != null)
                {
                    if (headerItem.IsSelected)
                    {
                        // The selected header gets the higher ZIndex so it draws over its
                        // neighbours.
                        headerItem.SetValue(Canvas.ZIndexProperty, 1);
                    }
                    else
                    {
                        headerItem.SetValue(Canvas.ZIndexProperty, 0);
                    }
                }

                //allow for custom headers
                double additional = (customElement == null ? 0f : Math.Max(customElement.DesiredSize.Height, itemSize.Height) - itemSize.Height);
                // When the custom element is taller than a row, headers are pushed down by the
                // difference so they line up with its bottom; for example, a 30-high element and
                // 24-high rows give 6.
                double yoffset = offset.Height + additional;
                if (!IsSingleLine)
                {
                    child.Arrange(new Rect(offset.Width, yoffset, itemSize.Width, itemSize.Height));
                }
                else
                {
                    // Single-line positions are shifted left by the scroll offset and clipped
                    // against the width left of the nav controls.
                    left = offset.Width - HorizontalOffset;
                    width = itemSize.Width;
                    child.Arrange(new Rect(left, yoffset, width, itemSize.Height));
                    double awidth = arrangeSize.Width - GetExtraCtrlWidth();
                    ClipChild(child, left, width, itemSize.Height, awidth);
                }

                //for layout purpose ignore the margin
                Size unmargdSize = itemSize;
                unmargdSize.Height = Math.Max(0, unmargdSize.Height - topMargin - bottomMargin);
                unmargdSize.Width = Math.Max(0, unmargdSize.Width - leftMargin - rightMargin);

                offset.Width += itemSize.Width;
                // Once a row is done, the next row's y is set by the same rotation rule: it jumps
                // to 0 right after the row in the slot before 0, otherwise it moves down one row.
                if (isLast)
                {
                    //finished with row
                    offset.Height = ((TabAlignment == Dock.Top && rowOffset == activeRow) || (TabAlignment == Dock.ImageTop && rowOffset == activeRow) || (placement == Dock.Bottom && rowOffset == activeRow - 1)) ? 0f : offset.Height + RowHeight;
                    offset.Width = 0;
                    rowOffset++;
                }

                p2++;
            }

            if (IsSingleLine)
            {
                // The buttons are needed when the headers overflow the room left of the buttons,
                // the custom element and a 4-unit gap, or when the strip is already scrolled and
                // there is more than one child.
                bool numberOfChildrenSmallerThanClientWidth = FullWidth > AvailableWidth - buttons.DesiredSize.Width - CustomElementActualWidth - 4 || (HorizontalOffset > 0 && Children.Count != 1);

                if (numberOfChildrenSmallerThanClientWidth)
                {
                    // ZIndex 2 is also what lets NavButtons_ButtonClick act on clicks.
                    buttons.SetValue(Canvas.ZIndexProperty, 2);

                    double w = buttons.DesiredSize.Width;
                    double h = buttons.DesiredSize.Height;

                    // The buttons sit at the right edge, just left of the custom element.
                    buttons.Arrange(new Rect(arrangeSize.Width - w - CustomElementActualWidth, 0, w, h));
                    buttons.Opacity = 1;

                    buttons.PrevButton.IsEnabled = (HorizontalOffset) > 0;
                    // left and width still hold the last arranged child, so Next is enabled while
                    // that child ends past the room left of the controls.
                    buttons.NextButton.IsEnabled = (left + width + GetExtraCtrlWidth()) > arrangeSize.Width;
                }
                else
                {
                    // When hidden, the buttons stay in the tree but are transparent and ignore
                    // clicks, and the scroll state is reset so headers start at 0 again.
                    buttons.SetValue(Canvas.ZIndexProperty, -1);
                    buttons.Opacity = 0;
                    HorizontalOffset = 0;
                    NavIndex = 0;
                }
            }

            if (customElement != null)
            {
                // Exactly two children means no headers besides the buttons and this element, so
                // it is collapsed.
                customElement.Visibility = Children.Count == 2 ? Visibility.Collapsed : Visibility.Visible; //2=buttons+customElement
                customElement.SetValue(Canvas.ZIndexProperty, 2);
                // Docked at the right edge at its desired width, drawn above the headers.
                customElement.Arrange(new Rect(arrangeSize.Width - CustomElementActualWidth, 0, CustomElementActualWidth, customElement.DesiredSize.Height));
            }
        }

        /// <summary>
        /// Width reserved at the right for the controls. With buttons 40 wide and a visible custom
        /// element 60 wide this is 60 + 4 + 40 = 104.
        /// </summary>
        private double GetExtraCtrlWidth()
        {
            return customElement == null || customElement.Visibility != Visibility.Visible ? buttons.DesiredSize.Width : customElement.DesiredSize.Width + 4 + buttons.DesiredSize.Width;
        }

        private static void ClipChild(UIElement child, double left, double width, double height, double arrangeWidth)
        {
            //if the child is outside the arrangements rectangle, we should clip it
            if (left < 0)
            {
                // A header starting left of the panel keeps only the part from -left onward; at
                // left -30 and width 100 the visible rectangle starts at x = 30 and is 70 wide.
                ClipElement(child, width, height, -left);
            }
            else if (left + width > arrangeWidth)
            {
                // A header running past the right edge gets an empty clip rectangle, so it is
                // hidden entirely rather than cut.
                ClipElement(child, width, 0, width);
            }
            else
            {
                // Clearing the clip matters because an earlier arrange may have clipped this
                // header.
                child.Clip = null;
            }
        }

        private static void ClipElement(UIElement element, double width, double height, double xClip)
        {
            var geom = new RectangleGeometry();
            // The clip start is capped at the element width and rounded, so the rectangle width
            // never goes negative.
            xClip = Math.Round(Math.Min(width, xClip));
            geom.Rect = new Rect(xClip, 0, Math.Max(0, width - xClip), height);
            element.Clip = geom;
        }

        /// <summary>
        /// Stacks every non-collapsed child top to bottom at the full arrange width, using
        /// margin-less heights, with the same selection ZIndex rule as the horizontal path.
        /// </summary>
        private void ArrangeVertical(Size arrangeSize)
        {
            double top = 0;

            foreach (UIElement child in Children)
            {
                if (child.Visibility == Visibility.Collapsed)
                {
                    continue;
                }

                var headerItem = child as InnerTabItem;

                if (headerItem != null)
                {
                    if (headerItem.IsSelected)
                    {
                        headerItem.SetValue(Canvas.ZIndexProperty, 1);
                    }
                    else
                    {
                        headerItem.SetValue(Canvas.ZIndexProperty, 0);
                    }
                }

                Size childSize = GetDesiredSizeWithoutMargin(child);

                child.Arrange(new Rect(0, top, arrangeSize.Width, childSize.Height));
                top += childSize.Height;
            }
        }

        #endregion

        #region Internal properties

        /// <summary>
        /// Set by MeasureOverride; the multi-row arrange code and the row arrays in
        /// CalculateHeaderDistribution depend on it.
        /// </summary>
        internal int NumberOfRows { get; set; }

        internal double RowHeight { get; set; }

        #endregion

        #region Private properties

        /// <summary>
        /// Sum of margin-less header widths from the last single-line measure.
        /// </summary>
        private double FullWidth { get; set; }

        /// <summary>
        /// Available width captured by the last single-line measure; the nav helpers compare header
        /// edges against it.
        /// </summary>
        private double AvailableWidth { get; set; }

        #region Tab alignment

        private Dock TabAlignment
        {
            get
            {
                // The parent's placement is converted to this Dock through its numeric value;
                // without a parent it falls back to the value 1.
                return (Dock)(TabControlParent != null ? (int)TabControlParent.TabStripPlacement : 1);
            }
        }

        #endregion

        /// <summary>
        /// Scroll amount in single-line mode, subtracted from each header's x. Measure, the nav
        /// helpers and the hiding of the buttons all change it.
        /// </summary>
        private double HorizontalOffset { get; set; }

        /// <summary>
        /// Incremented by DoNavPrev, decremented by DoNavNext (never below 0), and reset by
        /// RefreshNavIndex and when the buttons are hidden.
        /// </summary>
        private int NavIndex { get; set; }

        #region internal methods

        internal static Size GetDesiredSizeWithoutMargin(UIElement element)
        {
            double additionalWidth = 0;
            var tabItem = element as InnerTabItem;
            // A selected, non-custom header also gets the summed horizontal margins of the first
            // child of its template panel.
            if (tabItem != null && tabItem.IsSelected && !tabItem.IsCustomTopHeader)
            {
                var border = tabItem.GetTemplate(tabItem.IsSelected, tabItem.TabStripPlacement) as Panel;
                var fe = border != null && border.Children.Count > 0 ? border.Children[0] as FrameworkElement : null;
                if (fe != null)
                {
                    additionalWidth += Math.Abs(fe.Margin.Left + fe.Margin.Right); //To fix selected alignment
                }
            }

            var margin = (Thickness)element.GetValue(FrameworkElement.MarginProperty);
            // Margins are subtracted and each dimension is clamped at 0. For example, desired
            // width 120, margins 5 and 5, and a template child with margins -2 and -2 give 110 + 4
            // = 114.
            return new Size
                    {
                        Height = Math.Max(0, element.DesiredSize.Height - margin.Top - margin.Bottom),
                        Width = Math.Max(0, element.DesiredSize.Width - margin.Left - margin.Right + additionalWidth)
                    };
        }
        #endregion
        #endregion

        #region Helpers

        private int GetActiveRow(int[] solution)
        {
            int activeElementNumber = 0;
            int childrenCount = 0;
            if (solution.Length > 0)
            {
                foreach (UIElement child in Children)
                {
                    // The property is read from every child, so the first child carrying a true
                    // IsSelected value decides the row.
                    bool isSelected = (bool)child.GetValue(InnerTabItem.IsSelectedProperty);
                    if (isSelected)
                    {
                        return activeElementNumber;
                    }

                    // After each child, the row advances if that child's index is the current
                    // row's recorded end. With ends [2, 4] and index 3 selected, the row advances
                    // after child 2 and 1 is returned.
                    if (activeElementNumber < solution.Length && solution[activeElementNumber] == childrenCount)
                    {
                        activeElementNumber++;
                    }

                    childrenCount++;
                }
            }

            // With no selection found, or no row distribution, Top and ImageTop use the last row;
            // other placements keep the count reached.
            if (TabAlignment == Dock.Top || TabAlignment == Dock.ImageTop)
            {
                activeElementNumber = NumberOfRows - 1;
            }

            return activeElementNumber;
        }

        /// <summary>
        /// Calculates the distribution of tab strip item headers.
        /// It returns an index array that correlates each row with its last tab strip item header index.
        /// </summary>
        private int[] CalculateHeaderDistribution(double rowWidthLimit, double[] headerWidth)
        {
            // Fills rows greedily, then repeatedly moves the last header of the row before the
            // widest-gap row into that row, keeping the arrangement with the smallest maximum
            // per-header gap. Finally it widens each header in headerWidth by its row's gap.
            double currMaxGap = 0;
            int itemCount = headerWidth.Length;
            // Only the first NumberOfRows - 1 row ends are stored, because the last row always
            // ends at the last header.
            int bestPossibleRows = NumberOfRows - 1;

            double currentRowWidth = 0;
            int currentRowItemsCount = 0;
            double currentRowGap = 0;

            var titleAlignment = new int[bestPossibleRows];
            var bestRowAlignment = new int[bestPossibleRows];
            var rowItemsCount = new int[NumberOfRows];
            var rowsWidth = new double[NumberOfRows];
            var rowsGap = new double[NumberOfRows];
            var bestRowGap = new double[NumberOfRows];

            int titleAlignmentRow = 0;
            for (int itemOffset = 0; itemOffset < itemCount; itemOffset++)
            {
                // The greedy pass starts a new row when the next header would exceed the limit and
                // the row already has one; gap is leftover width per header.
                if (currentRowWidth + headerWidth[itemOffset] > rowWidthLimit && currentRowItemsCount > 0)
                {
                    rowsWidth[titleAlignmentRow] = currentRowWidth;
                    rowItemsCount[titleAlignmentRow] = currentRowItemsCount;
                    currentRowGap = Math.Max(0, (rowWidthLimit - currentRowWidth) / currentRowItemsCount);
                    rowsGap[titleAlignmentRow] = currentRowGap;
                    titleAlignment[titleAlignmentRow] = itemOffset - 1;

                    if (currMaxGap < currentRowGap)
                    {
                        currMaxGap = currentRowGap;
                    }

                    titleAlignmentRow++;
                    currentRowWidth = headerWidth[itemOffset];
                    currentRowItemsCount = 1;
                }
                else
                {
                    currentRowWidth += headerWidth[itemOffset];
                    // Zero-width entries, such as collapsed children, join a row without counting
                    // toward its header count.
                    if (headerWidth[itemOffset] != 0)
                    {
                        currentRowItemsCount++;
                    }
                }
            }

            // If the greedy pass fits everything on one row, there is nothing to balance.
            if (titleAlignmentRow == 0)
            {
                return new int[0];
            }

            rowsWidth[titleAlignmentRow] = currentRowWidth;
            rowItemsCount[titleAlignmentRow] = currentRowItemsCount;
            currentRowGap = (rowWidthLimit - currentRowWidth) / currentRowItemsCount;
            rowsGap[titleAlignmentRow] = currentRowGap;

            if (currMaxGap < currentRowGap)
            {
                currMaxGap = currentRowGap;
            }

            titleAlignment.CopyTo(bestRowAlignment, 0);
            rowsGap.CopyTo(bestRowGap, 0);

            while (true)
            {
                int rowWithMaxGap = 0;
                double maxGapBefore = 0;
                for (int row = 0; row < NumberOfRows; row++)
                {
                    if (maxGapBefore < rowsGap[row])
                    {
                        maxGapBefore = rowsGap[row];
                        rowWithMaxGap = row;
                    }
                }

                // The widest gap in row 0 ends the search, since no row precedes it to give up a
                // header.
                if (rowWithMaxGap == 0)
                {
                    break;
                }

                int currentRow = rowWithMaxGap;
                int previousRow = currentRow - 1;
                int lastHeaderInCurrentRow = titleAlignment[previousRow];
                double lastHeaderWidthInCurrentRow = headerWidth[lastHeaderInCurrentRow];
                rowsWidth[currentRow] += lastHeaderWidthInCurrentRow;
                // Moving the header would overflow this row, so the search stops.
                if (rowsWidth[currentRow] > rowWidthLimit)
                {
                    break;
                }

                titleAlignment[previousRow]--;
                rowItemsCount[currentRow]++;
                rowsWidth[previousRow] -= lastHeaderWidthInCurrentRow;
                rowItemsCount[previousRow]--;

                rowsGap[previousRow] = (rowWidthLimit - rowsWidth[previousRow]) / rowItemsCount[previousRow];
                rowsGap[currentRow] = (rowWidthLimit - rowsWidth[currentRow]) / rowItemsCount[currentRow];

                double maxGapAfter = 0;
                for (int row = 0; row < NumberOfRows; row++)
                {
                    if (maxGapAfter < rowsGap[row])
                    {
                        maxGapAfter = rowsGap[row];
                    }
                }

                // Only strict improvements are kept. With limit 300 and widths 120, 120, 100, 40,
                // the greedy gaps are 30 and 80; the move gives 180 and about 13.3, which is
                // worse, so the widths become 150, 150, 180, 120.
                if (maxGapAfter < currMaxGap)
                {
                    //we found a better alignment
                    currMaxGap = maxGapAfter;
                    titleAlignment.CopyTo(bestRowAlignment, 0);
                    rowsGap.CopyTo(bestRowGap, 0);
                }
            }

            titleAlignmentRow = 0;
            for (int itemOffset = 0; itemOffset < itemCount; itemOffset++)
            {
                headerWidth[itemOffset] += bestRowGap[titleAlignmentRow];

                // The row index advances after each row's last header, so every header gets its
                // own row's gap.
                if (titleAlignmentRow < bestPossibleRows && bestRowAlignment[titleAlignmentRow] == itemOffset)
                {
                    titleAlignmentRow++;
                }
            }

            return bestRowAlignment;
        }

        /// <summary>
        /// One entry per child in Children order, nav buttons and custom element included;
        /// collapsed children count as 0.
        /// </summary>
        internal double[] GetHeadersSize()
        {
            var itemHeaderSizes = new double[Children.Count];
            int i = 0;

            foreach (UIElement child in Children)
            {
                Size childMeasure = GetDesiredSizeWithoutMargin(child);
                itemHeaderSizes[i] = child.Visibility == Visibility.Collapsed ? 0 : childMeasure.Width;
                i++;
            }

            return itemHeaderSizes;
        }

        #endregion

        #region Parent visual tree methods

        /// <summary>
        /// Walks visual parents from this panel and returns the first InnerTabControl. It returns
        /// null when none is found or when a parent is not a FrameworkElement, and the walk is
        /// repeated on every access.
        /// </summary>
        internal InnerTabControl TabControlParent
        {
            get
            {
                FrameworkElement parent =  this;

                while (parent != null)
                {
                    var tc = parent as InnerTabControl;
                    if (tc != null)
                    {
                        return tc;
                    }


                    parent = VisualTreeHelper.GetParent(parent) as FrameworkElement;
                }

                return null;
            }
        }
        #endregion
    }
}
