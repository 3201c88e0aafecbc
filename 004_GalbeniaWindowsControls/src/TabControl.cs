/*
 * Extends the inner tab control with a corner image, a custom element beside the tab headers,
 * single-line headers, and switches that hide the header area or the selected content. Each setter
 * stores its value and calls a matching Init method. OnApplyTemplate calls all of these methods
 * again once the template parts are found. Since each Init method skips while its part is null,
 * values set earlier are applied then. A one-shot callback can also be queued to run once newly
 * selected content has loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Galbenia.Windows.Controls.Primitives;
using TabItem = Galbenia.Windows.Controls.Primitives.TabItem;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 页面控件和选项卡列表内部使用的选项卡控件。
    /// 在 InnerTabControl 之外，模板的 "TabLeftImage" 显示左上角的自定义图片，"HeaderPanel" 是选项卡头所在的区域。
    /// </summary>
    [TemplatePart(Name = ElementTabLeftImageName, Type = typeof(ContentPresenter))]
    [TemplatePart(Name = ElementHeaderPanelName, Type = typeof(FrameworkElement))]
    public class TabControl : InnerTabControl
    {
        private const string ElementTabLeftImageName = "TabLeftImage";
        private const string ElementHeaderPanelName = "HeaderPanel";

        private bool isSingleLineTab;
        private bool showTabHeader = true;
        private bool contentVisible = true;
        private object tabLeftImage;
        private FrameworkElement elementCustomTabPanelTop;
        private ContentPresenter tabLeftImagePresenter;
        private FrameworkElement headerPanel;

        public TabControl()
        {
            this.DefaultStyleKey = typeof(TabControl);
        }

        public override void OnApplyTemplate()
        {
            // This runs before the base applies the template, so by then Items already holds tabs
            // rather than TabPage objects.
            InitTabPages();
            base.OnApplyTemplate();
            tabLeftImagePresenter = GetTemplateChild(ElementTabLeftImageName) as ContentPresenter;
            headerPanel = GetTemplateChild(ElementHeaderPanelName) as FrameworkElement;
            // These calls come after the template parts are looked up, so they push values that
            // were set before the template existed.
            InitTabPanel();
            InitTabLeftImage();
            InitShowTabHeader();
            InitContentVisible();
        }

        /// <summary>
        /// 是否单行显示选项卡头（超出时显示导航按钮）
        /// </summary>
        public bool IsSingleLineTab
        {
            get { return isSingleLineTab; }
            set
            {
                isSingleLineTab = value;
                InitTabPanel();
            }
        }

        /// <summary>
        /// 选项卡头右上部分的自定义元素
        /// </summary>
        public FrameworkElement ElementCustomTabPanelTop
        {
            get { return elementCustomTabPanelTop; }
            set
            {
                elementCustomTabPanelTop = value;
                InitTabPanel();
            }
        }

        /// <summary>
        /// 是否显示选项卡头
        /// </summary>
        public bool ShowTabHeader
        {
            get { return showTabHeader; }
            set
            {
                showTabHeader = value;
                InitShowTabHeader();
            }
        }

        /// <summary>
        /// 是否显示选中项的内容
        /// </summary>
        public bool ContentVisible
        {
            get { return contentVisible; }
            set
            {
                contentVisible = value;
                InitContentVisible();
            }
        }

        /// <summary>
        /// 左上角的自定义图片
        /// </summary>
        public object TabLeftImage
        {
            get { return tabLeftImage; }
            set
            {
                tabLeftImage = value;
                InitTabLeftImage();
            }
        }

        /// <summary>
        /// 选中项的内容载入后执行一次的回调
        /// </summary>
        public Action SelectedContentLoadedCallback { get; set; }

        protected override void OnSelectionChanged()
        {
            base.OnSelectionChanged();
            // The callback runs only once: it is cleared before or when it runs, so a later
            // selection change does not repeat it unless it is set again.
            Action callback = SelectedContentLoadedCallback;
            if (callback == null)
                return;
            FrameworkElement content = SelectedContent as FrameworkElement;
            // With no element content, or content that is already loaded, no Loaded event will
            // come, so the callback is posted to the dispatcher to run after this change finishes.
            if (content == null || content.IsLoaded)
            {
                SelectedContentLoadedCallback = null;
                Dispatcher.BeginInvoke(callback);
            }
            else
            {
                // The handler is declared as null first so the anonymous method can refer to
                // itself and unsubscribe after its first run.
                RoutedEventHandler onLoaded = null;
                onLoaded = delegate
                {
                    content.Loaded -= onLoaded;
                    SelectedContentLoadedCallback = null;
                    callback();
                };
                content.Loaded += onLoaded;
            }
        }

        /// <summary>
        /// 直接放入的选项卡页（如报表设计器的属性对话框）换成它的选项卡：标题为选项卡头，内容移到选项卡中，如页面控件所做
        /// </summary>
        private void InitTabPages()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                TabPage tab = Items[i] as TabPage;
                if (tab == null)
                    continue;
                TabItem tabItem = new TabItem(true, tab.Caption, tab.ShowCloseButton, false);
                // The content is taken off the page before it is handed to the tab, since an
                // element can have only one logical parent.
                object content = tab.Content;
                tab.Content = null;
                // Linking the page to its tab lets later Caption changes on the page reach the tab
                // header.
                tab.TabItem = tabItem;
                // Replacing the item at the same index keeps the tab order the same as the page
                // order.
                Items[i] = tabItem;
                PageControlBase.InitTabItemContent(this, tabItem, content);
            }
        }

        private void InitTabPanel()
        {
            if (tabPanel == null)
                return;
            tabPanel.IsSingleLine = isSingleLineTab;
            tabPanel.CustomElement = elementCustomTabPanelTop;
        }

        private void InitTabLeftImage()
        {
            if (tabLeftImagePresenter != null)
            {
                tabLeftImagePresenter.Content = tabLeftImage;
            }
        }

        private void InitShowTabHeader()
        {
            // Falls back to the tab panel when the template has no HeaderPanel part.
            FrameworkElement header = headerPanel ?? tabPanel;
            if (header != null)
            {
                header.Visibility = showTabHeader ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void InitContentVisible()
        {
            if (contentHost != null)
            {
                contentHost.Visibility = contentVisible ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
