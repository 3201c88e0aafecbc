/*
 * Pages rows into a DataGrid target. If DataSource is an in-memory IList, each page is sliced out
 * on the client; if it is a ServerPagerInfo, each page is requested by pager ID through a
 * DataServiceProxy. Every kind of navigation ends in GotoPage: the numeric, previous and next
 * buttons, the go-to box, PageIndex, and the Refresh, RefreshPage, RefreshState, RefreshSort and
 * RefreshFilter families. GotoPage raises PageIndexChanging, gets the rows and then calls
 * DoPageIndexChanged to hand them to the grid and redraw the template parts. The reason for the
 * next server load is held in refreshAction, together with lastQueryParams, lastOrders, lastFilter
 * and lastState; LoadPage turns these into request arguments and resets the action. Summary totals
 * and full report data are fetched through separate service calls.
 */
namespace Galbenia.Windows.Controls {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Galbenia.Collections;
    using Galbenia.Net;
    using Galbenia.Web.Script.Proxy;
    using Galbenia.Windows.Controls.Primitives;
    using Galbenia.Windows.Resources;
    using ButtonBase = System.Windows.Controls.Primitives.ButtonBase;

    [TemplatePart(Name = DATAPAGER_elementSummaryTextBlock, Type = typeof(TextBlock))]
    [TemplatePart(Name = DATAPAGER_elementNumericButtonPanel, Type = typeof(Panel))]
    [TemplatePart(Name = DATAPAGER_elementGotoPageTextBox, Type = typeof(TextBox))]
    [TemplatePart(Name = DATAPAGER_elementPreviousPageButton, Type = typeof(ButtonBase))]
    [TemplatePart(Name = DATAPAGER_elementNextPageButton, Type = typeof(ButtonBase))]
    [TemplateVisualState(Name = DATAPAGER_stateNormal, GroupName = DATAPAGER_groupCommon)]
    [TemplateVisualState(Name = DATAPAGER_stateDisabled, GroupName = DATAPAGER_groupCommon)]
    public class DataPager: Control, IFormInject {
        /// <summary>
        /// Part and state names the control template must use. The attributes on the class and the
        /// GetTemplateChild calls in OnApplyTemplate look up parts by these exact strings.
        /// </summary>
        private const string DATAPAGER_elementSummaryTextBlock = "SummaryTextBlock";
        private const string DATAPAGER_elementGotoPageTextBox = "GotoPageTextBox";
        private const string DATAPAGER_elementNextPageButton = "NextPageButton";
        private const string DATAPAGER_elementNumericButtonPanel = "NumericButtonPanel";
        private const string DATAPAGER_elementPreviousPageButton = "PreviousPageButton";
        private const string DATAPAGER_groupCommon = "CommonStates";
        private const string DATAPAGER_stateNormal = "Normal";
        private const string DATAPAGER_stateDisabled = "Disabled";
        /// <summary>
        /// Template parts found in OnApplyTemplate. Each is null until a template is applied or
        /// when the template lacks that part, so most uses check for null first.
        /// </summary>
        private TextBlock _summaryTextBlock;
        private Panel _gotoPagePanel;
        private TextBox _gotoPageTextBox;
        /// <summary>
        /// Created on the first call to ShowHintBox and reused for both text boxes; HideHintBox
        /// does nothing while it is still null.
        /// </summary>
        private Galbenia.Windows.Common.HintBox hintBox;
        private ButtonBase _nextPageButton;
        private ButtonBase _prevPageButton;
        private ButtonBase _refreshButton;
        /// <summary>
        /// Read from the resources of the template's "Root" grid and given to every PageButton that
        /// UpdateButtons creates.
        /// </summary>
        private Style numericButtonStyle;
        private Panel _numericButtonPanel;
        private Panel _pageSizePanel;
        private TextBox _pageSizeTextBox;
        /// <summary>
        /// Cached owning form. It is filled either by IFormInject.SetForm or lazily through the ref
        /// argument in the Form getter.
        /// </summary>
        private Form form;
        /// <summary>
        /// The grid that receives each page of rows. Nearly every step checks it for null, and with
        /// no target GotoPage fetches no data.
        /// </summary>
        private DataGrid target;
        /// <summary>
        /// Server-side pager identifier copied from ServerPagerInfo.PagerId. It is the first
        /// argument of every GetPagerDataEx, SetQueryState and GetPagerSummary call.
        /// </summary>
        private string id;
        private bool showAll;
        /// <summary>
        /// Total number of rows across all pages. It drives PageCount through UpdatePageCount.
        /// </summary>
        private int itemCount;
        /// <summary>
        /// Sort, filter and state from the last RefreshSort, RefreshFilter or RefreshState call.
        /// They are kept between loads so later server requests can resend them.
        /// </summary>
        private IList lastOrders;
        private IHashObject lastFilter;
        private object lastState;
        /// <summary>
        /// Created lazily by the Service getter and shared by page and report loads.
        /// </summary>
        private DataServiceProxy service;
        /// <summary>
        /// True from the start of LoadPage until either of its callbacks runs. While it is set,
        /// LoadPage drops new requests and the page-size box refuses edits.
        /// </summary>
        private bool isLoading;
        /// <summary>
        /// Why the next server load is happening; LoadPage reads it to choose the request
        /// arguments. The Refresh, sort, filter and state methods set it, and LoadPage resets it to
        /// None.
        /// </summary>
        private RefreshAction refreshAction;
        /// <summary>
        /// Set by the first lazy load. The next deferred InvokeAction then focuses the grid only if
        /// it has records, and clears this flag.
        /// </summary>
        private bool isFirstSettingTargetFocusIfLazyLoading;
        /// <summary>
        /// Raised only while OnPageSizePropertyChanged runs. It stops RaisePageIndexChanging from
        /// saving the grid's items a second time with the new page size, after they were already
        /// saved with the old one.
        /// </summary>
        private bool isPageSizeChanging;

        private Button refreshSummaryButton;

        private bool autoFocus;
        private bool showRefreshButton;
        private bool showPageSize;
        /// <summary>
        /// Zero-based current page; -1 means no page has been shown. DoPageIndexChanged,
        /// ResetPageIndex and Init write it directly. The public PageIndex setter instead goes
        /// through GotoPage.
        /// </summary>
        private int pageIndex;
        /// <summary>
        /// Accumulated query parameters sent on QueryParams and StateWithQueryParams loads.
        /// DoBeforeRefresh merges into this same object, so keys are added or overwritten but never
        /// removed.
        /// </summary>
        private IHashObject lastQueryParams;
        /// <summary>
        /// False while a ServerPagerInfo with DelayQuery has skipped its first query. Until
        /// DataLoaded or RefreshState with parameters sets it back, SetIsLoading keeps the pager
        /// disabled and SetQueryState is asked not to return data.
        /// </summary>
        private bool isQueryLoaded;
        private bool autoDisableFormWhenLoading;

        /// <summary>
        /// Lets the grid read or override the pending refresh reason before the next LoadPage
        /// consumes it.
        /// </summary>
        internal RefreshAction PageRefreshAction {
            get { return this.refreshAction; }
            set { this.refreshAction = value; }
        }

        public DataPager() {
            this.DefaultStyleKey = typeof(DataPager);
            this.IsEnabledChanged += this.OnDataPagerIsEnabledChanged;
            this.AutoFocus = true;
            this.ShowRefreshButton = true;
            this.ShowPageSize = true;
            this.ChangePageIndex = true;
            // -1 marks "no page yet", so the first RaisePageIndexChanging returns early: no event
            // is raised and no items are saved.
            this.pageIndex = -1;
            this.lastQueryParams = new HashObject();
            // Starts true, so only a delayed first query (see GotoPage) can leave the pager
            // waiting for its first real load.
            this.isQueryLoaded = true;
            // The default comes from client settings; DisableOwningForm and RefreshSummary read it
            // for each load.
            this.autoDisableFormWhenLoading = Common.ClientSettings.GridPagerDefaultAutoDisableFormWhenLoading;
        }

        /// <summary>
        /// Raised by GotoPage before any rows are fetched. Setting Cancel stops the navigation. The
        /// same args are then passed to the grid's own handler, so either side can cancel.
        /// </summary>
        public event EventHandler<CancelEventArgs> PageIndexChanging;

        /// <summary>
        /// Raised at the end of DoPageIndexChanged after the grid has its rows. For server pages
        /// this happens inside the service callback, not during the GotoPage call.
        /// </summary>
        public event EventHandler PageIndexChanged;

        public int ItemCount {
            get { return this.itemCount; }
            private set { this.itemCount = value; }
        }

        /// <summary>
        /// An IList selects client paging and a ServerPagerInfo selects server paging. Null clears
        /// the pager, and any other type makes the change callback throw InvalidOperationException.
        /// </summary>
        public object DataSource {
            get { return this.GetValue(DataSourceProperty); }
            set { this.SetValue(DataSourceProperty, value); }
        }

        public Form Form {
            get { return Common.UIUtils.GetForm(this, ref this.form); }
        }

        void IFormInject.SetForm(Form form) {
            this.form = form;
        }

