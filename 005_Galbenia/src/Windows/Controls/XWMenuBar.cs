/*
 * Menu bar control whose setup runs in OnApplyTemplate. It caches the "MenuRootStyle" resource
 * from the template root, then walks every nested item so each one records this bar as its
 * OwningMenuBar. After that it fills the border style and background from application resources,
 * but only where they are still unset. Losing focus closes the popups of the top-level items.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls
{
    public class XWMenuBar : XWMenuBase
    {
        #region 属性 ConstComponent
        private const string Str_MenuBar_BorderStyle = "MenuBar.BorderStyle";
        private const string Str_MenuBar_BackgroundGradient = "MenuBar.BackgroundGradient";

        public const string Str_MenuBarBorderStyle = "MenuBarBorderStyle";
        #endregion

        #region 属性

        /// <summary>
        /// Registered with null metadata, so there is no default value and no change callback:
        /// MenuBarBorderStyle reads null until LoadPropery or a caller assigns it.
        /// </summary>
        static readonly DependencyProperty MenuBarBorderStyleProperty = DependencyProperty.Register(
         Str_MenuBarBorderStyle,
         typeof(Style),
         typeof(XWMenuBar),
         null
     );


        #endregion
        #region 构造函数
        public XWMenuBar()
            : base()
        {
            // Tells the framework to look up this control's default template under its own type
            // rather than the base menu type.
            this.DefaultStyleKey = typeof(XWMenuBar);
        }
        #endregion
        private Style itemStyle;

        #region 事件
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The cast throws if the template part named "Root" exists but is not a Grid; if the
            // part is absent, itemStyle keeps its previous value.
            Grid grid = (Grid)GetTemplateChild("Root");
            if (grid != null)
            {
                itemStyle = grid.Resources["MenuRootStyle"] as Style;
            }

            // Owners are assigned before resources load, and passing false makes LoadPropery keep
            // any style or background already set on the control.
            AddItems(this);
            LoadPropery(false);
        }

        private void XWMenuBar_MouseEnter(object sender, MouseEventArgs e)
        {
            Galbenia.Windows.Common.DebugUtils.TraceDump("Form MouseEnter");
        }




        public XWMenuItem SelectedMenuItem
        {
            get
            {
                return selectedMenuItem;
            }
            internal set
            {
                selectedMenuItem = value;
            }
        }

        public Style MenuBarBorderStyle
        {
            get
            {
                return (Style)GetValue(MenuBarBorderStyleProperty);
            }
            internal set
            {
                // The setter forces TargetType to Border on a style passed in that is not yet
                // sealed (the application's shared style is sealed and already targets Border), so
                // a null value throws here.
                if (!value.IsSealed) value.TargetType = typeof(Border);
                SetValue(MenuBarBorderStyleProperty, value);
            }
        }

        #endregion

        #region 方法


        /// <summary>
        /// Depth-first recursion that stops at items with no children; every entry in Items must be
        /// an XWMenuItem, or the foreach cast throws.
        /// </summary>
        private void AddItems(XWMenuBase menuBase)
        {
            foreach (XWMenuItem item in menuBase.Items)
            {
                item.OwningMenuBar = this;
                if (item.Items.Count != 0) AddItems(item);
            }
        }

        protected override void ChangeVisualState()
        {
        }


        /// <summary>
        /// Only the popups of the direct children are closed here; popups of deeper items are not
        /// touched by this override.
        /// </summary>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            foreach (XWMenuItem item in this.Items)
            {
                if (item.Popup != null)
                {
                    item.Popup.IsOpen = false;
                }
            }
        }


        protected XWMenuItem selectedMenuItem = null;

        /// <summary>
        /// When isSelf is true (the revert path), both values are reloaded from resources even if
        /// already set. With false, only null values are filled. For the background, a resource
        /// under the shared Str_BackGround key takes precedence over the menu-bar gradient
        /// resource.
        /// </summary>
        protected override void LoadPropery(bool isSelf)
        {
            ResourceDictionary dic = Application.Current.Resources;

            if (this.MenuBarBorderStyle == null || isSelf)
            {
                this.MenuBarBorderStyle = (Style)dic[Str_MenuBar_BorderStyle];
            }
            if (Background == null || isSelf)
            {
                if (dic[Str_BackGround] != null)
                    Background = (Brush)dic[Str_BackGround];
                else
                    Background = (Brush)dic[Str_MenuBar_BackgroundGradient];
            }

        }
    }
    #endregion
}
