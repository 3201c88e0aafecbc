/*
 * Implements the grid's right-click actions on the selected column: hiding it, refreshing its
 * content, freezing up to it or unfreezing, and showing an extra base-info field as a column after
 * it. The handlers work on xwGrid.SelectedColumn, so that column must be set before a menu item
 * fires. Hiding a column and adding a base-info column also update the grid's saved configuration,
 * such as ColumnsVisible, so the change survives the next load.
 */
using System;
using Galbenia.Common;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls
{
    public partial class XWGrid
    {
        /// <summary>
        /// 设置XWGrid的右键菜单的行为：隐藏列、添加列、更新列、冻结列和取消冻结
        /// </summary>
        public partial class ColumnHandler
        {
            /// <summary>
            /// Menu captions; IsBeginGroup compares item names against these values.
            /// </summary>
            public static string STRING_HIDE_COLUMN = "隐藏列";
            public static string STRING_ADD_COLUMN = "添加列";
            public static string STRING_UPDATE_COLUMN = "更新列";
            public static string STRING_LOCK_COLUMN = "冻结列";
            public static string STRING_CANCELLOCK_COLUMN = "取消冻结";

            #region IPopupMenuItem 成员

            public bool IsBeginGroup(string name)
            {
                // 只有第一项“隐藏列”在分割线的下方
                return name == STRING_HIDE_COLUMN;
            }

            #endregion

            /// <summary>
            /// 隐藏所选的列
            /// </summary>
            private void HideColumnClick(object sender, EventArgs e)
            {
                Column column = xwGrid.SelectedColumn;
                // The check runs before anything changes, so the last visible column stays and
                // nothing is saved.
                if (xwGrid.Columns.VisibleColumnCount == 1) throw new AbortException("只剩一列时，不能再隐藏!");
                // 基本信息的字段列经由 CheckSaveColumnVisible 保存，其它列经由 ConfigColumnVisible
                if (column.ColumnName[0] == '$')
                {
                    column.IsVisible = false;
                    xwGrid.CheckSaveColumnVisible(column);
                    // 用户添加的基本信息字段不再在载入时展开
                    xwGrid.ColumnsVisible.Remove(column.ColumnName);
                }
                else
                    xwGrid.ConfigColumnVisible(column, false);
                //设计器不做处理
                if (!xwGrid.isDistributing) xwGrid.NotifyConfigChanged(true);
                else if (!xwGrid.DistributingHidedColumns.Contains(column))
                {
                    //记录被用户标记为隐藏的列
                    xwGrid.DistributingHidedColumns.Add(column);
                }
                // 需要时剩余的列依次向左靠紧
                if (xwGrid.UpdateColDisplayIndexAfterHideCol) xwGrid.NotifyColumnReordered();
                // Raised last, after visibility, configuration and column order have all been
                // updated.
                xwGrid.RaisAfterHideColumn(column);
            }

            /// <summary>
            /// 更新所选列的内容
            /// </summary>
            private void UpdateColumnClick(object sender, EventArgs e)
            {
                xwGrid.RefreshColumnContent(xwGrid.SelectedColumn);
            }

            /// <summary>
            /// 冻结到所选的列：它和它左边的可见列都被冻结
            /// </summary>
            private void LockColumnClick(object sender, EventArgs e)
            {
                // Counts visible columns from the left up to and including the selected one; with
                // visible A, B, C, D and C selected, the count is 3. If the selected column is not
                // visible, every visible column is counted.
                int count = 0;
                foreach (Column column in xwGrid.ColumnsInternal.GetVisibleColumns())
                {
                    count++;
                    if (column == xwGrid.SelectedColumn) break;
                }
                xwGrid.ConfigFrozenColumnCount(count);
            }

            /// <summary>
            /// 取消冻结
            /// </summary>
            private void CaneclLockColumnClick(object sender, EventArgs e)
            {
                xwGrid.DoUnFrozen();
            }

            /// <summary>
            /// 冻结到该列时，它左边的可见列都被冻结，其中不能有列组的子列和动态列
            /// </summary>
            private bool GetAllowFrozen(Column column)
            {
                // Scans visible columns from left to right; a child of a column group or a dynamic
                // column at or before the target forbids freezing.
                foreach (Column c in xwGrid.ColumnsInternal.GetVisibleColumns())
                {
                    if (c.HasParent || c.IsDynamic) return false;
                    if (c == column) return true;
                }
                // Reached when the target is not among the visible columns.
                return false;
            }

            /// <summary>
            /// 显示基本信息数据集的字段列，没有该列时按基本信息的配置新建，并移到所选列之后
            /// </summary>
            private void AddNewBaseInfoColumn(string tableName, string ownKeyField, string type, MenuItemTag itemTag)
            {
                // Example: table "T", key field "Id" and field "Name" give "$T$Id$Name", which
                // matches the $type$key$field naming of expanded base-info columns.
                string columnName = string.Format("${0}${1}${2}", tableName, ownKeyField, type);
                Column column = xwGrid.FindColumn(columnName);
                if (column == null)
                {
                    // 与载入时展开用户添加过的基本信息字段相同
                    XWBaseInfoColumnInfo columnInfo = new XWBaseInfoColumnInfo();
                    columnInfo.TypeName = tableName;
                    columnInfo.DataField = ownKeyField;
                    columnInfo.DisplayFields = type;
                    columnInfo.ColumnName = xwGrid.GetXWBaseInfoColumnName(tableName, ownKeyField);
                    columnInfo.IsVisible = true;
                    // For a custom field, the key column is found through the tag's OwnKeyField
                    // rather than through the key field passed in.
                    Column keyColumn = xwGrid.FindColumn(xwGrid.GetXWBaseInfoColumnName(tableName, itemTag.IsCustomField ? itemTag.OwnKeyField : ownKeyField));
                    if (keyColumn != null)
                    {
                        // The new column inherits the key column's read-only, enabled, hide and
                        // add-column permissions.
                        columnInfo.IsReadOnly = keyColumn.IsReadOnly;
                        columnInfo.IsEnabled = keyColumn.IsEnabled;
                        columnInfo.AllowHide = keyColumn.AllowHide;
                        columnInfo.AllowAddColumn = keyColumn.AllowAddColumn;
                    }
                    // The new column is expanded at the end of the column list, and
                    // MoveColumnAfter places it afterwards.
                    xwGrid.ExpandBaseInfoColumn(columnInfo, xwGrid.ColumnsInternal.Count, xwGrid.ColumnsInternal.Count, false);
                    column = xwGrid.FindColumn(columnName);
                    // If expansion produced no column by that name, nothing is shown and the tag's
                    // Column stays unset.
                    if (column == null) return;
                }
                column.IsVisible = true;
                // 记入配置，下次载入时重新展开
                xwGrid.ColumnsVisible[columnName] = true;
                xwGrid.MoveColumnAfter(column, xwGrid.SelectedColumn);
                // Hands the shown column back through the menu item's tag.
                itemTag.Column = column;
            }
        }
    }
}
