/*
 * Hosts MDI panels as tabs by building each tab item with theme brushes, wiring its close button,
 * and raising a TabClose event that carries the clicked TabPage. The TabPage travels as the
 * TabItem's Tag, and DoTabClose reads it back when a close click arrives. RemoveTabItem unhooks
 * that close handler, so the control stops receiving clicks from a tab item that is being
 * discarded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media;

namespace Galbenia.Windows.Controls.Primitives
{
    public class TabCloseEventArgs : RoutedEventArgs
    {
        private TabPage tab;

        public TabCloseEventArgs( TabPage tab ) {
            this.tab = tab;
        }

        public TabPage Tab {
            get { return this.tab; }
        }
    }

    public class MDIPageControl : PageControl
    {
        /// <summary>
        /// Backing delegate for TabClose; the explicit add and remove accessors combine handlers
        /// into it and take them out.
        /// </summary>
        private TabCloseEventHandler tabCloseHandler;

        public MDIPageControl()
        {
            this.Padding    = new Thickness (0);
            HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            VerticalAlignment   = System.Windows.VerticalAlignment.Stretch;

            this.AutoFocus  = false;
            IsSingleLineTab = true; 
            
        }

        public override void OnApplyTemplate() {
            base.OnApplyTemplate();

            // A theme brush overrides the tab control border; when the theme has none, the
            // template's border stays.
            var brush = Theme.Current.FindBrush("MDIPanel.BorderBrush");
            if (brush != null) {
                this.tabControl.BorderBrush = brush;
            }
        }

        public event TabCloseEventHandler TabClose
        {
            add { tabCloseHandler += value; }
            remove { tabCloseHandler -= value; }
        }

        protected internal override TabItem DoCreateTabItem(TabPage tab) 
        {
            // Text rotates only when the Tag is an MDIPanel whose header position is ImageTop; any
            // other Tag, including null, leaves it unrotated.
            bool rotateText = tab.Tag != null && tab.Tag is MDIPanel && ((MDIPanel)tab.Tag).TabHeaderPosition == Dock.ImageTop;
            var tabItem = new TabItem(true,tab.Caption, tab.ShowCloseButton, TabHeaderCaptionWrapping, rotateText);

            var brush = Theme.Current.FindBrush("MDIPanel.TabBorderBrush");
            if (brush != null) {
                tabItem.BorderBrush = brush;
            }

            brush = Theme.Current.FindBrush("MDIPanel.TabSelectedBorderBrush");
            if (brush != null) {
                tabItem.SelectedBorderBrush = brush;
            }

            tabItem.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Stretch;
            tabItem.VerticalContentAlignment = System.Windows.VerticalAlignment.Stretch;
            // The Tag links the item back to its TabPage, which is how DoTabClose knows which page
            // is closing.
            tabItem.Tag = tab;
            tabItem.CloseButtonClick += DoTabClose;
            tabItem.IsMDI = true;

            return tabItem;
        }

        internal void RemoveTabItem(TabItem tabItem)
        {
            if ( tabItem == null ) return;

            tabItem.CloseButtonClick -= DoTabClose;
        }

        private void DoTabClose(object sender, RoutedEventArgs e)
        {
            TabItem tabItem = (TabItem)sender;
            // Copying the delegate to a local means an unsubscribe between the null check and the
            // call cannot leave it null.
            TabCloseEventHandler handler = this.tabCloseHandler;   
            if ( handler != null ) {
                // The as cast yields null when the Tag is not a TabPage, so handlers can receive a
                // null Tab.
                TabCloseEventArgs a = new TabCloseEventArgs(tabItem.Tag as TabPage);


                handler(this, a);
            }
        }

        protected override void DoSelected() {
            base.DoSelected();
            // After a selection, every item's close button state is reset, not just the selected
            // item's.
            foreach ( TabItem tabItem in tabControl.Items ) {
                tabItem.InitCloseButtonState();
            }
        }

        internal void RemoveTabItemContent( TabItem tabItem ) {
            this.tabControl.RemoveTabItemContent( tabItem );
        }
    }
}
