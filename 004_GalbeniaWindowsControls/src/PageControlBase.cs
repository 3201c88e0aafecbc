/*
 * Hosts a set of TabPage objects in a tab control supplied by its template. The pages live in the
 * ItemsControl's own Items, while each visible page gets a TabItem in the inner TabControl, and
 * the page's content is moved into that item. Settings such as the selected index, header
 * visibility and header placement are stored in fields until OnApplyTemplate runs and are applied
 * there. After that, changes go straight to the inner control. The inner control holds visible
 * pages only, so its selection indices count visible pages, while GetTab and RemoveTabAt count all
 * pages. Selection changes refresh timing in child forms, move focus and raise Selected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;
using TabItem = Galbenia.Windows.Controls.Primitives.TabItem;
using GalbeniaColl = Galbenia.Collections;
namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 页面控件(含选项卡页)基类
    /// </summary>
    public abstract class PageControlBase : ItemsControl, IControl, IControlDispose, IControlContainer, IPageControl, IFormInject
    {
        /// <summary>
        /// 是否完成初始化
        /// </summary>
        private bool isInitialized;
        /// <summary>
        /// 是否单行选项卡
        /// </summary>
        private bool isSingleLineTab;
        /// <summary>
        /// 选中的选项卡页改变时发生
        /// </summary>
        public event EventHandler Selected;
        /// <summary>
        /// 获取或设置选项卡的停靠样式
        /// </summary>
        private Dock tabHeaderPosition = Dock.Top;
        /// <summary>
        /// 是否显示选项卡头
        /// </summary>
        private bool showTabHeader = true;
        /// <summary>
        /// 获取所属窗体
        /// </summary>
        private Form form;
        /// <summary>
        /// 获取选项卡控件
        /// </summary>
        protected TabControl tabControl;
        /// <summary>
        /// 初始化选中的选项卡
        /// </summary>
        private int selectedIndex = -1;
        /// <summary>
        /// 切换选项卡页时，是否自动获取页面的焦点
        /// </summary>
        private bool autoFocus = true;
        /// <summary>
        /// 获取或设置选项卡头右上部分的自定义元素
        /// </summary>
        private FrameworkElement tabHeaderTopRightCustomElement;
        /// <summary>
        /// 初始化页面控件(含选项卡页)实例
        /// </summary>
        public PageControlBase()
        {
            // Top-left alignment is the default, so InitTabItemContent gives content a top-left
            // scroll viewer unless a height or Stretch alignment is set.
            this.HorizontalAlignment = HorizontalAlignment.Left;
            this.VerticalAlignment = VerticalAlignment.Top;
            // Wheel input anywhere on the control is forwarded to the scroll viewer of the
            // selected tab item.
            this.MouseWheel += new MouseWheelEventHandler(TabControl_MouseWheel);
            this.BorderThickness = UIConsts.PageControlBorderThickness;
        }
        /// <summary>
        /// 应用模板，用于构建用控件模板表示的visual tree，
        /// 即用来标明要显示一个控件的中心要素。
        /// 备注：注意一定要调用此方法，否则模板绑定、动作等都不会有效。
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The template must contain a TabControl named "InnerControl"; otherwise the as-cast
            // yields null and the next line throws.
            tabControl = GetTemplateChild("InnerControl") as TabControl;
            tabControl.TabStripPlacement = TabHeaderPosition;
            tabControl.BorderThickness = this.BorderThickness;

            // Unset Width and Height are NaN, and NaN > 0 is false, so only explicit sizes are
            // copied to the inner control.
            if (Width > 0)
            {
                tabControl.Width = Width;
            }
            if (Height > 0)
            {
                tabControl.Height = Height;
            }

            // Subclasses size themselves from the owning form's client width before any tab items
            // are built.
            DoResetWidth(Form.ClientSize.Width);
            InitShowTabHeader();
            // Any SelectionChanged raised while items are added or the stored index is applied
            // reaches DoSelected while isInitialized is still false, so auto-focus is skipped
            // then.
            tabControl.SelectionChanged += new SelectionChangedEventHandler(TabControl_SelectionChanged);
            tabControl.IsSingleLineTab = IsSingleLineTab;
            tabControl.ElementCustomTabPanelTop = TabHeaderTopRightCustomElement;

            // Only visible pages get a TabItem here; hidden pages only learn their owner, and
            // their content stays in TabPage.Content until InsertTab builds an item for them.
            foreach (TabPage tab in Items)
            {
                tab.CheckInitVersionPermit();
                if (tab.IsVisible)
                {
                    AddTabItem(tab);
                }
                else
                {
                    tab.PageControl = this;
                }
            }
            // The stored index counts visible pages, because the inner control holds only those.
            // For example, with pages A (hidden), B and C, a stored 1 selects C.
            if (selectedIndex >= 0)
            {
                tabControl.SelectedIndex = selectedIndex;
            }
            // Initialize runs before isInitialized is set, so InitTab ignores calls made from it
            // and AddTab only records the page there.
            Initialize();
            isInitialized = true;
        }
        /// <summary>
        /// 初始化事件
        /// </summary>
        protected virtual void Initialize()
        {
        }
        /// <summary>
        /// 获取是否完成初始化
        /// </summary>
        internal bool IsInitialized
        {
            get
            {
                return isInitialized;
            }
        }
        /// <summary>
        /// 释放对象内部资源
        /// </summary>
        void IControlDispose.Dispose()
        {
            // The explicit interface member forwards to the overridable Dispose hook.
            Dispose();
        }
        /// <summary>
        /// 执行释放对象内部资源
        /// </summary>
        protected virtual void Dispose()
        {
        }
        /// <summary>
        /// 执行重新设置宽度
        /// </summary>
        /// <param name="clientWidth">窗体客户区宽度</param>
        protected virtual void DoResetWidth(double clientWidth)
        {
        }
        /// <summary>
        /// 初始化选项卡页
        /// </summary>
        /// <param name="tabItem">选项卡项目</param>
        /// <param name="tab">选项卡页</param>
        private void InitTabItem(TabItem tabItem, TabPage tab)
        {
            // The content is detached from the page so it can be given a new parent, parked in
            // tab.Tag, and linked back to the page through its own Tag.
            object content = tab.Content;
            tab.Content = null;
            tab.Tag = content;
            InitTabItemContent(this, tabItem, content);
            if (content is FrameworkElement)
            {
                (content as FrameworkElement).Tag = tab;
            }
        }

        internal static void InitTabItemContent(FrameworkElement element, TabItem tabItem, object content)
        {
            // Content fills the tab through a ScrollViewer when the owner has a fixed height or
            // stretches vertically. For example, with Height 300 and Width 400 the item also
            // stretches horizontally. Otherwise non-ItemsControl content gets a top-left
            // ScrollViewer. ItemsControl content and null content are placed as they are.
            if (content != null && (element.Height > 0 || element.VerticalAlignment == VerticalAlignment.Stretch))
            {
                ScrollViewer sw = UIUtils.CreateScrollViewer(content);
                if (element.Width > 0)
                {
                    tabItem.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                }
                tabItem.Content = sw;
            }
            else
            {
                if (content != null && !(content is ItemsControl))
                {
                    ScrollViewer sw = UIUtils.CreateScrollViewer(content);
                    sw.HorizontalAlignment = HorizontalAlignment.Left;
                    sw.VerticalAlignment = VerticalAlignment.Top;
                    tabItem.Content = sw;
                }
                else
                {
                    tabItem.Content = content;
                }
            }
        }
        private void TabControl_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The selected content is a ScrollViewer only when InitTabItemContent wrapped it;
            // otherwise the as-cast passes null on.
            if (tabControl == null || tabControl.SelectedItem == null)
                return;
            UIUtils.HandleMouseWheel((tabControl.SelectedItem as TabItem).Content as ScrollViewer, e, 20);
        }
        /// <summary>
        /// 初始化选项卡页面
        /// </summary>
        /// <param name="tab">选项卡页</param>
        internal void InitTab(TabPage tab)
        {
            // Rebuilds the content of an existing tab item from whatever the page's Content holds
            // now. Pages not in Items, calls before initialization, and pages without a tab item
            // are ignored.
            int index = Items.IndexOf(tab);
            if (index < 0)
                return;
            if (!IsInitialized)
                return;
            TabItem tabItem = tab.TabItem as TabItem;
            if (tabItem == null)
                return;
            InitTabItem(tabItem, tab);
        }
        /// <summary>
        /// 添加选项卡项目
        /// </summary>
        /// <param name="tab">选项卡页</param>
        /// <returns>选项卡项目</returns>
        private ITabItem AddTabItem(TabPage tab)
        {
            // The item is appended at the end of the inner list, whatever the page's position in
            // Items.
            TabItem tabItem = CreateTabItem(tab);
            tabControl.Items.Add(tabItem);
            return tabItem;
        }
        private TabItem CreateTabItem(TabPage tab)
        {
            TabItem tabItem = DoCreateTabItem(tab);
            // Page and item are linked both ways before InitTabItem, so TabItem and PageControl
            // are set by the time content is moved.
            tab.TabItem = tabItem;
            tab.PageControl = this;
            InitTabItem(tabItem, tab);
            return tabItem;
        }
        /// <summary>
        /// 添加选项卡
        /// </summary>
        /// <param name="tab">选项卡页</param>
        /// <returns>选项卡项目</returns>
        internal ITabItem AddTab(TabPage tab)
        {
            Items.Add(tab);
            // Before initialization the page is only recorded and null is returned;
            // OnApplyTemplate creates its item later if the page is visible.
            return IsInitialized ? AddTabItem(tab) : null;
        }
        /// <summary>
        /// 移除选项卡
        /// </summary>
        /// <param name="tab">选项卡页</param>
        internal void RemoveTab(TabPage tab)
        {
            int index = Items.IndexOf(tab);
            if (index < 0)
                return;
            // Finds the page's index in Items, which includes hidden pages, not its index among
            // the inner control's items.
            RemoveTabAt(index);
        }
        /// <summary>
        /// 移除选项卡
        /// </summary>
        /// <param name="index">选项卡页索引</param>
        internal void RemoveTabAt(int index)
        {
            TabPage tab = (TabPage)Items[index];
            Items.RemoveAt(index);
            // The inner item is removed only when the template is applied and the page has an
            // item.
            if (tabControl != null && tab.TabItem != null)
                tabControl.Items.Remove(tab.TabItem);
        }
        /// <summary>
        /// 获取或设置选项卡头文本换行
        /// </summary>
        protected internal bool TabHeaderCaptionWrapping
        {
            get
            {
                // Captions wrap only when headers are docked left or right; the value is captured
                // when each TabItem is constructed.
                return TabHeaderPosition == Dock.Right || TabHeaderPosition == Dock.Left;
            }
        }

        /// <summary>
        /// 创建选项卡项目
        /// </summary>
        /// <param name="tab">选项卡页</param>
        /// <returns>选项卡项目</returns>
        protected internal virtual TabItem DoCreateTabItem(TabPage tab)
        {
            // TabHeaderPosition reaches the inner control only in OnApplyTemplate, so changing it
            // later alters neither placement nor the wrapping of existing items.
            return new TabItem(ShowTabHeader, tab.Caption, tab.ShowCloseButton, TabHeaderCaptionWrapping);
        }
        /// <summary>
        /// 切换选项卡页时，是否自动获取页面的焦点
        /// </summary>
        internal bool AutoFocus
        {
            get
            {
                return autoFocus;
            }
            set
            {
                autoFocus = value;
            }
        }
        /// <summary>
        /// 获取或设置是否单行选项卡
        /// </summary>
        internal bool IsSingleLineTab
        {
            // Read in OnApplyTemplate and InitShowTabHeader, so it takes effect when set before
            // the template is applied or before ShowTabHeader changes.
            get { return isSingleLineTab; }
            set { isSingleLineTab = value; }
        }
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //切换Tab页后，解决列表查询页的页面执行时间共计的问题
            if (this.Form != null && this.Form.ChildForms != null)
            {
                // Each child form recalculates its elapsed time whenever the inner selection
                // changes, before the selection hooks run.
                foreach (Form form in this.Form.ChildForms)
                {
                    form.RecalculateElapsedTime();
                }
            }
            DoSelected();
        }
        /// <summary>
        /// 执行选中的选项卡页改变
        /// </summary>
        protected virtual void DoSelected()
        {
            // Focus is deferred through the dispatcher so the newly selected content is in place.
            // The callback checks SelectedItem again because the selection can be cleared before
            // it runs. The content it checks is unwrapped from any ScrollViewer.
            Form.CheckHideValidationHintBox();
            if (AutoFocus && IsInitialized)
            {
                Dispatcher.BeginInvoke(() =>
                {
                    if (tabControl.SelectedItem != null)
                        Form.CheckFocusControls(GetTabItemContent(tabControl.SelectedItem) as DependencyObject);
                });
            }
            if (Selected != null)
            {
                Selected(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// 获取或设置选项卡的停靠样式
        /// </summary>
        public Dock TabHeaderPosition
        {
            get
            {
                return tabHeaderPosition;
            }
            set
            {
                tabHeaderPosition = value;
            }
        }
        /// <summary>
        /// 获取或设置选项卡头右上部分的自定义元素
        /// </summary>
        internal FrameworkElement TabHeaderTopRightCustomElement
        {
            get { return tabHeaderTopRightCustomElement; }
            set { tabHeaderTopRightCustomElement = value; }
        }
        /// <summary>
        /// 获取或设置是否显示选项卡头
        /// </summary>
        public bool ShowTabHeader
        {
            get
            {
                return showTabHeader;
            }
            set
            {
                // Only a real change is applied. Before the template exists, the value is stored
                // and used by InitShowTabHeader in OnApplyTemplate.
                if (showTabHeader != value)
                {
                    showTabHeader = value;
                    if (tabControl != null)
                    {
                        InitShowTabHeader();
                    }
                }
            }
        }
        /// <summary>
        /// 初始化信息页面的选项卡头
        /// </summary>
        private void InitShowTabHeader()
        {
            tabControl.ShowTabHeader = showTabHeader;
            // Padding is 5 only when headers are shown and tabs may wrap onto several lines.
            // Hidden headers or single-line tabs give 0.
            tabControl.Padding = new Thickness(showTabHeader && !IsSingleLineTab ? 5 : 0);
        }
        /// <summary>
        /// 获取指定索引的选项卡页
        /// </summary>
        /// <param name="index">索引</param>
        /// <returns></returns>
        public TabPage GetTab(int index)
        {
            // The index counts all pages, including hidden ones, so it can differ from
            // SelectedTabIndex for the same page.
            if (index < 0 || index >= TabCount)
            {
                throw new InvalidOperationException();
            }
            return (TabPage)Items[index];
        }
        /// <summary>
        /// 选项卡数量
        /// </summary>
        public int TabCount
        {
            get
            {
                return Items.Count;
            }
        }
        /// <summary>
        /// 选中的选项卡页索引
        /// </summary>
        public int SelectedTabIndex
        {
            get
            {
                // Before the template, this returns the stored value; afterwards it returns the
                // inner control's index among visible pages.
                return tabControl == null ? selectedIndex : tabControl.SelectedIndex;
            }
            set
            {
                // The value is always stored, so it survives until OnApplyTemplate. Once
                // initialized, it is applied at once.
                selectedIndex = value;
                if (IsInitialized)
                {
                    tabControl.SelectedIndex = value;
                }
            }
        }
        /// <summary>
        /// 设置索引
        /// </summary>
        /// <param name="value">索引</param>
        /// <param name="onLoaded">加载完毕后的回调方法</param>
        public void SetSelectedTabIndex(int value, Action onLoaded)
        {
            // Without an inner control the callback is dropped and only the index is stored.
            if (tabControl != null)
            {
                tabControl.SelectedContentLoadedCallback = onLoaded;
            }
            SelectedTabIndex = value;
        }
        /// <summary>
        /// 选中的选项卡页
        /// </summary>
        public TabPage SelectedTab
        {
            get
            {
                int i = SelectedTabIndex;
                // The visible-page index maps back to a page. For example, with A hidden, B and C,
                // index 1 returns C.
                return i < 0 ? null : VisibleTabs[i];
            }
            set
            {
                // Hidden pages and pages not owned here give -1 and leave the selection unchanged.
                int i = VisibleTabs.IndexOf(value);
                if (i >= 0)
                {
                    SelectedTabIndex = i;
                }
            }
        }
        /// <summary>
        /// 可用的选项卡页
        /// </summary>
        private IList<TabPage> VisibleTabs
        {
            get
            {
                // A new list is built on each call, in Items order. This matches the inner list
                // whenever that list was rebuilt from Items, as UpdateTabControlItems does.
                IList<TabPage> list = new List<TabPage> { };
                foreach (TabPage tab in Items)
                {
                    if (tab.IsVisible)
                        list.Add(tab);
                }
                return list;
            }
        }
        ITabPage IPageControl.SelectedTab
        {
            get
            {
                return SelectedTab;
            }
            set
            {
                SelectedTab = (TabPage)value;
            }
        }
        /// <summary>
        /// 获取控件的子元素
        /// </summary>
        /// <returns></returns>
        IList IControlContainer.GetChildren()
        {
            // After initialization the children are the unwrapped contents of visible pages' items
            // only. Before it, every page's own Content is listed.
            IList list = new GalbeniaColl.ArrayList(Items.Count);
            if (IsInitialized)
            {
                for (int i = 0; i < tabControl.Items.Count; i++)
                {
                    list.Add(GetTabItemContent(tabControl.Items[i]));
                }
            }
            else
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    list.Add((Items[i] as TabPage).Content);
                }
            }
            return list;
        }
        private object GetTabItemContent(object tabItem)
        {
            object content = ((TabItem)tabItem).Content;
            // Removes the ScrollViewer wrapper that InitTabItemContent may have added.
            return content is ScrollViewer ? ((ScrollViewer)content).Content : content;
        }

        bool IControl.CanFocus
        {
            get
            {
                return false;
            }
        }

        void IFormInject.SetForm(Form form)
        {
            // The injected form is cached; the Form getter passes this field by reference to
            // UIUtils.GetForm.
            this.form = form;
        }
        /// <summary>
        /// 获取所属窗体
        /// </summary>
        public Form Form
        {
            get
            {
                return UIUtils.GetForm(this, ref form);
            }
        }
        /// <summary>
        /// 是否显示
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return UIUtils.GetVisible(this);
            }
            set
            {
                UIUtils.SetVisibleEx(this, value);
            }
        }

        internal bool ContainsTabItem(object tabItem)
        {
            // Returns false before the template is applied.
            return tabControl != null && tabControl.Items.Contains(tabItem);
        }

        internal void InsertTab(TabPage tab)
        {
            // For a page already in Items, this builds a fresh item and rebuilds the inner list,
            // so the item lands in its Items position. For example, with pages A, B and C and B
            // just shown, the list becomes A, B, C.
            int index = Items.IndexOf(tab);
            if (index < 0)
                return;
            CreateTabItem(tab);
            UpdateTabControlItems();
        }

        /// <summary>
        /// 重设TabControl可用选项卡页
        /// </summary>
        private void UpdateTabControlItems()
        {
            // The handler is detached while the list is cleared and refilled, so selection changes
            // during the rebuild don't trigger timing, focus or Selected. The finally block
            // reattaches it even when the rebuild throws.
            tabControl.SelectionChanged -= new SelectionChangedEventHandler(TabControl_SelectionChanged);
            try
            {
                tabControl.Items.Clear();
                foreach (TabPage tab in Items)
                {
                    if (tab.IsVisible)
                    {
                        // Each visible page must already own a tab item; otherwise this throws
                        // with the inner list only partly refilled.
                        if (tab.TabItem == null)
                            throw new InvalidOperationException();
                        tabControl.Items.Add(tab.TabItem);
                    }
                }
            }
            finally
            {
                tabControl.SelectionChanged += new SelectionChangedEventHandler(TabControl_SelectionChanged);
            }
        }

        /// <summary>
        /// Does nothing before the template is applied. Showing a page rebuilds the whole list to
        /// keep Items order, and hiding only removes its item.
        /// </summary>
        internal void SetTabItemVisible(object tabItem, bool value)
        {
            if (tabControl == null)
                return;
            if (value)
            {
                if (!tabControl.Items.Contains(tabItem))
                {
                    UpdateTabControlItems();
                }
            }
            else
            {
                tabControl.Items.Remove(tabItem);
            }
        }

        #region IControl 成员

        /// <summary>
        /// The IControl members below forward to the base control, exposing them under the
        /// interface.
        /// </summary>
        bool IControl.Focus()
        {
            return base.Focus();
        }

        string IControl.Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        bool IControl.IsEnabled
        {
            get
            {
                return base.IsEnabled;
            }
            set
            {
                base.IsEnabled = value;
            }
        }

        bool IControl.IsTabStop
        {
            get
            {
                return base.IsTabStop;
            }
            set
            {
                base.IsTabStop = value;
            }
        }

        double IControl.Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }

        double IControl.Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
            }
        }

        #endregion
    }
}
