/*
 * Shows a list of items as tab headers in an inner TabControl taken from the template, with one
 * shared Content object that is hosted only by the selected tab. Items are filled from the data
 * source, and DoRefreshItems builds one tab per item. SetTabControlSelectedIndex and the
 * SelectionChanged handler move Content by clearing the old tab and initializing the new one.
 * Before the template is applied, SelectedIndex is kept in a field and applied during
 * DoInitElements. The handler is detached during programmatic rebuilds and selection, so only
 * user-driven changes go through it.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Galbenia.Windows.Controls.Primitives;
using TabItem = Galbenia.Windows.Controls.Primitives.TabItem;

namespace Galbenia.Windows.Controls
{
    /// 类型: Galbenia.Windows.Controls.TabList (类型 )
    /// 功能说明：微缩选项卡列表控件，类似下拉框。
    [ContentProperty("Content")]
    public class TabList : SelectableListBase, IControlContainer // [V2OK]
    {
        /// TabControl
        private TabControl tabControl;

        /// 选择索引
        private int selectedIndex = -1;

        /// Tab页头位置
        private Dock tabHeaderPosition = Dock.Top;

        /// Content 依赖属性
        public static readonly DependencyProperty ContentProperty
            = DependencyProperty.Register("Content", typeof (object), typeof (TabList), null);

        /// 构造 
        public TabList() // [V2OK]
        {
            this.HorizontalAlignment = HorizontalAlignment.Left;
            this.VerticalAlignment = VerticalAlignment.Top;
            this.DefaultStyleKey = typeof (TabList);
            this.BorderThickness = new Thickness(1);
        }

        /// 初始化
        protected override void Initialize() // [V2OK]
        {
            base.Initialize();

            // 初始化 InnerControl
            tabControl = GetTemplateChild("InnerControl") as TabControl;
            // The header position is read only here, so changing TabHeaderPosition after
            // initialization does not move the headers.
            tabControl.TabStripPlacement = TabHeaderPosition;
            tabControl.BorderThickness = this.BorderThickness;
            // An unset Width is NaN, and NaN > 0 is false, so an auto-sized TabList leaves the
            // inner control auto-sized as well.
            if (this.Width > 0)
            {
                tabControl.Width = this.Width;
            }
            if (this.Height > 0)
            {
                tabControl.Height = this.Height;
            }
            tabControl.ShowTabHeader = true;
            tabControl.Padding = new Thickness(5);

            // The handler is attached before DoInitElements, which detaches and reattaches it
            // around its own changes.
            tabControl.SelectionChanged += this.TabControl_SelectionChanged;

            DoInitElements();
            RefreshStyle();
        }

        /// 释放资源
        protected override void Dispose() // [V2OK]
        {
            // tabControl is null if Initialize never ran, so there is nothing to unsubscribe.
            if (tabControl != null)
            {
                tabControl.SelectionChanged -= this.TabControl_SelectionChanged;
            }
            base.Dispose();
        }

        /// 内容
        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        /// 取得子控件列表
        IList IControlContainer.GetChildren()
        {
            // Exposes the single Content as the only child, or null when there is no content.
            return Content != null ? new object[] {Content} : null;
        }

        /// Tab页头位置
        internal Dock TabHeaderPosition // [V2OK]
        {
            get { return tabHeaderPosition; }
            set { tabHeaderPosition = value; }
        }

        /// 获取或设置选择索引。
        public int SelectedIndex // [V2OK]
        {
            // Once initialized, this reads the live tab selection, which user clicks can change
            // without updating the stored field.
            get { return tabControl != null ? tabControl.SelectedIndex : selectedIndex; }
            set
            {
                // The stored value is kept even after initialization, and DoInitElements reapplies
                // it when the data source changes. No DoChange is raised from this setter.
                selectedIndex = value;
                if (tabControl != null)
                {
                    SetTabControlSelectedIndex(value);
                }
            }
        }

        /// 当初始化元素时。
        protected override void DoInitElements() // [V2OK]
        {
            DoRefreshItems();
            // This applies the last programmatically set index, not the tab the user last clicked.
            // A negative index becomes 0 when there are tabs.
            SetTabControlSelectedIndex(selectedIndex);
            if (tabControl.SelectedIndex >= 0)
                DoChange();
        }

        /// 数据源改变时重建列表项，已初始化时同时重建 Tab 页
        protected override void DoDataSourceChanged()
        {
            // Items are always refilled, but tabs are rebuilt only after the template exists.
            // Otherwise Initialize builds them later.
            ListControl.FillItems(Items, DataSource, DataTextField, DataValueField);
            if (tabControl != null)
            {
                DoInitElements();
            }
        }

        /// 刷新数据项
        private void DoRefreshItems() // [V2OK]
        {
            // 仅 tabCtrl
            // 注意：这里必须脱开事件，以避免触发 SelectionChanged 事件中调用 Content 的代码。
            tabControl.SelectionChanged -= this.TabControl_SelectionChanged;
            try
            {
                // Content is detached from the selected tab before the items are cleared, so it
                // can be hosted by a new tab afterwards.
                if (tabControl.SelectedItem != null)
                {
                    ClearTabItem((TabItem) tabControl.SelectedItem);
                }
                tabControl.Items.Clear();
                foreach (ListItem listItem in Items)
                {
                    // Each tab carries only the item's text, and its content stays empty until the
                    // tab is selected.
                    var tabItem = new TabItem(true, listItem.Text, false, false);
                    tabControl.Items.Add(tabItem);
                }
            }
            finally
            {
                // The finally block restores the handler even if building a tab throws.
                tabControl.SelectionChanged += this.TabControl_SelectionChanged;
            }
        }

        /// 设置 TabControl 的选择索引
        private void SetTabControlSelectedIndex(int value) // [V2OK]
        {
            // With items present, any negative index selects the first tab. For example, -1 with
            // three tabs selects tab 0, and SelectedIndex then reads back 0. With no tabs, the
            // negative value passes through unchanged.
            if (value < 0 && tabControl.Items.Count > 0)
            {
                value = 0;
            }

            // 注意：这里必须脱开事件，以避免触发 SelectionChanged 事件中调用 Content 的代码。
            tabControl.SelectionChanged -= this.TabControl_SelectionChanged;
            try
            {
                if (tabControl.SelectedIndex >= 0)
                {
                    ClearTabItem((TabItem) tabControl.SelectedItem);
                }
                tabControl.SelectedIndex = value;
                if (tabControl.SelectedIndex >= 0)
                {
                    InitTabItem((TabItem) tabControl.SelectedItem);
                }
            }
            finally
            {
                tabControl.SelectionChanged += this.TabControl_SelectionChanged;
            }
        }

        /// 清理指定的 Tab 项
        private void ClearTabItem(TabItem tabItem) // [V2OK]
        {
            tabControl.RemoveTabItemContent(tabItem);
            // Content may be wrapped in a ScrollViewer, and that wrapper must release it too, or
            // it could not be placed in another tab.
            var scrollViewer = tabItem.Content as ScrollViewer;
            if (scrollViewer != null)
            {
                scrollViewer.Content = null;
            }
            tabItem.Content = null;
        }

        /// 初始化指定的 Tab 子项的 Content
        private void InitTabItem(TabItem tabItem) // [V2OK]
        {
            PageControlBase.InitTabItemContent(this, tabItem, Content);
        }

        /// 处理 TabControl 的 SelectionChanged 事件
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e) // [V2OK]
        {
            // Exactly one removed and one added tab are required, because the two steps below
            // index [0]. Any other shape throws InvalidOperationException.
            CheckList(e.RemovedItems);
            CheckList(e.AddedItems);

            ClearTabItem((TabItem) e.RemovedItems[0]);
            InitTabItem((TabItem) e.AddedItems[0]);

            // DoChange runs only after Content has moved to the newly selected tab.
            DoChange();
        }

        /// check list
        private static void CheckList(IList list) // [V2OK]
        {
            if (list.Count != 1)
                throw new System.InvalidOperationException();
        }

        /// <summary>获得或设置控件的值（需要由子程序覆盖）</summary>
        public override object Value // [V2OK]
        {
            get { return ListControl.GetValue(this, SelectedIndex); }
            // The value is mapped to an index and assigned through SelectedIndex, so a negative
            // result is handled like any negative index.
            set { this.SelectedIndex = ListControl.IndexOfValue(this, value); }
        }

        /// <summary>获得或设置控件的文本（需要由子程序覆盖）</summary>
        public override string Text // [V2OK]
        {
            get { return ListControl.GetText(this, SelectedIndex); }
            // The text is resolved the same way as Value, through an index lookup assigned to
            // SelectedIndex.
            set { this.SelectedIndex = ListControl.IndexOfText(this, value); }
        }
    }
}
