/*
 * Wraps the templated inner System.Windows.Controls.ComboBox, builds its rows from the Items list
 * and tracks the chosen row in its own selectedIndex field. Initialize binds the template part and
 * builds the rows, and RefreshItems or a data source change rebuilds them later. Every rebuild and
 * every SelectedIndex assignment detaches the inner SelectionChanged handler first, so only a
 * user's choice reaches DoChange and SelectionChanged. Row clicks are observed through
 * PreviewMouseLeftButtonUp and reported as ItemClick through a deferred dispatcher call.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 下拉列表框：Items 中的每一项（ComboBoxItem 时显示其 Content）是下拉中的一行，Value 是选中项的值。
    /// 模板的 "InnerControl" 是一个 System.Windows.Controls.ComboBox。
    /// </summary>
    [TemplatePart(Name = "InnerControl", Type = typeof(System.Windows.Controls.ComboBox))]
    public class ComboBox : SelectableListBase
    {
        private System.Windows.Controls.ComboBox comboBox;
        /// <summary>
        /// Kept apart from the inner control so an index set before the template is applied is not
        /// lost; -1 means no row is chosen.
        /// </summary>
        private int selectedIndex = -1;

        /// <summary>
        /// 用户选择了另一项时发生（与 Change 同时）
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// 在下拉中单击一项时发生，包括单击已选中的项
        /// </summary>
        public event EventHandler ItemClick;

        public ComboBox()
        {
            DefaultStyleKey = typeof(ComboBox);
        }

        protected override void Initialize()
        {
            base.Initialize();
            // Must be assigned before DoInitElements runs, because DoInitElements uses comboBox
            // without a null check; RefreshItems adds that check for later calls.
            comboBox = innerControl as System.Windows.Controls.ComboBox;
            DoInitElements();
            RefreshStyle();
        }

        protected override void Dispose()
        {
            // Dispose can run when the template was never applied, so the handlers are detached
            // only when the inner control exists.
            if (comboBox != null)
            {
                comboBox.SelectionChanged -= ComboBox_SelectionChanged;
                foreach (object item in comboBox.Items)
                {
                    ((FrameworkElement)item).PreviewMouseLeftButtonUp -= Item_MouseLeftButtonUp;
                }
            }
            base.Dispose();
        }

        /// <summary>
        /// 按 Items 重建下拉的行并选中保存的序号（未指定时选中第一个 IsSelected 的项）。重建时不触发 Change
        /// </summary>
        protected override void DoInitElements()
        {
            // Detached for the whole rebuild so clearing the rows and setting SelectedIndex do not
            // raise Change; the finally block reattaches it even if building a row throws.
            comboBox.SelectionChanged -= ComboBox_SelectionChanged;
            try
            {
                foreach (object old in comboBox.Items)
                {
                    // 自定义内容要先从旧行上取下，才能放进新行
                    System.Windows.Controls.ComboBoxItem oldItem = (System.Windows.Controls.ComboBoxItem)old;
                    oldItem.PreviewMouseLeftButtonUp -= Item_MouseLeftButtonUp;
                    oldItem.Content = null;
                }
                comboBox.Items.Clear();
                for (int i = 0; i < Items.Count; i++)
                {
                    ListItem item = Items[i];
                    ComboBoxItem boxItem = item as ComboBoxItem;
                    System.Windows.Controls.ComboBoxItem row = new System.Windows.Controls.ComboBoxItem();
                    // A ComboBoxItem with non-null Content shows that content; any other item, or
                    // one with null Content, shows its Text.
                    row.Content = boxItem != null && boxItem.Content != null ? boxItem.Content : item.Text;
                    // A Height of 0 or less leaves the row at its default height.
                    if (boxItem != null && boxItem.Height > 0)
                    {
                        row.Height = boxItem.Height;
                    }
                    row.PreviewMouseLeftButtonUp += Item_MouseLeftButtonUp;
                    comboBox.Items.Add(row);
                    // Applies only when no index was stored: the first item flagged IsSelected
                    // wins, e.g. four items with items 1 and 3 flagged give index 1.
                    if (selectedIndex < 0 && item.IsSelected)
                    {
                        selectedIndex = i;
                    }
                }
                // Clamps a stored index past the end, e.g. 5 with three items becomes 2; with no
                // items it becomes -1, which clears the inner selection.
                if (selectedIndex >= Items.Count)
                {
                    selectedIndex = Items.Count - 1;
                }
                comboBox.SelectedIndex = selectedIndex;
            }
            finally
            {
                comboBox.SelectionChanged += ComboBox_SelectionChanged;
            }
        }

        /// <summary>
        /// 数据源改变后立即按它重建 Items，选择清空
        /// </summary>
        protected override void DoDataSourceChanged()
        {
            ListControl.FillItems(Items, DataSource, DataTextField, DataValueField);
            // Reset before rebuilding so the IsSelected flags of the new items decide the
            // selection.
            selectedIndex = -1;
            RefreshItems();
        }

        /// <summary>
        /// 按 Items 刷新下拉的行，例如在修改、增删项之后
        /// </summary>
        public void RefreshItems()
        {
            if (comboBox != null)
            {
                DoInitElements();
            }
        }

        /// <summary>
        /// 选中项的序号，-1 表示未选中。设置时不触发 Change 事件。
        /// 模板应用之前按给出的值保存，因为标记中可能先设序号后加项目。
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                // Before the template exists any value is kept as given; afterwards a value
                // outside 0 to Items.Count - 1 becomes -1, e.g. 4 with three items.
                selectedIndex = (comboBox == null || (value >= 0 && value < Items.Count)) ? value : -1;
                if (comboBox != null)
                {
                    // Detached so an assignment from code does not raise Change or
                    // SelectionChanged; reattached in finally even if the inner control throws.
                    comboBox.SelectionChanged -= ComboBox_SelectionChanged;
                    try
                    {
                        comboBox.SelectedIndex = selectedIndex;
                    }
                    finally
                    {
                        comboBox.SelectionChanged += ComboBox_SelectionChanged;
                    }
                }
            }
        }

        /// <summary>
        /// 选中的项目；没有选中或选中项不是 ComboBoxItem 时为 null
        /// </summary>
        public ComboBoxItem SelectedComboBoxItem
        {
            get { return (selectedIndex >= 0 && selectedIndex < Items.Count) ? Items[selectedIndex] as ComboBoxItem : null; }
        }

        /// <summary>
        /// 选中的项目，同 SelectedComboBoxItem
        /// </summary>
        public ComboBoxItem SelectedItem
        {
            get { return SelectedComboBoxItem; }
        }

        /// <summary>
        /// 选中项显示的内容：ComboBoxItem 的 Content，否则为项目文本；没有选中时为 null
        /// </summary>
        public object SelectedBoxItem
        {
            get
            {
                if (selectedIndex < 0 || selectedIndex >= Items.Count)
                    return null;
                ComboBoxItem boxItem = Items[selectedIndex] as ComboBoxItem;
                return boxItem != null && boxItem.Content != null ? boxItem.Content : Items[selectedIndex].Text;
            }
        }

        public override object Value
        {
            // Index and value are mapped through ListControl; the setter goes through
            // SelectedIndex, so setting Value from code raises no Change either, and an unmatched
            // value clears the selection.
            get { return ListControl.GetValue(this, selectedIndex); }
            set { SelectedIndex = ListControl.IndexOfValue(this, value); }
        }

        public override string Text
        {
            get { return ListControl.GetText(this, selectedIndex); }
            set { SelectedIndex = ListControl.IndexOfText(this, value); }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Copied before DoChange so Change and SelectionChanged handlers read the new Value
            // and Text.
            selectedIndex = comboBox.SelectedIndex;
            DoChange();
            EventHandler handler = SelectionChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 单击下拉中的一行：选择改变（若有）之后再触发 ItemClick
        /// </summary>
        private void Item_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The row's position is read at once; the rest is queued with Dispatcher.BeginInvoke,
            // so it runs after the current mouse-up processing instead of inside it.
            int index = comboBox.Items.IndexOf(sender);
            Dispatcher.BeginInvoke(() =>
            {
                // A sender not in the row list (index -1) or the already chosen row leaves
                // selectedIndex as it is; ItemClick is raised in every case.
                if (index >= 0 && index != selectedIndex)
                {
                    selectedIndex = index;
                }
                EventHandler handler = ItemClick;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            });
        }
    }
}
