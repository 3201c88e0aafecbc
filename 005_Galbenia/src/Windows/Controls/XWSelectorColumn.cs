/*
 * Grid column that edits values through a selector chosen by TypeName. The selector is created
 * lazily, on first access to Selector, from TypeName, and is bound back to this column and its
 * grid. So TypeName must be set before Initialize runs or any edit is created. Initialize fills
 * any unset Params, page action type, page, data field and display field from the selector's
 * defaults. Every editing control is linked to that same selector.
 */
using Galbenia.Collections;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.IxveRix.Common;

namespace Galbenia.Windows.Controls
{
    public class XWSelectorColumn : SelectorColumn
    {
        /// <summary>
        /// Cached selector; it stays null until the Selector getter first runs.
        /// </summary>
        private XWSelector selector;

        #region TypeName

        private string _typeName;
        /// <summary>
        /// 获取或设置基础信息的类型名字
        /// </summary>
        public string TypeName
        {
            get { return _typeName; }
            set { _typeName = value; }
        }

        #endregion

        #region Params

        private object _params;
        /// <summary>
        /// 获取或设置传入基础信息带入窗体的参数
        /// </summary>
        public object Params
        {
            get { return _params; }
            set { _params = value; }
        }

        #endregion

        protected override void Initialize()
        {
            // Reading Selector here creates it if it does not exist yet.
            XWSelector selector = this.Selector;

            // 获取默认值
            if (this.Params == null)
            {
                this.Params = selector.DefaultParams;
            }

            //获取HandlePage
            if (this.SelectorPageActionType == null)
            {
                this.SelectorPageActionType = selector.DefaultSelectorPageActionType;
            }

            // 获取SelectorPage
            if (string.IsNullOrEmpty(this.SelectorPage))
            {
                this.SelectorPage = selector.DefaultSelectorPage;
            }

            // 获取DataField
            if (string.IsNullOrEmpty(this.DataField))
            {
                this.DataField = selector.DefaultDataField;
            }

            // 获取DisplayField
            if (string.IsNullOrEmpty(this.DisplayField))
            {
                this.DisplayField = selector.DefaultDisplayField;
            }

            // Defaults are applied before base.Initialize, so the base sees the filled-in values.
            base.Initialize();
        }




        protected override EditBase CreateEditingControl()
        {
            XWSelectorEdit edit = new XWSelectorEdit();
            this.InitSelectorEdit(edit);
            return edit;
        }



        protected override void InitSelectorEdit(SelectorEdit edit)
        {
            // The base setup runs first, then the edit receives this column's TypeName.
            base.InitSelectorEdit(edit);
            ((TextEditBase)edit).TypeName = this.TypeName;

            // Only an XWSelectorEdit is linked. The shared selector's OwningEdit points at
            // whichever edit was initialised last.
            if (edit is XWSelectorEdit)
            {
                XWSelectorEdit xEdit = (XWSelectorEdit)edit;
                this.Selector.OwningEdit = xEdit;
                xEdit.Selector = this.Selector;
            }
        }

        public XWSelector Selector
        {
            get
            {
                if (selector == null)
                {
                    // Both owners are set once, at creation, and the grid cast requires the owning
                    // grid to be an XWGrid.
                    selector = XWSelectorManager.CreateSelector(this.TypeName);
                    selector.OwningColumn = this;
                    selector.OwningGrid = (XWGrid)this.OwningGrid;
                }
                return selector;
            }
        }

        #region Notify

        /// <summary>
        /// 当选择完毕之后发生
        /// </summary>
        public event System.EventHandler SelectorNotify;

        /// <summary>
        /// 引发SelectorNotify事件
        /// </summary>
        /// <param name="e">事件参数</param>
        internal void RaiseSelectorNotify(System.EventArgs e)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot leave a null to invoke.
            System.EventHandler handler = this.SelectorNotify;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion

    }//XWSelectorColumn
}
