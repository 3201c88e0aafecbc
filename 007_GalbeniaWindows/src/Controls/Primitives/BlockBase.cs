/*
 * Base for block containers that place their items in a single column or row of a Grid named
 * "Root" from the control template. When the template is applied, the block fits its width to the
 * form's client width and moves each item out of Items into its own grid row or column; Render
 * repeats this after changes. The direction chosen at construction picks rows (Vert) or columns,
 * and the VBlock and HBlock attached properties give each row height or column width. After
 * rendering, AddElement, RemoveElement and AddScrollViewerForItem work on the grid directly, so
 * Items and the grid's children are kept in step by hand.
 */
#region Using Directives

using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Galbenia.Windows.Common;

#endregion

namespace Galbenia.Windows.Controls.Primitives
{
    public class BlockBase : ItemsControl, IControl, IControlContainer, IFormInject, IControlAutoWidth
    {
        /// <summary>
        /// Becomes true only at the end of OnApplyTemplate; until then Render leaves the grid
        /// untouched.
        /// </summary>
        Boolean isInitialized;
        /// <summary>
        /// Captured when the template is applied: true when Width was NaN, i.e. never set, which is
        /// the only case in which DoResetWidth may resize the block.
        /// </summary>
        Boolean hasNoUserWidth;
        /// <summary>
        /// Cached form, either injected through IFormInject or filled in by UIUtils.GetForm through
        /// the ref parameter.
        /// </summary>
        Form form;
        LayoutDirection direction;
        /// <summary>
        /// Null until the first DoRender; whether it is set decides if AddElement and RemoveElement
        /// work on the grid or on Items.
        /// </summary>
        Grid rootGrid;

        /// <summary>
        /// Every subclass shares the BlockBase style key, so they all use the same template, which
        /// DoRender expects to contain the Root grid.
        /// </summary>
        internal BlockBase(LayoutDirection direction)
        {
            base.HorizontalAlignment = HorizontalAlignment.Left;
            base.VerticalAlignment = VerticalAlignment.Top;

            base.DefaultStyleKey = typeof(BlockBase);
            this.direction = direction;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Read after the base template is applied; NaN means no explicit width.
            hasNoUserWidth = Double.IsNaN(this.Width);
            // Runs before the first DoRender, while rootGrid is still null, so only the block's
            // own width can change here.
            DoResetWidth(this.Form.ClientSize.Width);
            if (AutoHeight)
            {
                AutoSizeHelper.CheckSetAutoHeight(this);
            }
            DoRender();
            // Set last, so Render calls made earlier don't build the grid; this method's own
            // DoRender does the first layout.
            isInitialized = true;
        }

        /// <summary>
        /// Clears measured state on the items, asks the form to re-initialise its controls,
        /// rebuilds the grid once the template is in place, and then requests a new measure pass.
        /// </summary>
        public void Render()
        {
            UIUtils.ClearItemsMeasured(this);
            if (form != null)
            {
                form.ReinitControls();
            }

            if (IsInitialized)
            {
                DoRender();
            }
            this.InvalidateMeasure(); //希望不要造成死循环 也希望可以触发重新测量
        }

