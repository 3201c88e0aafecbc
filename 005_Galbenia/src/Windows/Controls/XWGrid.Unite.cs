/*
 * Handles the merge and cancel-merge actions of the grid's right-click menu. A date column whose
 * name does not start with '$' opens a modal date-range dialog, and confirming that dialog builds
 * date grouping parameters for the pager. A base-info column named "$type$key$display" is merged
 * by passing its type and key-field parts to DataCollapsing. Cancelling resets the grid state.
 */
using System;
using System.Collections;
using System.ComponentModel;
using Galbenia.Common;
using Galbenia.Windows.Controls.IxveRix.UI;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls
{
    public partial class XWGrid
    {
        /// <summary>
        /// 合并：基本信息列按选择的层次合并，日期列按设定的日期段合并
        /// </summary>
        public partial class Unite
        {
            public static string STRING_UNITE = "合并";
            public static string STRING_CANCEL_UNITE = "取消合并";

            private void DoUniteClick(object sender, EventArgs e)
            {
                // 列名为 "$类型$主键字段$显示字段" 的基本信息列按层次合并
                if (this.xwGrid.SelectedColumn is DateColumn && this.xwGrid.SelectedColumn.ColumnName[0] != '$')
                {
                    DateGroupAction dateGroup = new DateGroupAction();
                    dateGroup.PageParams["pagerID"] = this.xwGrid.Pager.ID;
                    dateGroup.PageParams["dataField"] = this.xwGrid.SelectedColumn.DataField;
                    dateGroup.PageParams["handle"] = "合并";
                    dateGroup.Form.ShowModal();
                    dateGroup.Form.Ok += new EventHandler<CancelEventArgs>(this._DoDateCollapsing);
                }
                else if (this.xwGrid.SelectedColumn.ColumnName[0] == '$')
                {
                    // Example: "$Dept$DeptID$DeptName" splits into "", "Dept", "DeptID" and
                    // "DeptName", because the leading '$' yields an empty first item. items[1] is
                    // therefore the type and items[2] is the key field.
                    string[] items = this.xwGrid.SelectedColumn.ColumnName.Split('$');
                    this.xwGrid.DataCollapsing(items[1], items[2]);
                }
            }

            private void _DoDateCollapsing(object sender, EventArgs e)
            {
                DateGroupForm form = sender as DateGroupForm;
                IList collection = form.grid.SaveData();
                form.grid.DataSource = collection;
                // A non-null result from CheckDateList is placed in front of the duplicate-name
                // text of the AbortException, and the method leaves before any grouping state
                // changes.
                object obj = this.xwGrid.CheckDateList(collection, form.mindate.Value, form.maxdate.Value);
                if (null != obj)
                {
                    throw new AbortException(obj.ToString() + "名称重复");
                }
                // 与基本信息合并相同：检查状态后交给分页器，排序在合并状态下关闭
                CollapseGroupingParams param = this.xwGrid.GetDateGroupingParams(this.xwGrid.SelectedColumn.DataField, collection);
                param.Command = XWGrid.CollapseGroup;
                this.xwGrid.CheckGroupingState();
                this.xwGrid.SetPagerState(param, true);
                // The grid switches to Collapsing only after the pager has the parameters, so an
                // exception in an earlier step leaves the grid in its previous state.
                this.xwGrid.XWGridState = XWGridState.Collapsing;
            }

            private void DoCancelUniteClick(object sender, EventArgs e)
            {
                this.xwGrid.ResetXWGridState();
            }

            public bool IsBeginGroup(string name)
            {
                // 只有“合并”在分割线的下方
                return name == STRING_UNITE;
            }
        }
    }
}