        /// <summary>
        /// The setter only touches the summary button when the grid shows a refresh button and the
        /// template has already been applied. Otherwise OnApplyTemplate sets that button's
        /// visibility later.
        /// </summary>
        internal DataGrid Target {
            get { return this.target; }
            set {
                this.target = value;
                if (value != null && value.PagerShowRefreshButton && this.refreshSummaryButton != null) {
                    this.refreshSummaryButton.Visibility = value.PagerShowSummaryButton
                        ? Visibility.Visible
                        : Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Name of another DataGrid on the same form. When set, OnApplyTemplate makes this pager
        /// track that grid's width, and the refresh button and page-size panel are hidden.
        /// </summary>
        public string Follow {
            get;
            set;
        }

        internal string ID {
            get { return this.id; }
            private set { this.id = value; }
        }

        internal bool IsMemoryPager {
            get;
            private set;
        }

        /// <summary>
        /// Returns the live dictionary that DoBeforeRefresh merges into, so callers that change it
        /// also change what the next query sends.
        /// </summary>
        public IHashObject QueryParams {
            get { return this.lastQueryParams; }
            private set {
                //防止查询过程中查询条件被清空
                if (value != null) {
                    this.lastQueryParams = value;
                }
            }
        }

        public IHashObject DataSourceSettings {
            get;
            private set;
        }

        /// <summary>
        /// Set from ServerPagerInfo and afterwards from each server result that carries a non-null
        /// "queryState"; a null value leaves the previous state in place.
        /// </summary>
        public object QueryState {
            get;
            private set;
        }

        public bool AutoFocus {
            get { return this.autoFocus; }
            set { this.autoFocus = value; }
        }

        public bool AutoDisableFormWhenLoading {
            get { return this.autoDisableFormWhenLoading; }
            set { this.autoDisableFormWhenLoading = value; }
        }

        public int NumericButtonCount {
            get { return (int)this.GetValue(NumericButtonCountProperty); }
            set { this.SetValue(NumericButtonCountProperty, value); }
        }

        public bool ShowItemCount {
            get { return (bool)this.GetValue(ShowItemCountProperty); }
            set { this.SetValue(ShowItemCountProperty, value); }
        }

        internal bool ShowRefreshButton {
            get { return this.showRefreshButton; }
            set { this.showRefreshButton = value; }
        }

        internal bool ShowPageSize {
            get { return this.showPageSize; }
            set { this.showPageSize = value; }
        }

        /// <summary>
        /// When true the whole source is one page: PageCount is 1, or 0 when there are no items.
        /// Changing it after the template is applied calls Refresh, which queues a query refresh
        /// and goes to page 0.
        /// </summary>
        public bool ShowAll {
            get { return this.showAll; }
            set {
                if (this.showAll != value) {
                    this.showAll = value;
                    if (this.IsInitialized) {
                        this.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// CheckLoadSummary fetches totals only when HasSummary is true and HasSummaryLoaded is
        /// false. HasSummaryLoaded is reset by a new DataSource and by query, filter and some state
        /// reloads.
        /// </summary>
        internal bool HasSummary {
            get;
            set;
        }

        internal bool HasSummaryLoaded {
            get;
            set;
        }

        public string SummaryLabel {
            get;
            set;
        }

        /// <summary>
        /// The private setter bypasses the change callback; an ordinary SetValue would be rolled
        /// back and throw in OnReadOnlyPropertyChanged.
        /// </summary>
        public int PageCount {
            get { return (int)this.GetValue(PageCountProperty); }
            private set { this.SetValueNoCallback(PageCountProperty, value); }
        }

        /// <summary>
        /// Normally true. OnDataSourcePropertyChanged sets it false just before assigning
        /// PageIndex, so GotoPage takes the cached FirstPageData for any page index; GotoPage sets
        /// it back to true once that data is used.
        /// </summary>
        internal bool ChangePageIndex {
            get;
            set;
        }

        public int PageIndex {
            get { return this.pageIndex; }
            // Assigning this navigates: it raises PageIndexChanging and may start a server load,
            // rather than just storing the number.
            set { this.GotoPage(value); }
        }

        public int PageSize {
            get { return (int)this.GetValue(PageSizeProperty); }
            set { this.SetValue(PageSizeProperty, value); }
        }

        public int PageItemIndex {
            // Index of the first row of the current page, e.g. page 2 with PageSize 10 gives 20.
            // While PageIndex is -1 it is negative.
            get { return this.PageIndex * this.PageSize; }
        }

        /// <summary>
        /// When set, the next LoadPage treats the load as a query refresh, shows the full waiting
        /// display and passes isFirstCall true. LoadPage then clears the flag.
        /// </summary>
        internal bool IsLazyLoading {
            get;
            set;
        }

        /// <summary>
        /// Handlers are detached from the previous template's parts before the new parts are looked
        /// up, so applying a template again does not double-subscribe the click, key and focus
        /// handlers.
        /// </summary>
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();

            Grid dataPagerRoot = this.GetTemplateChild("Root") as Grid;
            // Assumes the template has a Grid named "Root" whose resources hold
            // "NumericButtonStyle".
            this.numericButtonStyle = dataPagerRoot.Resources["NumericButtonStyle"] as Style;

            if (this._prevPageButton != null) {
                this._prevPageButton.Click -= this.OnPreviousPageButtonBaseClick;
            }

            if (this._nextPageButton != null) {
                this._nextPageButton.Click -= this.OnNextPageButtonBaseClick;
            }

            if (this._refreshButton != null) {
                this._refreshButton.Click -= this.OnRefreshButtonClick;
            }

            if (this._gotoPageTextBox != null) {
                this._gotoPageTextBox.KeyDown -= this.OnGotoPageTextBoxKeyDown;
                this._gotoPageTextBox.LostFocus -= this.OnGotoPageTextBoxLostFocus;
            }

            this._prevPageButton = base.GetTemplateChild(DATAPAGER_elementPreviousPageButton) as ButtonBase;
            this._nextPageButton = base.GetTemplateChild(DATAPAGER_elementNextPageButton) as ButtonBase;

            if (this._prevPageButton != null) {
                this._prevPageButton.Click += this.OnPreviousPageButtonBaseClick;
            }

            if (this._nextPageButton != null) {
                this._nextPageButton.Click += this.OnNextPageButtonBaseClick;
            }

            this._refreshButton = base.GetTemplateChild("RefreshButton") as ButtonBase;
            if (this._refreshButton != null) {
                // Refresh is offered only when enabled and when this pager does not follow another
                // grid.
                this._refreshButton.SetElementVisible(this.ShowRefreshButton && string.IsNullOrEmpty(this.Follow));
                this._refreshButton.SetHint("刷新");
                System.Windows.Controls.Image refreshIcon = (System.Windows.Controls.Image)base.GetTemplateChild("RefreshIcon");
                refreshIcon.Source = Common.UIUtils.GetImageSource(typeof(DataPager), @"Themes/DataGrid/refresh.png");

                this._refreshButton.Click += this.OnRefreshButtonClick;
            }

            // Buttons from an earlier template are removed. The new panel must start empty,
            // because UpdateButtons adds and labels its children by position and treats every
            // child as a PageButton.
            if (this._numericButtonPanel != null) {
                this._numericButtonPanel.Children.Clear();
            }

            this._numericButtonPanel = base.GetTemplateChild(DATAPAGER_elementNumericButtonPanel) as Panel;
            if (this._numericButtonPanel != null) {
                if (this._numericButtonPanel.Children.Count > 0) {
                    throw new InvalidOperationException(DataPagerResources.InvalidButtonPanelContent);
                }
            }

            this._gotoPagePanel = base.GetTemplateChild("GotoPagePanel") as Panel;
            this._gotoPageTextBox = base.GetTemplateChild(DATAPAGER_elementGotoPageTextBox) as TextBox;
            this._summaryTextBlock = base.GetTemplateChild(DATAPAGER_elementSummaryTextBlock) as TextBlock;

            if (this._gotoPageTextBox != null) {
                this._gotoPageTextBox.KeyDown += this.OnGotoPageTextBoxKeyDown;
                this._gotoPageTextBox.LostFocus += this.OnGotoPageTextBoxLostFocus;
                // The input method is turned off so the box takes direct key input.
                // HandleTextBoxKeyDown then filters out keys that map to non-digit characters.
                InputMethod.SetIsInputMethodEnabled(this._gotoPageTextBox, false);
            }

            if (this._pageSizeTextBox != null) {
                this._pageSizeTextBox.KeyDown -= this.OnPageSizeTextBoxKeyDown;
                this._pageSizeTextBox.LostFocus -= this.OnPageSizeTextBoxLostFocus;
            }

            this._pageSizePanel = base.GetTemplateChild("PageSizePanel") as Panel;
            this._pageSizeTextBox = base.GetTemplateChild("PageSizeTextBox") as TextBox;

            if (this._pageSizeTextBox != null) {
                // Four characters caps a typed page size at 9999, on top of the range check in
                // ChangePageSizeToTextBoxValue.
                this._pageSizeTextBox.MaxLength = 4;
            }

            if (this._pageSizeTextBox != null) {
                this._pageSizeTextBox.KeyDown += this.OnPageSizeTextBoxKeyDown;
                this._pageSizeTextBox.LostFocus += this.OnPageSizeTextBoxLostFocus;
                InputMethod.SetIsInputMethodEnabled(this._pageSizeTextBox, false);
                this.ResetPageSizeTextBox();
            }

            if (this._pageSizePanel != null && this._pageSizeTextBox != null) {
                // The page-size panel is hidden while ShowAll is set, because the page size then
                // has no effect, and while following another grid.
                this._pageSizePanel.SetElementVisible(this.ShowPageSize && !this.ShowAll && string.IsNullOrEmpty(this.Follow));
            }

            // UpdateControl runs before IsInitialized is set. From this point on, changing ShowAll
            // triggers a Refresh.
            this.UpdateControl();
            this.IsInitialized = true;

            // A follower pager is pinned to the top-left, and its width copies the followed grid's
            // width on each resize. The grid gets a back reference through FollowPager, which
            // SetIsLoading uses to mirror the enabled state. Dispose removes the size handler.
            if (this.HasFollowGrid) {
                this.HorizontalAlignment = HorizontalAlignment.Left;
                this.VerticalAlignment = VerticalAlignment.Top;

                DataGrid followGrid = this.Form.GetControl<DataGrid>(this.Follow);

                followGrid.SizeChanged += this.FollowGrid_SizeChanged;

                followGrid.FollowPager = this;
            }

            this.refreshSummaryButton = this.GetTemplateChild("RefreshSummary") as Button;
            // Fetching summary totals on demand. PagerShowSummaryButton is cleared first, because
            // CheckLoadSummary only calls RefreshSummary while that flag is false. Afterwards the
            // flag and the button's visibility follow the GridPagerShowSummaryAfterRefresh
            // setting.
            this.refreshSummaryButton.Click += (sender, e) => {
                if (this.target == null) {
                    return;
                }

                this.target.Pager.AutoDisableFormWhenLoading = true;
                this.target.PagerShowSummaryButton = false;
                this.CheckLoadSummary();
                this.target.PagerShowSummaryButton =  !Common.ClientSettings.GridPagerShowSummaryAfterRefresh;
                this.refreshSummaryButton.Visibility = this.target.PagerShowSummaryButton
                    ? Visibility.Visible
                    : Visibility.Collapsed;
                    this._gotoPagePanel.Visibility = this.target.ShowGotoPagePanel
                        ? Visibility.Visible
                        : Visibility.Collapsed;
                
            };

            // Initial visibility when no grid is attached yet: both the summary button and the
            // go-to panel start collapsed.
            this.refreshSummaryButton.Visibility =  this.target != null && this.target.PagerShowSummaryButton ? Visibility.Visible : Visibility.Collapsed;
            this._gotoPagePanel.Visibility = (this.target != null && this.target.ShowGotoPagePanel) ? Visibility.Visible : Visibility.Collapsed;
        }

        private bool HasFollowGrid {
            get {
                return !string.IsNullOrEmpty(this.Follow);
            }
        }

        private void FollowGrid_SizeChanged(object sender, SizeChangedEventArgs e) {
            this.Width = e.NewSize.Width;
        }

        /// <summary>
        /// Detaches the width-tracking handler added in OnApplyTemplate. The caller passes the grid
        /// this pager follows.
        /// </summary>
        internal void Dispose(DataGrid followGrid) {
            followGrid.SizeChanged -= this.FollowGrid_SizeChanged;
        }

        private bool IsInitialized {
            get;
            set;
        }

        #region NumericButtonCount

        /// <summary>
        /// Default is 10. A negative value is put back to the old value without re-entering this
        /// callback and then throws. Any other value rebuilds the numeric buttons.
        /// </summary>
        public static readonly DependencyProperty NumericButtonCountProperty = DependencyProperty.Register("NumericButtonCount", typeof(int), typeof(DataPager), new PropertyMetadata(10, OnNumericButtonCountPropertyChanged));

        private static void OnNumericButtonCountPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            DataPager dataPager = d as DataPager;

            if (!dataPager.AreHandlersSuspended()) {
                if ((int)e.NewValue < 0) {
                    dataPager.SetValueNoCallback(e.Property, e.OldValue);
                    throw new ArgumentOutOfRangeException("value", string.Format(CultureInfo.InvariantCulture, DataPagerResources.ValueMustBeGreaterThanOrEqualTo, "NumericButtonCount", 0));
                }

                dataPager.UpdateButtons();
            }
        }

        #endregion

        #region PageSize

        /// <summary>
        /// Default is 10. A value of zero or less is restored to the old one and an
        /// ArgumentOutOfRangeException is thrown. Any accepted change saves the grid's items,
        /// recounts pages and returns to page 0.
        /// </summary>
        public static readonly DependencyProperty PageSizeProperty = DependencyProperty.Register("PageSize", typeof(int), typeof(DataPager), new PropertyMetadata(10, OnPageSizePropertyChanged));

        private static void OnPageSizePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            DataPager dataPager = d as DataPager;
            if (!dataPager.AreHandlersSuspended()) {
                int newValue = (int)e.NewValue;
                if (newValue <= 0) {
                    dataPager.SetValueNoCallback(e.Property, e.OldValue);
                    throw new ArgumentOutOfRangeException("value", string.Format(CultureInfo.InvariantCulture, DataPagerResources.ValueMustBeGreaterThanOrEqualTo, "PageSize", 0));
                }

                dataPager.OnPageSizePropertyChanged((int)e.OldValue);
            }
        }

        /// <summary>
        /// The grid's loaded items are saved using the first row index under the old size, e.g.
        /// page 3 at size 20 saves from row 60. UpdatePageCount(true) then navigates to page 0. The
        /// flag keeps RaisePageIndexChanging from saving again, and finally clears it even if
        /// navigation throws.
        /// </summary>
        private void OnPageSizePropertyChanged(int oldValue) {
            this.isPageSizeChanging = true;
            try {
                if (this.target != null) {
                    this.target.SaveLoadedItems(this.PageIndex * oldValue);
                }
                this.UpdatePageCount(true);
                this.UpdateControl();
            } finally {
                this.isPageSizeChanging = false;
            }
        }

        /// <summary>
        /// Sets the size without the callback: no items are saved, PageCount is not recomputed and
        /// no navigation happens.
        /// </summary>
        internal void SetPageSizeInternal(int value) {
            this.SetValueNoCallback(PageSizeProperty, value);
        }
        #endregion

        #region PageCount

        public static readonly DependencyProperty PageCountProperty = DependencyProperty.Register("PageCount", typeof(int), typeof(DataPager), new PropertyMetadata(OnReadOnlyPropertyChanged));

        /// <summary>
        /// Any ordinary set of PageCount is undone and throws. Internal writes use
        /// SetValueNoCallback, so they never reach this callback.
        /// </summary>
        private static void OnReadOnlyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            DataPager dataPager = d as DataPager;
            if (dataPager != null && !dataPager.AreHandlersSuspended()) {
                dataPager.SetValueNoCallback(e.Property, e.OldValue);
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, DataPagerResources.UnderlyingPropertyIsReadOnly, e.Property.ToString()));
            }
        }

        #endregion

        #region DataSource

        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register("DataSource", typeof(object), typeof(DataPager), new PropertyMetadata(OnDataSourcePropertyChanged));

        internal bool IsClientPager {
            get { return this.DataSource is IList; }
        }

        /// <summary>
        /// An IList sets ItemCount, recounts pages, navigates to page 0 through
        /// UpdatePageCount(true), and turns off sorting on the grid. A ServerPagerInfo copies its
        /// pager ID, parameters and settings, recounts without resetting, and assigns PageIndex,
        /// which navigates. Null resets the counts and sets PageIndex to -1.
        /// </summary>
        private static void OnDataSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            DataPager dataPager = d as DataPager;
            object newValue = e.NewValue;
            if (newValue != null) {
                dataPager.HasSummaryLoaded = false;

                IList dataSource = newValue as IList;
                if (dataSource != null) {
                    dataPager.ItemCount = dataSource.Count;
                    dataPager.UpdatePageCount(true);

                    if (dataPager.target != null) {
                        dataPager.target.AllowSort = false;
                    }
                } else if (newValue is ServerPagerInfo) {
                    ServerPagerInfo info = (ServerPagerInfo)newValue;
                    dataPager.ItemCount = info.ItemCount;
                    dataPager.ID = info.PagerId;
                    dataPager.QueryParams = info.QueryParams;
                    dataPager.IsMemoryPager = info.IsMemoryPager;
                    dataPager.DataSourceSettings = info.Settings;
                    dataPager.QueryState = info.QueryState;

                    // ChangePageIndex must be false before PageIndex is assigned, so that GotoPage
                    // uses the first page delivered with the info instead of loading that page
                    // from the server.
                    dataPager.UpdatePageCount(false);
                    dataPager.ChangePageIndex = false;
                    dataPager.PageIndex = info.PageIndex;
                } else {
                    throw new InvalidOperationException();
                }
            } else {
                // PageCount is written through its no-callback setter, and PageIndex = -1 still
                // goes through GotoPage, which gives the grid a null list.
                dataPager.ItemCount = 0;
                dataPager.PageCount = 0;
                dataPager.PageIndex = -1;
            }
        }
        #endregion

