/*
 * A selector edit control that hands most of its behaviour to an XWSelector, created lazily from
 * TypeName through XWSelectorManager and cached. Initialize fills only the settings still unset
 * from that selector's defaults, while a TypeName change drops the selector and resets every
 * setting. Enter presses, button clicks and selections reach the selector before the base
 * handling. When a selection comes from a base-info selector page, the grid's page and row
 * position is saved through DataServiceProxy.
 */
using System;
using System.Collections.Generic;
using Galbenia.Windows.Common;
using Galbenia.Web.Script.Proxy;
using Galbenia.Collections;

namespace Galbenia.Windows.Controls
{
    public class XWSelectorEdit : SelectorEdit, IControlRendering, IControlAfterDataBind
    {
        /// <summary>
        /// Pages of this kind have their selected row and parent id stored in the saved position.
        /// </summary>
        public interface IXWBaseInfoSelectorPage : IBaseInfoSelectorPage
        {
            XWGrid XWGrid { get; }
        }

        /// <summary>
        /// Same shape as the interface above, but for these pages the saved parid is empty and
        /// selectIndex is -1.
        /// </summary>
        public interface IXWBaseInfoExSaveSelectorPage : IBaseInfoSelectorPage
        {
            XWGrid XWGrid { get; } 
        }

        /// <summary>
        /// Backing cache for Selector; null means the next read builds a new one from TypeName.
        /// </summary>
        private XWSelector selector;

        public string TypeNameID
        {
            get;
            set;
        }
        public object Params { get; set; }

        protected override void Initialize()
        {
            // Reading Selector here creates it, so TypeName must already be set or CreateSelector
            // throws.
            XWSelector selector = Selector;
            if (!this.AutoFocusNext.HasValue)
            {
                this.AutoFocusNext = selector.DefaultAutoFocusNext;
            }
            if (this.Params == null)
            {
                this.Params = selector.DefaultParams;
            }

            CheckInitFromSelector();

            if (this.SelectorPageActionType == null)
            {
                this.SelectorPageActionType = selector.DefaultSelectorPageActionType;
            }
            if (string.IsNullOrEmpty(this.SelectorPage))
            {
                this.SelectorPage = selector.DefaultSelectorPage;
            }
            if (!this.CacheSelectorPage.HasValue)
            {
                if (selector.DefaultCacheSelectorPage.HasValue)
                    this.CacheSelectorPage = selector.DefaultCacheSelectorPage;
            }

            base.Initialize();
        }

        /// <summary>
        /// Unlike Initialize, this overwrites every setting, including ones set on purpose, with
        /// the new selector's defaults.
        /// </summary>
        protected override void DoTypeNameChanged()
        {
            base.DoTypeNameChanged();
            // Clearing the cache first makes the Selector read below build a selector for the new
            // TypeName instead of returning the old one.
            this.selector = null;
            this.Value = null;
            XWSelector selector = Selector;
            this.AutoFocusNext = selector.DefaultAutoFocusNext;
            this.Params = selector.DefaultParams;
            this.SelectorPageActionType = selector.DefaultSelectorPageActionType;
            this.SelectorPage = selector.DefaultSelectorPage;
            this.CacheSelectorPage = selector.DefaultCacheSelectorPage;
        }

        /// <summary>
        /// Fills DataField and DisplayField only when empty. It runs both in Initialize and after
        /// data binding, so fields that are still empty at binding time also get defaults.
        /// </summary>
        private void CheckInitFromSelector()
        {
            if (string.IsNullOrEmpty(this.DataField))
            {
                this.DataField = this.Selector.DefaultDataField;
            }
            if (string.IsNullOrEmpty(this.DisplayField))
            {
                this.DisplayField = this.Selector.DefaultDisplayField;
            }
        }

        void IControlAfterDataBind.DoAfterDataBind()
        {
            CheckInitFromSelector();
            this.Selector.DoAfterDataBindInternal();
        }

        void IControlRendering.DoRendering()
        {
            Selector.InitializeInternal();
        }

        public XWSelector Selector
        {
            // Creates the selector once per TypeName and sets OwningEdit so the selector can reach
            // back to this edit. The internal setter does not set OwningEdit.
            get
            {
                if (this.selector == null)
                {
                    this.selector = XWSelectorManager.CreateSelector(this.TypeName);
                    this.selector.OwningEdit = this;
                }
                return this.selector;
            }
            internal set
            {
                this.selector = value;
            }
        }

        protected internal override void InternalDoEnterPress(EnterPressEventArgs e)
        {
            // The selector handles the key first, then the base behaviour runs.
            this.Selector.InternalEnterPress(e);
            base.InternalDoEnterPress(e);
        }

        protected override void DoButtonClick()
        {
            this.Selector.InternalButtonClick();
            base.DoButtonClick();
        }

        

