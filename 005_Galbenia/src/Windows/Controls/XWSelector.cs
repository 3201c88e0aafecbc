using System;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// Behaviour of one registered lookup type (see XWSelectorManager): the defaults an
    /// XWSelectorEdit or XWSelectorColumn of that TypeName takes, and the hooks it calls while the
    /// user picks a value.
    /// </summary>
    public class XWSelector
    {
        #region 默认值
        /// <summary>
        /// 选择后是否自动跳到下一个控件
        /// </summary>
        public bool? DefaultAutoFocusNext { get; set; }

        /// <summary>
        /// 传入选择窗体的参数
        /// </summary>
        public object DefaultParams { get; set; }

        /// <summary>
        /// 选择窗体的Action类型
        /// </summary>
        public Type DefaultSelectorPageActionType { get; set; }

        /// <summary>
        /// 选择窗体的地址
        /// </summary>
        public string DefaultSelectorPage { get; set; }

        /// <summary>
        /// 是否缓存选择窗体
        /// </summary>
        public bool? DefaultCacheSelectorPage { get; set; }

        /// <summary>
        /// 值字段
        /// </summary>
        public string DefaultDataField { get; set; }

        /// <summary>
        /// 显示字段
        /// </summary>
        public string DefaultDisplayField { get; set; }
        #endregion

        #region 所属控件
        /// <summary>
        /// The edit that uses this selector (in a grid, the column's latest editor).
        /// </summary>
        public XWSelectorEdit OwningEdit { get; internal set; }

        /// <summary>
        /// The grid column that uses this selector; null for a stand-alone edit.
        /// </summary>
        public XWSelectorColumn OwningColumn { get; internal set; }

        /// <summary>
        /// The grid of OwningColumn; null for a stand-alone edit.
        /// </summary>
        public XWGrid OwningGrid { get; internal set; }
        #endregion

        #region 处理
        protected virtual void Initialize()
        {
        }

        protected virtual void DoAfterDataBind()
        {
        }

        protected virtual void DoEnterPress(EnterPressEventArgs e)
        {
        }

        protected virtual void DoButtonClick()
        {
        }

        /// <summary>
        /// Called when the user has picked a row; returns the data taken from it.
        /// </summary>
        protected virtual object DoSelectorSelected(SelectorSelectedEventArgs e)
        {
            return null;
        }

        internal void InitializeInternal()
        {
            this.Initialize();
        }

        internal void DoAfterDataBindInternal()
        {
            this.DoAfterDataBind();
        }

        internal void InternalEnterPress(EnterPressEventArgs e)
        {
            this.DoEnterPress(e);
        }

        internal void InternalButtonClick()
        {
            this.DoButtonClick();
        }

        /// <summary>
        /// Hands the selection to DoSelectorSelected, then tells the column (in a grid) or the
        /// edit that the selection is done (their SelectorNotify).
        /// </summary>
        internal void InternalSelectorSelected(SelectorSelectedEventArgs e)
        {
            this.DoSelectorSelected(e);
            if (this.OwningColumn != null)
            {
                this.OwningColumn.RaiseSelectorNotify(EventArgs.Empty);
            }
            else if (this.OwningEdit != null)
            {
                this.OwningEdit.RaiseSelectorNotify(EventArgs.Empty);
            }
        }
        #endregion
    }
}