        #region ShowItemCount

        public static readonly DependencyProperty ShowItemCountProperty = DependencyProperty.Register("ShowItemCount", typeof(bool), typeof(DataPager), new PropertyMetadata(true));
        #endregion

        #region 方法

        /// <summary>
        /// One-based first page of a window of NumericButtonCount buttons centred on the current
        /// page, clamped to stay inside the page range. With PageIndex 9, a count of 10 and 50
        /// pages: max(10 - 5, 1) = 5, and min(5, 41) = 5.
        /// </summary>
        private int GetButtonStartIndex() {
            return Math.Min(Math.Max(this.PageIndex + 1 - this.NumericButtonCount / 2, 1), Math.Max(this.PageCount - this.NumericButtonCount + 1, 1));
        }

        /// <summary>
        /// Navigates only when the text differs from the current one-based page number and parses
        /// as an integer. Input "7" with PageCount 5 becomes index 6, which is out of range, so the
        /// box is refocused and a hint names the 1–5 range. Text that does not parse, such as an
        /// empty box, is left alone.
        /// </summary>
        private void MoveCurrentPageToTextBoxValue(bool isEnterPress) {
            this.HideHintBox();
            if (this._gotoPageTextBox.Text != IntToStr(this.PageIndex + 1)) {
                int textBoxValue;
                if (GetTextBoxValue(this._gotoPageTextBox, out textBoxValue)) {
                    textBoxValue--;
                    if (textBoxValue >= 0 && textBoxValue < this.PageCount) {
                        this.PageIndex = textBoxValue;
                    } else {
                        FocusTextBox(this._gotoPageTextBox);
                        this.ShowHintBox(string.Format("请输入正确的页码（1－{0}）", this.PageCount), this._gotoPageTextBox);
                    }
                }
            } else {
                // Text equal to the current page: Enter reselects it, while losing focus clears
                // the box.
                if (isEnterPress) {
                    FocusTextBox(this._gotoPageTextBox);
                } else {
                    this._gotoPageTextBox.Text = string.Empty;
                }
            }
        }

