/*
 * A page in a page control's items; its caption and visibility are forwarded to the tab made for
 * it. Showing or hiding takes two steps. First, the requested value is kept in lastSetVisible and
 * VersionPermitManager may change it. Then DoSetVisible applies the result to the page and
 * inserts, shows or hides its tab. After the first visibility decision, changing VersionTag or
 * ModuleTag reruns the permit check against the last requested value.
 */
using System.Windows;
using System.Windows.Controls;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;
using TabItem = Galbenia.Windows.Controls.Primitives.TabItem;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 选项卡页：页面控件 Items 中的一页。
    /// 页面控件初始化后，页的内容移到它的选项卡 TabItem 中显示，页本身不在可视树中。
    /// </summary>
    public class TabPage : ContentControl, ITabPage, IVersionPermitControl, IVersionPermitControlInit
    {
        private string caption;
        private bool showCloseButton;
        private bool versionPermitInited;
        private bool lastSetVisible = true;
        private string versionTag;
        private string moduleTag;

        public TabPage()
        {
        }

        /// <summary>
        /// 选项卡标题
        /// </summary>
        public string Caption
        {
            get { return caption; }
            set
            {
                caption = value;
                // Until a tab exists, only the field changes.
                if (TabItem != null)
                {
                    ((ITabItem)TabItem).SetCaption(value);
                }
            }
        }

        /// <summary>
        /// 选项卡标题（同 Caption，供 XAML 使用）
        /// </summary>
        public string Text
        {
            get { return Caption; }
            set { Caption = value; }
        }

        /// <summary>
        /// 选项卡标题（同 Caption，供 XAML 使用）
        /// </summary>
        public string Header
        {
            get { return Caption; }
            set { Caption = value; }
        }

        /// <summary>
        /// 选项卡头是否显示关闭按钮
        /// </summary>
        public bool ShowCloseButton
        {
            get { return showCloseButton; }
            set { showCloseButton = value; }
        }

        /// <summary>
        /// 页面控件为本页生成的选项卡；页不可见时可能还没有
        /// </summary>
        internal TabItem TabItem { get; set; }

        /// <summary>
        /// 所属的页面控件
        /// </summary>
        internal PageControlBase PageControl { get; set; }

        /// <summary>
        /// 是否显示。隐藏的页不在页面控件的选项卡中；再次显示时按页的顺序放回
        /// </summary>
        public bool IsVisible
        {
            get { return UIUtils.GetElementVisible(this); }
            set
            {
                // The caller's value is kept so a later tag change rechecks the permit against
                // what was asked, not what was shown. For example, if IsVisible is set true but
                // the permit check yields false, lastSetVisible stays true, and the next tag
                // change starts from true again.
                lastSetVisible = value;
                value = VersionPermitManager.GetVisible(this, value);
                DoSetVisible(value);
                // From here on, VersionTag and ModuleTag changes reapply visibility.
                versionPermitInited = true;
            }
        }

        private void DoSetVisible(bool value)
        {
            UIUtils.SetElementVisible(this, value);
            if (PageControl == null)
                return;
            // A hidden page may never have had a tab, so showing it asks the page control to
            // insert one. Hiding a page with no tab only changes the page itself.
            if (value && TabItem == null)
            {
                PageControl.InsertTab(this);
            }
            else if (TabItem != null)
            {
                PageControl.SetTabItemVisible(TabItem, value);
            }
        }

        #region 版本许可

        public string VersionTag
        {
            get { return versionTag; }
            set
            {
                // Setting the same tag again does nothing.
                if (versionTag != value)
                {
                    versionTag = value;
                    if (versionPermitInited)
                    {
                        DoSetVisible(VersionPermitManager.GetVisible(this, lastSetVisible));
                    }
                }
            }
        }

        public string ModuleTag
        {
            get { return moduleTag; }
            set
            {
                if (moduleTag != value)
                {
                    moduleTag = value;
                    if (versionPermitInited)
                    {
                        DoSetVisible(VersionPermitManager.GetVisible(this, lastSetVisible));
                    }
                }
            }
        }

        void IVersionPermitControl.SetVisibleInternal(bool value)
        {
            DoSetVisible(value);
        }

        /// <summary>
        /// 页面控件初始化时调用：按版本许可决定页是否显示
        /// </summary>
        public void CheckInitVersionPermit()
        {
            // The flag is passed by reference so the manager can mark the page as checked.
            VersionPermitManager.CheckInitVersionPermit(ref versionPermitInited, this);
        }

        #endregion
    }
}
