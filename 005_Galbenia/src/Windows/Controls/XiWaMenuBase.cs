/*
 * Abstract menu ItemsControl base that drives submenu popups through the IsChildrenExtended
 * dependency property. A change either opens the popup via ShowSubPopup or closes it, then lets
 * the subclass refresh its visual state. The popup comes from the template in OnApplyTemplate, so
 * nothing opens before that. SetColor and SetStyle assign a gradient brush or a Style built from
 * an IStyle to a property found by name through cached reflection. RevertStyle reloads defaults
 * through LoadPropery(true), optionally down through every descendant item.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Reflection;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls
{
    public abstract class XiWaMenuBase : ItemsControl
    {
        public const string Str_BackGround = "Background";       


        #region 属性
        internal static readonly DependencyProperty IsChildrenExtendedProperty = DependencyProperty.Register(
           "IsChildrenExtended",
           typeof(bool),
           typeof(XiWaMenuBase),
           new PropertyMetadata(false, OnIsChildrenExtendedPropertyChanged)
       );
        private static void OnIsChildrenExtendedPropertyChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e
        )
        {
            if (e.NewValue == e.OldValue)
                return;
            XiWaMenuBase item = (XiWaMenuBase)d;

            // Without a template popup, only the visual state changes.
            if (item.popup != null)
            {
                if ((bool)e.NewValue)
                {
                    item.ShowSubPopup();
                }
                else
                {
                    item.popup.IsOpen = false;
                }
            }

            item.ChangeVisualState();
        }

        public bool IsChildrenExtended
        {
            get
            {
                return (bool)GetValue(IsChildrenExtendedProperty);
            }
            // The parent is updated before this item, so the change climbs the whole chain:
            // expanding a submenu expands every ancestor, and collapsing one collapses them too.
            internal set
            {
                if (Parent is XiWaMenuBase)
                {
                    ((XiWaMenuBase)Parent).IsChildrenExtended = value;
                }
                SetValue(IsChildrenExtendedProperty, value);
            }
        }

        #endregion


        protected Popup popup;

        #region 方法
        protected abstract void ChangeVisualState();
        protected abstract void LoadPropery(bool isSelf);

        /// <summary>
        /// 获取渐变色画刷
        /// </summary>
        public static LinearGradientBrush GetLinearBrush(Point startPoint, Point endPoint, ColorCollection colors)
        {
            // Each entry is split on a comma into a colour string and an offset, so "X,0.5" gives
            // a stop at offset 0.5 coloured StrToColor("X"). An entry without a comma throws, and
            // an empty collection returns a brush with default points and no stops.
            string[] infos = colors.GetColorCollection();
            if (infos.Length == 0) return new LinearGradientBrush();

            LinearGradientBrush brush = new System.Windows.Media.LinearGradientBrush();
            brush.StartPoint = startPoint;
            brush.EndPoint = endPoint;
            foreach (string info in infos)
            {
                GradientStop gs = new GradientStop();
                string[] param = info.Split(',');
                gs.Color = ColorUtils.StrToColor(param[0]);
                gs.Offset = Convert.ToDouble(param[1]);
                brush.GradientStops.Add(gs);
            }
            return brush;
        }

        public void SetColor(string pName, Point startPoint, Point endPoint, ColorCollection colors)
        {
            // The named property is resolved by reflection and must accept a LinearGradientBrush;
            // otherwise SetValue throws.
            PropertyInfo info = GetPropertyInfo(pName);
            info.SetValue(this, GetLinearBrush(startPoint, endPoint, colors), null);

        }

        /// <summary>
        /// 设置风格
        /// </summary>
        public void SetStyle(string pName, IStyle style)
        {
            // A null style or an empty setter dictionary leaves the property unchanged. The new
            // Style gets no TargetType here.
            if (style == null) return;
            Dictionary<DependencyProperty, object> dir = style.GetStyle();

            Style newStyle = new System.Windows.Style();
            if (dir.Count == 0) return;
            foreach (DependencyProperty de in dir.Keys)
            {
                newStyle.Setters.Add(new Setter()
                {
                    Property = de,
                    Value = dir[de],
                });
            }

            GetPropertyInfo(pName).SetValue(this, newStyle, null);
        }

        /// <summary>
        /// 恢复初始化样式
        /// </summary>
        /// <param name="isIncludeChildren"></param>
        public void RevertStyle(bool isIncludeChildren)
        {
            LoadPropery(true);
            if (isIncludeChildren)
            {
                SetChildrenRevert(Items);
            }
        }

        /// <summary>
        /// Recurses through the whole item tree; every item must be an XiWaMenuBase, or the cast in
        /// the foreach throws.
        /// </summary>
        private void SetChildrenRevert(ItemCollection collection)
        {
            foreach (XiWaMenuBase item in collection)
            {
                item.LoadPropery(true);
                SetChildrenRevert(item.Items);
            }
        }


        /// <summary>
        /// Per-instance cache from property name to PropertyInfo; only successful lookups are
        /// stored.
        /// </summary>
        Dictionary<string, PropertyInfo> infos = new Dictionary<string, PropertyInfo>();
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            popup = GetTemplateChild("Popup") as Popup;
        }

        internal void ShowSubPopup()
        {

            // Nothing happens without child items or a template popup.
            if (Items.Count == 0 || popup == null) return;

            Size parentSize = UIUtils.ApplicationHostSize;
            Point parentPoint = UIUtils.GetPosition(this);

            // Layout is brought up to date and the popup opened before measuring, so the child's
            // size reflects its current content.
            UpdateLayout();

            popup.IsOpen = true;
            Size childSize = GetMenuPopupDesiredSize();
            double width = childSize.Width;
            double height = childSize.Height;

            // A nested item opens to its right, offset by its own width. For example, with host
            // width 800, item X 700, width 100 and popup width 150, 950 exceeds 800, so left
            // becomes 550. That is then made relative to the item as -150. If even the left side
            // overflows, the width shrinks by the overflow and left is clamped to 0.
            if (Parent is XWMenuItem)
            {
                Border border = (Border)popup.Child;
                double left = this.ActualWidth;
                if (parentPoint.X + left + width > parentSize.Width)
                {
                    left = parentPoint.X - width;
                    if (left < 0)
                    {
                        width = width + left;
                        left = 0;
                    }
                    left -= parentPoint.X;
                }
                popup.HorizontalOffset = left;
                border.Width = width;
                border.Height = height;

                // A nested popup opens with its height animated up from 0.
                CreateExpendStoryboard(0, height).Begin();

            }
            else
                popup.VerticalOffset = ActualHeight;

        }




        protected Size GetMenuPopupDesiredSize()
        {
            Size desiredSize = new Size(0, 0);
            if (popup.Child == null)
            {
                return desiredSize;
            }
            else
            {
                Border border = (Border)this.popup.Child;
                // Width and height are reset to automatic so the measure reports the content's
                // natural size, not the fixed size a previous opening assigned. The cast requires
                // the popup child to be a Border.
                border.Width = double.NaN;
                border.Height = double.NaN;
                border.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                desiredSize.Width = border.DesiredSize.Width;
                desiredSize.Height = border.DesiredSize.Height;
                return desiredSize;
            }
        }

        protected Storyboard CreateExpendStoryboard(double fromHeight, double toHeight)
        {
            Storyboard sb = new Storyboard();
            DoubleAnimation animation = new DoubleAnimation();
            // SpeedRatio 10 makes the height animation play at ten times its default rate.
            animation.SpeedRatio = 10;
            animation.From = fromHeight;
            animation.To = toHeight;

            sb.Children.Add(animation);
            // The animation targets the popup child's Height, so popup must be set before this is
            // called.
            Storyboard.SetTarget(animation, popup.Child);
            Storyboard.SetTargetProperty(animation, new PropertyPath("Height"));
            return sb;
        }

        private PropertyInfo GetPropertyInfo(string pName)
        {
            // Lookups are case-sensitive public-property searches on the runtime type; a missing
            // name throws InvalidOperationException and is not cached.
            if (infos.ContainsKey(pName)) return infos[pName];
            PropertyInfo info = this.GetType().GetProperty(pName);
            if (info == null)
            {
                #region 未找到名为{0}的属性，请确认编写或者大小写
                throw new InvalidOperationException(string.Format(
                    "未找到名为{0}的属性，请确认编写或者大小写", pName
                ));
                #endregion
            }
            infos.Add(pName, info);
            return info;
        }

        #endregion
    }
}