        private static bool GetTextBoxValue(TextBox textBox, out int value) {
            // Parsing uses the invariant culture, while IntToStr formats with the current culture.
            // A leading sign is accepted, so "-3" parses and then fails the range check.
            return int.TryParse(textBox.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        private static void FocusTextBox(TextBox textBox) {
            textBox.Focus();
            textBox.SelectAll();
        }

        private static string IntToStr(int value) {
            return value.ToString(CultureInfo.CurrentCulture);
        }

        private void HideHintBox() {
            if (this.hintBox != null) {
                hintBox.Hide();
            }
        }

        /// <summary>
        /// When the owning form is not active, no hint is shown: any open hint is hidden and the
        /// page-size box is reset to the current size. The hint box hides itself automatically.
        /// </summary>
        private void ShowHintBox(string text, UIElement control) {
            if (!this.Form.IsActive) {
                this.HideHintBox();
                this.ResetPageSizeTextBox();
                return;
            }

            if (this.hintBox == null) {
                this.hintBox = new Galbenia.Windows.Common.HintBox();
                hintBox.AutoHide = true;
            }

            this.hintBox.Show(text, control);
        }

        private void OnGotoPageTextBoxKeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Enter) {
                this.MoveCurrentPageToTextBoxValue(true);
                e.Handled = true;
            } else {
                HandleTextBoxKeyDown(e);
            }
        }

        /// <summary>
        /// Only keys that KeyToChar maps to a non-digit character are swallowed. Keys it maps to
        /// null are let through.
        /// </summary>
        private static void HandleTextBoxKeyDown(KeyEventArgs e) {
            char? c = Common.KeyboardUtils.KeyToChar(e);
            if (c != null && !(c >= '0' && c <= '9')) {
                e.Handled = true;
            }
        }

        private void OnGotoPageTextBoxLostFocus(object sender, RoutedEventArgs e) {
            this.MoveCurrentPageToTextBoxValue(false);
        }

        private void OnDataPagerIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e) {
            VisualStateManager.GoToState(this, base.IsEnabled ? DATAPAGER_stateNormal : DATAPAGER_stateDisabled, true);
        }

        private void OnNextPageButtonBaseClick(object sender, RoutedEventArgs e) {
            this.NextPage();
        }

        private void OnPreviousPageButtonBaseClick(object sender, RoutedEventArgs e) {
            this.PriorPage();
        }

        /// <summary>
        /// With a grid attached, the grid decides how the refresh button refreshes; without one,
        /// the current page is reloaded.
        /// </summary>
        private void OnRefreshButtonClick(object sender, RoutedEventArgs e) {
            if (this.target != null) {
                this.target.DoPagerRefreshButtonClickInternal(this);
            } else {
                this.RefreshPage();
            }
        }

        internal void GotoPage(int pageIndex) {
            GotoPage(pageIndex, null);
        }

        /// <summary>
        /// A cancelled PageIndexChanging stops everything. With no target, no rows are fetched and
        /// DoPageIndexChanged gets a null list. Client lists and cached or delayed server first
        /// pages finish synchronously. A real server load finishes in DataLoaded, so flag is
        /// cleared to keep this method from applying the page itself.
        /// </summary>
        internal void GotoPage(int pageIndex, Action onSuccess) {
            CancelEventArgs e = new CancelEventArgs();
            this.RaisePageIndexChanging(e);

            if (e.Cancel) {
                return;
            }

            bool flag = true;
            IList pageData = null;

            #region 取出数据
            if (this.target != null) {
                object dataSource = this.DataSource;
                IList source = dataSource as IList;
                if (source != null) {
                    int count = source.Count;
                    bool showAll = this.ShowAll;
                    // Client slice: with 25 items, PageSize 10 and page 2, first is 20 and min(10,
                    // 25 - 20) = 5 rows are copied. ShowAll copies the whole list.
                    int pageSize = !showAll ? this.PageSize : count;
                    int first = showAll ? 0 : pageIndex * pageSize;
                    int numberToCopy = Math.Min(pageSize, count - first);
                    pageData = new List<object>(numberToCopy);
                    for (int i = 0, j = first; i < numberToCopy; i++, j++) {
                        pageData.Add(source[j]);
                    }

                    // A query refresh on a client list makes no server call, so it only marks the
                    // summary as stale and clears the pending action here.
                    if (this.refreshAction == RefreshAction.QueryParams) {
                        this.HasSummaryLoaded = false;
                        this.refreshAction = RefreshAction.None;
                    }
                } else if (dataSource == null) {
                    pageData = null;
                } else if (dataSource is ServerPagerInfo) {
                    ServerPagerInfo info = (ServerPagerInfo)dataSource;
                    // The first page shipped inside ServerPagerInfo is used once, either when the
                    // DataSource is assigned or when page 0 is requested, and is then dropped.
                    // Column expansions, cell merges, the summary and the selected row that came
                    // with it are applied together.
                    if ((ChangePageIndex == false || pageIndex == 0) && info.FirstPageData != null) {
                        ChangePageIndex = true;
                        pageData = info.FirstPageData;
                        info.FirstPageData = null;
                        SetTargetColumnExpands(info.ColumnExpands);
                        SetTargetCellMergeItems(info.CellMergeItems);
                        CheckLoadSummary(true);
                        SetTargetSelectedRowIndex(info.SelectRowIndex);
                    } else if (pageIndex == 0 && info.DelayQuery) {
                        info.DelayQuery = false;
                        this.isQueryLoaded = false;
                        base.IsEnabled = false;
                    } else {
                        flag = false;
                        this.LoadPage(pageIndex, onSuccess);
                    }
                } else {
                    throw new InvalidOperationException();
                }
            }
            #endregion

            // Only the synchronous paths reach here. Server loads apply the page and call
            // onSuccess from DataLoaded instead.
            if (flag) {
                this.DoPageIndexChanged(pageIndex, pageData, false);
                this.InvokeAction(onSuccess);
            }
        }

        internal void SetTargetColumnExpands(IList columnExpands) {
            if (this.target != null) {
                this.target.ColumnExpands = columnExpands;
            }
        }

        internal void SetTargetCellMergeItems(IList cellMergeItems) {
            if (this.target != null) {
                this.target.SetRowCellMergeItems(cellMergeItems);
            }
        }

        internal void SetTargetSelectedRowIndex(int index) {
            if (this.target != null) {
                // Deferred through the grid's dispatcher. The index is applied only when it is not
                // -1 and is below the count of the grid's current source.
                this.target.Dispatcher.BeginInvoke(() => {
                    if (this.target.DataSource != null && ((ICollection)this.target.DataSource).Count > index && index != -1) {
                        this.target.SelectedRowIndex = index;
                    }
                });
            }
        }

        internal void DeleteRecord(int rowIndex) {
            // Removes the row only from a client list; a server source is left unchanged and
            // ItemCount is not adjusted here.
            IList serverDataSource = this.DataSource as IList;
            if (serverDataSource != null) {
                serverDataSource.RemoveAt(rowIndex);
            }
        }
        #endregion

        #region 查询和排序
        /// <summary>
        /// 清除过滤条件并刷新，回到第一页
        /// </summary>
        public void Refresh() {
            this.Refresh(null, null);
        }

        /// <summary>
        /// 清除过滤条件并刷新，回到第一页
        /// </summary>
        /// <param name="onSuccess">成功自动刷新时调用</param>
        public void Refresh(Action onSuccess) {
            this.Refresh(null, onSuccess);
        }

        /// <summary>
        /// 添加过滤条件并刷新，回到第一页
        /// </summary>
        /// <param name="queryParams">合并过滤条件</param>
        public void Refresh(IHashObject queryParams) {
            this.Refresh(queryParams, null);
        }

        /// <summary>
        /// 添加过滤条件并刷新，回到第一页
        /// </summary>
        /// <param name="queryParams">合并过滤条件</param>
        /// <param name="onSuccess">成功自动刷新时调用</param>
        public void Refresh(IHashObject queryParams, Action onSuccess) {
            // DoBeforeRefresh must run first: it sets refreshAction, which LoadPage reads to
            // decide whether to send lastQueryParams and clear the sort.
            this.DoBeforeRefresh(queryParams, RefreshAction.QueryParams);
            this.GotoPage(0, onSuccess);
        }

        /// <summary>
        /// 刷新当前页
        /// </summary>
        public void RefreshPage() {
            this.RefreshPage(null, null);
        }

        /// <summary>
        /// 刷新当前页
        /// </summary>
        /// <param name="onSuccess">成功自动刷新时调用</param>
        public void RefreshPage(Action onSuccess) {
            this.RefreshPage(null, onSuccess);
        }

        /// <summary>
        /// 添加过滤条件并刷新当前页
        /// </summary>
        /// <param name="queryParams">合并过滤条件</param>
        public void RefreshPage(IHashObject queryParams) {
            this.RefreshPage(queryParams, null);
        }

        /// <summary>
        /// 添加过滤条件并刷新
        /// </summary>
        /// <param name="queryParams">合并过滤条件</param>
        /// <param name="onSuccess">成功自动刷新时调用</param>
        public void RefreshPage(IHashObject queryParams, Action onSuccess) {
            // When the grid says its current page cannot be refreshed, this falls back to a full
            // Refresh that lands on page 0.
            if (this.target != null && !this.target.GetPagerCanRefreshPageInternal()) {
                this.Refresh(queryParams, onSuccess);
            } else {
                this.RefreshPage(queryParams, this.PageIndex, onSuccess);
            }
        }

        /// <summary>
        /// 刷新指定页
        /// </summary>
        /// <param name="pageIndex">页码，大于等于 0</param>
        public void RefreshPage(int pageIndex) {
            this.RefreshPage(null, pageIndex, null);
        }

        /// <summary>
        /// 添加过滤条件并刷新
        /// </summary>
        /// <param name="queryParams">合并过滤条件</param>
        /// <param name="pageIndex">页码，大于等于 0</param>
        public void RefreshPage(IHashObject queryParams, int pageIndex) {
            this.RefreshPage(queryParams, pageIndex, null);
        }

        /// <summary>
        /// 刷新指定页
        /// </summary>
        /// <param name="pageIndex">页码，大于等于 0</param>
        /// <param name="onSuccess">成功自动刷新时调用</param>
        public void RefreshPage(int pageIndex, Action onSuccess) {
            this.RefreshPage(null, pageIndex, onSuccess);
        }

