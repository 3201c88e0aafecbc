/*
 * Adds a checkbox column that binds each row's selection state to a "__selected" field. When
 * ShowHeaderCheckBox is set, it can also put a header checkbox that selects or deselects every row
 * through the owning grid. Clicks on the header checkbox raise BeforeToggleSelectAll, then change
 * the grid's selection, then raise AfterToggleSelectAll. Cell changes, data binding and enable
 * requests all go back through RefreshSelectAllCheckBox. That method keeps the header checkbox's
 * checked, enabled and visible state and its hint in line with the grid's rows.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls
{
    public class MultiSelectColumn : CheckBoxColumn, IControlDispose, IColumnAfterDataBind
    {
        public MultiSelectColumn()
        {
            // The column stores its checked state under this field name, and sorting and
            // reordering are turned off for it.
            DataField = "__selected";
            AllowSort = false;
            AllowReorder = false;
        }

        /// <summary>
        /// 是否允许点击整行来切换选中状态。
        /// </summary>
        public bool ToggleByClickRow { get; set; }

        /// <summary>
        /// 是否显示“全选”复选框。
        /// </summary>
        public bool ShowHeaderCheckBox { get; set; }

        /// <summary>
        /// This is only created by CreateHeaderContent when ShowHeaderCheckBox is true, so every
        /// method that touches it returns early or skips work while it is null.
        /// </summary>
        private System.Windows.Controls.CheckBox selectAllCheckBox = null;

        /// <summary>
        /// 当控件（控件中的其中一个）所属的模块关闭后发生。
        /// </summary>
        void IControlDispose.Dispose()
        {
            if (selectAllCheckBox != null)
            {
                // This detaches the click handler when the owning module closes.
                selectAllCheckBox.Click -= new RoutedEventHandler(SelectAllCheckBox_Click);
            }
        }

        /// <summary>
        /// 监听 OwningGrid 的报表可见性变化。
        /// </summary>
        /// <param name="value">变化后的值。</param>
        protected internal override bool DoGetReportVisible(bool value)
        {
            // 有分页器的话就直接屏蔽报表的显示
            if (OwningGrid == null || OwningGrid.HasPager == false)
            {
                // With no owning grid, or a grid without a pager, the incoming visibility is
                // passed through unchanged.
                return value;
            }
            return false;
        }

        /// <summary>
        /// 初始化 HeaderContent 对象。
        /// </summary>
        protected internal override object CreateHeaderContent()
        {
            object value = base.CreateHeaderContent();
            if (ShowHeaderCheckBox == false)
            {
                return value;
            }

            // Header content can be built more than once, so the old checkbox's handler is removed
            // before a new checkbox replaces it.
            if (selectAllCheckBox != null)
            {
                selectAllCheckBox.Click -= new RoutedEventHandler(SelectAllCheckBox_Click);
            }
            var sp = new StackPanel { Orientation = Orientation.Horizontal };
            selectAllCheckBox = new System.Windows.Controls.CheckBox();
            // The left margin is only needed to space the checkbox from a caption placed before
            // it.
            if (string.IsNullOrEmpty(Caption) == false)
            { 
                selectAllCheckBox.Margin = new Thickness(4, 1, 0, 0);
            }
            selectAllCheckBox.IsThreeState = false;
            selectAllCheckBox.Click += new RoutedEventHandler(SelectAllCheckBox_Click);
            InitSelectAllHint();
            if (string.IsNullOrEmpty(Caption) == false)
            {
                sp.Children.Add(value as UIElement);
            }
            sp.Children.Add(selectAllCheckBox);
            return sp;
        }

        private void InitSelectAllHint()
        {
            // An unchecked box shows the "select all on this page" hint, and a checked box shows
            // the "cancel" hint.
            UIUtils.SetHint(selectAllCheckBox, selectAllCheckBox.IsChecked == false && selectAllCheckBox.IsChecked != null ?"本页全选" : "取消本页全选");
        }

        
        private void SelectAllCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // By the time this runs, WPF has already flipped IsChecked, so the hint and
            // isSelectAll reflect the new state.
            Focus();
            InitSelectAllHint();
            // A null value counts as false here, and IsThreeState is off, so a click never
            // produces null.
            bool isSelectAll = selectAllCheckBox.IsChecked == true;
            RaiseBeforeToggle(isSelectAll);
            if (isSelectAll == true)
            {
                OwningGrid.SelectAll();
            }
            else
            {
                OwningGrid.DeselectAll();
            }
            // After the bulk selection change, the grid's focused-row refresh is called with this
            // column.
            OwningGrid.RefreshFocusedRow(this);
            RaiseAfterToggle(selectAllCheckBox.IsChecked.Value);
        }


        /// <summary>
        /// 在切换全选状态之前触发。
        /// </summary>
        public event EventHandler<MultiSelectColumnBeforeToggleSelectAllEventArgs> BeforeToggleSelectAll;

        /// <summary>
        /// 在切换全选状态之后触发。
        /// </summary>
        public event EventHandler<MultiSelectColumnAfterToggleSelectAllEventArgs> AfterToggleSelectAll;

        private void RaiseBeforeToggle(bool isSelectAll)
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a null invocation.
            var handler = this.BeforeToggleSelectAll;
            if (handler != null)
            {
                var args = new MultiSelectColumnBeforeToggleSelectAllEventArgs(isSelectAll);
                handler(this, args);
            }
        }

        private void RaiseAfterToggle(bool isSelectAll)
        {
            var handler = this.AfterToggleSelectAll;
            if (handler != null)
            {
                var args = new MultiSelectColumnAfterToggleSelectAllEventArgs(isSelectAll);
                handler(this, args);
            }
        }

        /// <summary>
        /// This is set through SetSelectAllCheckBoxEnabled and combined with the grid's rows in
        /// RefreshSelectAllCheckBox.
        /// </summary>
        private bool selectAllCheckBoxIsEnabled = true;

        /// <summary>
        /// 刷新全选复选框状态。
        /// </summary>
        internal void RefreshSelectAllCheckBox()
        {
            if (selectAllCheckBox == null)
                return;
            // A read-only column hides the header checkbox instead of disabling it.
            if (ActualIsReadOnly)
            {
                selectAllCheckBox.Visibility = Visibility.Collapsed;
            }
            else
            {
                bool hasEnabledRow;
                bool isAllSelected = OwningGrid.GetIsAllSelected(out hasEnabledRow);
                // For example, if no row is enabled, hasEnabledRow is false, so the box is
                // disabled and shown unchecked even when isAllSelected is true.
                bool canEnabled = hasEnabledRow && selectAllCheckBoxIsEnabled;
                selectAllCheckBox.IsEnabled = canEnabled;
                selectAllCheckBox.IsChecked = canEnabled ? isAllSelected : false;
                selectAllCheckBox.Visibility = Visibility.Visible;
                InitSelectAllHint();
            }
        }

        /// <summary>
        /// 设置全选复选框的可用性。
        /// </summary>
        internal void SetSelectAllCheckBoxEnabled(bool isEnabled)
        {
            if (selectAllCheckBox == null)
                return;
            // The flag is only stored when the checkbox already exists, because of the early
            // return above.
            selectAllCheckBoxIsEnabled = isEnabled;
            RefreshSelectAllCheckBox();
        }

        /// <summary>
        /// 监听当前单元格产生变化的行为发生前的事件。
        /// </summary>
        protected internal override void DoBeforeRaiseChange(object value)
        {
            base.DoBeforeRaiseChange(value);
            // The grid updates its selection first, so the refresh below reads the updated
            // all-selected state.
            OwningGrid.HandleMultiSelectColumnChange(value);
            RefreshSelectAllCheckBox();
        }

        /// <summary>
        /// 监听当前单元格产生变化的行为发生后（且值已被设置）的事件。
        /// </summary>
        protected internal override void DoAfterRaiseChangeAndValueSetted(object rowData, object value)
        {
            base.DoAfterRaiseChangeAndValueSetted(rowData, value);
            OwningGrid.HandleMultiSelectColumnChange(rowData, value);
            RefreshSelectAllCheckBox();
        }

        void IColumnAfterDataBind.DoAfterDataBind()
        {
            // After new data is bound, the header checkbox is recomputed against the new rows.
            RefreshSelectAllCheckBox();
        }
    }
}
