/*
 * Manages user-defined columns under an XWDynamicColumn parent: putting a hidden one back, editing
 * the focused one, and deleting one together with the visible columns whose expressions reference
 * it. Each change is wrapped in a NotifyConfig delegate that updates the grid columns and the
 * "DynamicColumns" section of ConfigData, then calls NotifyConfigChanged. That delegate goes to
 * the parent's RaiseNotifyConfig. If the parent does not take it, the delegate runs at once with a
 * null argument; otherwise the parent's handler is left to run it.
 */
using System;
using Galbenia.Windows.Controls.Primitives;
using Galbenia.Collections;
using Galbenia.Data;
using System.Collections.Generic;
using System.Windows;
using Galbenia.Windows.Controls.IxveRix.UI;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

using System.ComponentModel;
using Galbenia.Common;
namespace Galbenia.Windows.Controls
{
    public partial class XWGrid
    {
        /// <summary>
        /// 自定义列
        /// </summary>
        public partial class SelfColumn : XWGrid.ICondition, XWGrid.IPopupMenuItem
        {
            /// <summary>
            /// The add, edit and delete texts used as menu keys for the user-defined column
            /// entries.
            /// </summary>
            public static string STRING_ADD_SELFCOLUMN = "新增自定义列";
            public static string STRING_EDIT_SELFCOLUMN = "编辑自定义列";
            public static string STRING_DELETE_SELFCOLUMN = "删除自定义列";

            /// <summary>
            /// 加载菜单中设为不可见的自定义列
            /// </summary>
            private void GetDesignVisibleSelfColumnList(Dictionary<string, XWGrid.ItemMessage> list)
            {

                foreach (Column column in xwGrid.ColumnsInternal)
                {
                    // Only hidden columns under an XWDynamicColumn parent are listed, with both
                    // DesignVisible and IsVisible false. Entries are keyed by caption, so two such
                    // columns with the same caption make Dictionary.Add throw.
                    if (!column.HasParent || !(column.Parent is XWDynamicColumn)
                        || column.DesignVisible || column.IsVisible) continue;
                    MenuItem kid = new MenuItem();
                    kid.Text = column.DisplayCaption;
                    XWGrid.MenuItemTag mitTag = new XWGrid.MenuItemTag(kid);
                    mitTag.Column = column;
                    kid.Tag = mitTag;

                    ItemMessage im = new ItemMessage();
                    // The tag carries the column, so the shared click handler knows which hidden
                    // column to restore.
                    im.Handler = _DoAddColumnClick;
                    im.Tag = mitTag;
                    list.Add(kid.Text, im);
                }

            }


            private void _DoAddColumnClick(object sender, EventArgs e)
            {
                // The sender must be the MenuItem whose Tag is a MenuItemTag; the column it holds
                // is opened in the editor with handle way 0, the add case.
                Column column = ((MenuItemTag)((MenuItem)sender).Tag).Column;
                UserColumnEdit(column, 0);
            }

            /// <summary>
            /// 编辑
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void EditSelfColumnClick(object sender, EventArgs e)
            {
                // Editing reuses the same editor on the focused column, with handle way 1.
                UserColumnEdit(xwGrid.SelectedColumn, 1);
            }