        /// <summary>
        /// 添加过滤条件并刷新
        /// </summary>
        /// <param name="queryParams">合并过滤条件</param>
        /// <param name="pageIndex">页码，大于等于 0</param>
        /// <param name="onSuccess">成功自动刷新时调用</param>
        public void RefreshPage(IHashObject queryParams, int pageIndex, Action onSuccess) {
            this.DoBeforeRefresh(queryParams, RefreshAction.QueryParams);
            this.GotoPage(pageIndex, onSuccess);
        }

        /// <summary>
        /// Merges each pair into lastQueryParams, overwriting equal keys; null adds nothing. The
        /// grid's before-refresh hook runs inside SetRefreshAction, and then its before-query hook
        /// runs.
        /// </summary>
        private void DoBeforeRefresh(IHashObject queryParams, RefreshAction value) {
            if (queryParams != null) {
                foreach (KeyValuePair<string, object> kv in queryParams) {
                    this.lastQueryParams[kv.Key] = kv.Value;
                }
            }

            this.SetRefreshAction(value);
            if (this.target != null) {
                target.DoPagerBeforeQueryInternal();
            }
        }

        private void SetRefreshAction(RefreshAction value) {
            this.refreshAction = value;
            if (this.target != null) {
                target.DoPagerBeforeRefreshInternal();
            }
        }

        /// <summary>
        /// Orders are sent only on an Orders load; a later query refresh clears this same list in
        /// place.
        /// </summary>
        internal void RefreshSort(IList orders) {
            this.lastOrders = orders;
            this.SetRefreshAction(RefreshAction.Orders);
            this.GotoPage(0);
        }

        /// <summary>
        /// The filter is sent on a Filter load, and also on query loads when the grid does not let
        /// a refresh reset the filter.
        /// </summary>
        internal void RefreshFilter(IHashObject filter) {
            this.lastFilter = filter;
            this.SetRefreshAction(RefreshAction.Filter);
            this.GotoPage(0);
        }

        public void RefreshState(object state) {
            this.RefreshState(state, false, null);
        }

        public void RefreshState(object state, Action onSuccess) {
            this.RefreshState(state, false, onSuccess);
        }

        internal void RefreshState(object state, bool refreshPage) {
            this.RefreshState(state, refreshPage, null);
        }

        internal void RefreshState(object state, bool refreshPage, Action onSuccess) {
            this.RefreshState(state, null, refreshPage, onSuccess);
        }

        /// <summary>
        /// Without parameters only the state is queued. With parameters they are merged and the
        /// StateWithQueryParams action makes SetQueryState send them; isQueryLoaded is also forced
        /// true so the server returns rows. refreshPage keeps the current page; otherwise page 0 is
        /// used.
        /// </summary>
        public void RefreshState(object state, IHashObject queryParams, bool refreshPage, Action onSuccess) {
            this.lastState = state;
            if (queryParams == null) {
                this.SetRefreshAction(RefreshAction.State);
            } else {
                this.DoBeforeRefresh(queryParams, RefreshAction.StateWithQueryParams);
                if (this.isQueryLoaded == false) {
                    this.isQueryLoaded = true;
                }
            }

            this.GotoPage(refreshPage ? this.PageIndex : 0, onSuccess);
        }

        /// <summary>
        /// Runs later on the grid's dispatcher after the rows are bound. With no target nothing is
        /// scheduled, so onSuccess is not called. After a lazy first load the grid is focused only
        /// if it has records.
        /// </summary>
        private void InvokeAction(Action onSuccess) {
            if (this.target != null) {
                target.Dispatcher.BeginInvoke(() => {
                    if (this.AutoFocus) {
                        bool flag = ((this.isFirstSettingTargetFocusIfLazyLoading == false) || this.target.RecordCount > 0);
                        if (flag) {
                            this.target.FocusGridAfterPagerRefresh();
                        }
                        this.isFirstSettingTargetFocusIfLazyLoading = false;
                    }

                    if (onSuccess != null) {
                        onSuccess();
                    }
                });
            }
        }


        public bool IsLoading {
            get { return this.isLoading; }
        }

        /// <summary>
        /// 是否已完成切页的第一次查询
        /// </summary>
        internal bool IsQueryLoaded {
            get { return this.isQueryLoaded; }
        }

        /// <summary>
        /// Page and report loads reuse this one proxy, while RefreshSummary creates a fresh proxy
        /// for each call.
        /// </summary>
        internal DataServiceProxy Service {
            get {
                if (this.service == null) {
                    this.service = new DataServiceProxy();
                }
                return this.service;
            }
        }

        #endregion

        

        /// <summary>
        /// Loads every row (first 0, count -1) for action.Grids[index], stores them under the
        /// grid's name, then recurses to the next index. After the last grid it starts the report,
        /// or hands it to the interceptor. An error callback shows the message and does not
        /// continue the chain. refreshAction is read but not reset here.
        /// </summary>
        internal static void LoadReportData(ReportAction action, int index) {
            DataPager pager = action.Grids[index].Pager;
            var refreshQueryParams = pager.refreshAction == RefreshAction.QueryParams;
            var refreshFilter = pager.refreshAction == RefreshAction.Filter;
            IList orders = null;

            if (pager.refreshAction == RefreshAction.Orders) {
                orders = pager.lastOrders;
            } else if (refreshQueryParams) {
                if (pager.target != null) {
                    pager.target.ClearSortFlag();
                }

                if (pager.lastOrders != null) {
                    pager.lastOrders.Clear();
                }
                orders = pager.lastOrders;
            }

            if (null == action.GridDataList)
                action.GridDataList = new HashObject();

            // The only query parameter sent is the reporting marker; lastQueryParams are not
            // included in report loads.
            HashObject qp = new HashObject(new string[] { "__IsReporting" }, new object[] { true });
            // Shows the waiting overlay when auto-disable is on. SetIsLoading(false) in either
            // callback hides it again.
            pager.DisableOwningForm(pager.Service, pager.AutoDisableFormWhenLoading);
            pager.Service.GetPagerDataEx(pager.ID, qp, orders, refreshFilter ? pager.lastFilter : null, 0, -1, false,
                    (result) => {
                        pager.SetIsLoading(false);
                        if (result != null && result is HashObject) {
                            HashObject res = result as HashObject;
                            HashObject itemList = res.GetValue<HashObject>("itemList", new HashObject());
                            object[] fields = itemList.GetValue<object[]>("fields");
                            object[] rows = itemList.GetValue<object[]>("rows");
                            int[] types = itemList.GetValue<int[]>("fieldTypes");
                            if (fields != null && rows != null) {
                                HashObjectList data = new HashObjectList();
                                foreach (var row in rows) {
                                    object[] data2 = row as object[];
                                    HashObject dataRow = new HashObject();

                                    // One-based row number taken before the row is added, so the
                                    // first row gets 1.
                                    dataRow["行号"] = data.Count + 1;

                                    for (int i = 0; i < fields.Length; i++) {
                                        // Columns with a null or empty field name are skipped, but
                                        // values are still read by the same position i in the row
                                        // array.
                                        string field = fields[i] == null ? "" : fields[i].ToString();
                                        if (string.IsNullOrEmpty(field))
                                            continue;

                                        object value = data2[i];
                                        // Only date columns are rewritten, as short date strings;
                                        // values that do not parse as a date keep their original
                                        // form.
                                        if (types[i] == (int)DataType.Date) {
                                            //DateTime时间格式需要格式化
                                            DateTime date;
                                            if (value != null && DateTime.TryParse(value.ToString(), out date)) {
                                                value = date.ToShortDateString();
                                            }
                                        }

                                        dataRow[field] = value;
                                    }

                                    data.Add(dataRow);
                                }
                                action.GridDataList[action.Grids[index].Name] = data;
                            }
                        }
                        if (index == action.Grids.Length - 1) {
                            //报表数据读取完成
                            IBusinessReportInterceptor interceptor = ReportAction.BusinessReportInterceptor;
                            if (interceptor == null) {
                                action.DoReport();
                            } else {
                                action.checkReportEventArgs = new BusinessReportInterceptorCheckReportEventArgs(action);
                                interceptor.DoCheckReport(action.checkReportEventArgs);
                            }
                        } else
                            DataPager.LoadReportData(action, ++index);
                    }, (ex) => {
                        pager.SetIsLoading(false);
                        pager.ShowError(ex, string.Format("GetPagerData({0}, {1}, {2}, {3}, {4}, {5})",
                            pager.ID,
                            refreshQueryParams ? string.Format("查询({0})", pager.lastQueryParams != null ? "有参数" : "无参数") : "不查询",
                            orders != null ? "排序" : "不排序",
                            refreshFilter ? string.Format("过滤({0})", pager.lastFilter != null ? "有参数" : "无参数") : "不过滤",
                            -1, 0));
                    });
        }

