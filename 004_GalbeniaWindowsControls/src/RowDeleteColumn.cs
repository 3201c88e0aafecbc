/*
 * A fixed, narrow grid column that shows one delete button per row and removes that row from the
 * owning grid when clicked. Each button is created in GenerateElement, stores its row in Tag, and
 * is shown only when the grid reports the row as selectable. RefreshCellContent re-applies that
 * same visibility rule. A click first raises the column's Click event, whose handlers may cancel.
 * If they do not, DeleteRow is called on the grid with the row's index. Initialize picks the
 * header caption from the append and delete-all flags.
 */
namespace Galbenia.Windows.Controls {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;

    using Galbenia.Windows.Controls.Primitives;
    using Galbenia.Windows.Common;
    using DataGridCell = Galbenia.Windows.Controls.Primitives.DataGridCell;
    using DataGridRow = Galbenia.Windows.Controls.Primitives.DataGridRow;

    public class RowDeleteColumn : Column, ICommandColumn {
        /// <summary>
        /// The column is locked down to a 16-pixel, read-only, disabled header that users cannot
        /// configure, filter, reorder, resize or sort.
        /// </summary>
        public RowDeleteColumn() {
            this.IsReadOnly = true;
            this.IsEnabled = false;
            this.AllowConfig = false;
            this.AllowFilter = false;
            this.AllowReorder = false;
            this.AllowResize = false;
            this.AllowSort = false;

            this.ColumnName = "__rowDelete";
            this.Width = new DataGridLength(16);
        }

        protected override void Initialize() {
            base.Initialize();

            // An explicit AllowAppendRowByClickHeader overrides the global default. For example,
            // default true with the property set to false gives allow = false, so the delete-all
            // branch is tried. If neither applies, the caption is left as set by the base.
            var allow = ClientSettings.RowDeleteColumnDefaultAllowAppendRow;
            if (this.allowAppendRowByClickHeader.HasValue)
                allow = this.allowAppendRowByClickHeader.Value;

            if (allow) {
                this.Caption = "+";
                this.HeaderHint = "新增一行";
                this.DesignCaption = "+"; ;
            }
            else if (this.AllowDeleteAll) {
                this.Caption = "X";
                this.HeaderHint = "全部删除";
                this.DesignCaption = "X";
            }
        }

        /// <summary>
        /// Raised before the row is deleted; setting Cancel on the arguments stops the deletion.
        /// </summary>
        public event EventHandler<RowDeleteColumnClickEventArgs> Click;

        #region 生成元素
        protected override FrameworkElement GenerateElement(DataGridRow row, DataGridCell cell, object rowData) {
            RowDeleteButton button = new RowDeleteButton() {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                Tag = row,
            };
            // Tag carries the row so Button_Click can find which row was clicked.
            button.Click += new RoutedEventHandler(this.Button_Click);

            // Rows the grid reports as not selectable get a hidden button.
            UIUtils.SetElementVisible(button, this.OwningGrid.GetRowSelectable(row));
            
            return button;
        }

        protected internal override void RefreshCellContent(FrameworkElement element, object rowData, DataGridRow row, DataGridCell cell) {
            if(element == null) {
                throw new ArgumentNullException("element");
            }

            // Uses the same rule as GenerateElement, so a refreshed cell's button visibility
            // matches a newly generated one.
            UIUtils.SetElementVisible(element, this.OwningGrid.GetRowSelectable(row));
        }
        #endregion

        private void Button_Click(object sender, RoutedEventArgs e) {
            // Without an owning grid there is nothing to delete, so the click is ignored.
            if (this.OwningGrid == null)
                return;

            var row = (DataGridRow)(sender as Galbenia.Windows.Controls.Primitives.RowDeleteButton).Tag;

            // The index is read before handlers run, and DeleteRow receives this captured value.
            int index = row.Index;
            if (this.Click != null) {
                var args_self = new RowDeleteColumnClickEventArgs(row.DataContext, index, this);
                this.Click(this, args_self);

                // With no subscribers the deletion always proceeds; only a subscriber setting
                // Cancel prevents it.
                if (args_self.Cancel)
                    return;
            }

            this.OwningGrid.DeleteRow(index);
        }

        #region 追加行功能
        /// <summary>
        /// Null means no explicit choice, so Initialize falls back to
        /// ClientSettings.RowDeleteColumnDefaultAllowAppendRow.
        /// </summary>
        private bool? allowAppendRowByClickHeader;

        /// <summary>
        /// 如果值为true，则显示“＋”作为标题，并且点击该标题时可以直接追加一行。
        /// </summary>
        public bool? AllowAppendRowByClickHeader {
            get { return this.allowAppendRowByClickHeader; }
            set { this.allowAppendRowByClickHeader = value; }
        }
        #endregion

        #region 插入单元格
        private bool? allowInsertRowByClickHeader;
        public bool? AllowInsertRowByClickHeader {
            get { return this.allowInsertRowByClickHeader; }
            set { this.allowInsertRowByClickHeader = value; }
        }
        #endregion

        #region  删除全部
        /// <summary>
        /// Consulted only in Initialize, and only when appending by header click is off.
        /// </summary>
        private bool allowDeleteAll = false;
        /// <summary>
        /// 该功能是否允许
        /// </summary>
        public bool AllowDeleteAll {
            get { return this.allowDeleteAll; }
            set { this.allowDeleteAll = value; }
        }
        #endregion
    }
}
