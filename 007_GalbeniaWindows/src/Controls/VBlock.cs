/*
 * A vertical block that also declares the attached properties used by blocks and their children:
 * RowHeight, AutoColumnWidth and AutoRowHeight. On its first measure, and whenever it is asked to
 * reset its height, it fits each child's width to the form's client width. It then shares the
 * height left over after the fixed children among the visible children flagged AutoRowHeight.
 * ClearMeasured re-arms the first-measure step.
 */
#region Using Declarations

using System;
using System.Windows;
using System.Windows.Controls;

using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;

#endregion

namespace Galbenia.Windows.Controls
{
    public class VBlock : BlockBase, IControlAutoHeight
    {
        public VBlock()
            : base(LayoutDirection.Vert)
        {
        }

        public static readonly DependencyProperty RowHeightProperty =
            DependencyProperty.RegisterAttached("RowHeight", typeof(GridLength), typeof(VBlock), null);

        /// <summary>
        /// Returns object so callers can test for null before casting, as BlockBase.DoRender does.
        /// </summary>
        public static object GetRowHeight(DependencyObject element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            return element.GetValue(RowHeightProperty);
        }

        /// <summary>
        /// The value goes through GridLengthConverter.FromObject before it is stored in the
        /// GridLength-typed property.
        /// </summary>
        public static void SetRowHeight(DependencyObject element, object value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            value = Galbenia.Windows.Common.GridLengthConverter.FromObject(value);
            element.SetValue(RowHeightProperty, value);
        }

        public static readonly DependencyProperty AutoColumnWidthProperty =
            DependencyProperty.RegisterAttached("AutoColumnWidth", typeof(bool), typeof(VBlock), null);

        public static bool GetAutoColumnWidth(DependencyObject element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            return (bool)element.GetValue(AutoColumnWidthProperty);
        }

        public static void SetAutoColumnWidth(DependencyObject element, bool value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            element.SetValue(AutoColumnWidthProperty, value);
        }

        /// <summary>
        /// Registered with RootPanel as its owner type; these accessors and BlockBase.AutoHeight
        /// read and write it.
        /// </summary>
        public static readonly DependencyProperty AutoRowHeightProperty =
            DependencyProperty.RegisterAttached("AutoRowHeight", typeof(bool), typeof(RootPanel), null);

        public static bool GetAutoRowHeight(DependencyObject element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            return (bool)element.GetValue(AutoRowHeightProperty);
        }

        public static void SetAutoRowHeight(DependencyObject element, bool value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            element.SetValue(AutoRowHeightProperty, value);
        }

        /// <summary>
        /// Set after the first MeasureOverride, so DoResetHeight runs once until ClearMeasured
        /// resets the flag.
        /// </summary>
        Boolean measured;

        protected override Size MeasureOverride(Size availableSize)
        {
            if (measured)
            {
                return base.MeasureOverride(availableSize);
            }
            else
            {
                // Runs before the base measure so that the widths and heights it assigns take part
                // in this pass.
                DoResetHeight();
                measured = true;
                return base.MeasureOverride(availableSize);
            }
        }

        public void ClearMeasured()
        {
            this.measured = false;
        }

        /// <summary>
        /// The passed height is ignored; DoResetHeight reads the form's client size itself.
        /// </summary>
        void IControlAutoHeight.ResetHeight(Double clientHeight)
        {
            DoResetHeight();
        }
        /// <summary>
        /// First sets widths: children flagged AutoColumnWidth get a width from AutoSizeHelper when
        /// the client width is non-zero, and other IControlAutoWidth children fit themselves. It
        /// also counts the visible AutoRowHeight children; with none, no heights change.
        /// </summary>
        private void DoResetHeight()
        {
            Size clientSize = this.Form.ClientSize;
            Int32 autoHeightCount = 0;
            foreach (object child in Items)
            {
                FrameworkElement fe = child as FrameworkElement;
                if (fe == null) continue;
                if (GetAutoColumnWidth(fe) && clientSize.Width != 0)
                {
                    fe.Width = AutoSizeHelper.GetAutoWidth(fe, clientSize.Width);
                }
                else if (fe is IControlAutoWidth)
                {
                    ((IControlAutoWidth)fe).ResetWidth(clientSize.Width);
                }
                if (GetAutoRowHeight(fe) && UIUtils.GetElementVisible(fe))
                {
                    autoHeightCount++;
                }
            }
            if (autoHeightCount > 0)
            {
                Double clientHeight = AutoSizeHelper.GetAutoHeight(this, clientSize.Height);
                // A zero result leaves Height as it was, and only a positive one leads to the
                // sharing below.
                if (clientHeight != 0)
                {
                    Height = clientHeight;
                }
                if (clientHeight > 0)
                {
                    Double fixedHeight = 0;
                    // Sums every child not flagged AutoRowHeight, visible or not, using
                    // ActualHeight once it has been laid out and otherwise an unconstrained
                    // measure.
                    foreach (object child in Items)
                    {
                        FrameworkElement fe = child as FrameworkElement;
                        if (fe == null) continue;
                        if (!GetAutoRowHeight(fe))
                        {
                            if (fe.ActualHeight > 0)
                            {
                                fixedHeight += fe.ActualHeight;
                            }
                            else
                            {
                                fe.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                                fixedHeight += fe.DesiredSize.Height;
                            }
                        }
                    }
                    // At least 100 is shared even when the fixed children use up the space.
                    // Example: client height 600, fixed children of 150 and 50, two auto children:
                    // dynHeight = 400, and each share is floor(400 / 2) = 200.
                    Double dynHeight = Math.Max(clientHeight - fixedHeight, 100);
                    Double height = Math.Floor(dynHeight / autoHeightCount);
                    Int32 i = 0;
                    foreach (object child in Items)
                    {
                        FrameworkElement fe = child as FrameworkElement;
                        if (fe == null) continue;
                        if (GetAutoRowHeight(fe))
                        {
                            // An auto child that doesn't follow a VSpacer and has a zero top
                            // margin gets a 5 px top gap, which replaces its whole margin.
                            if (i > 0)
                            {
                                Object obj = Items[i - 1];
                                if (!(obj is VSpacer) && fe.Margin.Top == 0)
                                {
                                    fe.Margin = new Thickness(0, 5, 0, 0);
                                }
                            }
                            // Margins are taken from the share and the result is never below zero;
                            // a share of 200 with the 5 px gap gives a Height of 195.
                            fe.Height = Math.Max(height - (fe.Margin.Top + fe.Margin.Bottom), 0);
                        }
                        i++;
                    }
                }
            }
        }
    }
}