        /// <summary>
        /// A request made while another load is running, or after the grid's form has closed, is
        /// dropped rather than queued, and its onSuccess is never called.
        /// </summary>
        private void LoadPage(int pageIndex, Action onSuccess) {
            if (this.isLoading) {
                return;
            }

            if (this.target != null && this.target.Form.IsClosed) {
                return;
            }

            this.SetIsLoading(true);
            DataServiceProxy service = this.Service;
            this.DisableOwningForm(service);

            // A lazy first load counts as a query refresh, so it sends lastQueryParams and clears
            // any sort.
            bool refreshQueryParams = this.refreshAction == RefreshAction.QueryParams || this.IsLazyLoading;
            bool refreshFilter = (this.refreshAction == RefreshAction.Filter);
            bool refreshState = (this.refreshAction == RefreshAction.State || this.refreshAction == RefreshAction.StateWithQueryParams);
            // A state refresh marks the summary stale only if the grid asks for it or the client
            // setting shows summaries after refresh.
            bool loadSummaryAfterRefreshState = refreshState && (this.target.LoadSummaryAfterRefreshState() || Common.ClientSettings.GridPagerShowSummaryAfterRefresh);

            if (refreshQueryParams || refreshFilter || loadSummaryAfterRefreshState) {
                this.HasSummaryLoaded = false;
            }

            IList orders = null;

            if (this.refreshAction == RefreshAction.Orders) {
                orders = this.lastOrders;
            } else if (refreshQueryParams) {
                if (this.target != null) {
                    this.target.ClearSortFlag();
                }

                if (this.lastOrders != null) {
                    this.lastOrders.Clear();
                }
                if (this.lastFilter != null) {
                    if (this.target.AllowRefreshResetFilter) {
                        this.lastFilter = null;
                    } else {
                        refreshFilter = true;
                    }
                }
                orders = this.lastOrders;
            }

            bool showAll = this.ShowAll;
            // Count -1 asks for all rows while ShowAll is on. Otherwise, page 3 with PageSize 20
            // asks for rows 60 through 79 (first 60, count 20).
            int count = !showAll ? this.PageSize : -1;
            int first = showAll ? 0 : pageIndex * count;
            bool isFirstCall = false;

            if (this.IsLazyLoading) {
                this.IsLazyLoading = false;
                this.isFirstSettingTargetFocusIfLazyLoading = true;
                isFirstCall = true;
                service.ShowWaiting(this.target, "正在加载", false, null);
            } else {
                service.InitShowWaiting(this.target, "正在加载", false);
            }

            service.OwningForm = this.Form;
            if (this.Form != null && this.Form.HasService && this.Form.Service != null) {
                service.RequestId = this.Form.Service.RequestId;
            }

            // Ordinary load: query parameters are sent only on a query refresh and the filter only
            // when refreshFilter is true; a null result is still cast and passed to DataLoaded.
            if (refreshState == false) {
                service.GetPagerDataEx(this.ID, refreshQueryParams ? this.lastQueryParams : null, orders, refreshFilter ? this.lastFilter : null, first, count, isFirstCall, result => {
                    this.SetIsLoading(false);
                    this.DataLoaded(pageIndex, (IHashObject)result, onSuccess);
                }, ex => {
                    this.SetIsLoading(false);
                    this.ShowError(ex, string.Format("GetPagerData({0}, {1}, {2}, {3}, {4}, {5})",
                        this.ID,
                        refreshQueryParams ? string.Format("查询({0})", this.lastQueryParams != null ? "有参数" : "无参数") : "不查询",
                        orders != null ? "排序" : "不排序",
                        refreshFilter ? string.Format("过滤({0})", this.lastFilter != null ? "有参数" : "无参数") : "不过滤",
                        first, count));
                });
            } else {
                // State load: while the delayed first query has not run, getData is false and the
                // server only stores the state. A null result then leaves the grid unchanged.
                bool getData = this.IsQueryLoaded;

                service.SetQueryState(this.ID, this.lastState, this.refreshAction == RefreshAction.StateWithQueryParams ? this.lastQueryParams : null, getData, first, count, this.lastFilter, result => {
                    this.SetIsLoading(false);
                    if (result != null) {
                        this.DataLoaded(pageIndex, (IHashObject)result, onSuccess);
                    }
                }, ex => {
                    this.SetIsLoading(false);
                    this.ShowError(ex, string.Format("SetQueryState({0}, {1}, {2}, {3}, {4}, {5})",
                        this.ID,
                        this.lastState == null ? "无状态" : "有状态",
                        this.refreshAction == RefreshAction.StateWithQueryParams ? string.Format("查询({0})", this.lastQueryParams != null ? "有参数" : "无参数") : "不查询",
                        getData ? "取数据" : "不取数据",
                        first, count));
                });
            }
            // Reset as soon as the request is issued, not in a callback. The callbacks rely on the
            // locals captured above rather than on refreshAction.
            this.refreshAction = RefreshAction.None;
        }

        private void DisableOwningForm(DataServiceProxy service) {
            this.DisableOwningForm(service, this.AutoDisableFormWhenLoading);
        }

        /// <summary>
        /// Acts only when the flag is true: the proxy is told to disable its owning form and a
        /// waiting overlay is shown on the target grid's form, so a target is required here.
        /// </summary>
        private void DisableOwningForm(DataServiceProxy service, bool autoDisableFormWhenLoading) {
            if (autoDisableFormWhenLoading) {
                service.AutoDisableOwningForm = autoDisableFormWhenLoading;
                Common.UIUtils.ShowWaiting(this.Target.Form, "", true);
            }
        }

        private void SetIsLoading(bool value) {
            // The overlay is hidden on every call, including when loading starts.
            Common.UIUtils.HideWaiting();

            this.isLoading = value;

            bool flag = !value;
            // Loading disables the pager. When loading ends, the pager is enabled only if the
            // first query has run, so a delayed first query keeps it disabled. A follower pager
            // mirrors the result.
            base.IsEnabled = flag ? this.isQueryLoaded : flag;


            if (this.target != null && this.target.FollowPager != null) {
                this.target.FollowPager.IsEnabled = base.IsEnabled;
            }
        }

        /// <summary>
        /// The first successful load re-enables a pager left disabled by a delayed query. ItemCount
        /// and PageCount are refreshed without resetting the page index before the rows are
        /// converted.
        /// </summary>
        private void DataLoaded(int pageIndex, IHashObject result, Action onSuccess) {
            if (this.isQueryLoaded == false) {
                this.isQueryLoaded = true;
                base.IsEnabled = true;
            }

            int oldItemCount = this.ItemCount;
            this.ItemCount = (int)result["itemCount"];
            this.UpdatePageCount(false);

            IList pageData = ConvertPageData(result["itemList"], this.target);

            // Example: 45 items at size 10 while on index 4; the total drops to 40, so PageCount
            // becomes 4 and index 4 comes back empty, and index 3 is loaded instead on the next
            // dispatcher turn.
            if (oldItemCount > 0 && this.ItemCount > 0 && this.ItemCount < oldItemCount && pageIndex > 0 && pageData != null && pageData.Count == 0) {
                //修复某种操作导致总数变少时切页回到有数据的那页
                this.Dispatcher.BeginInvoke(() => {
                    this.LoadPage(this.PageCount - 1, onSuccess);
                });
            } else {
                IList columnExpands = result.GetValue<IList>("columnExpands");
                if (columnExpands != null) {
                    this.SetTargetColumnExpands(columnExpands);
                }

                IList cellMergeItems = result.GetValue<IList>("cellMergeItems");
                this.SetTargetCellMergeItems(cellMergeItems);

                object queryState = result.GetValue<object>("queryState");

                // The server may answer with a different page than the one requested; that index
                // is then the one shown and stored.
                if (result.ContainsKey("pageIndex")) {
                    pageIndex = result.GetValue<int>("pageIndex");
                }

                if (queryState != null) {
                    QueryState = queryState;
                }

                // keepSort is true because the server returned rows in the requested order.
                // Summaries are checked after the grid has its rows.
                this.DoPageIndexChanged(pageIndex, pageData, true);
                this.CheckLoadSummary();
                this.InvokeAction(onSuccess);
            }
        }

        //如果没有自动载入Summary而且配置里设置了Summary且允许加载Summary就需要加载Summary
        private void CheckLoadSummary(bool isFirstLoad = false) {
            if (this.HasSummary && !this.HasSummaryLoaded) {
                // Totals are fetched when there is no grid, or when the grid hides its summary
                // button. When the button is shown, the grid's summary items and displayed
                // summaries are cleared instead, until the button is pressed.
                if (this.target != null && this.target.PagerShowSummaryButton==false || this.target == null)
                    RefreshSummary(isFirstLoad);
                else {
                    if (this.target.SummaryItems != null) {
                        this.target.SummaryItems.Clear();
                        this.target.ClearSummaries();
                    }
                }
            }
        }

        /// <summary>
        /// Uses its own proxy with the waiting display turned off. On the first load the form is
        /// not disabled. HasSummaryLoaded becomes true only on success, so after an error the next
        /// CheckLoadSummary asks again.
        /// </summary>
        private void RefreshSummary(bool isFirstLoad) {
            DataServiceProxy service = new DataServiceProxy();
            service.EnableShowWaiting = false;
            if (!isFirstLoad) {
                this.DisableOwningForm(service, this.target.Pager.AutoDisableFormWhenLoading);
            }
            if (this.form != null) {
                service.OwningForm = this.form;
                if (this.form != null && this.Form.HasService && this.form.Service != null) {
                    service.RequestId = this.Form.Service.RequestId;
                }
            }
            service.GetPagerSummary(this.ID, result => {
                Common.UIUtils.HideWaiting();
                if (this.target != null) {
                    this.target.SummaryItems = (IHashObject)result;
                }
                this.HasSummaryLoaded = true;
            }, ex => {
                Common.UIUtils.HideWaiting();
                this.ShowError(ex, string.Format("GetPagerSummary({0})", this.ID));
            });
        }

        /// <summary>
        /// The message box appears only while the grid's form is open, so a pager without a target
        /// shows nothing. Session-timeout messages are also logged to the server along with the
        /// form's title and address and the failed call's description.
        /// </summary>
        private void ShowError(Exception ex, string callStatus) {
            string errorMsg = ex.Message;

            if (this.target != null && !this.target.Form.IsClosed) {
                Common.MessageBox.Show(errorMsg);
            }

            if (callStatus != null && errorMsg.Contains("会话超时")) {
                string info = null;
                if (this.target != null) {
                    info = string.Format("表单“{0}”，地址“{1}”", this.target.Form.Title, this.target.Form.Url);
                    if (this.target.Form.IsClosed) {
                        info += "，已关闭";
                    }
                }

                Common.UIUtils.ServerLog(string.Format("\r\n会话丢失，{0}，{1}", info, callStatus));
            }

        }

