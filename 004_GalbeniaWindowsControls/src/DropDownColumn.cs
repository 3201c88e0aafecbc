/*
 * Grid column for values picked from a list: Items is filled directly or rebuilt from DataSource,
 * cell text is looked up by value among the items, and each new editor gets the column's current
 * items added to its own list.
 */
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 下拉列：单元格显示值对应的列表项文本，用 <see cref="DropDownEdit"/> 编辑。
    /// </summary>
    public class DropDownColumn : TextColumnBase
    {
        private readonly ListItemCollection items = new ListItemCollection();
        private object dataSource;

        public DropDownColumn()
        {
            // Filtering uses equality matching, which fits a fixed set of values.
            this.FilterType = Primitives.DataFilterType.Equals;
        }

        /// <summary>
        /// 列表项。
        /// </summary>
        public ListItemCollection Items
        {
            get { return this.items; }
        }

        /// <summary>
        /// 数据源：设置时按 DataTextField 和 DataValueField 重建 <see cref="Items"/>。
        /// </summary>
        public object DataSource
        {
            get { return this.dataSource; }
            set
            {
                this.dataSource = value;
                // DataTextField and DataValueField must be set before DataSource; changing them
                // later does not rebuild Items.
                ListControl.FillItems(this.items, value, this.DataTextField, this.DataValueField);
            }
        }

        public string DataTextField { get; set; }

        public string DataValueField { get; set; }

        protected override string DoGetDisplayText(object value)
        {
            int index = ListControl.IndexOfValue(this.items, value);
            // A value not found among the items (index -1) falls back to the base text.
            return index >= 0 ? ListControl.GetText(this.items, index) : base.DoGetDisplayText(value);
        }

        protected override EditBase CreateEditingControl()
        {
            DropDownEdit edit = new DropDownEdit();
            // The editor's list is filled once here, so later changes to Items reach only editors
            // created afterwards.
            foreach (ListItem item in this.items)
            {
                edit.Items.Add(item);
            }
            return edit;
        }
    }
}
