/*
 * Hosts opened pages as tabs of an inner MDIPageControl and registers itself as PageManager's MDI
 * panel when constructed. Opening goes through InternalShowPage or ShowForm, which activate or
 * replace a matching page or else build a TabPage, and a form is added only once its context data
 * has loaded. The forms list keeps opening order, and the tabs dictionary maps each form to its
 * tab; both are updated together on load, replacement and close. A form's Closed event is what
 * removes its tab. A change of selected tab makes the selected form PageManager's current MDI form
 * and then raises PageSelecting.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Galbenia.Collections;
using Galbenia.Net;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 以多页方式显示页面的面板：每个页面是内部 MDIPageControl 的一个选项卡页。
    /// 创建时登记为 PageManager 的 MDI 面板，PageManager.ShowPage 等经它打开页面。
    /// 模板的 "InnerControl" 是放置内部页面控件的 ContentControl。
    /// </summary>
    [TemplatePart(Name = "InnerControl", Type = typeof(ContentControl))]
    public class MDIPanel : Control, IMDIPanel
    {
        /// <summary>
        /// Created in the constructor so it exists before the template applies; Initialize later
        /// places it into the ContentControl host.
        /// </summary>
        private MDIPageControl pageControl;
        private Dock tabHeaderPosition = Dock.Top;
        /// <summary>
        /// Open forms in the order they were added; a replaced form keeps its slot.
        /// </summary>
        private List<Form> forms = new List<Form>();
        /// <summary>
        /// Maps each open form to its tab page and is kept in step with forms; lookups from tab to
        /// form scan the values.
        /// </summary>
        private Dictionary<Form, TabPage> tabs = new Dictionary<Form, TabPage>();

        public MDIPanel()
        {
            DefaultStyleKey = typeof(MDIPanel);
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalAlignment = VerticalAlignment.Stretch;
            IsTabOnEnter = false;

            // 页面可以在模板应用之前打开：页面控件先收下选项卡页，它的模板应用时再生成选项卡
            pageControl = new MDIPageControl();
            pageControl.TabHeaderPosition = tabHeaderPosition;
            pageControl.TabClose += PageControl_TabClose;
            pageControl.Selected += PageControl_Selected;
            // A panel constructed later takes over this registration; Dispose clears it only while
            // this panel still holds it.
            PageManager.MDIPanelInstance = this;
        }

        protected override void Initialize()
        {
            base.Initialize();
            // If the inner element is not a ContentControl, the page control is not placed
            // anywhere here.
            ContentControl host = innerElement as ContentControl;
            if (host != null)
            {
                host.Content = pageControl;
            }
        }

        protected override void Dispose()
        {
            pageControl.TabClose -= PageControl_TabClose;
            pageControl.Selected -= PageControl_Selected;
            // The identity check keeps this from clearing a registration that a later panel has
            // taken over.
            if (PageManager.HasMDIPanel && PageManager.MDIPanelInstance == this)
            {
                PageManager.MDIPanelInstance = null;
            }
            base.Dispose();
        }

        /// <summary>
        /// 选中一个页面时发生；SelectingForm 是选中的页面
        /// </summary>
        public event EventHandler<PageSelectingEventArgs> PageSelecting;

        /// <summary>
        /// 设置时打开该路径的页面（已打开时激活它）
        /// </summary>
        public string ShowPage
        {
            get { return ActiveForm != null ? ActiveForm.Url : null; }
            // Default target with null parameters matches any open page on that path, so setting
            // the same path again only reselects that page.
            set { ((IMDIPanel)this).InternalShowPage(value, null, null, MDITarget.Default); }
        }

        /// <summary>
        /// 之后打开的页面的选项卡头是否显示关闭按钮
        /// </summary>
        public bool ShowPageAllowClose { get; set; } = true;

        /// <summary>
        /// 已打开页面的选项卡头是否显示关闭按钮
        /// </summary>
        public bool ShowCloseButton
        {
            get { return showCloseButton; }
            set
            {
                showCloseButton = value;
                // The TabPage is updated even when its TabItem is still null, so tabs whose item
                // has not been generated yet are covered too.
                foreach (TabPage tab in tabs.Values)
                {
                    tab.ShowCloseButton = value;
                    if (tab.TabItem != null)
                    {
                        tab.TabItem.ShowCloseButton = value;
                    }
                }
            }
        }

        private bool showCloseButton = true;

        /// <summary>
        /// 选项卡头的停靠位置；ImageTop 时选项卡头显示图片在上的标题
        /// </summary>
        public Dock TabHeaderPosition
        {
            get { return tabHeaderPosition; }
            set
            {
                tabHeaderPosition = value;
                pageControl.TabHeaderPosition = value;
            }
        }

        #region IMDIPanel 成员

        /// <summary>
        /// Default 时已打开相同页面（路径和参数都相同）则激活它，否则新开一页；Blank 总是新开一页
        /// </summary>
        Form IMDIPanel.InternalShowPage(string url, IHashObject pageParams, IHashObject formParams, MDITarget target)
        {
            // Example: opening the same url twice with equal params under Default returns the
            // first form and only selects its tab, while Blank creates a second tab.
            if (target == MDITarget.Default)
            {
                Form opened = FindForm(url, pageParams);
                if (opened != null)
                {
                    ActiveForm = opened;
                    return opened;
                }
            }
            // ShowForm may defer adding the form until its context data loads, so the returned
            // form may not appear in Forms yet.
            Form form = PageManager.CreateForm(url, pageParams, formParams);
            ShowForm(form, new MDIVisualState { Target = target });
            return form;
        }

        /// <summary>
        /// 重新载入路径相同（给出参数时参数也相同）的已打开页面；没有打开时打开它
        /// </summary>
        void IMDIPanel.InternalRefreshPage(string url, IHashObject pageParams)
        {
            // When no page matches, the page is opened as ShowPage would open it.
            if (FindForm(url, pageParams) == null)
            {
                ((IMDIPanel)this).InternalShowPage(url, pageParams, null, MDITarget.Default);
                return;
            }
            // Iterates over a copy because replacing a form writes into forms, which would break
            // enumeration of the live list.
            foreach (Form form in forms.ToArray())
            {
                if (IsSamePage(form, url, pageParams))
                {
                    // Each match is rebuilt with its own page parameters, so a null pageParams
                    // refreshes every page on that url.
                    RefreshForm(form, url, form.PageParams);
                }
            }
        }

        /// <summary>
        /// 用新建的页面替换已打开的页面，选项卡不变
        /// </summary>
        public void RefreshForm(Form oldForm, string url, IHashObject pageParams)
        {
            // A form that is not shown in this panel is ignored.
            if (!tabs.ContainsKey(oldForm))
                return;
            // The new form keeps the old form's form parameters.
            ReplaceForm(oldForm, PageManager.CreateForm(url, pageParams, oldForm.FormParams));
        }

        /// <summary>
        /// 窗体载入后在 oldForm 的选项卡中取代它并激活
        /// </summary>
        private void ReplaceForm(Form oldForm, Form form)
        {
            // oldForm must have a tab: RefreshForm checks tabs, and ShowForm passes a form found
            // in forms, which is kept in step with tabs.
            TabPage tab = tabs[oldForm];
            WebServiceSucceedEventHandler onLoaded = delegate
            {
                // 选中的选项卡再次选中时不触发 Selected：替换后的页面在下面直接成为当前的 MDI 页面
                bool wasSelected = pageControl.SelectedTab == tab;
                form.InternalInitialize();
                // Closed is unhooked before NotifyFormExit, so nothing the old form raises from
                // here on removes the tab that the new form takes over.
                oldForm.Closed -= Form_Closed;
                oldForm.NotifyFormExit();
                int index = forms.IndexOf(oldForm);
                // Replacing in place keeps the page's position in Forms.
                forms[index] = form;
                tabs.Remove(oldForm);
                tabs[form] = tab;
                form.Closed += Form_Closed;
                if (tab.TabItem != null)
                {
                    pageControl.RemoveTabItemContent(tab.TabItem);
                }
                tab.Content = form;
                pageControl.InitTab(tab);
                tab.Caption = form.Title;
                ActiveForm = form;
                if (wasSelected)
                {
                    PageManager.SetCurrentMDIForm(form);
                }
            };
            // A false result means the callback was not taken, so the swap runs here at once; with
            // true the old form stays in place until the callback runs.
            if (!form.CheckGetContextDataFromServer(onLoaded))
            {
                onLoaded();
            }
        }

        /// <summary>
        /// 在新的选项卡页中显示窗体并激活它；Default 时已打开相同页面（路径和参数都相同）则在它的选项卡中取代它。
        /// 窗体载入后才加入面板，载入失败的窗体不留在面板中
        /// </summary>
        public void ShowForm(Form form, MDIVisualState visualState)
        {
            // 没有页面参数的窗体与同一路径的任一页面相同，如同不给参数的 ShowPage
            Form opened = visualState.Target == MDITarget.Default ? FindForm(form.Url, form.PageParams.Count == 0 ? null : form.PageParams) : null;
            if (opened != null)
            {
                ReplaceForm(opened, form);
                return;
            }
            TabPage tab = new TabPage();
            tab.Caption = form.Title;
            // This affects only the tab being created; ShowCloseButton is what updates tabs that
            // are already open.
            tab.ShowCloseButton = ShowPageAllowClose;
            // MDIPageControl 据此判断选项卡头是否按 ImageTop 显示
            tab.Tag = this;
            // The form is registered in tabs before AddTabPage, so the ActiveForm setter can find
            // its tab and select it.
            WebServiceSucceedEventHandler onLoaded = delegate
            {
                forms.Add(form);
                tabs[form] = tab;
                form.Closed += Form_Closed;
                form.InternalInitialize();
                tab.Content = form;
                tab.Caption = form.Title;
                pageControl.AddTabPage(tab);
                ActiveForm = form;
            };
            if (!form.CheckGetContextDataFromServer(onLoaded))
            {
                onLoaded();
            }
        }

        /// <summary>
        /// Returns false without changing the selection when no page matches; a null pageParams
        /// matches any page on the url.
        /// </summary>
        public bool ActivateForm(string url, IHashObject pageParams)
        {
            Form form = FindForm(url, pageParams);
            if (form == null)
                return false;
            ActiveForm = form;
            return true;
        }

        public int PageCount
        {
            get { return forms.Count; }
        }

        public Form[] Forms
        {
            // Returns a copy, so callers may close forms while iterating over it.
            get { return forms.ToArray(); }
        }

        /// <summary>
        /// 选中的选项卡中的窗体；设置时选中该窗体的选项卡
        /// </summary>
        public Form ActiveForm
        {
            get
            {
                // Reverse lookup by scanning the dictionary; gives null when no tab is selected or
                // the selected tab belongs to no form here.
                TabPage tab = pageControl.SelectedTab;
                foreach (KeyValuePair<Form, TabPage> pair in tabs)
                {
                    if (pair.Value == tab)
                    {
                        return pair.Key;
                    }
                }
                return null;
            }
            set
            {
                TabPage tab;
                // A null or unknown form is ignored, and the selection stays as it was.
                if (value != null && tabs.TryGetValue(value, out tab))
                {
                    pageControl.SelectedTab = tab;
                }
            }
        }

        #endregion

        private Form FindForm(string url, IHashObject pageParams)
        {
            // Returns the earliest-opened match, since forms keeps opening order.
            foreach (Form form in forms)
            {
                if (IsSamePage(form, url, pageParams))
                {
                    return form;
                }
            }
            return null;
        }

        /// <summary>
        /// 路径相同，且未给出参数或参数相等
        /// </summary>
        private static bool IsSamePage(Form form, string url, IHashObject pageParams)
        {
            // Example: a page opened with params {id=1} matches (url, null) and (url, {id=1}), but
            // not (url, {id=2}).
            return form.Url == url && (pageParams == null || pageParams.Equals(form.PageParams));
        }

        /// <summary>
        /// 单击选项卡头的关闭按钮：关闭窗体，窗体关闭后再移除选项卡
        /// </summary>
        private void PageControl_TabClose(object sender, TabCloseEventArgs e)
        {
            // Only the form is closed here; its tab is removed in Form_Closed, so the tab stays if
            // Close does not raise Closed.
            foreach (KeyValuePair<Form, TabPage> pair in tabs)
            {
                if (pair.Value == e.Tab)
                {
                    pair.Key.Close();
                    // The loop must stop right after Close, because Form_Closed may remove an
                    // entry from tabs, and continuing the enumeration could then throw.
                    break;
                }
            }
        }

        /// <summary>
        /// 选中的选项卡改变：选中的页面成为当前的 MDI 页面，再触发 PageSelecting
        /// </summary>
        private void PageControl_Selected(object sender, EventArgs e)
        {
            // When no form owns the selected tab, PageManager is still given null, but
            // PageSelecting is not raised.
            Form form = ActiveForm;
            PageManager.SetCurrentMDIForm(form);
            EventHandler<PageSelectingEventArgs> handler = PageSelecting;
            if (handler != null && form != null)
            {
                handler(this, new PageSelectingEventArgs(form));
            }
        }

        private void Form_Closed(object sender, EventArgs e)
        {
            Form form = (Form)sender;
            // Unsubscribing first means a repeated Closed from the same form does nothing further.
            form.Closed -= Form_Closed;
            TabPage tab;
            if (tabs.TryGetValue(form, out tab))
            {
                tabs.Remove(form);
                pageControl.RemoveTabItem(tab.TabItem);
                pageControl.RemoveTabPage(tab);
            }
            // Done outside the check, so forms is cleaned up even if tabs no longer held the
            // entry.
            forms.Remove(form);
        }
    }
}