            //delete
            private void DeleteSelfColumnClick(object sender, EventArgs e)
            {
                // The delete delegate does nothing when ConfigData has no "DynamicColumns"
                // section, so only user-defined columns that are already saved can be removed.
                NotifyConfig notify = new NotifyConfig(delegate(CustomNotifyConfig custom)
                {
                    object value;
                    if (!xwGrid.ConfigData.TryGetValue("DynamicColumns", out value)) return;

                    IHashObject hoDynamicColumns = value as IHashObject;
                    IHashObject hoWillDeleteColumns = new HashObject();
                    string selectedColumnName = xwGrid.SelectedColumn.DataField;
                    
                    //以自己为起点,递推应被删除的列
                    hoWillDeleteColumns.Add(selectedColumnName, hoDynamicColumns[selectedColumnName] as IHashObject);
                    // A single pass over the saved columns collects the visible ones whose
                    // expression directly names the selected column.
                    foreach (string columnName in hoDynamicColumns.Keys)
                    {
                        IHashObject columnData = hoDynamicColumns[columnName] as IHashObject;
                        
                        //str为含有自己的表达式
                        if (columnData.GetValue<bool>("IsVisible",false))
                        {
                            
                            string str = columnData.GetValue<string>("ColumnExpression","") ?? "";
                            // Expressions are split on "+" only. For example, "c1+c2" gives
                            // ["c1","c2"], so deleting c1 also removes that column, while a column
                            // that refers to c1 with another operator is not matched.
                            string[] separators = str.Split(new string[] { "+" }, StringSplitOptions.RemoveEmptyEntries);
                            foreach (string column in separators)
                            {
                                // The ContainsKey check keeps each column from being added twice.
                                if (selectedColumnName.Equals(column)
                                    &&!hoWillDeleteColumns.ContainsKey(columnName)) {
                                    hoWillDeleteColumns.Add(columnName, columnData);
                                    break;
                                }
                            }

                        }

                    }

                    //删除递推得到的应被删除的列
                    foreach (string columnName in hoWillDeleteColumns.Keys)
                    {
                        // The deleted columns are hidden, not removed: both the grid column and
                        // its saved data get DesignVisible and IsVisible set to false.
                        IHashObject columnData = hoDynamicColumns[columnName] as IHashObject;

                        //visibile=false
                        xwGrid.FindColumn(columnName).DesignVisible = false;
                        xwGrid.FindColumn(columnName).IsVisible = false;
                        
                        columnData["DesignVisible"] = false;
                        columnData["IsVisible"] = false;
                        
                        // The column's saved expression is dropped when an expression section
                        // exists, and its updated data is written back under the same name.
                        if (xwGrid.ConfigData.ContainsKey("ColumnExpression"))
                        {
                            ((IHashObject)xwGrid.ConfigData["ColumnExpression"]).Remove(columnName);
                        }
                        ((IHashObject)xwGrid.ConfigData["DynamicColumns"])[columnName] = columnData;
                    }


                    // The configuration is reported changed once, after all the collected columns
                    // have been hidden.
                    xwGrid.NotifyConfigChanged(true);
                });
                // The focused column must have an XWDynamicColumn parent, or the cast below
                // throws.
                Column addColumn = xwGrid.SelectedColumn;
                
                // Handle way 2 marks a delete. The parent receives the delegate and decides
                // whether to run it.
                if (!((XWDynamicColumn)addColumn.Parent).RaiseNotifyConfig(new NotifyConfigEventArgs
                {
                    NotifyConfig = notify,
                    DataField = addColumn.DataField,
                    Caption = addColumn.Caption,
                    Column = addColumn,
                    HandleWay = 2,
                    XWGrid=xwGrid
                }))
                {
                    // When the parent does not take the request, the delete runs immediately with
                    // no custom settings.
                    notify(null);
                }
               

            }


            #region IPopupMenuItem 成员

            /// <summary>
            /// Entries for user-defined columns never start a new menu group.
            /// </summary>
            bool IPopupMenuItem.IsBeginGroup(string name)
            {
                return false;
            }
            #endregion

