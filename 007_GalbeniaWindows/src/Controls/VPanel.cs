using System.Windows.Controls;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls {
    /// <summary>
    /// Panel that stacks its items vertically, each field as a label and control row.
    /// </summary>
    public class VPanel : PanelBase {
        public VPanel()
            : base(LayoutDirection.Vert) {
        }

        /// <summary>
        /// 改变 Items 后重新布局：按现在的 Items 生成新的布局组，替换原来的。
        /// 模板还没应用时不做什么，由 OnApplyTemplate 布局；由上级布局组排列的面板没有自己的布局组。
        /// </summary>
        public void Render() {
            if (!base.IsInitialized) {
                return;
            }
            Grid rootGrid = base.GetTemplateChild("Root") as Grid;
            if (rootGrid == null || rootGrid.Children.Count == 0) {
                return;
            }
            // The group sits in the root grid directly, or inside a scroll viewer when the panel
            // has a fixed height.
            ScrollViewer scrollViewer = rootGrid.Children[0] as ScrollViewer;
            LayoutGroup oldGroup = (scrollViewer != null ? scrollViewer.Content : rootGrid.Children[0]) as LayoutGroup;
            if (oldGroup == null) {
                return;
            }
            // The old group lets go of the items first, so they can join the new grid.
            oldGroup.Clear();
            LayoutGroup layoutGroup = new LayoutGroup(this, this.Caption, this.ShowBorder, base.Items);
            layoutGroup.Background = oldGroup.Background;
            layoutGroup.HorizontalAlignment = oldGroup.HorizontalAlignment;
            layoutGroup.Width = oldGroup.Width;
            if (scrollViewer != null) {
                scrollViewer.Content = layoutGroup;
            }
            else {
                rootGrid.Children.Clear();
                rootGrid.Children.Add(layoutGroup);
            }
        }
    }
}