        /// <summary>
        /// A dictionary payload must have dataType 1 and holds a field-name list plus one object
        /// array per row, in field order. Each row becomes a HashObject keyed by field name. Any
        /// other value is cast straight to IList.
        /// </summary>
        internal static IList ConvertPageData(object value, DataGrid grid) {
            //使用二进制数据传输变换成弱类型列表
            if (value is IHashObject) {
                IHashObject itemList = (IHashObject)value;

                int dataType = (int)itemList["dataType"];
                if (dataType != 1)
                    throw new InvalidOperationException("不支持的数据类型 " + dataType);

                IList fields = (IList)itemList["fields"];
                int fieldCount = fields.Count;

                if (grid != null) {
                    //修复列名大小写
                    foreach (Column col in grid.Columns) {
                        string field = col.DataField;
                        if(string.IsNullOrEmpty(field))
                            continue;

                        // Only columns whose DataField is missing from the returned fields are
                        // lowercased; whether the lowercase name exists is not checked.
                        if (fields.IndexOf(field) < 0) {
                            col.DataField = field.ToLower();
                        }
                    }

                    IList fieldSizes = itemList.GetValue<IList>("fieldSizes");
                    // Size and type maps are rebuilt only when fieldSizes is present. The type map
                    // is left null when fieldTypes is missing, and both maps replace the grid's
                    // previous ones.
                    if (fieldSizes != null) {
                        IDictionary<string, int> fieldSizeMap = new Dictionary<string, int>(fieldCount);
                        IList types = itemList.GetValue<IList>("fieldTypes");
                        IDictionary<string, DataType> fieldTypeMap = types != null ? new Dictionary<string, DataType>(fieldCount) : null;
                        for (int i = 0; i < fieldCount; i++) {
                            string field = (string)fields[i];
                            fieldSizeMap[field] = (int)fieldSizes[i];
                            //存储字段类型，导出 Excel 时用到
                            if (types != null) {
                                fieldTypeMap[field] = (DataType)types[i];
                            }
                        }
                        grid.FieldSizeMap = fieldSizeMap;
                        grid.FieldTypeMap = fieldTypeMap;
                    }
                }

                IList rows = (IList)itemList["rows"];
                int rowCount = rows.Count;

                HashObjectList results = new HashObjectList(rowCount);

                for (int i = 0; i < rowCount; i++) {
                    object[] data = (object[])rows[i];
                    IHashObject result = new HashObject();
                    for (int j = 0; j < fieldCount; j++) {
                        result[(string)fields[j]] = data[j];
                    }
                    results.Add(result);
                }

                return results;
            } else
                return (IList)value;
        }