        protected override void DoSelectorSelected(SelectorSelectedEventArgs e)
        {
            // The tag carries AutoFocusNext to the selector, and counts as true when the setting
            // was never given.
            e.Tag = this.AutoFocusNext.HasValue ? this.AutoFocusNext.Value : true;
            this.Selector.InternalSelectorSelected(e);
            

            #region 记录当前位置操作
            // The position is recorded only for pages implementing one of the two grid interfaces,
            // and only when the client setting is on and the user has not run a search.
            if (((SelectorEventArgs)e).Form.Action is IXWBaseInfoSelectorPage
                || ((SelectorEventArgs)e).Form.Action is IXWBaseInfoExSaveSelectorPage)
            {
                if (XWClientSettings.RecordBaseInfoSelector
                    && !((IBaseInfoSelectorPage)((SelectorEventArgs)e).Form.Action).HasSearched)
                {
                    
                    bool isXWBaseInfoExSaveSelectorPage = false;

                    XWGrid grid = null;
                    if (((SelectorEventArgs)e).Form.Action is IXWBaseInfoSelectorPage)
                    {
                        grid = ((IXWBaseInfoSelectorPage)((SelectorEventArgs)e).Form.Action).XWGrid;
                    }
                    else if (((SelectorEventArgs)e).Form.Action is IXWBaseInfoExSaveSelectorPage)
                    {
                        grid = ((IXWBaseInfoExSaveSelectorPage)((SelectorEventArgs)e).Form.Action).XWGrid;
                        isXWBaseInfoExSaveSelectorPage = true;
                    }

                    if (grid == null)
                    {
                        throw new InvalidOperationException("XWGrid不能为空");
                    }
                    string parField = ((IBaseInfoSelectorPage)((SelectorEventArgs)e).Form.Action).ParentIdParam;
                    
                    IDictionary<string, object> dict = grid.SelectedRowData;
                    // With no parent field the parent id is empty. Otherwise it comes from the
                    // selected row, and a null value becomes "".
                    string parId = string.IsNullOrEmpty(parField) ? "" : ((string)dict[parField] ?? "");
                    DataServiceProxy svr = new DataServiceProxy();

                    HashObject obj = new HashObject();
                    // Key is the page's TypeName plus the URL up to its first dot with slashes
                    // turned into dots. For example, "Goods" with "Base/GoodsSelect.aspx" gives
                    // "Goods.Base.GoodsSelect".
                    obj["form"] = ((IBaseInfoSelectorPage)((SelectorEventArgs)e).Form.Action).TypeName + "." + ((SelectorEventArgs)e).Form.Url.Substring(0, ((SelectorEventArgs)e).Form.Url.IndexOf('.')).Replace('/', '.');
                    // Only the first id of a comma list is kept: "12,7" gives "12".
                    obj["parid"] = isXWBaseInfoExSaveSelectorPage ? "" : parId.Split(',')[0];
                    // Without a pager the page index is stored as 0.
                    obj["pageIndex"] = grid.HasPager ? grid.Pager.PageIndex : 0;
                    obj["selectIndex"] = isXWBaseInfoExSaveSelectorPage ? -1 : grid.SelectedRowIndex;
                    obj["parentField"] = parField;
                    obj["pageSize"] = grid.PagerPageSize;

                    HashObjectList objlist = new HashObjectList();
                    // One entry per grid layer with its parent id and paging. The list stays empty
                    // when the grid has no layer info.
                    if (grid.LayerInfoList != null)
                    {
                        foreach (XWGrid.LayerInfo l in grid.LayerInfoList)
                        {
                            HashObject h = new HashObject();
                            h["ParentId"] = l.ParentId;
                            h["PageSize"] = l.PageSize;
                            h["PageIndex"] = l.PageIndex;
                            objlist.Add(h);
                        }
                    }

                    obj["layerinfoList"] = objlist;
                    
                    svr.SaveSelectorConfig(obj);
                }
            }
            #endregion
            // The base selection handling runs last, after the selector and the position
            // recording.
            base.DoSelectorSelected(e);
        }

        public event EventHandler SelectorNotify;

        internal void RaiseSelectorNotify(EventArgs e)
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a null invocation.
            EventHandler d = this.SelectorNotify;
            if (d != null)
            {
                d(this, e);
            }
        }

        /// <summary>
        /// Parses "key=value" pairs split by commas into a hash object, trimming each part. For
        /// example, "a=1, b , c=x=y" gives a="1", b="" and c="x", since text after a second '=' is
        /// dropped. A later duplicate key overwrites an earlier one, and null or empty input gives
        /// an empty object.
        /// </summary>
        public static IHashObject ParseParams(object paramsStr)
        {
            IHashObject hObj = new HashObject();
            string par = paramsStr == null ? null : paramsStr.ToString();
            if (!string.IsNullOrEmpty(par))
            {
                string[] paras = par.Split(',');
                foreach (string s in paras)
                {
                    string t = s.Trim();
                    if (!string.IsNullOrEmpty(t))
                    {
                        string[] ps1 = t.Split('=');
                        string key = ps1[0].Trim();
                        string value = ps1.Length >= 2 ? ps1[1].Trim() : string.Empty;
                        hObj[key] = value;
                    }
                }
            }
            return hObj;
        }
    }
}