            /// <summary>
            /// 基本列编辑界面
            /// </summary>
            /// <param name="column"></param>
            /// <returns></returns>
            private UserColumnEditForm UserColumnEdit(Column column, int handleWay)
            {
                // The editor is built for the given column and grid, and the Ok handler below is
                // subscribed to its form after ShowModal.
                var editAction = new UserColumnEditAction(column, xwGrid);
                editAction.Form.ShowModal();
                editAction.Form.Ok += delegate(object o, System.ComponentModel.CancelEventArgs e1)
                {
                    

                    IHashObject data;
                    // GetColumn returns a new column built from the editor, with its config data
                    // in data; that column replaces the original.
                    Column tempcolumn = editAction.GetColumn(out data);

                    TextColumnBase target001 = (TextColumnBase)tempcolumn;
                    // Removing and then re-adding the handler leaves _DoGetCellValue attached
                    // exactly once to the new column.
                    target001.GetCellValue -= xwGrid._DoGetCellValue;
                    target001.GetCellValue += xwGrid._DoGetCellValue;


                    TextColumnBase target002 = column as TextColumnBase;
                    if (target002 != null)
                    {

                        // The old column stops supplying cell values, because it is about to leave
                        // the grid.
                        target002.GetCellValue -= xwGrid._DoGetCellValue;

                    }


                    // The replacement and config update are wrapped so the parent can defer them;
                    // custom, when given, supplies a selector display field.
                    NotifyConfig notify = new NotifyConfig(delegate(CustomNotifyConfig custom)
                    {


                        tempcolumn.IsVisible = true;
                        // Every column except an expression number column loses any entry in
                        // ColumnExpressions under its data field.
                        if (!(tempcolumn is XWExpressionNumberColumn))
                        {
                            ((XWGrid)column.OwningGrid).ColumnExpressions.Remove(tempcolumn.DataField);

                        }
                        tempcolumn.DesignCaption = tempcolumn.Caption;

                        if (tempcolumn is XWSelectorColumn
                            && custom != null
                            && !String.IsNullOrEmpty(custom.DisplayField))
                        {
                            ((XWSelectorColumn)tempcolumn).DisplayField = custom.DisplayField;
                        }
                        // A null custom stores a null display field, so a later save does not keep
                        // an old value.
                        data["DisplayField"] = custom != null ? custom.DisplayField : null;

                        data["IsVisible"] = true;
                        data["Caption"] = tempcolumn.Caption;

                        // Inserting at the old index before removing the old column puts the
                        // replacement in the same position.
                        xwGrid.ColumnsInternal.Insert(column.Index, tempcolumn);
                        xwGrid.ColumnsInternal.Remove(column);
                        xwGrid.ResetDesignColumnsDisplayOrder(column, tempcolumn);
                        tempcolumn.DesignVisible = true;

                        // A number column whose hidden-expression box is non-blank becomes
                        // read-only, because its value is computed.
                        if (tempcolumn is XWNumberColumn && !String.IsNullOrEmpty(editAction.Form.hideExpressions.Text.Trim())) tempcolumn.IsReadOnly = true;

                        // The "DynamicColumns" section is created on first use, and the data is
                        // stored under the original column's DataField.
                        if (!xwGrid.ConfigData.ContainsKey("DynamicColumns"))
                        {
                            xwGrid.ConfigData.Add("DynamicColumns", new HashObject());
                        }
                        ((IHashObject)xwGrid.ConfigData["DynamicColumns"])[column.DataField] = data;

                        xwGrid.NotifyConfigChanged(true);

                        // The close is queued on the form's dispatcher, so it runs after the Ok
                        // handler has returned.
                        editAction.Form.Dispatcher.BeginInvoke(new Action(delegate
                        {
                            editAction.Form.Close();
                        }));

                    });

                    // Raised on the original column's parent with the new column attached and the
                    // caller's handle way, 0 for add or 1 for edit.
                    if (!((XWDynamicColumn)column.Parent).RaiseNotifyConfig(new NotifyConfigEventArgs
                    {
                        NotifyConfig = notify,
                        DataField = column.DataField,
                        Caption = column.Caption,
                        Column = tempcolumn,
                        HandleWay = handleWay,
                        XWGrid=xwGrid
                    }))
                    {
                        // With no taker, the update runs now and the form closes normally after
                        // Ok.
                        notify(null);
                    }
                    else
                    {
                        // When the parent has taken the request, the Ok is cancelled, and the form
                        // is closed by the queued Close once the parent runs the delegate.
                        e1.Cancel = true;
                    }
                };
                // The form is returned so callers can inspect it after the editor has been shown.
                return editAction.Form;
            }
        }
    }
}
