using System;

namespace Galbenia.Windows.Controls
{
    public partial class XWGrid
    {
        #region 属性和事件的存储字段
        /// <summary>
        /// AfterHideColumn 事件
        /// </summary>
        private EventHandler<AfterHideColumnEventArgs> da;
        /// <summary>
        /// ConfigResetted 事件
        /// </summary>
        private EventHandler<EventArgs> db;
        /// <summary>
        /// SelectedColumn
        /// </summary>
        private Column dc;
        /// <summary>
        /// AllowSortColumns
        /// </summary>
        private string dd;
        /// <summary>
        /// EnableTreeExpand
        /// </summary>
        private bool de;
        /// <summary>
        /// UnitColumn
        /// </summary>
        private Column df;
        /// <summary>
        /// TypeIdField
        /// </summary>
        private string dj;
        /// <summary>
        /// ParentIdParam
        /// </summary>
        private string dk;
        /// <summary>
        /// IsNextParam
        /// </summary>
        private string dl;
        /// <summary>
        /// PermitGroupName
        /// </summary>
        private string dm;
        /// <summary>
        /// CurrenPageFilter
        /// </summary>
        private bool dn;
        /// <summary>
        /// UseDefaultNumberFormat
        /// </summary>
        private bool dp;
        /// <summary>
        /// CollapsingOrGroupingLayer
        /// </summary>
        private int dq;
        /// <summary>
        /// UseFilterPanel
        /// </summary>
        private bool dr;
        /// <summary>
        /// BaseInfoFilterDefaultPagerPageSize
        /// </summary>
        private int ds;

        /// <summary>
        /// 单击“转分布表”时，在打开分布表之前通知 ClickDistribut 事件的处理者
        /// </summary>
        private EventHandler cv
        {
            get { return this.ClickDistribut; }
        }
        #endregion
    }
}