        /// <summary>
        /// Writes the pageIndex field directly, because setting PageIndex here would navigate
        /// again. keepSort is true for a page loaded from the server, which comes in the sort the
        /// pager was asked for, so the grid keeps its columns' sort flags.
        /// </summary>
        private void DoPageIndexChanged(int pageIndex, IList list, bool keepSort) {
            if (this._gotoPageTextBox != null) {
                this._gotoPageTextBox.Text = string.Empty;
            }

            this.pageIndex = pageIndex;
            if (this.target != null) {
                // First absolute row of the page, e.g. page 3 at size 20 starts at row 60.
                this.target.StartRowIndex = pageIndex * this.PageSize;
                // A client list is passed along so the grid can see all rows; for a server source
                // this is null.
                this.target.LoadedItemsSource = this.DataSource as IList;
                bool flag = keepSort;
                // Client-side sorting keeps the sort flags even for pages sliced on the client.
                if (this.target.IsClientSort) flag = true;
                this.target.SetDataSource(list, flag, !this.target.IsRebuildOnDataBind);
                // The horizontal scroll resets to the start unless the grid keeps focus on its
                // current column.
                if (!Target.FocusCurrentColumn) {
                    this.target.HorizontalOffset = 0;
                }
            }
            // Redraws the buttons and summary text, clears the go-to box and updates the previous
            // and next buttons before PageIndexChanged fires.
            this.UpdateControl();

            EventHandler handler = this.PageIndexChanged;
            if (handler != null) {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Before the first page is shown, neither the save nor the events happen. Otherwise the
        /// grid's pending items are saved, except during a page-size change, and both handlers get
        /// the same args.
        /// </summary>
        private void RaisePageIndexChanging(CancelEventArgs e) {
            if (this.PageIndex < 0)
                return;

            if (!this.isPageSizeChanging) {
                if (this.target != null) {
                    this.target.SaveLoadedItems();
                }
            }

            EventHandler<CancelEventArgs> handler = this.PageIndexChanging;
            if (handler != null) {
                handler(this, e);
            }
            if (this.target != null) {
                this.target.RaisePagerPageIndexChanging(e);
            }
        }

        private void PageButton_Click(object sender, RoutedEventArgs e) {
            Galbenia.Windows.Controls.Primitives.PageButton pageButton = sender as Galbenia.Windows.Controls.Primitives.PageButton;

            // Tag holds the zero-based index written by UpdateButtonDisplay. Ellipsis buttons
            // carry -1 but are disabled, so they never reach here.
            int pageIndex = (int)pageButton.Tag;
            this.PageIndex = pageIndex;
        }

        /// <summary>
        /// Builds the list of page indexes to show, with -1 standing for an ellipsis. Existing
        /// buttons are reused: the panel grows or is trimmed from the front until it matches the
        /// list, then every button is relabelled by position. All pages are listed when they fit
        /// within NumericButtonCount.
        /// </summary>
        private void UpdateButtons() {
            if (this._numericButtonPanel == null)
                return;

            IList<int> targetValues = new List<int>();

            if (this.PageCount <= this.NumericButtonCount) {
                this.AddAllNumericButtonsWithoutEllipsis(targetValues);
            } else {
                this.AddNumericButtonsWithInsideEllipsis(targetValues);
            }

            int targetCount = targetValues.Count;

            while (this._numericButtonPanel.Children.Count < targetCount) {
                var button = new Galbenia.Windows.Controls.Primitives.PageButton();
                button.Style = this.numericButtonStyle;
                button.Click += this.PageButton_Click;

                this._numericButtonPanel.Children.Add(button);
            }

            while (this._numericButtonPanel.Children.Count > targetCount) {
                var button = this._numericButtonPanel.Children[0] as Galbenia.Windows.Controls.Primitives.PageButton;
                if (button != null) {
                    button.Click -= this.PageButton_Click;
                    this._numericButtonPanel.Children.Remove(button);
                }
            }

            this.UpdateButtonDisplay(this._numericButtonPanel, targetValues);
        }

        private void AddAllNumericButtonsWithoutEllipsis(IList<int> indexes) {
            for (int i = 0; i < this.PageCount; i++) {
                indexes.Add(i);
            }
        }

        /// <summary>
        /// Three zones: the first pages, a window around the current page, and the last pages, each
        /// separated by an ellipsis. Example: 10 buttons, 100 pages, index 50 gives
        /// 0,1,2,-1,49,50,51,52,-1,97,98,99, shown as 1 2 3 … 50 51 52 53 … 98 99 100.
        /// </summary>
        private void AddNumericButtonsWithInsideEllipsis(IList<int> indexes) {
            int buttonCount = this.NumericButtonCount;

            if (buttonCount < 3) {
                // Below three buttons there is no room for both end zones, so one window with
                // outer ellipses is used instead.
                AddNumericButtonsWithOutsideEllipsis(indexes, true);
            } else {
                int pageCount = this.PageCount;
                int pageIndex = this.PageIndex;
                // The division is already an integer division, so for 10 buttons each end zone
                // gets 3 pages and the centre gets 4.
                int subLength = (int)Math.Floor((double)(buttonCount / 3));
                int centerLength = buttonCount - subLength - subLength;

                //左侧前段页码区
                int startLeft = 0;
                int endLeft = startLeft + subLength;

                //中间连续页码区
                int startCenter = (int)Math.Floor((double)(pageIndex - (centerLength / 2) + ((1 - (centerLength % 2)))));
                int endCenter = startCenter + centerLength;

                //右侧末段页码区
                int startRight = pageCount - subLength;
                int endRight = startRight + subLength;
                bool flag2 = true;
                bool flag3 = true;

                //修正左右区域页码个数，如果左右区域和中间区域有重叠的地方从左右区域分别扣除重叠的部分
                //如果左右区域页面不够的时候从中间区域补充到两边
                if ((endLeft + 1) > startCenter) {
                    flag2 = false;
                    startCenter = startLeft;
                    endCenter = startCenter + subLength + centerLength;
                }

                // Near the end the right zone merges the same way. Index 97 gives a centre
                // starting at 96, which overlaps 97, so the list becomes 0,1,2,-1,93…99.
                if ((startRight - 1) < endCenter) {
                    flag3 = false;
                    endCenter = endRight;
                    startCenter = endCenter - subLength - centerLength;
                }

                if (flag2) {
                    //(0,1,2,...)
                    for (int i = startLeft; i < endLeft; i++) {
                        indexes.Add(i);
                    }
                    indexes.Add(-1);
                }

                //(... 34,35,36,...)
                for (int i = startCenter; i < endCenter; i++) {
                    indexes.Add(i);
                }

                if (flag3) {
                    indexes.Add(-1);
                    //(... 97,98,99)
                    for (int i = startRight; i < endRight; i++) {
                        indexes.Add(i);
                    }
                }
            }
        }


        /// <summary>
        /// A window of buttonCount pages around the current one, shifted back inside 0..pageCount.
        /// Example: 2 buttons, index 5, 20 pages gives begin 5 - 1 + 1 = 5 and end 7, so -1,5,6,-1.
        /// </summary>
        private void AddNumericButtonsWithOutsideEllipsis(IList<int> indexes, bool hasEllipsis) {
            int pageIndex = this.PageIndex;
            int buttonCount = this.NumericButtonCount;
            int pageCount = this.PageCount;

            int begin = pageIndex - (buttonCount / 2) + (1 - (buttonCount % 2));
            int end = begin + buttonCount;

            if (begin < 0) {
                begin = 0;
                end = begin + buttonCount;
            }

            if (end > pageCount) {
                end = pageCount;
                begin = end - buttonCount;
            }

            if (hasEllipsis && begin > 0) {
                indexes.Add(-1);
            }

            for (int i = begin; i < end; i++) {
                indexes.Add(i);
            }

            if (hasEllipsis && end < pageCount) {
                indexes.Add(-1);
            }
        }

        /// <summary>
        /// Expects at least indexes.Count children in the panel, which UpdateButtons ensures. The
        /// current page is checked and disabled, ellipses are disabled and labelled "...", and
        /// other labels are one-based.
        /// </summary>
        private void UpdateButtonDisplay(Panel numericButtonPanel, IList<int> indexes) {
            for (int i = 0; i < indexes.Count; i++) {
                int index = indexes[i];
                Galbenia.Windows.Controls.Primitives.PageButton pageButton = numericButtonPanel.Children[i] as Galbenia.Windows.Controls.Primitives.PageButton;

                if (pageButton != null) {
                    var isEllipsis = index < 0;
                    pageButton.Tag = index;
                    pageButton.IsEnabled = this.PageIndex != index && !isEllipsis;
                    if (this.PageIndex == index && !isEllipsis) {
                        pageButton.IsChecked = true;
                    } else {
                        pageButton.IsChecked = false;
                    }

                    pageButton.Content = isEllipsis ? "..." : (index + 1).ToString();
                }
            }
        }

        private void UpdatePageCount(bool resetPageIndex) {
            if (!this.ShowAll) {
                // Rounds up, e.g. 25 items at size 10 gives 3 pages and 0 items gives 0.
                this.PageCount = (int)Math.Ceiling((double)this.ItemCount / (double)this.PageSize);
            } else {
                this.PageCount = (this.ItemCount > 0) ? 1 : 0;
            }

            if (resetPageIndex) {
                // Goes through the PageIndex setter, so it navigates to page 0 and raises the
                // changing and changed events.
                this.PageIndex = 0;
            }
        }

        private void UpdateControl() {
            this.UpdateButtons();
            this.UpdateSummaryTextBlock();

            // A follower counts as having data even without a DataSource. Next is enabled only
            // while PageIndex < PageCount - 1, so with 0 pages and index -1 it stays off.
            bool hasDataSource = this.DataSource != null || this.Follow != null;
            bool canGoPrior = hasDataSource && this.PageIndex > 0;
            bool canGoNext = hasDataSource && this.PageIndex < this.PageCount - 1;

            if (this._gotoPagePanel != null && this._gotoPageTextBox != null) {
                bool visible;
                // When the ShowGotoPagePanel setting is unset or off, or the grid hides the panel,
                // the go-to box appears only when there are more pages than numeric buttons;
                // otherwise it is always shown.
                if (Common.ClientSettings.ShowGotoPagePanel.HasValue == false || !Common.ClientSettings.ShowGotoPagePanel.Value || (this.target != null && !this.target.ShowGotoPagePanel)) {
                    visible = this.PageCount > this.NumericButtonCount;
                } else {
                    visible = true;
                }

                this._gotoPagePanel.SetElementVisible(visible);
                this._gotoPageTextBox.IsEnabled = hasDataSource;
                this._gotoPageTextBox.Text = string.Empty;
            }

            this.ResetPageSizeTextBox();

            if (this._prevPageButton != null) {
                this._prevPageButton.IsEnabled = canGoPrior;
            }

            if (this._nextPageButton != null) {
                this._nextPageButton.IsEnabled = canGoNext;
            }
        }

        private void ResetPageSizeTextBox() {
            if (this._pageSizeTextBox != null) {
                this._pageSizeTextBox.Text = IntToStr(this.PageSize);
            }
        }

        private void UpdateSummaryTextBlock() {
            if (this._summaryTextBlock != null) {
                int pageCount = this.PageCount;
                string itemCount = this.ShowItemCount ? string.Format("({0} 条记录)", this.ItemCount) : null;
                string label = SummaryLabel;
                label = !string.IsNullOrEmpty(label) ? label + " " : null;

                // Example: label "Orders", index 1, 3 pages, 25 items gives "Orders 第 2/3 页 (25
                // 条记录)". Math.Min keeps index -1 with 0 pages at "0/0". ShowAll drops the page
                // part, and an empty result collapses the block.
                string totalPageCount = this.ShowAll ? null : String.Format("第 {0}/{1} 页", Math.Min(pageIndex + 1, pageCount), pageCount);
                if (totalPageCount != null && itemCount != null) {
                    itemCount = " " + itemCount;
                }
                string summary = label + totalPageCount + itemCount;
                this._summaryTextBlock.Text = summary;
                this._summaryTextBlock.Visibility = string.IsNullOrEmpty(summary) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public bool IsFirstPage {
            get { return this.PageIndex == 0; }
        }

        public bool IsLastPage {
            get {
                int pageCount = this.PageCount;
                // Zero pages counts as the last page, so NextPage and LastPage do nothing on an
                // empty pager.
                return pageCount == 0 || this.PageIndex == this.PageCount - 1;
            }
        }

        internal IHashObject LastFilter {
            get { return this.lastFilter; }
        }

        internal System.Collections.IList LastOrders {
            get { return this.lastOrders; }
        }

        internal void FirstPage(Action onSuccess) {
            if (!this.IsFirstPage) {
                this.GotoPage(0, onSuccess);
            }
        }

        internal void FirstPage() {
            this.FirstPage(null);
        }

        internal void LastPage(Action onSuccess) {
            if (!this.IsLastPage) {
                int pageCount = this.PageCount;
                if (pageCount > 0) {
                    this.GotoPage(pageCount - 1, onSuccess);
                }
            }
        }

        internal void LastPage() {
            this.LastPage(null);
        }

        internal void PriorPage() {
            if (!this.IsFirstPage) {
                if (this.target != null) {
                    // The grid is told that it is moving back a page before the navigation starts.
                    this.target.isPriorPage = true;
                }
                this.GotoPage(this.PageIndex - 1);
            }
        }

        internal void NextPage() {
            if (!this.IsLastPage) {
                this.GotoPage(this.PageIndex + 1);
            }
        }

        #region 方法

        /// <summary>
        /// Recounts pages without moving the current page and refreshes only the summary text, e.g.
        /// 30 items at size 10 becomes 31 items and 4 pages, with no new numeric button until the
        /// next UpdateControl.
        /// </summary>
        internal void IncItemCount() {
            this.ItemCount += 1;
            this.UpdatePageCount(false);
            this.UpdateSummaryTextBlock();
        }

        internal void DecItemCount() {
            // Never goes below zero. Reaching zero redraws the whole control; any other count
            // refreshes only the summary text.
            if (this.ItemCount == 0)
                return;

            this.ItemCount -= 1;
            this.UpdatePageCount(false);

            if (this.ItemCount == 0) {
                this.UpdateControl();
            } else {
                this.UpdateSummaryTextBlock();
            }
        }

        public void ResetPageIndex() {
            // Writes the field directly: no navigation, no events and no redraw.
            this.pageIndex = 0;
        }

        /// <summary>
        /// Sets the total for a pager driven from outside its DataSource. A negative count throws,
        /// and a pager still at index -1 moves to 0 once there are items.
        /// </summary>
        public void Init(int itemCount) {
            if (itemCount < 0) {
                throw new ArgumentOutOfRangeException("itemCount");
            }

            this.ItemCount = itemCount;
            this.UpdatePageCount(false);
            if (itemCount > 0 && this.pageIndex < 0) {
                this.pageIndex = 0;
            }
            this.UpdateControl();
        }

        public void Clear() {
            this.ResetPageIndex();
            this.Init(0);
        }
        #endregion

        private void OnPageSizeTextBoxKeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Enter) {
                this.ChangePageSizeToTextBoxValue(true);
                e.Handled = true;
            } else {
                HandleTextBoxKeyDown(e);
            }
        }

        private void OnPageSizeTextBoxLostFocus(object sender, RoutedEventArgs e) {
            this.ChangePageSizeToTextBoxValue(false);
        }

        private void ChangePageSizeToTextBoxValue(bool isEnterPress) {
            this.HideHintBox();
            if (this._pageSizeTextBox.Text != IntToStr(this.PageSize)) {
                // While a load is running, the edit is discarded and the box shows the current
                // size again.
                if (IsLoading) {
                    this.ResetPageSizeTextBox();
                    return;
                }

                int textBoxValue;
                if (GetTextBoxValue(this._pageSizeTextBox, out textBoxValue)) {
                    // The upper bound grows with the data, e.g. 2500 items allow up to 2500, while
                    // at most 1000 is allowed for smaller sets. Setting PageSize runs the change
                    // callback, which saves items, recounts and returns to page 0.
                    int maxValue = Math.Max(1000, this.ItemCount);
                    if (textBoxValue >= 1 && textBoxValue <= maxValue) {
                        this.PageSize = textBoxValue;

                        // Saved when the global setting is on and the grid has not turned it off,
                        // or when the grid turns it on itself.
                        if ((Common.ClientSettings.SaveGridPagerPageSizeConfig && Target.SaveGridPagerPageSizeConfig != false) || Target.SaveGridPagerPageSizeConfig == true) {
                            this.Target.ConfigData["PageSize"] = this.PageSize;
                            this.Target.NotifyConfigChanged(true);
                        }
                    } else {
                        FocusTextBox(this._pageSizeTextBox);
                        this.ShowHintBox(string.Format("请输入正确的条数（1－{0}）", maxValue), this._pageSizeTextBox);
                    }
                } else {
                    // Text that does not parse is replaced by the current size.
                    this._pageSizeTextBox.Text = PageSize.ToString();
                }
            } else {
                if (isEnterPress) {
                    FocusTextBox(this._pageSizeTextBox);
                }
            }
        }

        /// <summary>
        /// Why the next load happens. QueryParams sends the accumulated parameters and clears the
        /// sort, Orders sends lastOrders and Filter sends lastFilter. State and
        /// StateWithQueryParams go through SetQueryState, the latter with the parameters. None
        /// sends none of them.
        /// </summary>
        internal enum RefreshAction {
            None = 0,
            QueryParams = 1,
            Orders = 2,
            Filter = 3,
            State = 4,
            StateWithQueryParams = 5
        }
    }
}
