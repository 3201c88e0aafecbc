/*
 * Handles the events of the base-info filter form. It loads the form from its gaml layout and sets
 * up system shortcuts on initialization. Its handlers drive the form's grid for selecting all
 * rows, toggling one row, tracing the selection and refreshing pages. When the form loads, it
 * checks that the grid's server pager holds items; if not, it tells the user and closes the form.
 */
using System;
using System.Collections.Generic;
using Galbenia.Windows.Gaml;
using Galbenia.Windows.Controls;
using System.Windows.Browser;
using Galbenia.Windows.Common;
using System.Collections;
using Galbenia.Collections;
using Galbenia.Windows.Data;
using System.Windows.Controls;
using System.Windows;
using Galbenia.Data;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    /// <summary>
    /// BaseInfoFilter界面的事件处理类
    /// </summary>
    public class BaseInfoFilterAction : Galbenia.Windows.Controls.PageAction<BaseInfoFilterForm, Galbenia.Web.UI.Proxy.BaseInfoFilterServiceProxy>
    {
        #region  系统事件

        internal void DoSelectAll(object sender, EventArgs e)
        {
            this.Form.grid.SelectAll();
        }

        internal void DoSelectOne(object sender, EventArgs e)
        {
            // Flips the selection state of the current row, so repeated calls alternate between
            // select and deselect.
            this.Form.grid.SelectedRowSelected = !this.Form.grid.SelectedRowSelected;
        }

        internal void DoShowSelected(object sender, EventArgs e)
        {
            IList items = this.Form.grid.SelectedItems;
            // Only dumps the selected items for tracing; the grid itself is not changed.
            DebugUtils.TraceDump(items);
        }

        internal void DoRefresh(object sender, EventArgs e)
        {
            this.Form.grid.Pager.Refresh();
        }

        internal void DoRefreshPage(object sender, EventArgs e)
        {
            IHashObject queryFilter;
            queryFilter = new HashObject();
            queryFilter["SelectedAll"] = false;
            // Reloads the current page with a filter whose SelectedAll flag is false, whereas
            // DoRefresh calls the pager's Refresh without arguments.
            this.Form.grid.Pager.RefreshPage(queryFilter);
        }

        internal void DoSelectedAll(object sender, EventArgs e)
        {
        }

        internal void DoCheckChanged(object sender, EventArgs e)
        {
        }

        internal void DoCheckSelectedAll(object sender, EventArgs e)
        {
        }

        internal void DoBaseInfoFilterLoaded(object sender, EventArgs e)
        {

            // The data source is cast to ServerPagerInfo, so any other non-null type throws here.
            // A null source and an ItemCount of zero both count as empty.
            if (this.Form.grid.PagerDataSource == null || ((ServerPagerInfo)(this.Form.grid.PagerDataSource)).ItemCount == 0)
            {
                // The form is closed from the callback handed to the message box rather than
                // straight away.
                Galbenia.Windows.Common.MessageBox.Show("当前表格中该基本信息内容为空，不能使用基本信息过滤。", () => { 
                this.Form.Close(); 
                });
            }
    
        }
    
        #endregion



        /// <summary>
        /// Initializes a new instance of the <see cref="BaseInfoFilterAction"/> class.
        /// </summary>
        /// <param name="form">Action绑定的窗体对象.</param>
        public BaseInfoFilterAction(BaseInfoFilterForm form) : base(form) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseInfoFilterAction"/> class.
        /// </summary>
        public BaseInfoFilterAction() : base() { }

        /// <summary>
        /// 创建窗体对象.
        /// </summary>
        protected override BaseInfoFilterForm CreateForm()
        {
            // Loads the typed form from this gaml resource path.
            return GamlReader.LoadForm<BaseInfoFilterForm>("IxveRix/UI/BaseInfoFilter.gaml");
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            this.Form.InitSystemShortcut();
        }
    }
}
