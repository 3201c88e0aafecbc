/*
 * Provides the grid's column header and column footer cells. The header looks up its SortIcon
 * template part and shows it only while the owning column is sorted, flipping it upside down for
 * descending order. A left-button release that nothing else has handled is passed to the owning
 * grid's OnColumnHeaderClick with the header's column. OnApplyTemplate calls UpdateSortIcon, so
 * the icon matches the column as soon as the template exists, but any later sort change needs
 * another call. The footer only sets its own style key and stays out of the Tab order.
 */
using System.Windows;
using System.Windows.Input;
using Galbenia.Windows.Controls;

namespace Galbenia.Windows.Controls.Primitives
{
    /// <summary>
    /// 列的表头；单击按该列排序。模板部件见 <see cref="DataGridColumnHeaderFooter"/>（VerticalSeparator），
    /// 另有 SortIcon（UIElement，排序方向的图标，按 IsSortAscending 旋转）。
    /// </summary>
    public class DataGridColumnHeader : DataGridColumnHeaderFooter
    {
        /// <summary>
        /// Null until OnApplyTemplate runs, or when the template has no SortIcon part; in both
        /// cases UpdateSortIcon does nothing.
        /// </summary>
        private UIElement sortIcon;

        public DataGridColumnHeader()
        {
            this.DefaultStyleKey = typeof(DataGridColumnHeader);
            this.IsTabStop = false;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.sortIcon = this.GetTemplateChild("SortIcon") as UIElement;
            this.UpdateSortIcon();
        }

        /// <summary>
        /// 按列的排序状态显示排序图标。
        /// </summary>
        internal void UpdateSortIcon()
        {
            if (this.sortIcon == null)
            {
                return;
            }
            Column column = this.OwningColumn;
            bool sorted = column != null && column.IsSorted;
            this.sortIcon.Visibility = sorted ? Visibility.Visible : Visibility.Collapsed;
            if (sorted)
            {
                // Centring the origin makes the Y scale of -1 flip the icon in place instead of
                // mirroring it above its top edge; ascending keeps the drawing as it is,
                // descending turns it upside down.
                this.sortIcon.RenderTransformOrigin = new Point(0.5, 0.5);
                this.sortIcon.RenderTransform = new System.Windows.Media.ScaleTransform(1, column.IsSortAscending ? 1 : -1);
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            // Marking the event handled stops outer elements from reacting to the same release a
            // second time.
            if (!e.Handled && this.IsEnabled && this.OwningGrid != null && this.OwningColumn != null)
            {
                e.Handled = true;
                this.OwningGrid.OnColumnHeaderClick(this.OwningColumn);
            }
        }
    }

    /// <summary>
    /// 列的合计栏（表格底部），显示 <see cref="Column.Footer"/>。
    /// </summary>
    public class DataGridColumnFooter : DataGridColumnHeaderFooter
    {
        public DataGridColumnFooter()
        {
            this.DefaultStyleKey = typeof(DataGridColumnFooter);
            this.IsTabStop = false;
        }
    }
}