        /// <summary>
        /// Rebuilds the grid from scratch: old children and definitions are cleared, then each
        /// FrameworkElement in Items gets a row (Vert) or column placed at its Items index. Items
        /// that are not FrameworkElements get no definition and are not added.
        /// </summary>
        private void DoRender()
        {
            if (rootGrid != null)
            {
                rootGrid.Children.Clear();
                rootGrid.RowDefinitions.Clear();
                rootGrid.ColumnDefinitions.Clear();
            }
            // Fetched again on every render, and dereferenced at once, so the template must
            // contain a Grid named Root.
            rootGrid = this.GetTemplateChild("Root") as Grid;
            rootGrid.HorizontalAlignment = HorizontalAlignment;
            rootGrid.VerticalAlignment = VerticalAlignment;
            rootGrid.Background = Background;
            // With AutoWidth on, the grid's width is left to DoResetWidth instead.
            if (!AutoWidth)
            {
                rootGrid.Width = Width;
            }
            if (!AutoHeight)
            {
                rootGrid.Height = Height;
            }
            int count = this.Items.Count;
            if (direction == LayoutDirection.Vert)
            {
                for (int i = 0; i < count; ++i)
                {
                    object child = this.Items[i];
                    FrameworkElement fe = child as FrameworkElement;
                    if (fe == null)
                    {
                        continue;
                    }
                    RowDefinition rd = new RowDefinition();
                    // A lone item in a vertically stretched block gets a star row and fills the
                    // whole height.
                    if (count == 1 && VerticalAlignment == VerticalAlignment.Stretch)
                    {
                        //特别处理
                        rd.Height = new GridLength(1, GridUnitType.Star);
                    }
                    else
                    {
                        // A null RowHeight becomes Auto; any other value is cast to the stored
                        // GridLength.
                        object value = VBlock.GetRowHeight(fe);
                        rd.Height = value == null ? GridLength.Auto : (GridLength)value;
                    }
                    rootGrid.RowDefinitions.Add(rd);
                    Grid.SetRow(fe, i);
                    // WPF makes each item the block's logical child; the block lets go of it so
                    // that the grid can take it.
                    RemoveLogicalChild(fe);
                    rootGrid.Children.Add(fe);
                }
            }
            else
            {
                for (int i = 0; i < count; ++i)
                {
                    object child = this.Items[i];
                    FrameworkElement fe = child as FrameworkElement;
                    if (fe == null)
                    {
                        continue;
                    }
                    ColumnDefinition cd = new ColumnDefinition();
                    // A lone item in a horizontally stretched block gets a star column and fills
                    // the whole width.
                    if (count == 1 && HorizontalAlignment == HorizontalAlignment.Stretch)
                    {
                        //特别处理
                        cd.Width = new GridLength(1, GridUnitType.Star);
                    }
                    else
                    {
                        // An explicit ColumnWidth wins. Without one, the column is Auto when the
                        // block sizes to its content or isn't stretched; otherwise it keeps the
                        // ColumnDefinition default of one star, so the columns of a stretched
                        // block share its width evenly.
                        GridLength userWidth = HBlock.GetColumnWidth(fe);
                        if (userWidth != GridLength.Auto)
                        {
                            cd.Width = userWidth;
                        }
                        else if (AutoWidth || HAlign != HorizontalAlignment.Stretch)
                        {
                            cd.Width = GridLength.Auto;
                        }
                    }
                    rootGrid.ColumnDefinitions.Add(cd);
                    Grid.SetColumn(fe, i);
                    // Same hand-off from the block to the grid as in the vertical branch.
                    RemoveLogicalChild(fe);
                    rootGrid.Children.Add(fe);
                }
            }
        }

        internal Boolean IsInitialized
        {
            get
            {
                return isInitialized;
            }
        }
        void IFormInject.SetForm(Form form)
        {
            this.form = form;
        }
        /// <summary>
        /// Resolved through UIUtils.GetForm, which receives the cached field by reference.
        /// </summary>
        public Form Form
        {
            get
            {
                return UIUtils.GetForm(this, ref form);
            }
        }

        Boolean autoWidth;
        public Boolean AutoWidth
        {
            get
            {
                return autoWidth;
            }
            set
            {
                autoWidth = value;
            }
        }
        /// <summary>
        /// Lets a parent push the form's client width down; VBlock.DoResetHeight does this for each
        /// child that implements IControlAutoWidth.
        /// </summary>
        void IControlAutoWidth.ResetWidth(Double clientWidth)
        {
            DoResetWidth(clientWidth);
        }
        /// <summary>
        /// Keeps the grid's height equal to the block's once the grid exists.
        /// </summary>
        internal void DoResetHeight(Double clientHeight)
        {
            this.Height = clientHeight;
            if (rootGrid != null)
            {
                rootGrid.Height = clientHeight;
            }
        }
        /// <summary>
        /// Does nothing unless the block had no explicit width and AutoWidth is on. In that case
        /// the block is sized from the client width; after rendering, the grid takes the same width
        /// and every child is capped at it through MaxWidth.
        /// </summary>
        private void DoResetWidth(Double clientWidth)
        {
            if (hasNoUserWidth && AutoWidth)
            {
                AutoSizeHelper.SetAutoWidth(this, clientWidth);
                if (rootGrid != null)
                {
                    rootGrid.Width = Width;
                    foreach (FrameworkElement fe in rootGrid.Children)
                    {
                        fe.MaxWidth = Width;
                    }
                }
            }
        }

