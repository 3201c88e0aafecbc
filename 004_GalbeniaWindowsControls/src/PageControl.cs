/*
 * Hosts an inner TabControl taken from the template part named "InnerControl" and keeps it in step
 * with this control. Tab page add, insert and remove calls pass straight to the base class. A
 * top-left image set before the template exists is cached and pushed onto the inner control in
 * OnApplyTemplate. DoResetWidth sizes the control to the client width, and MeasureOverride copies
 * the outer Width, and Height when AutoHeight is on, onto the inner control before the base
 * measure.
 */
using System.Windows;
using System.Windows.Controls;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;
using TabItem = Galbenia.Windows.Controls.Primitives.TabItem;

namespace Galbenia.Windows.Controls
{
    public class PageControl : PageControlBase, IControlAutoWidth
    {
        /// <summary>
        /// True when Width was NaN (not set) at template time; DoResetWidth only auto-sizes in that
        /// case, so an explicit width is left alone.
        /// </summary>
        private bool hasNoUserWidth;
        /// <summary>
        /// Holds the image until a template exists, and keeps the last value set afterwards.
        /// </summary>
        private object mdiTopImage;

        public PageControl()
        {
            DefaultStyleKey = typeof (PageControl);
        }

        public override void OnApplyTemplate()
        {
            hasNoUserWidth = double.IsNaN(Width);
            tabControl = GetTemplateChild("InnerControl") as TabControl;
            // The cached field is read here because the getter may read the new inner control;
            // the image stored before the template existed is pushed onto the inner tab control
            // now.
            if (mdiTopImage != null)
            {
                tabControl.TabLeftImage = mdiTopImage;
            }

            base.OnApplyTemplate();
        }

        /// <summary>
        /// 获取或设置控件宽度是否自动充满。
        /// </summary>
        /// <returns>
        /// true为自动充满; false为不自动充满
        /// </returns>
        public bool AutoWidth
        {
            get { return VBlock.GetAutoColumnWidth(this); }
            set { VBlock.SetAutoColumnWidth(this, value); }
        }

        public bool AutoHeight
        {
            get { return VBlock.GetAutoRowHeight(this); }
            set { VBlock.SetAutoRowHeight(this, value); }
        }

        /// <summary>
        /// 向MDI控件的集合中插入一个新的页面。
        /// </summary>
        /// <param name="tab">要插入的页面。</param>
        public void InsertTabPage(TabPage tab)
        {
            InsertTab(tab);
        }

        /// <summary>
        /// 向MDI控件的集合中添加一个新的页面。
        /// </summary>
        /// <param name="tab">要添加的页面。</param>
        public void AddTabPage(TabPage tab)
        {
            AddTab(tab);
        }

        /// <summary>
        /// 从MDI控件集合中移除指定的页面。
        /// </summary>
        /// <param name="tab">要移除的页面。</param>
        public void RemoveTabPage(TabPage tab)
        {
            RemoveTab(tab);
        }

        /// <summary>
        /// 从MDI控件集合中移除指定索引位置的页面。
        /// </summary>
        /// <param name="index">要移除页面的索引位置。</param>
        public void RemoveTabPageAt(int index)
        {
            RemoveTabAt(index);
        }

        /// <summary>
        /// 获取或设置MDI的左上角自定义图片。
        /// </summary>
        public object MDITopImage
        {
            get
            {
                if (IsInitialized)
                {
                    // Once initialized, the inner control's current image is returned rather than
                    // the cached field.
                    return tabControl.TabLeftImage;
                }
                return mdiTopImage;
            }
            set 
            {
                if (IsInitialized)
                {
                    tabControl.TabLeftImage = value;
                }
                // The field is written in both branches so OnApplyTemplate can reapply the image
                // later.
                mdiTopImage = value;
            }
        }

        void IControlAutoWidth.ResetWidth(double clientWidth)
        {
            // The explicit interface member routes to the overridable method so subclasses take
            // part.
            DoResetWidth(clientWidth);
        }

        protected override void DoResetWidth(double clientWidth)
        {
            base.DoResetWidth(clientWidth);
            // Example: with clientWidth 800, a Width left unset and AutoWidth on, AutoSizeHelper
            // sizes this control from 800 and the inner control then takes the resulting Width.
            if (tabControl != null && hasNoUserWidth && AutoWidth)
            {
                AutoSizeHelper.SetAutoWidth(this, clientWidth);
                tabControl.Width = Width;
            }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // A NaN Width is skipped so an auto-sized layout is not forced onto the inner control.
            if(tabControl!=null && tabControl.Width!=Width && !double.IsNaN(Width))
            {
                tabControl.Width = Width;
            }
            if (AutoHeight && tabControl != null && tabControl.Height != Height && !double.IsNaN(Height))
            {
                tabControl.Height = Height;
                // Each tab item is re-measured at the inner control's new size so page content
                // lays out at the new height.
                foreach (TabItem item in tabControl.Items)
                {
                    item.Measure(new Size(tabControl.Width, tabControl.Height));
                }
            }

            return base.MeasureOverride(availableSize);
        }
    }
}
