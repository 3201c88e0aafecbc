/*
 * Serves as the shared base for menu controls. It holds an expanded flag that spreads up through
 * parent menus and opens or closes a popup taken from the control template. It also sets gradient
 * brushes and styles on properties named by string through reflection, and places submenu popups.
 * The popup is fetched in OnApplyTemplate, so popup work does nothing before the template is
 * applied. Subclasses supply ChangeVisualState, which the flag's change callback calls, and
 * LoadPropery, which RevertStyle applies across nested items.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Galbenia.Windows.Common;
using System.Collections.Generic;
using System.Reflection;

namespace Galbenia.Windows.Controls
{
    public abstract class XWMenuBase : ItemsControl
    {
        /// <summary>
        /// The default of false means menus start collapsed, and the change callback drives the
        /// popup.
        /// </summary>
        internal static readonly DependencyProperty IsChildrenExtendedProperty =
            DependencyProperty.Register("IsChildrenExtended", typeof(bool), typeof(XWMenuBase), new PropertyMetadata(false, OnIsChildrenExtendedPropertyChanged));

        public const string Str_BackGround = "Background";

        protected Popup popup = null;
        internal Popup Popup
        {
            get { return popup; }
        }

        public bool IsChildrenExtended
        {
            get { return (bool)GetValue(IsChildrenExtendedProperty); }
            // Each ancestor XWMenuBase is set before this menu, so expanding a nested menu marks
            // every enclosing menu expanded, and collapsing collapses them the same way.
            internal set
            {
                if (this.Parent is XWMenuBase)
                {
                    (this.Parent as XWMenuBase).IsChildrenExtended = value;
                }
                SetValue(IsChildrenExtendedProperty, value);
            }
        }
        private static void OnIsChildrenExtendedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == e.OldValue) return;
            XWMenuBase menu = d as XWMenuBase;
            // Without a template popup, only the visual state is refreshed.
            if (menu.popup != null)
            {
                if ((bool)e.NewValue)
                {
                    menu.ShowSubPopup();
                }
                else
                {
                    menu.popup.IsOpen = false;
                }
            }

            menu.ChangeVisualState();
        }
        /// <summary>
        /// Holds the reflected properties keyed by exact name and is filled by GetPropertyInfo.
        /// </summary>
        private Dictionary<string, PropertyInfo> infos = new Dictionary<string, PropertyInfo>();

        /// <summary>
        /// Each entry is read as "color,offset". The text before the first comma goes through
        /// ColorUtils.StrToColor and the second part becomes the stop offset, so "…,0.5" places a
        /// stop halfway. An empty collection returns a brush with no stops.
        /// </summary>
        public static LinearGradientBrush GetLinearBrush(Point startPoint, Point endPoint, ColorCollection colors)
        {
            string[] colorItems = colors.GetColorCollection();
            if (colorItems.Length == 0) return new LinearGradientBrush();
            LinearGradientBrush brush = new LinearGradientBrush();
            brush.StartPoint = startPoint;
            brush.EndPoint = endPoint;

            foreach (string item in colorItems)
            {
                GradientStop gradientStop = new GradientStop();
                string[] info = item.Split(',');
                gradientStop.Color = ColorUtils.StrToColor(info[0]);
                gradientStop.Offset = Convert.ToDouble(info[1]);
                brush.GradientStops.Add(gradientStop);
            }
            return brush;
        }

        public void SetColor(string pName, Point startPoint, Point endPoint, ColorCollection colors)
        {
            // If no public property has this name, GetPropertyInfo throws
            // InvalidOperationException.
            PropertyInfo info = GetPropertyInfo(pName);
            info.SetValue(this, GetLinearBrush(startPoint, endPoint, colors), null);
        }

        public void SetStyle(string pName, IStyle style)
        {
            // A null style, or one with no setters, leaves the property unchanged.
            if (style == null) return;

            Dictionary<DependencyProperty, object> items = style.GetStyle();
            if (items.Count == 0) return;

            Style st = new Style();
            foreach (DependencyProperty proptety in items.Keys)
            {
                st.Setters.Add(new Setter { Property = proptety, Value = items[proptety] });
            }

            GetPropertyInfo(pName).SetValue(this, st, null);
        }

        protected abstract void ChangeVisualState();

        protected abstract void LoadPropery(bool isSelf);

        public void RevertStyle(bool isIncludeChildren)
        {
            // Reloads this menu's own properties. With isIncludeChildren set, every nested item is
            // also reloaded, depth first.
            LoadPropery(true);
            if (isIncludeChildren)
            {
                SetChildrenRevert(Items);
            }
        }

        private void SetChildrenRevert(ItemCollection collection)
        {
            XWMenuBase subMenu;
            foreach (var item in collection)
            {
                subMenu = item as XWMenuBase;
                subMenu.LoadPropery(true);
                SetChildrenRevert(subMenu.Items);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // ShowSubPopup and the change callback rely on this field. It stays null when the
            // template has no part named Popup.
            popup = GetTemplateChild("Popup") as Popup;
        }

        internal void ShowSubPopup()
        {
            if (Items.Count == 0 || popup == null) return;

            Size ctlSize = UIUtils.ApplicationHostSize;
            Point ctlPoint = UIUtils.GetPosition(this);

            // Layout is updated and the popup opened before GetMenuPopupDesiredSize measures its
            // Border.
            this.UpdateLayout();
            popup.IsOpen = true;

            Size popupSize = GetMenuPopupDesiredSize();
            double popupWidth = popupSize.Width;
            double popupHeight = popupSize.Height;

            // A menu inside an XWMenuItem opens to the side with a grow animation. Any other menu
            // drops below itself by its own height.
            if (this.Parent is XWMenuItem)
            {
                Border bd = popup.Child as Border;
                double horOffset = this.ActualWidth;

                // If the popup would cross the host's right edge, it flips left. At X=700, width
                // 100, popup 250 and host 800: 700+100+250>800, so horOffset=450 and then
                // 450-700=-250 relative to the menu. A negative left position shrinks the width by
                // the overflow and pins the popup at host x 0.
                if (ctlPoint.X + horOffset + popupWidth > ctlSize.Width)
                {
                    horOffset = ctlPoint.X - popupWidth;
                    if (horOffset < 0)
                    {
                        popupWidth += horOffset;
                        horOffset = 0;
                    }
                    horOffset -= ctlPoint.X;
                }

                popup.HorizontalOffset = horOffset;
                bd.Width = popupWidth;
                bd.Height = popupHeight;

                CreateExpendStoryboard(0, popupHeight).Begin();
            }
            else popup.VerticalOffset = this.ActualHeight;
        }

        protected Size GetMenuPopupDesiredSize()
        {
            Size popupSize = new Size(0, 0);

            if (popup.Child == null) 
            {
                return popupSize;
            }

            Border bd = popup.Child as Border;

            // Resetting to NaN stops a size set by an earlier opening from capping the
            // measurement.
            bd.Width = double.NaN;
            bd.Height = double.NaN;

            // Measuring with unlimited space gives the content's natural size.
            bd.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            popupSize.Width = bd.DesiredSize.Width;
            popupSize.Height = bd.DesiredSize.Height;

            return popupSize;
        }

        protected Storyboard CreateExpendStoryboard(double fromHeight, double toHeight)
        {
            Storyboard sb = new Storyboard();
            DoubleAnimation boardAnimationH = new DoubleAnimation();
            // A SpeedRatio of 10 plays the default one-second duration in about a tenth of a
            // second.
            boardAnimationH.SpeedRatio = 10;
            boardAnimationH.From = fromHeight;
            boardAnimationH.To = toHeight;
            sb.Children.Add(boardAnimationH);
            // ShowSubPopup passes 0 and the measured height, so the popup content grows in from
            // nothing.
            Storyboard.SetTarget(boardAnimationH, popup.Child);
            Storyboard.SetTargetProperty(boardAnimationH, new PropertyPath(FrameworkElement.HeightProperty));

            return sb;
        }

        private PropertyInfo GetPropertyInfo(string pName)
        {
            // Lookups are cached per name, so reflection runs once per property name for each
            // instance.
            if (infos.ContainsKey(pName)) return infos[pName];

            PropertyInfo info = this.GetType().GetProperty(pName);
            if (info == null)
            {
                throw new InvalidOperationException(string.Format("未找到名为{0}的属性，请确认编写或者大小写", pName));
            }
            infos.Add(pName, info);
            return info;
        }
    }
}
