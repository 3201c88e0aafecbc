using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// Item of an XWMenuBar: an item with sub items opens them in its popup when clicked; a click
    /// on an item without sub items makes it the bar's selected item and closes the open menus.
    /// </summary>
    public class XWMenuItem : XWMenuBase
    {
        private const string Str_MenuItem_BackgroundGradient = "MenuItem.BackgroundGradient";

        public XWMenuItem()
            : base()
        {
            this.DefaultStyleKey = typeof(XWMenuItem);
        }

        /// <summary>
        /// The menu bar the item belongs to, at any depth; set by the bar when its template is
        /// applied.
        /// </summary>
        public XWMenuBar OwningMenuBar { get; internal set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            LoadPropery(false);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            e.Handled = true;
            if (this.Items.Count != 0)
            {
                this.IsChildrenExtended = !this.IsChildrenExtended;
                return;
            }
            if (this.OwningMenuBar != null)
            {
                this.OwningMenuBar.SelectedMenuItem = this;
            }
            // Clearing the flag on the parent menu closes the whole chain above this item.
            if (this.Parent is XWMenuBase)
            {
                (this.Parent as XWMenuBase).IsChildrenExtended = false;
            }
        }

        protected override void ChangeVisualState()
        {
            VisualStateManager.GoToState(this, this.IsChildrenExtended ? "Extended" : "Normal", true);
        }

        /// <summary>
        /// With isSelf false only an unset background is filled; with true the resource value
        /// overwrites it, as XWMenuBar does.
        /// </summary>
        protected override void LoadPropery(bool isSelf)
        {
            ResourceDictionary dic = Application.Current.Resources;
            if (Background == null || isSelf)
            {
                if (dic[Str_BackGround] != null)
                    Background = (Brush)dic[Str_BackGround];
                else
                    Background = (Brush)dic[Str_MenuItem_BackgroundGradient];
            }
        }
    }
}