        /// <summary>
        /// Stored in VBlock's AutoRowHeight attached property on the block itself, so a parent
        /// VBlock that reads that property from its children sees this same flag.
        /// </summary>
        public Boolean AutoHeight
        {
            get
            {
                return VBlock.GetAutoRowHeight(this);
            }
            set
            {
                VBlock.SetAutoRowHeight(this, value);
            }
        }

        public HorizontalAlignment HAlign
        {
            get
            {
                return this.HorizontalAlignment;
            }
            set
            {
                this.HorizontalAlignment = value;
            }
        }

        public VerticalAlignment VAlign
        {
            get
            {
                return this.VerticalAlignment;
            }
            set
            {
                this.VerticalAlignment = value;
            }
        }

        public Brush BackColor
        {
            get
            {
                return Background;
            }
            // The grid copies Background only during DoRender, so the setter also pushes the brush
            // to an existing grid.
            set
            {
                Background = value;
                if (rootGrid != null) rootGrid.Background = value;
            }
        }

        /// <summary>
        /// Hands out the live Items collection, not the grid's children.
        /// </summary>
        IList IControlContainer.GetChildren()
        {
            return this.Items;
        }

        /// <summary>
        /// Before the first render, the element goes into Items and DoRender lays it out;
        /// afterwards it goes straight into the grid with no row or column set, and Items is not
        /// updated.
        /// </summary>
        internal void AddElement(UIElement element)
        {
            if (rootGrid != null)
            {
                rootGrid.Children.Add(element);
            }
            else
            {
                this.Items.Add(element);
            }
        }

        /// <summary>
        /// Mirrors AddElement: after rendering, only the grid loses the element and Items keeps it.
        /// </summary>
        internal void RemoveElement(UIElement element)
        {
            if (rootGrid != null)
            {
                rootGrid.Children.Remove(element);
            }
            else
            {
                this.Items.Remove(element);
            }
        }

        /// <summary>
        /// A block itself never takes focus.
        /// </summary>
        Boolean IControl.CanFocus
        {
            get
            {
                return false;
            }
        }

        public Boolean IsVisible
        {
            get
            {
                return UIUtils.GetVisible(this);
            }
            set
            {
                UIUtils.SetElementVisible(this, value);
            }
        }

        /// <summary>
        /// Wraps an item in a ScrollViewer at the same Items position. It throws
        /// InvalidOperationException if the grid isn't rendered, if the item is already a
        /// ScrollViewer or if the item isn't in Items. The item leaves both Items and the grid
        /// before CreateScrollViewer receives it, and the viewer goes into the grid at the item's
        /// Items index.
        /// </summary>
        internal ScrollViewer AddScrollViewerForItem(Object item)
        {
            if (item is ScrollViewer || rootGrid == null) throw new InvalidOperationException();

            Int32 index = this.Items.IndexOf(item);
            if (index < 0) throw new InvalidOperationException();
            this.Items.RemoveAt(index);
            if (item is UIElement && rootGrid.Children.Contains(((UIElement)item)))
            {
                rootGrid.Children.Remove(((UIElement)item));
            }
            ScrollViewer sv = UIUtils.CreateScrollViewer(item);
            this.Items.Insert(index, sv);
            // Same logical-child hand-off as in DoRender before the grid takes the viewer.
            RemoveLogicalChild(sv);
            rootGrid.Children.Insert(index, sv);
            return sv;
        }

        /// <summary>
        /// These explicit IControl members forward to the inherited FrameworkElement and Control
        /// members.
        /// </summary>
        String IControl.Name { get { return base.Name; } set { base.Name = value; } }
        Boolean IControl.Focus() { return base.Focus(); }
        Boolean IControl.IsEnabled { get { return base.IsEnabled; } set { base.IsEnabled = value; } }
        Boolean IControl.IsTabStop { get { return base.IsTabStop; } set { base.IsTabStop = value; } }
        Double IControl.Width { get { return base.Width; } set { base.Width = value; } }
        Double IControl.Height { get { return base.Height; } set { base.Height = value; } }
    }
}
