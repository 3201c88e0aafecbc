/*
 * Tab control whose items are themselves InnerTabItem headers. RebuildTabPanel moves these headers
 * into the TabPanel part, and the selected item's Content is shown in the ContentHost part.
 * Selection is driven by each item's IsSelected: the item's change callback calls SelectItem or
 * UnselectItem. Those methods maintain the single selectedItem field, refresh ContentHost and
 * raise SelectionChanged after OnSelectionChanged. OnItemsChanged repairs the selection when the
 * selected tab is removed or when nothing is selected yet. The template parts are looked up in
 * OnApplyTemplate, and until then headers are not placed and no content is shown.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls.Primitives
{
    /// <summary>
    /// 选项卡控件：Items 是选项卡头 InnerTabItem，排在模板的 "TabPanel" 中；
    /// 选中项的内容显示在模板的 "ContentHost" 中。
    /// </summary>
    [TemplatePart(Name = ElementTabPanelName, Type = typeof(TabPanel))]
    [TemplatePart(Name = ElementContentHostName, Type = typeof(ContentPresenter))]
    public class InnerTabControl : ItemsControl, IInnerTabControl
    {
        protected const string ElementTabPanelName = "TabPanel";
        protected const string ElementContentHostName = "ContentHost";

        /// <summary>
        /// The only record of the selection; SelectedItem, SelectedIndex and SelectedContent are
        /// all derived from it.
        /// </summary>
        private InnerTabItem selectedItem;
        private Dock tabStripPlacement = Dock.Top;
        protected TabPanel tabPanel;
        protected ContentPresenter contentHost;

        /// <summary>
        /// 选中的选项卡改变时发生
        /// </summary>
        public event SelectionChangedEventHandler SelectionChanged;

        /// <summary>
        /// 单击选项卡头时发生，在选中该选项卡之前
        /// </summary>
        public event EventHandler<TabHeaderClickEventArgs> TabHeaderClick;

        public InnerTabControl()
        {
            this.DefaultStyleKey = typeof(InnerTabControl);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            tabPanel = GetTemplateChild(ElementTabPanelName) as TabPanel;
            contentHost = GetTemplateChild(ElementContentHostName) as ContentPresenter;
            RebuildTabPanel();
            UpdateSelectedContent();
        }

        /// <summary>
        /// 选项卡头的停靠位置
        /// </summary>
        public Dock TabStripPlacement
        {
            get { return tabStripPlacement; }
            set
            {
                // Items read their placement back through TabControlParent, so each one must
                // refresh which header variant it shows; the panel is then measured again.
                tabStripPlacement = value;
                foreach (object item in Items)
                {
                    InnerTabItem tabItem = item as InnerTabItem;
                    if (tabItem != null)
                    {
                        tabItem.UpdateTemplateVisibility();
                    }
                }
                if (tabPanel != null)
                {
                    tabPanel.InvalidateMeasure();
                }
            }
        }

        /// <summary>
        /// 选中的选项卡；未选中时为 null
        /// </summary>
        public object SelectedItem
        {
            get { return selectedItem; }
            set
            {
                // Selection goes through the item's IsSelected, whose change callback reaches
                // SelectItem; a non-null value that is not in Items is ignored.
                InnerTabItem item = value as InnerTabItem;
                if (item != null && Items.Contains(item))
                {
                    item.IsSelected = true;
                }
                else if (value == null)
                {
                    SelectedIndex = -1;
                }
            }
        }

        /// <summary>
        /// 选中的选项卡序号，-1 表示未选中；超出范围的序号取消选中
        /// </summary>
        public int SelectedIndex
        {
            // Computed with IndexOf on every read.
            get { return selectedItem == null ? -1 : Items.IndexOf(selectedItem); }
            set
            {
                // An index in range selects through IsSelected, and a non-tab object at that index
                // is ignored; an index out of range, such as -1 or Count, clears the selection.
                if (value >= 0 && value < Items.Count)
                {
                    InnerTabItem item = Items[value] as InnerTabItem;
                    if (item != null)
                    {
                        item.IsSelected = true;
                    }
                }
                else if (selectedItem != null)
                {
                    InnerTabItem old = selectedItem;
                    // Clearing the field before unsetting IsSelected makes UnselectItem return
                    // early, so only the SelectionChanged raised below fires.
                    selectedItem = null;
                    old.IsSelected = false;
                    UpdateSelectedContent();
                    RaiseSelectionChanged(old, null);
                }
            }
        }

        /// <summary>
        /// 选中的选项卡的内容
        /// </summary>
        public object SelectedContent
        {
            get { return selectedItem != null ? selectedItem.Content : null; }
        }

        /// <summary>
        /// 选项卡头占去的高度
        /// </summary>
        public double VSpace
        {
            get { return UIConsts.PageControlTabHeaderHeight + UIConsts.PageControlContentPadding + BorderThickness.Top + BorderThickness.Bottom; }
        }

        /// <summary>
        /// 选项卡的 IsSelected 变为 true 时调用：取消原选中项，显示新内容并触发 SelectionChanged
        /// </summary>
        internal void SelectItem(InnerTabItem item)
        {
            // Selecting the already selected item does nothing.
            if (item == selectedItem)
                return;
            InnerTabItem old = selectedItem;
            // The field changes before the old item's IsSelected is cleared, so the UnselectItem
            // it triggers sees a different selected item and returns; one SelectionChanged then
            // reports both the old and the new item.
            selectedItem = item;
            if (old != null)
            {
                old.IsSelected = false;
            }
            UpdateSelectedContent();
            RaiseSelectionChanged(old, item);
        }

        /// <summary>
        /// 选项卡的 IsSelected 变为 false 时调用；由 SelectItem 取消的原选中项不再处理
        /// </summary>
        internal void UnselectItem(InnerTabItem item)
        {
            // Ignores items that are not the current selection, such as the old item being
            // deselected inside SelectItem.
            if (item != selectedItem)
                return;
            selectedItem = null;
            UpdateSelectedContent();
            RaiseSelectionChanged(item, null);
        }

        internal void RaiseTabHeaderClick(InnerTabItem item)
        {
            EventHandler<TabHeaderClickEventArgs> handler = TabHeaderClick;
            if (handler != null)
            {
                handler(this, new TabHeaderClickEventArgs(item));
            }
        }

        private void RaiseSelectionChanged(InnerTabItem removed, InnerTabItem added)
        {
            OnSelectionChanged();
            SelectionChangedEventHandler handler = SelectionChanged;
            if (handler != null)
            {
                // An empty list stands in for a missing item, so handlers never receive null
                // lists.
                IList removedItems = removed != null ? new object[] { removed } : new object[0];
                IList addedItems = added != null ? new object[] { added } : new object[0];
                handler(this, new SelectionChangedEventArgs(Selector.SelectionChangedEvent, removedItems, addedItems));
            }
        }

        /// <summary>
        /// 选中项改变后、触发 SelectionChanged 之前执行
        /// </summary>
        protected virtual void OnSelectionChanged()
        {
        }

        /// <summary>
        /// 选中项的内容放到 ContentHost 中
        /// </summary>
        protected internal void UpdateSelectedContent()
        {
            if (contentHost != null)
            {
                contentHost.Content = SelectedContent;
            }
        }

        /// <summary>
        /// 选项卡的内容要放到别处之前调用：它是选中项时先从 ContentHost 中取下
        /// </summary>
        internal void RemoveTabItemContent(InnerTabItem tabItem)
        {
            // An element can have only one parent, so it must leave ContentHost before being
            // placed elsewhere.
            if (contentHost != null && tabItem == selectedItem)
            {
                contentHost.Content = null;
            }
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            // The panel is rebuilt first, so removed headers are already out of it before the
            // selection is repaired.
            RebuildTabPanel();
            if (selectedItem != null && !Items.Contains(selectedItem))
            {
                // 移除选中项时选中原位置上的选项卡
                InnerTabItem old = selectedItem;
                selectedItem = null;
                old.IsSelected = false;
                // Example: with three tabs, removing the selected one at index 2 leaves Count 2,
                // and Min(2, 1) selects the new last tab. Removing the only tab, or a Reset whose
                // OldStartingIndex is -1, gives an index of -1, so nothing is selected.
                int index = Math.Min(e.OldStartingIndex, Items.Count - 1);
                if (index >= 0 && Items[index] is InnerTabItem)
                {
                    // The field is set before IsSelected, so the SelectItem call that the change
                    // triggers returns early, and the single event is raised below.
                    selectedItem = (InnerTabItem)Items[index];
                    selectedItem.IsSelected = true;
                }
                UpdateSelectedContent();
                RaiseSelectionChanged(old, selectedItem);
            }
            else if (selectedItem == null)
            {
                // 加入的选项卡已标为选中时，以它为选中项；都没有标为选中时选中第一个
                InnerTabItem first = null;
                foreach (object item in Items)
                {
                    InnerTabItem tabItem = item as InnerTabItem;
                    if (tabItem != null && tabItem.IsSelected)
                    {
                        SelectItem(tabItem);
                        break;
                    }
                    // Skips non-tab items, so first ends up as the first InnerTabItem in Items.
                    if (first == null)
                    {
                        first = tabItem;
                    }
                }
                if (selectedItem == null && first != null)
                {
                    // Relies on the item's IsSelected change calling back into SelectItem.
                    first.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// 按 Items 重排 TabPanel 中的选项卡头，保留面板自己的导航按钮和自定义元素
        /// </summary>
        private void RebuildTabPanel()
        {
            if (tabPanel == null)
                return;
            // Walking backwards keeps the indices valid while removing; children that are not tabs
            // stay in the panel.
            for (int i = tabPanel.Children.Count - 1; i >= 0; i--)
            {
                if (tabPanel.Children[i] is InnerTabItem)
                {
                    tabPanel.Children.RemoveAt(i);
                }
            }
            int index = 0;
            foreach (object item in Items)
            {
                InnerTabItem tabItem = item as InnerTabItem;
                if (tabItem != null)
                {
                    // WPF 中选项卡是本控件的逻辑子元素，先放开才能放进 TabPanel
                    RemoveLogicalChild(tabItem);
                    // Tabs take positions 0 to n-1 in Items order, so the panel's other children
                    // follow them.
                    tabPanel.Children.Insert(index++, tabItem);
                    tabItem.UpdateTemplateVisibility();
                }
            }
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // Other items get a generated container instead of being used directly.
            return item is InnerTabItem;
        }
    }
}
