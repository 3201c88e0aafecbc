/*
 * Sizes controls marked for automatic width or height by walking up the Parent chain until a
 * container that knows its own size is found. GetParentWidth and GetParentHeight do the walk, and
 * they stop at a RootPanel or at a Form that is not a child form. Tab containers give their size
 * less a margin. An HBlock gives its width less its other items' widths, and a VBlock gives its
 * height less its other items' heights. GetAutoWidth and GetAutoHeight fall back to the caller's
 * client size when the walk finds nothing. SetAutoWidth, SetAutoHeight and CheckSetAutoHeight
 * write the result onto the control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Common
{
    public static class AutoSizeHelper
    {
        /// <summary>
        /// Returns the width taken from the nearest usable container, or clientWidth unchanged when
        /// no container on the Parent chain can supply one.
        /// </summary>
        internal static double GetAutoWidth(FrameworkElement control, double clientWidth)
        {
            double width;
            if (!GetParentWidth(control, out width))
            {
                width = clientWidth;
            }
            return width;
        }

        /// <summary>
        /// 根据父容器计算所支持 AUTO 高度的控件的高度
        /// </summary>
        internal static double GetAutoHeight(FrameworkElement control, double clientHeight)
        {
            double height;
            if (!GetParentHeight(control, out height))
            {
                height = clientHeight;
            }
            return height;
        }

        /// <summary>
        /// Walks upward from the control's Parent, keeping child as the element just below the
        /// current container so an HBlock knows which of its items is the auto-sized one. Returns
        /// false when the chain ends, reaches a RootPanel or reaches a top-level Form. Containers
        /// whose size is unusable are passed over and the walk continues.
        /// </summary>
        private static bool GetParentWidth(FrameworkElement control, out double width)
        {
            width = double.NaN;
            FrameworkElement parentContainer = control.Parent as FrameworkElement;
            FrameworkElement child = control;
            while (parentContainer != null)
            {
                if (parentContainer is IInnerTabControl)
                {
                    width = (parentContainer as IInnerTabControl).Width;
                    // The width must exceed the tab margin, otherwise the result would be zero or
                    // negative and the walk moves on.
                    if (!double.IsNaN(width) && width > UIConsts.PageControlHSpace)
                    {
                        width = width - UIConsts.PageControlHSpace;
                        return true;
                    }
                }
                else if (parentContainer is BlockBase)
                {
                    width = (parentContainer as BlockBase).Width;
                    if (!double.IsNaN(width))
                    {
                        if (parentContainer is HBlock)
                        {
                            // HBlock lays items side by side, so the other items' widths are
                            // removed; e.g. an HBlock 500 wide with other items measuring 120 and
                            // 80 leaves 300 for this child.
                            width = width - GetOtherControlWidth(parentContainer as HBlock, child);
                        }
                        // If the other items already use all the width, this HBlock is skipped
                        // rather than yielding a zero or negative width.
                        if (width > 0)
                        {
                            return true;
                        }
                    }
                }
                else if (parentContainer is PanelBase)
                {
                    width = (parentContainer as PanelBase).Width;
                    // NaN fails this test, so a PanelBase without a set width is passed over.
                    if (width > 0)
                    {
                        return true;
                    }
                }
                else if (parentContainer is RootPanel)
                {
                    break;
                }
                else if (parentContainer is Form)
                {
                    // A child form sits inside another container, so the walk continues past it; a
                    // top-level form ends the search.
                    if (!(parentContainer as Form).IsChild)
                    {
                        break;
                    }
                }

                child = parentContainer;
                parentContainer = parentContainer.Parent as FrameworkElement;
            }
            return false;
        }

        internal static void SetAutoWidth(FrameworkElement control, double clientWidth)
        {
            // A zero or negative client width does nothing, and a computed width is applied only
            // when positive.
            if (clientWidth <= 0)
                return;
            clientWidth = AutoSizeHelper.GetAutoWidth(control, clientWidth);

            if (clientWidth > 0)
            {
                control.Width = clientWidth;
            }
        }

        internal static void SetAutoHeight(FrameworkElement control, double clientHeight)
        {
            if (clientHeight <= 0)
                return;
            clientHeight = AutoSizeHelper.GetAutoHeight(control, clientHeight);

            if (clientHeight > 0)
            {
                control.Height = clientHeight;
            }
        }

        /// <summary>
        /// Measures each item other than the auto-sized one with unlimited space, so DesiredSize is
        /// its natural width, and sums the widths. Every item must be a UIElement for the foreach
        /// cast to succeed.
        /// </summary>
        private static double GetOtherControlWidth(HBlock block, FrameworkElement autoWidthControl)
        {
            double width = 0;
            foreach (UIElement item in block.Items)
            {
                if (item == autoWidthControl)
                    continue;
                item.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                width += item.DesiredSize.Width;  
            }
            return width;
        }

        /// <summary>
        /// Directly inside a VBlock or a tab page nothing is checked or set. Elsewhere the parent
        /// walk must succeed, and when it does the height is also assigned to the control.
        /// </summary>
        public static void CheckSetAutoHeight(FrameworkElement control)
        {
            // 在 VBlock 中不用检查，因为 VBlock 可以自动延伸
            if (!(control.Parent is VBlock) &&
                !(control.Parent is ITabPage))
            {
                if (!InitHeightFromParent(control))
                {
                    throw new InvalidOperationException(control.GetType().Name
                        + " 放在 RootPanel或VBlock或TabPage或HBlock 中才支持设置 AutoHeight=True");
                }
            }
        }

        /// <summary>
        /// 根据父容器计算所支持 AUTO 高度的控件的高度
        /// </summary>
        private static bool GetParentHeight(FrameworkElement control, out double height)
        {
            height = double.NaN;
            FrameworkElement parentContainer = control.Parent as FrameworkElement;
            FrameworkElement child = control;
            while (parentContainer != null)
            {
                if (parentContainer is IInnerTabControl)
                {
                    IInnerTabControl tab = (IInnerTabControl)parentContainer;
                    // The tab's VSpace is removed only when the height is larger than it; e.g.
                    // Height 400 and VSpace 30 give 370.
                    height = tab.Height;
                    double tabVSpace = tab.VSpace;
                    if (!double.IsNaN(height) && height > tabVSpace)
                    {
                        height = height - tabVSpace;
                        return true;
                    }
                }
                else if (parentContainer is HBlock)
                {
                    // HBlock 中的控件横向排列，不扣除其他控件的高度，直接使用 HBlock 的高度
                    height = parentContainer.Height;
                    // Any set height counts here, including zero, which SetAutoHeight then
                    // declines to apply.
                    if (!double.IsNaN(height))
                    {
                        return true;
                    }
                }
                else if (parentContainer is VBlock)
                {
                    height = parentContainer.Height;
                    if (height > 0)
                    {
                        // This tests the original control, not the child one level down, so a
                        // RootPanel being sized gets the VBlock's full height.
                        if (!(control is RootPanel))
                        {
                            // VBlock stacks items vertically, so the measured heights of its other
                            // items are removed; e.g. 600 with other items of 100 and 50 leaves
                            // 450.
                            height = height - GetOtherControlHeight(parentContainer as VBlock, child);
                        }
                        if (height > 0)
                        {
                            return true;
                        }
                    }
                }
                else if (parentContainer is RootPanel)
                {
                    break;
                }
                else if (parentContainer is Form)
                {
                    if (!(parentContainer as Form).IsChild)
                    {
                        break;
                    }
                }

                child = parentContainer;
                parentContainer = parentContainer.Parent as FrameworkElement;
            }
            return false;
        }

        /// <summary>
        /// Assigns the parent-derived height only when the walk succeeds; unlike GetAutoHeight
        /// there is no client-size fallback.
        /// </summary>
        private static bool InitHeightFromParent(FrameworkElement control)
        {
            double height;
            if (GetParentHeight(control, out height))
            {
                control.Height = height;
                return true;
            }
            return false;
        }

        private static double GetOtherControlHeight(ItemsControl block, FrameworkElement autoHeightControl)
        {
            double height = 0;
            foreach (UIElement item in block.Items)
            {
                if (item == autoHeightControl)
                    continue;
                item.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                height += item.DesiredSize.Height;
            }
            return height;
        }
    }
}
