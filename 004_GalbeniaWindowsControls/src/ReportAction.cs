/*
 * Drives printing, preview, design and data export for a form by turning its grids, charts and
 * master fields into one report data object and passing it to a report provider. The Report
 * property picks the report service, ReportV11 or ReportV10 provider and keeps it until a settings
 * change makes CheckUseNewReport or UseNewReport rebuild it. DoExecute either runs the owner's
 * remembered action or opens a popup menu. The action entry points go through ExecuteReport and
 * DoExecuteReport, which check installation, build data with GetReportData, load it as JSON,
 * optionally generate a default template with DoCreateReport, then print, preview, design or
 * export. Static interceptors can inspect or take over several of these steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Markup;
using Galbenia.Collections;
using Galbenia.Common;
using Galbenia.Net;
using Galbenia.Serialization.Json;
using Galbenia.Web.Script.Proxy;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.ComponentModel;

namespace Galbenia.Windows.Controls
{    
    /// <summary>
    /// 报表行为处理类
    /// </summary>
    [ContentProperty("Items")]
    public class ReportAction : ControlAction
    {
        #region >>公共属性 (6)

        #region > 拦截器
        /// <summary>
        /// Static, so one interceptor is shared by every ReportAction. LoadData calls it only when
        /// the report data has detail fields and a first grid exists. It receives the master
        /// fields, the detail fields, the first item list and the current action, and its Expands
        /// result drives the column expansion of the generated template.
        /// </summary>
        static IReportInterceptor interceptor;

        /// <summary>
        /// 打印（含预览和设计）拦截器
        /// </summary>
        public static IReportInterceptor Interceptor
        {
            get { return interceptor; }
            set { interceptor = value; }
        }

        /// <summary>
        /// Static and shared by all instances. When it is set, ExecuteReport stores a check-report
        /// argument object and hands control to DoCheckReport instead of running the report itself;
        /// the interceptor continues through the arguments' DoReport. DoExecuteReport also calls
        /// DoNoReport when installation fails and DoAfterReport once print and export counts are
        /// known.
        /// </summary>
        static IBusinessReportInterceptor businessReportInterceptor;

        /// <summary>
        /// 业务打印（含预览和设计）拦截器
        /// </summary>
        public static IBusinessReportInterceptor BusinessReportInterceptor
        {
            get { return businessReportInterceptor; }
            set { businessReportInterceptor = value; }
        }

        /// <summary>
        /// Shared by all instances; DoDropDown calls its DoBeforeDropDown before the popup menu is
        /// built or refreshed, so it can still change this action's settings before the menu states
        /// are computed.
        /// </summary>
        static IPrintButtonReportInterceptor dropDownPanelReportInterceptor;

        /// <summary>
        /// 打印按钮上的菜单拦截器
        /// </summary>
        public static IPrintButtonReportInterceptor DropDownPanelReportInterceptor
        {
            get { return dropDownPanelReportInterceptor; }
            set { dropDownPanelReportInterceptor = value; }
        }

        /// <summary>
        /// Shared by all instances; invoked from MenuItem_ChangeStyleIndex after a style entry in
        /// the popup menu is clicked, including the entry tagged -1 that leaves the style index
        /// unchanged.
        /// </summary>
        static IPrintButtonAfterReportInterceptor afterDropDownPanelReportInterceptor;

        /// <summary>
        /// 打印按钮上的菜单执行后拦截器
        /// </summary>
        public static IPrintButtonAfterReportInterceptor AfterDropDownPanelReportInterceptor
        {
            get { return afterDropDownPanelReportInterceptor; }
            set { afterDropDownPanelReportInterceptor = value; }
        }

        /// <summary>
        /// Shared by all instances; ExecuteReport calls it after the provider has been re-checked
        /// and before currentAction is set or any data is gathered.
        /// </summary>
        static IBeforeExecuteReportInterceptor beforeExecuteReportInterceptor;

        /// <summary>
        /// 执行前拦截器
        /// </summary>
        public static IBeforeExecuteReportInterceptor BeforeExecuteReportInterceptor
        {
            get { return beforeExecuteReportInterceptor; }
            set { beforeExecuteReportInterceptor = value; }
        }

        #endregion

        /// <summary>
        /// 报表字段集合
        /// </summary>
        public ReportFieldsCollection Items
        {
            // Filled by XAML through the ContentProperty attribute. GetReportFields allows at most
            // one MasterFields and one DetailFields entry here and throws when it finds two of the
            // same type; InitReport may append a MasterFields entry.
            get { return items; }
        }

        IHashObject customDetailFields;

        /// <summary>
        /// 用户自定义的明细字段结构键值表。初始为null，在业务系统打印报表的时候可以赋值。
        /// </summary>
        public IHashObject CustomDetailFields
        {
            get
            {
                // Reads the detail field table from the business interceptor's check arguments on
                // every access, so a value stored through the internal setter is replaced on the
                // next read. It is null until ExecuteReport has created those arguments. Grids and
                // GetReportDataForGridFromCustom depend on it.
                customDetailFields = checkReportEventArgs != null ? checkReportEventArgs.DetailFields : null; ;
                return customDetailFields;
            }
            internal set { customDetailFields = value; }
        }

        IHashObject customDetailDataList;

        /// <summary>
        /// 用户自定义的明细数据键值表。初始为null，在业务系统打印报表的时候可以赋值。
        /// </summary>
        public IHashObject CustomDetailDataList
        {
            get
            {
                // Same rule as CustomDetailFields: the value comes from the check arguments on
                // every read, and a non-null result makes GetReportData take the custom data path
                // and return early.
                customDetailDataList = checkReportEventArgs != null ? checkReportEventArgs.DetailDataList : null; ;
                return customDetailDataList;
            }
            internal set { customDetailDataList = value; }
        }

        IHashObject gridDataList;

        /// <summary>
        /// 表格数据列表
        /// </summary>
        internal IHashObject GridDataList
        {
            get { return gridDataList; }
            set { gridDataList = value; }
        }
        /// <summary>
        /// 是否使用Carpa自己的报表工具打印。优先于 ClientSettings 下的 UseGalbeniaReport 属性，如果本属性为空，才使用 ClientSettings 的。
        /// </summary>
        [TypeConverter(typeof(NullableBoolConverter))]
        public bool? UseGalbeniaReport
        {
            get
            {
                // The global OnlyUseGalbeniaReport setting overrides this instance's value and
                // reports true; otherwise the nullable value is returned, and null lets
                // IsUsingGalbeniaReport fall back to the settings.
                if (ClientSettings.OnlyUseGalbeniaReport)
                {
                    return true;
                }
                else return useGalbeniaReport;
            }
            set { useGalbeniaReport = value; }
        }

        /// <summary>
        /// 是否允许导出数据
        /// </summary>
        [TypeConverter(typeof(NullableBoolConverter))]
        public bool? AllowExport
        {
            get { return allowExport; }
            set { allowExport = value; }
        }

        /// <summary>
        /// 是否允许打印
        /// </summary>
        [TypeConverter(typeof(NullableBoolConverter))]
        public bool? AllowPrint
        {
            get { return allowPrint; }
            set { allowPrint = value; }
        }

        /// <summary>
        /// 是否允许打印预览界面编辑
        /// </summary>
        [TypeConverter(typeof(NullableBoolConverter))]
        public bool? AllowPreviewEdit
        {
            get { return allowPreviewEdit; }
            set { allowPreviewEdit = value; }
        }

        /// <summary>
        /// 是否允许自定义设计
        /// </summary>
        [TypeConverter(typeof(NullableBoolConverter))]
        public bool? AllowDesign
        {
            get { return allowDesign; }
            set { allowDesign = value; }
        }
        #endregion >>

        #region >>私有、保护、内部属性 (7)

        /// <summary>
        /// 打印时是否允许打印
        /// </summary>
        private bool RealAllowPrint
        {
            get
            {
                // Null means no restriction. Example: AllowPrint null gives true, false gives
                // false, true gives true. The same null-means-allowed rule holds for
                // RealAllowExport and RealAllowDesign.
                return AllowPrint != null ? AllowPrint.GetValueOrDefault() : true;
            }
        }

        /// <summary>
        /// 是否允许导出
        /// </summary>
        private bool RealAllowExport
        {
            get
            {
                return AllowExport != null ? AllowExport.GetValueOrDefault() : true;
            }
        }

        /// <summary>
        /// 是否允许修改样式
        /// </summary>
        private bool RealAllowDesign
        {
            get
            {
                return AllowDesign != null ? AllowDesign.GetValueOrDefault() : true;
            }
        }

        /// <summary>
        /// 本次操作是否使用Carpa报表。
        /// </summary>
        public bool IsUsingGalbeniaReport
        {
            get
            {
                // With the own UseGalbeniaReport value null, the branches reduce to: true only
                // when the client setting is on, the stored oldUseGalbeniaReport is also true, and
                // the user config flag is true. Example: setting on, old true, user flag false
                // gives false; setting on, old false, user flag true also gives false. A non-null
                // own value wins in all branches.
                if (ClientSettings.UseGalbeniaReport)
                {
                    if (oldUseGalbeniaReport != ClientSettings.UseGalbeniaReport)
                    {
                        if (ConfigManager.UserConfig.GetValue<bool>("UseGalbeniaReport"))
                        {
                            return UseGalbeniaReport ?? !ConfigManager.UserConfig.GetValue<bool>("UseGalbeniaReport");
                        }
                        else
                        {
                            return UseGalbeniaReport ?? ConfigManager.UserConfig.GetValue<bool>("UseGalbeniaReport");
                        }
                    }
                    else
                    {
                        if (ConfigManager.UserConfig.GetValue<bool>("UseGalbeniaReport"))
                        {
                            return UseGalbeniaReport ?? ConfigManager.UserConfig.GetValue<bool>("UseGalbeniaReport");
                        }
                        else
                        {
                            return UseGalbeniaReport ?? !ClientSettings.UseGalbeniaReport;
                        }
                    }
                }
                else
                {
                    return UseGalbeniaReport ?? ClientSettings.UseGalbeniaReport;
                }
            }
        }

        /// <summary>
        /// 本次操作是否使用报表服务。
        /// </summary>
        public bool IsUseReportService
        {
            get
            {
                // A 64-bit browser system forces the report service regardless of the client
                // setting; IsInstalledOk and DoExecuteReport then skip the version and browser
                // checks.
                if (BrowserUtils.Is64System)
                {
                    return true;
                }
                else
                {
                    return ClientSettings.UseReportService;
                }
            }
        }

        private bool ForceUseGalbeniaReport
        {
            // True only when UseGalbeniaReport yields true, which includes the case where
            // OnlyUseGalbeniaReport forces it. It hides the menu entry for switching providers and
            // makes RealAllowUseGalbeniaReport true.
            get { return UseGalbeniaReport != null && UseGalbeniaReport.GetValueOrDefault() && UseGalbeniaReport != null; }
        }

        private IReportProvider Report
        {
            get
            {
                // Picks the provider lazily and keeps it until UseNewReport clears the field. The
                // report service takes precedence, then ReportV11 when IsUsingGalbeniaReport, else
                // ReportV10. The three objects come from DoInitialize, so this must run after
                // initialization. Recording oldUseGalbeniaReport here gives IsUsingGalbeniaReport
                // and CheckUseNewReport the setting the current provider was chosen under.
                if (report == null)
                {
                    if (IsUseReportService)
                    {
                        report = reportService;
                    }
                    else if (IsUsingGalbeniaReport)
                    {
                        report = reportV11;
                    }
                    else
                    {
                        report = reportV10;
                    }
                    oldUseGalbeniaReport = ClientSettings.UseGalbeniaReport;
                }
                return report;
            }
        }

        internal string[] StyleNames
        {
            // Reads the cached field rather than the Report property, so it relies on the provider
            // having been chosen through Report beforehand;
            // BusinessReportInterceptorCheckReportEventArgs exposes it through StyleIndex.
            get { return report.StyleNames; }
        }

        internal int StyleIndex
        {
            get { return report.StyleIndex; }
            set { SetStyleIndex(value); }
        }

        /// <summary>
        /// A style chosen in the popup menu; InitStyleMenuItem re-applies it to the provider each
        /// time the menu opens, so the choice survives provider rebuilds.
        /// </summary>
        int? customStyleIndex;

        internal int? CustomStyleIndex
        {
            get { return customStyleIndex; }
            set { customStyleIndex = value; }
        }

        private void SetStyleIndex(int index)
        {
            // Only the upper bound is checked against StyleNames; a negative index is passed on to
            // the provider unchanged.
            if (index >= StyleNames.Length)
                throw new Exception(string.Format("当前索引【{0}】的样式不存在", index));

            Report.StyleIndex = index;
        }

        private void CheckUseNewReport()
        {
            // Both inner branches give the negation of the user config flag, so the new value is
            // true exactly when the client setting is on and the user flag is off. If it differs
            // from oldUseGalbeniaReport, the provider is rebuilt and its version re-read. Example:
            // setting on, user flag off gives true; with old true nothing is rebuilt.
            bool newUseGalbeniaReport = false;
            if (ClientSettings.UseGalbeniaReport)
            {
                if (ConfigManager.UserConfig.GetValue<bool>("UseGalbeniaReport"))
                {
                    newUseGalbeniaReport = !ConfigManager.UserConfig.GetValue<bool>("UseGalbeniaReport");
                }
                else
                {
                    newUseGalbeniaReport = !ConfigManager.UserConfig.GetValue<bool>("UseGalbeniaReport");
                }
            }
            if (oldUseGalbeniaReport != newUseGalbeniaReport)
            {
                UseNewReport();
                version = Report.Version;
            }
        }

        #endregion >>

        #region >>保护方法 (5)

        /// <summary>
        /// 初始化功能
        /// </summary>
        protected override void DoInitialize()
        {
            // All three providers are created up front so the Report property can switch among
            // them later without construction; only the one Report selects is initialized here.
            reportV10 = new ReportV10();
            reportV11 = new ReportV11();
            reportService = new ReportService();
            Report.Initialize();
        }

        /// <summary>
        /// 刷新OCX
        /// </summary>
        private void RefreshOcx()
        {
            // Re-creates the current provider's native side after the install page reports a new
            // installation. Failures are swallowed, so a still-missing component surfaces later
            // through IsInstalledOk returning false.
            try
            {
                Report.Dispose();
                Report.Initialize();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 导出Xls
        /// </summary>
        private void ExportXls()
        {
            // Passes true so grid data is requested from the server where a pager allows, and
            // writes the data straight to an Excel export without going through ExecuteReport or
            // its interceptors.
            ReportUtils.ExportXls(GetReportData(true));
        }

        DataGrid[] grids;

        internal DataGrid[] Grids
        {
            get
            {
                // Built once and cached until the Grid setter clears it. Names come from the comma
                // list, trimmed, with blanks skipped: "g1, ,g2" yields g1 and g2. A grid is kept
                // if it is really visible, if the action is an associate report, or if its name is
                // a key of CustomDetailFields at the time of the first build.
                if (grids == null)
                {
                    IList<DataGrid> list = new List<DataGrid>();
                    if (!string.IsNullOrEmpty(gridNames))
                    {
                        Form form = this.Form;
                        string[] arr = gridNames.Split(',');
                        foreach (string item in arr)
                        {
                            string name = item.Trim();
                            if (!string.IsNullOrEmpty(name))
                            {
                                DataGrid grid = form.GetControl<DataGrid>(name);
                                if (UIUtils.GetRealVisible(grid) || IsAssociateReport)
                                {
                                    list.Add(grid);
                                }
                                else if (CustomDetailFields != null && CustomDetailFields.Keys.Contains(name)) list.Add(grid);
                            }
                        }
                    }
                    // Copying into an array fixes the order of the comma list, which later code
                    // relies on: index 0 is the first grid and index 1 the second table.
                    grids = new DataGrid[list.Count];
                    list.CopyTo(grids, 0);
                }
                return grids;
            }
        }

        DataGrid FirstGrid
        {
            get
            {
                DataGrid[] dgs = Grids;
                return dgs.Length > 0 ? dgs[0] : null;
            }
        }

        Chart[] charts;

        Chart[] Charts
        {
            get
            {
                // Unlike Grids, the chart list is rebuilt whenever the previous result was empty,
                // so a chart that becomes visible later is picked up; a non-empty result stays
                // cached.
                if (charts == null || charts.Length == 0)
                {
                    IList<Chart> list = new List<Chart>();
                    if (!string.IsNullOrEmpty(chartNames))
                    {
                        Form form = this.Form;
                        string[] arr = chartNames.Split(',');
                        foreach (string item in arr)
                        {
                            string name = item.Trim();
                            if (!string.IsNullOrEmpty(name))
                            {
                                Chart chart = form.GetControl<Chart>(name);
                                // Only really visible charts are included; there is no exception
                                // for associate reports or custom fields as there is for grids.
                                if (UIUtils.GetRealVisible(chart))
                                {
                                    list.Add(chart);
                                }
                            }
                        }
                    }
                    charts = new Chart[list.Count];
                    list.CopyTo(charts, 0);
                }
                return charts;
            }
        }

        Chart FirstChart
        {
            get
            {
                Chart[] dgs = Charts;
                return dgs.Length > 0 ? dgs[0] : null;
            }
        }

        /// <summary>
        /// 直接打印
        /// </summary>
        public void PrintDirectly()
        {
            // The public action methods each run their own action through ExecuteReport, so they
            // go through the same interceptors and checks as the menu entries.
            ExecuteReport(ReportExecuteAction.PrintDirectly);
        }

        /// <summary>
        /// 自定义设计（报表样式调整）
        /// </summary>
        public void Design()
        {
            ExecuteReport(ReportExecuteAction.Design);
        }

        /// <summary>
        /// 打印预览
        /// </summary>
        public void Preview()
        {
            ExecuteReport(ReportExecuteAction.Preview);
        }

        /// <summary>
        /// 导出数据
        /// </summary>
        public void ExportData()
        {
            ExecuteReport(ReportExecuteAction.ExportData);
        }

        /// <summary>
        /// 是否允许使用Carpa报表
        /// </summary>
        internal protected bool RealAllowUseGalbeniaReport
        {
            get
            {
                // True when this instance forces the extended provider or the client settings
                // allow it; it decides between the menu-driven flow and the fixed Execute/Print
                // flow in DoExecute and adds a flag to the install page URL.
                return ForceUseGalbeniaReport || ClientSettings.AllowUseGalbeniaReport;
            }
        }

        /// <summary>
        /// 执行打印
        /// </summary>
        protected override void DoExecute()
        {
            if (RealAllowUseGalbeniaReport)
            {
                // For a drop-down button owner: a disabled owner switches the stored action to
                // Execute, and with no stored action and printing allowed it becomes Print.
                // defaultExecuteAction is a field, so once set it is reused on later clicks and
                // the menu is no longer opened from here.
                if (Owner is IDropDownButton)
                {
                    System.Windows.Controls.Control owner = Owner as System.Windows.Controls.Control;
                    if (owner != null && !owner.IsEnabled)
                    {
                        defaultExecuteAction = ReportExecuteAction.Execute;
                    }
                    if (defaultExecuteAction == ReportExecuteAction.None && RealAllowPrint)
                    {
                        defaultExecuteAction = ReportExecuteAction.Print;
                    }
                }
                // With no action chosen, the popup menu is shown and the user's pick starts the
                // report from a menu handler instead of from here.
                if (defaultExecuteAction == ReportExecuteAction.None)
                {
                    DropDown();
                }
                else
                {
                    if (InitReportStyle != null && IsInstalledOk())
                    {
                        // The template name is set before InitReportStyle fires so the handler
                        // sees the styles of this report; the event is skipped when the component
                        // check fails.
                        Report.TemplateName = ReportName;
                        InitReportStyle(this, new ReportInitStyleEventArgs(this));
                    }
                    ExecuteReport(defaultExecuteAction);
                }
            }
            else
            {
                // Without extended report use, PrintOnExecuteForReport selects between the
                // provider's Execute call and its Print call.
                if (!ClientSettings.PrintOnExecuteForReport)
                {
                    ExecuteReport(ReportExecuteAction.Execute);
                }
                else
                {
                    ExecuteReport(ReportExecuteAction.Print);
                }
            }
        }

        /// <summary>
        /// Re-entrancy flag for DropDown; the finally block resets it even when building the menu
        /// throws, so the next click can open it again.
        /// </summary>
        bool isDropingDown;

        /// <summary>
        /// 下拉打印菜单
        /// </summary>
        internal protected void DropDown()
        {
            if (isDropingDown) return;
            isDropingDown = true;
            try
            {
                DoDropDown();
            }
            finally
            {
                isDropingDown = false;
            }
        }

        private void DoDropDown()
        {
            // The before-drop-down interceptor runs first, so anything it changes on this action
            // is reflected in the enabled states computed below.
            if (null != DropDownPanelReportInterceptor)
            {
                PrintButtonReportInterceptorBeforeDropDownEventArgs e = new PrintButtonReportInterceptorBeforeDropDownEventArgs(this);
                DropDownPanelReportInterceptor.DoBeforeDropDown(e);
            }

            // The menu and its items are created once per action and kept in fields; later
            // openings only refresh enabled, checked and visible states and rebuild the style
            // sub-items.
            if (popupMenu == null)
            {
                popupMenu = this.Form.CreateControl<PopupMenu>();

                printMenuItem = AddPopupMenuItem("开始打印", MenuItem_Print);
                previewMenuItem = AddPopupMenuItem("打印预览", MenuItem_Preview);
                designMenuItem = AddPopupMenuItem("自定义编辑", MenuItem_Design);
                styleMenuItem = AddPopupMenuItem("切换样式");
                exportMenuItem = AddPopupMenuItem("导出数据", MenuItem_ExportData);
                exportWebMenuItem = AddPopupMenuItem("导出Excel", MenuItem_ExportExData);
                // The Excel export entry is hidden here, and exportMenuItem is shown as its
                // opposite below, so only one export entry is visible at a time.
                exportWebMenuItem.IsVisible = false;

                // When the extended provider is forced, no switching entry exists and
                // checkMenuItem stays null, which is why the refresh below tests it.
                if (!ForceUseGalbeniaReport)
                {
                    checkMenuItem = AddPopupMenuItem("使用扩展功能", MenuItem_CheckUseGalbeniaReport);
                    checkMenuItem.BeginGroup = true;
                }
                versionMenuItem = AddPopupMenuItem("版本", MenuItem_ShowVersionInfo);
                versionMenuItem.BeginGroup = true;
            }

            // Run before computing states so the provider matches the current user setting and the
            // version shown in the menu belongs to it.
            CheckUseNewReport();
            printMenuItem.IsEnabled = RealAllowPrint;
            // Preview, design and style switching are all enabled by RealAllowDesign, while print
            // and export use their own flags.
            previewMenuItem.IsEnabled = RealAllowDesign;
            designMenuItem.IsEnabled = RealAllowDesign;
            styleMenuItem.IsEnabled = RealAllowDesign;
            exportMenuItem.IsEnabled = RealAllowExport;
            exportMenuItem.IsVisible = !exportWebMenuItem.IsVisible;
            // Rebuilt on every opening because the provider, its style list or the installation
            // state may have changed since the last one.
            InitStyleMenuItem(styleMenuItem);

            if (checkMenuItem != null)
            {
                // With the client setting on, the entry mirrors the user config flag and can be
                // toggled; with it off, the entry shows the off setting and is disabled.
                if (ClientSettings.UseGalbeniaReport)
                {
                    checkMenuItem.IsChecked = ConfigManager.UserConfig.GetValue<bool>("UseGalbeniaReport");
                    checkMenuItem.IsEnabled = true;
                }
                else
                {
                    checkMenuItem.IsChecked = ClientSettings.UseGalbeniaReport;
                    checkMenuItem.IsEnabled = false;
                }
            }
            // version is refreshed by IsInstalledOk and CheckUseNewReport; an empty value hides
            // the version entry instead of showing an empty label.
            bool hasVersion = !string.IsNullOrEmpty(version);
            versionMenuItem.Text = "版本: " + version;
            versionMenuItem.IsVisible = hasVersion;

            //同步弹出
            Control control = Owner as Control;
            // The owner is expected to be a Control; the menu opens at its left edge just below
            // it. Example: position (100, 20) and height 24 put the menu at (100, 44).
            Point pos = control.Position;
            popupMenu.PopupAt(new Point(pos.X, pos.Y + control.ActualHeight));
        }

        internal int AppendReportStyle(string reportName, string styleName)
        {
            // Setting TemplateName through the Report property makes sure a provider is chosen
            // before the cached field is used to append the style.
            Report.TemplateName = reportName;
            return report.AppendReportStyle(reportName, styleName);
        }

        /// <summary>
        /// 初始化样式菜单项
        /// </summary>
        /// <param name="parentItem"></param>
        private void InitStyleMenuItem(MenuItem parentItem)
        {
            // Clearing sub-items and detaching the install handler before possibly re-attaching it
            // keeps repeated openings from stacking duplicate entries or handlers.
            parentItem.Items.Clear();
            parentItem.Click -= MenuItem_CheckInstall;
            // Without a usable component the style entry gets no sub-items and a click on it opens
            // the install check instead.
            if (!IsInstalledOk())
            {
                parentItem.Click += MenuItem_CheckInstall;
                return;
            }

            // Template name and InitReportStyle run before reading the styles so the list belongs
            // to this report and handlers may add or select styles.
            Report.TemplateName = ReportName;
            if (InitReportStyle != null && IsInstalledOk())
            {
                InitReportStyle(this, new ReportInitStyleEventArgs(this));
            }
            // A style picked earlier from this menu is re-applied before the current index is
            // read, so the checked entry reflects the user's last choice.
            if (CustomStyleIndex != null) Report.StyleIndex = CustomStyleIndex.Value;
            int index = this.Report.StyleIndex;
            int i = 0;
            int length = this.Report.StyleNames.Length;
            foreach (string item in this.Report.StyleNames)
            {
                // For ReportV11, the first style is hidden when ReportBaseStyleVisible is false,
                // or when it is null and the client setting is false. Example: styles [Base, A, B]
                // with index 0 produce entries A (tag 1, checked) and B (tag 2); tags keep the
                // original positions.
                if (report is ReportV11 && length > 0 && i == 0)
                {
                    if ((ClientSettings.ReportBaseStyleVisible == false && ReportBaseStyleVisible == null) || ReportBaseStyleVisible == false)
                    {
                        ProcessStyleIndex(ref i, ref index);
                        continue;
                    }
                }
                MenuItem menuItem = new MenuItem();
                menuItem.Text = item;
                menuItem.IsChecked = (i == index);
                menuItem.Tag = i;
                menuItem.Click += MenuItem_ChangeStyleIndex;
                parentItem.Items.Add(menuItem);
                i++;
            }
            // When no style is selected, the first entry is checked and tagged -1, so clicking it
            // does not write a style index.
            if (index < 0 && parentItem.Items.Count > 0)
            {
                MenuItem item = parentItem.Items[0] as MenuItem;
                item.Tag = -1;
                item.IsChecked = true;
            }
        }

        /// <summary>
        /// Skips one position in the style list and, if the skipped position was the selected one,
        /// moves the selection to the next style.
        /// </summary>
        private void ProcessStyleIndex(ref int index, ref int styleIndex)
        {
            index++;
            if (styleIndex == 0) styleIndex++;
        }

        private void MenuItem_CheckInstall(object sender, EventArgs e)
        {
            CheckInstall();
        }

        private void MenuItem_ChangeStyleIndex(object sender, EventArgs e)
        {
            // Tags are the provider's style positions; only non-negative tags change the style and
            // are remembered in CustomStyleIndex for later menu openings.
            int index = (int)(sender as MenuItem).Tag;
            if (index >= 0)
            {
                Report.StyleIndex = index;
                CustomStyleIndex = index;
            }
            if (AfterDropDownPanelReportInterceptor != null)
            {
                AfterDropDownPanelReportInterceptor.DoAfterDropDown(new PrintButtonReportInterceptorAfterDropDownEventArgs(this));
            }
        }

        private void MenuItem_Print(object sender, EventArgs e)
        {
            // The menu entries run their actions through ExecuteReport, like the public methods.
            ExecuteReport(ReportExecuteAction.Print);
        }

        private void MenuItem_Preview(object sender, EventArgs e)
        {
            ExecuteReport(ReportExecuteAction.Preview);
        }

        private void MenuItem_Design(object sender, EventArgs e)
        {
            ExecuteReport(ReportExecuteAction.Design);
        }

        private void MenuItem_ExportData(object sender, EventArgs e)
        {
            ExecuteReport(ReportExecuteAction.ExportData);
        }

        private void MenuItem_ExportExData(object sender, EventArgs e)
        {
            ExportXls();
        }

        private void MenuItem_CheckUseGalbeniaReport(object sender, EventArgs e)
        {
            // With the client setting on, the last assignment wins, so the setting ends as the
            // negation of the user config flag; with it off, the setting is left as it was.
            // UseNewReport then drops and re-initializes the provider so the next run uses the
            // choice.
            if (ClientSettings.UseGalbeniaReport)
            {
                if (ConfigManager.UserConfig.GetValue<bool>("UseGalbeniaReport"))
                {
                    ClientSettings.UseGalbeniaReport = ConfigManager.UserConfig.GetValue<bool>("UseGalbeniaReport");
                }
                ClientSettings.UseGalbeniaReport = !ConfigManager.UserConfig.GetValue<bool>("UseGalbeniaReport");
            }
            else
            {
                ClientSettings.UseGalbeniaReport = ClientSettings.UseGalbeniaReport;
            }
            UseNewReport();
        }

        private void UseNewReport()
        {
            // Disposal errors are ignored so a broken native component cannot block switching;
            // clearing the field forces the Report getter to choose again under the new settings.
            if (report != null)
            {
                try
                {
                    report.Dispose();
                }
                catch
                {
                }
                report = null;
            }
            Report.Initialize();
        }

        /// <summary>
        /// 显示版本信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_ShowVersionInfo(object sender, EventArgs e)
        {
            // Reading Report also chooses and caches a provider if none was chosen yet.
            Galbenia.Windows.Common.MessageBox.Show(Report.VersionInfo);
        }

        /// <summary>
        /// Both overloads append to popupMenu, so they may only be called after the menu has been
        /// created in DoDropDown.
        /// </summary>
        private MenuItem AddPopupMenuItem(string text, EventHandler onClick)
        {
            MenuItem item = AddPopupMenuItem(text);
            item.Click += onClick;
            return item;
        }

        private MenuItem AddPopupMenuItem(string text)
        {
            MenuItem item = new MenuItem();
            item.Text = text;
            popupMenu.Items.Add(item);
            return item;
        }

        private string RequiredVersion
        {
            get
            {
                // Picks the minimum version for the provider family in use; a missing setting
                // falls back to the built-in value.
                string ver = IsUsingGalbeniaReport ? ClientSettings.RequiredGalbeniaReportVersion : ClientSettings.RequiredCPrintVersion;
                if (string.IsNullOrEmpty(ver))
                {
                    ver = "10.2.0.410";
                }
                return ver;
            }
        }

        /// <summary>
        /// 是否已安装报表控件
        /// </summary>
        public bool IsInstallReport()
        {
            return IsInstalledOk();
        }

        /// <summary>
        /// The report service needs no local component and counts as installed. Otherwise the
        /// provider's version is read and stored in version, which the menu and the install page
        /// URL reuse, and compared with RequiredVersion. Any exception, such as a missing
        /// component, means not installed.
        /// </summary>
        private bool IsInstalledOk()
        {
            try
            {
                if (IsUseReportService)
                {
                    return true;
                }
                version = Report.Version;
                return VersionUtils.CompareVersion(version, RequiredVersion) >= 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 检查报表控件是否已安装，如果没安装，则打开安装自定义控件页面
        /// </summary>
        /// <returns>
        /// 已安装  返回true
        /// 未安装  返回false
        /// </returns>
        public bool CheckInstall()
        {
            // Saves form data before opening the modal install page. The URL gets "?" for the
            // first parameter and "&" after it. Example: installed version known, NoExport and
            // extended use both on give
            // Setup.gspx?Version=...&Required=...&NoExport=True&UseGalbeniaReport=True.
            if (!IsInstalledOk())
            {
                Form.SaveData();
                string url = BrowserUtils.GetSysUIUrl("Report/Setup.gspx");
                bool hasParam = false;
                if (!string.IsNullOrEmpty(version))
                {
                    url += "?Version=" + version + "&Required=" + RequiredVersion;
                    hasParam = true;
                }
                if (ClientSettings.GridExportXlsUseCPrint)
                {
                    url += (hasParam ? "&" : "?") + "NoExport=True";
                    hasParam = true;
                }
                if (RealAllowUseGalbeniaReport)
                {
                    url += (hasParam ? "&" : "?") + "UseGalbeniaReport=True";
                }

                object result = BrowserUtils.ShowModalDialog(url, 400, 300);
                // The dialog result chooses the follow-up: 1 exports to Excel instead, 2
                // re-creates the provider; a null result converts to 0 and does neither.
                // Installation is then checked again for the return value.
                int i = Convert.ToInt32(result);
                if (i == 1)
                {
                    ExportXls();
                }
                else if (i == 2)
                {
                    RefreshOcx();
                }
                UIUtils.FocusPlugin();
                return IsInstalledOk();
            }
            else return true;
        }

        /// <summary>
        /// Scans every item so a second match can be reported; a single match is returned, none
        /// gives null, two or more throw ControlException.
        /// </summary>
        private T GetReportFields<T>() where T : ReportFields
        {
            int foundCount = 0;
            T result = null;
            foreach (ReportFields item in items)
            {
                if (item is T)
                {
                    foundCount++;
                    result = (T)item;
                }
            }
            if (foundCount >= 2)
            {
                throw new ControlException("ReportAction 中只能有最多一个 " + typeof(T).Name);
            }
            return result;
        }

        private MasterFields GetMasterFields()
        {
            return GetReportFields<MasterFields>();
        }

        private DetailFields GetDetailFields()
        {
            return GetReportFields<DetailFields>();
        }

        private IHashObject GetReportData(bool getDataFormServer)
        {
            //原始字段
            MasterFieldDataCollection masterFields0 = MasterFieldDataCollection.FromMasterFields(GetMasterFields());
            //最终使用的字段
            MasterFieldDataCollection masterFields = masterFields0.Clone();

            DataGrid[] grids = Grids;
            DataGrid grid = FirstGrid;
            Chart chart = FirstChart;

            // Master fields are filled from the form, the GetMasterData event and business
            // interceptor data only when ShowMasterFields is on; otherwise just the declared
            // fields are sent.
            if (ShowMasterFields)
            {
                InitMasterFieldsAndData(masterFields0, masterFields, grid);
            }

            IHashObject dataObj = new HashObject();
            // The report name is required; this check comes after master data handlers have
            // already run.
            if (string.IsNullOrEmpty(ReportName))
            {
                throw new MissingPropertyException("ReportName");
            }
            dataObj["reportName"] = ReportName;
            dataObj["reportNumber"] = -1;
            if (!string.IsNullOrEmpty(ClientSettings.CPrintDataDirName))
            {
                // Optional data directory for the provider; the key is left out entirely when the
                // setting is empty.
                dataObj["dataDirName"] = ClientSettings.CPrintDataDirName;
            }
            dataObj["masterFields"] = masterFields;
            DetailFieldDataCollection detailFields0 = DetailFieldDataCollection.FromDetailFields(GetDetailFields());
            DetailFieldDataCollection detailFields = detailFields0.Clone();
            // Set by InitReport from the server's init data; null if CheckGetInitData has not run
            // yet, as in the Excel export path.
            dataObj["cookie"] = cookie;

            // Interceptor-supplied detail data replaces grid and chart data entirely; that path
            // writes its own rowNoExpr and returns before the common tail.
            bool hasCustomDetail = CustomDetailDataList != null;
            if (hasCustomDetail)
            {
                GetReportDataForGridFromCustom(dataObj, masterFields, detailFields);
                CheckAdjustDetailsOrder(detailFields, detailFields0);
                return dataObj;
            }

            if (grid != null)
            {
                bool useMultiTable = false;
                // Separate tables per grid are used only with the extended provider and more than
                // one grid; otherwise all grids are merged into one detail list.
                if (IsUsingGalbeniaReport && grids.Length > 1)
                {
                    useMultiTable = true;
                }
                if (!useMultiTable)
                {
                    GetReportDataForGrid(dataObj, getDataFormServer, masterFields, grids, grid, true, detailFields, useMultiTable);
                    dataObj["expandFields"] = grid.ExpandFields ?? string.Empty;
                    CheckAdjustDetailsOrder(detailFields, detailFields0);
                }
                else
                {
                    // Each grid gets its own entry with reportField from the grid or a default
                    // label plus its 1-based position. The first grid reuses the shared
                    // detailFields; later ones start from a fresh clone of the declared fields, so
                    // one grid's columns do not leak into the next.
                    HashObject[] gridList = new HashObject[grids.Length];
                    for (int i = 0; i < grids.Length; i++)
                    {
                        HashObject detailObj = new HashObject();
                        detailObj["reportField"] = grids[i].ReportField ?? ("明细" + (i + 1));
                        bool isFirstGrid = i == 0;
                        if (!isFirstGrid)
                        {
                            detailFields = detailFields0.Clone();
                        }
                        GetReportDataForGrid(detailObj, getDataFormServer, masterFields, grids, grids[i], isFirstGrid, detailFields, useMultiTable);
                        CheckAdjustDetailsOrder(detailFields, detailFields0);
                        detailObj["expandFields"] = grids[i].ExpandFields ?? string.Empty;
                        gridList[i] = detailObj;
                    }
                    dataObj["gridList"] = gridList;
                }
            }
            else
            {
                // Without a grid there is no data URL; the string "null" is sent, not a JSON null.
                dataObj["detailDataUrl"] = "null";
                if (detailFields.Count == 0 && chart == null)
                {
                    // With no detail fields and no chart, a hidden row-number field is added so
                    // the detail section still has a field.
                    DetailFieldData field = new DetailFieldData();
                    field.name = "行号";
                    field.caption = field.name;
                    field.dataField = field.name;
                    field.hidden = true;
                    detailFields.Add(field);
                }

                // Starts with an empty item list; a chart replaces it with one row per category in
                // GetReportDataForChartFromCustom.
                IHashObject detailData = new HashObject();
                detailData["itemCount"] = 0;
                detailData["itemList"] = new HashObjectList();
                if (chart != null)
                {
                    GetReportDataForChartFromCustom(detailData, detailFields, chart);
                }

                dataObj["detailData"] = detailData;
                dataObj["detailFields"] = detailFields;
                CheckAdjustDetailsOrder(detailFields, detailFields0);
            }
            // Written after all branches except the custom one, which sets it itself; null becomes
            // an empty string.
            dataObj["rowNoExpr"] = RowNoExpr ?? string.Empty;
            return dataObj;
        }

        /// <summary>
        /// Chart columns are created hidden with name, caption and data field all equal, so they
        /// carry data without counting as visible template columns.
        /// </summary>
        private DetailFieldData CreateNewDetailField(string name)
        {
            DetailFieldData newField = new DetailFieldData();
            newField.name = name;
            newField.caption = newField.name;
            newField.dataField = newField.name;
            newField.hidden = true;
            return newField;
        }

        private string GetChartFields(Chart chart)
        {
            string result = null;
            // Joins series titles with commas in series order. Example: titles "Sales" and "Cost"
            // give "Sales,Cost"; an empty series list gives null.
            IHashObjectList list = chart.ChartData.GetValue<HashObjectList>("items");
            for (int i = 0; i < list.Count; i++)
            {
                IHashObject ser = list[i];
                string title = ser.GetValue<string>("title");
                if (!string.IsNullOrEmpty(result)) result += string.Format(",{0}", title);
                else result = title;
            }
            return result;
        }

        private void GetReportDataForChartFromCustom(IHashObject data, DetailFieldDataCollection detailFields, Chart chart)
        {
            IHashObjectList itemList = new HashObjectList();
            // Pivots chart series into rows: position j of every series' labels becomes row j.
            // Example: S1 labels [Jan, Feb] values [1, 2] and S2 values [3, 4] give rows {group:
            // Jan, S1: 1, S2: 3} and {group: Feb, S1: 2, S2: 4}.
            IHashObjectList itemArray = chart.ChartData.GetValue<HashObjectList>("items");

            //增加分类字段
            detailFields.Add(CreateNewDetailField("分组字段"));

            //设置列值
            for (int i = 0; i < itemArray.Count; i++)
            {
                IHashObject ser = itemArray[i];
                object[] arr = ser.GetValue<object[]>("xLabels");
                object[] data1 = ser.GetValue<object[]>("yValues");
                string title = ser.GetValue<string>("title");
                detailFields.Add(CreateNewDetailField(title));
                // Rows are added on demand, so a longer series extends the list; each series'
                // values are read at its own label positions, and a later series overwrites the
                // group label at a shared position.
                for (int j = 0; j < arr.Length; j++)
                {
                    if (itemList.Count <= j)
                    {
                        itemList.Add(new HashObject());
                    }
                    IHashObject rec = itemList[j];
                    rec["分组字段"] = arr[j];
                    rec[title] = data1[j];
                }
            }
            data["itemList"] = itemList;
            data["itemCount"] = itemList.Count;
        }

        /// <summary>
        /// Two cases: without interceptor field definitions, fields still come from the grids while
        /// the data comes from the interceptor; with them, one detail block per key is built from
        /// the interceptor's fields and lists.
        /// </summary>
        private void GetReportDataForGridFromCustom(IHashObject dataObj, MasterFieldDataCollection masterFields, DetailFieldDataCollection detailFields)
        {
            //行号
            dataObj["rowNoExpr"] = RowNoExpr ?? string.Empty;

            //有自定义明细结构数据
            bool hasCustomFields = CustomDetailFields != null && CustomDetailFields.Count > 0;
            //赋值多表
            bool hasMultiGrids = CustomDetailFields != null && CustomDetailFields.Count > 1;
            if (!hasCustomFields)
            {
                // All grids feed the same detailFields. detailFields and expandFields in dataObj
                // are rewritten on each pass, so the last grid's expandFields is the one sent.
                bool useMultiTable = Grids.Length > 1;
                for (int i = 0; i < Grids.Length; i++)
                {
                    bool isFirstGrid = i == 0;
                    bool fullDataMode = false;
                    bool isFullDataModel = (ReportMode == ReportMode.FullData);
                    bool isHasDataPager = Grids[i].FindPager() != null;
                    // Full-data mode here needs FullData mode, a pager on the grid, and data not
                    // coming from the server path.
                    if (isFullDataModel && isHasDataPager && !ClientSettings.UseReportDataFromGalbeniaServer)
                    {
                        fullDataMode = true;
                    }
                    ReportUtils.InitDetailFields(Grids[i], detailFields, useMultiTable, masterFields, fullDataMode, isFirstGrid);
                    if (useMultiTable)
                    {
                        ReportUtils.InitColumnExpands(Grids[i], dataObj);
                    }

                    dataObj["detailFields"] = detailFields;
                    dataObj["expandFields"] = Grids[i].ExpandFields ?? string.Empty;
                }
            }
            else
            {
                //提交所有多表
                HashObject[] multiGridList = new HashObject[CustomDetailFields.Count];
                int i = 0;
                foreach (string gridName in CustomDetailFields.Keys)
                {
                    DetailFieldDataCollection fields = CustomDetailFields.GetValue<DetailFieldDataCollection>(gridName) ?? new DetailFieldDataCollection();
                    IHashObject detailData = new HashObject();
                    // A key without a matching data list gets an empty list, so itemCount becomes
                    // 0 instead of failing.
                    IHashObjectList detailList = checkReportEventArgs.DetailDataList.GetValue<HashObjectList>(gridName) ?? new HashObjectList();
                    detailData["itemList"] = detailList;
                    detailData["itemCount"] = detailList.Count;
                    if (hasMultiGrids)
                    {
                        HashObject detailObj = new HashObject();
                        detailObj["reportField"] = "明细" + (i + 1);
                        SetObjValue(gridName, fields, detailData, detailObj);
                        multiGridList[i] = detailObj;
                    }
                    else
                    {
                        SetObjValue(gridName, fields, detailData, dataObj);
                    }
                    i++;
                }
                if (hasMultiGrids) dataObj["gridList"] = multiGridList;
            }
        }

        private void SetObjValue(string gridName, DetailFieldDataCollection fields, IHashObject detailData, IHashObject dataObj)
        {
            // Looks up a grid by the key name only to copy its ExpandFields; a key that matches no
            // grid gets an empty string.
            bool hasValue = false;
            DataGrid grid1 = null;
            foreach (DataGrid item in Grids)
            {
                if (item.Name == gridName)
                {
                    hasValue = true;
                    grid1 = item;
                    break;
                }
            }
            dataObj["detailDataUrl"] = "null";
            dataObj["detailFields"] = fields;
            dataObj["detailData"] = detailData;
            if (hasValue) dataObj["expandFields"] = grid1.ExpandFields ?? string.Empty;
            else dataObj["expandFields"] = string.Empty;
        }

        private void CheckAdjustDetailsOrder(DetailFieldDataCollection detailFields, DetailFieldDataCollection detailFields0)
        {
            // Reordering is applied only when the declaration has detail fields, since their after
            // settings are the only source of order rules.
            if (detailFields0.Count > 0)
            {
                AdjustFieldsOrder(detailFields, detailFields0);
            }
        }

        private void GetReportDataForGrid(IHashObject dataObj, bool getDataFormServer, MasterFieldDataCollection masterFields, DataGrid[] grids, DataGrid grid, bool isFirstGrid, DetailFieldDataCollection detailFields, bool useMultiTable)
        {
            // With a pager, the data URL points at the pager service's GetPagerData endpoint;
            // without one the string "null" is sent.
            DataPager pager = grid.FindPager();
            bool hasPager = pager != null;
            dataObj["detailDataUrl"] = hasPager ? pager.Service.Path + "/GetPagerData" : "null";

            //允许客服端处理
            ReportMode reportMode = ReportMode;
            // A pager showing all rows outside full-data mode is switched to the post form, so
            // detailParams are sent instead of detailPagerId.
            if (hasPager && getDataFormServer && pager.ShowAll && reportMode != ReportMode.FullData)
            {
                //Post方式
                getDataFormServer = false;
            }

            bool isLocalData;
            bool fullDataMode = false;
            // Data is taken from the grid when there is no pager, only the current page is wanted,
            // or the server supplies report data. Full-data mode always fetches from the server.
            // Otherwise local data is used when the pager has at most one page or pages on the
            // client.
            if (!hasPager || reportMode == ReportMode.CurrentPage
                || ClientSettings.UseReportDataFromGalbeniaServer)
            {
                isLocalData = true;
            }
            else if (reportMode == ReportMode.FullData)
            {
                isLocalData = false;
                fullDataMode = true;
                // In full-data mode, a pager with a last filter is set to refresh by filter.
                if (pager.LastFilter != null && pager.LastFilter.Count > 0)
                    pager.PageRefreshAction = DataPager.RefreshAction.Filter;
            }
            else
            {
                isLocalData = pager.PageCount <= 1 || pager.IsClientPager;
            }

            int gridsCount = grids.Length;
            // A single grid initializes fields and column expands from itself. With several grids
            // the columns are either merged into one list or, per table, taken from this grid
            // alone.
            if (gridsCount == 1)
            {
                ReportUtils.InitDetailFields(grid, detailFields, true, masterFields, fullDataMode, true);
                ReportUtils.InitColumnExpands(grid, dataObj);
            }
            else
            {
                //如果有多个Grid处理
                if (!useMultiTable)
                {
                    MergeMultiGridToDetailFields(grids, fullDataMode, detailFields, masterFields);
                }
                else
                {
                    ReportUtils.InitDetailFields(grid, detailFields, true, masterFields, fullDataMode, true);
                }
            }
            dataObj["detailFields"] = detailFields;

            //非服务端获取数据中使用
            if (isLocalData)
            {
                // Merged mode reads rows from all grids into one list; per-table mode reads only
                // the current grid. currentAction and the InitDetailData and InitDetailList events
                // are passed to the reader.
                object data;
                if (!useMultiTable)
                {
                    data = ReportUtils.GetGridsData(grids, InitDetailData, InitDetailList, this, detailFields, currentAction);
                }
                else
                {
                    data = ReportUtils.GetGridsData(new DataGrid[] { grid }, InitDetailData, InitDetailList, this, detailFields, currentAction);
                }
                dataObj["detailData"] = data;
            }

            if (hasPager && !isLocalData)
            {
                if (!getDataFormServer)
                {
                    IHashObject detailParams = new HashObject();
                    detailParams["pagerId"] = pager.ID;
                    IHashObject queryParams = null;
                    if (fullDataMode)
                    {
                        queryParams = pager.QueryParams;
                        dataObj["fullDataMode"] = true;
                    }
                    detailParams["queryParams"] = queryParams;
                    // Full-data mode sends the pager's query params, no sort order, count -1 and
                    // the last filter only when FullModelContainsFilterCondition is set. Otherwise
                    // the last orders and filter apply and count is the pager's item count, always
                    // from row 0.
                    detailParams["orders"] = fullDataMode ? null : pager.LastOrders;
                    detailParams["filter"] = fullDataMode && !FullModelContainsFilterCondition ? null : pager.LastFilter;
                    detailParams["first"] = 0;
                    detailParams["count"] = fullDataMode ? -1 : pager.ItemCount;
                    dataObj["detailParams"] = detailParams;
                }
                else
                {
                    // In the other form only the pager's client id is sent, plus the full-data
                    // flag when that mode is set.
                    dataObj["detailPagerId"] = grid.PagerClientId;
                    if (reportMode == ReportMode.FullData)
                    {
                        dataObj["fullDataMode"] = true;
                    }
                }
            }
        }

        private void InitMasterFieldsAndData(MasterFieldDataCollection masterFields0, MasterFieldDataCollection masterFields, DataGrid grid)
        {
            // Fields are filled from the form and grid first, then reordered by the declared after
            // rules, so declared order wins over discovery order.
            ReportUtils.InitMasterFields(this.Form, grid, masterFields);

            /// 动态调整表头字段顺序
            if (masterFields0.Count > 0)
            {
                AdjustFieldsOrder(masterFields, masterFields0);
            }
            //检查Title_Normal下面应该紧跟的Title_Footer
            for (int i = 0; i < masterFields.Count; i++)
            {
                // A field with an after setting that follows a footer becomes a footer too. The
                // loop runs forward, so chains carry on: [A footer, B after A, C after B] makes B
                // and C footers.
                MasterFieldData field = masterFields[i];
                if (!string.IsNullOrEmpty(field.after) && i > 0)
                {
                    MasterFieldData prevField = masterFields[i - 1];
                    if (prevField.isFooter)
                    {
                        field.isFooter = true;
                    }
                }
            }

            // The handler's data fills only fields that have no value yet, by data field name;
            // values are converted with UIUtils.ValueToStr and null values are skipped.
            EventHandler<ReportGetMasterDataEventArgs> handler = GetMasterData;
            if (handler != null)
            {
                ReportGetMasterDataEventArgs e = new ReportGetMasterDataEventArgs(masterFields);
                handler(this, e);
                IHashObject data = e.Data;
                if (data != null)
                {
                    foreach (MasterFieldData field in masterFields)
                    {
                        string name = field.dataField;
                        if (!string.IsNullOrEmpty(name))
                        {
                            object val = data.GetValue<object>(name);
                            if (!field.hasValue && val != null)
                            {
                                field.value = UIUtils.ValueToStr(val);
                            }
                        }
                    }
                }
            }
            // Interceptor master data replaces the whole list: the interceptor's fields that have
            // a data field are added, missing values are filled from MasterData, and later fields
            // whose name or data field already exists are dropped. These are the interceptor's own
            // field objects, so their values are set in place.
            if (checkReportEventArgs != null && checkReportEventArgs.MasterData != null)
            {
                masterFields.Clear();
                foreach (MasterFieldData field in checkReportEventArgs.MasterFields)
                {
                    if (!string.IsNullOrEmpty(field.dataField))
                    {
                        if (!field.hasValue)
                        {
                            object val = checkReportEventArgs.MasterData.GetValue<object>(field.dataField);
                            field.value = UIUtils.ValueToStr(val);
                        }
                        string name = field.name;
                        int index = masterFields.FindIndexByNameOrDataField(name);
                        if (index < 0) masterFields.Add(field);
                    }
                }
            }
        }

        /// <summary>
        /// 赋值多表
        /// </summary>
        /// <param name="grids"></param>
        /// <param name="fullDataMode"></param>
        /// <param name="detailFields"></param>
        /// <param name="masterFields"></param>
        private static void MergeMultiGridToDetailFields(DataGrid[] grids, bool fullDataMode, DetailFieldDataCollection detailFields, MasterFieldDataCollection masterFields)
        {
            // Works on a copy so the cached Grids order is untouched. With exactly two grids the
            // one with more visible columns goes first and receives the first-grid flag. Example:
            // grids with 3 and 5 visible columns are processed as 5 then 3.
            int gridsCount = grids.Length;
            DataGrid[] grids1 = new DataGrid[gridsCount];
            grids.CopyTo(grids1, 0);
            if (gridsCount == 2)
            {
                if (grids1[1].VisibleColumnCount > grids1[0].VisibleColumnCount)
                {
                    DataGrid temp1 = grids1[1];
                    grids1[1] = grids1[0];
                    grids1[0] = temp1;
                }
            }
            for (int i = 0; i < gridsCount; i++)
            {
                ReportUtils.InitDetailFields(grids1[i], detailFields, false, masterFields, fullDataMode, i == 0);
            }
        }

        /// <summary>
        /// 根据ItemData配置动态调整列顺序
        /// </summary>
        /// <param name="fields"></param>
        /// <param name="after"></param>
        /// <returns></returns>
        private int IndexOfFieldDataByAfter(IList fields, string after)
        {
            // Matches by name or data field and returns the first hit, or -1 when nothing matches.
            for (int i = 0; i < fields.Count; i++)
            {
                ReportFieldData field = (ReportFieldData)fields[i];
                if (field.name == after || field.dataField == after)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// 根据after属性，调整表头字段顺序
        /// </summary>
        /// <param name="fields"></param>
        /// <param name="fields0"></param>
        private void AdjustFieldsOrder(IList fields, IList fields0)
        {
            // Walks the declared, non-hidden fields. A field with after is moved behind that
            // anchor; a field without one, following a moved field, is moved behind the previous
            // declared field, so runs stay together. Example: fields [A, B, C, X, Y] with X after
            // B and Y next give [A, B, X, Y, C].
            string after = null;
            string name = null;
            foreach (ReportFieldData field in fields0)
            {
                if (field.hidden)
                {
                    continue;
                }
                string s = field.after;
                if (!string.IsNullOrEmpty(s))
                {
                    after = s;
                    name = field.name;
                }
                else if (!string.IsNullOrEmpty(after))
                {
                    s = name;
                    after = s;
                    name = field.name;
                }
                if (string.IsNullOrEmpty(s))
                {
                    continue;
                }
                fields.Remove(field);
                int index = IndexOfFieldDataByAfter(fields, s);
                // A missing anchor or an anchor at the end appends the field, so an unknown after
                // name moves the field to the end rather than failing.
                if (index < 0 || index == fields.Count - 1)
                {
                    fields.Add(field);
                }
                else
                {
                    fields.Insert(index + 1, field);
                }
            }
        }

        /// <summary>
        /// 执行报表
        /// </summary>
        private void ExecuteReport(ReportExecuteAction executeAction)
        {
            // Order matters: the provider is re-checked, the before-execute interceptor runs, then
            // currentAction is stored because DoReport and the data readers use it.
            CheckUseNewReport();
            if (BeforeExecuteReportInterceptor != null)
            {
                BeforeExecuteReportInterceptor.DoBeforeExecute(new ReportInterceptorBeforeExecuteEventArgs(this));
            }
            currentAction = executeAction;
            if (ClientSettings.UseReportDataFromGalbeniaServer)
            {
                // With server-supplied report data, loading is handed to DataPager.LoadReportData,
                // which is given this action.
                DataPager.LoadReportData(this, 0);
            }
            else
            {
                IBusinessReportInterceptor businessInterceptor = BusinessReportInterceptor;
                if (businessInterceptor == null)
                {
                    DoExecuteReport(executeAction);
                }
                else
                {
                    // The business interceptor gets the check arguments and decides whether to
                    // run; it continues by calling their DoReport, which runs DoExecuteReport with
                    // the stored currentAction. These arguments are also what CustomDetailFields
                    // and CustomDetailDataList read.
                    checkReportEventArgs = new BusinessReportInterceptorCheckReportEventArgs(this, executeAction);
                    businessInterceptor.DoCheckReport(checkReportEventArgs);
                }
            }
        }

        /// <summary>
        /// 按当前操作执行报表
        /// </summary>
        internal void DoReport()
        {
            DoExecuteReport(currentAction);
        }

        private void DoExecuteReport(ReportExecuteAction executeAction)
        {
            // Unsupported hosts stop with AbortException: out-of-browser always, and non-IE
            // browsers unless the report service is used.
            if (BrowserUtils.IsRunningOutOfBrowser)
            {
                throw new Galbenia.Common.AbortException("不支持浏览器外运行时的打印");
            }
            if (!IsUseReportService && !BrowserUtils.IsIE)
            {
                throw new Galbenia.Common.AbortException("不支持当前浏览器下的打印");
            }
            // An uninitialized provider or a loading grid pager ends the call silently, without
            // interceptor callbacks.
            if (!Report.IsInitialized) return;
            if (GridPagerIsLoading()) return;

            // For everything except export the owner is disabled during the run and afterwards
            // re-enabled and focused; an owner that was already disabled is left as it was.
            bool needFocus = executeAction != ReportExecuteAction.ExportData;
            bool disableOwner = needFocus && (Owner != null ? Owner.IsEnabled : false);
            if (disableOwner)
            {
                Owner.IsEnabled = false;
            }
            try
            {
                IBusinessReportInterceptor businessInterceptor = BusinessReportInterceptor;
                // Server init data is fetched before the install check so the cookie and hidden
                // master fields are in place for the run.
                CheckGetInitData();
                // Missing components stop the run after the install page; the business interceptor
                // is told through DoNoReport.
                if (!CheckInstall())
                {
                    if (businessInterceptor != null)
                    {
                        businessInterceptor.DoNoReport(new BusinessReportInterceptorNoReportEventArgs(this));
                    }
                    return;
                }
                // Counters are cleared before each run so the after-report arguments describe only
                // this run.
                executeInfo.Reset();
                if (AllowExport != null)
                {
                    Report.AllowExport = AllowExport.Value;
                }
                else
                {
                    // With no own setting, export is allowed on the provider and any failure from
                    // the provider is ignored.
                    try
                    {
                        Report.AllowExport = true;
                    }
                    catch (Exception)
                    {
                    }
                }
                // The default -1 leaves the provider's own print limit alone; 0 or more is passed
                // through.
                if (PrintTimesLimit >= 0)
                {
                    Report.PrintTimesLimit = PrintTimesLimit;
                }
                // The casts follow the same test order as the Report getter (service, then
                // extended, then V10), which CheckUseNewReport at the start of ExecuteReport keeps
                // in step.
                if (IsUseReportService)
                {
                    ReportService service = (ReportService)Report;
                    if (AllowPreviewEdit != null)
                    {
                        service.AllowPreviewEdit = AllowPreviewEdit.Value;
                    }
                    // The service and V10 providers have no print switch, so AllowPrint false
                    // becomes a print limit of 0.
                    if (AllowPrint != null && !AllowPrint.Value)
                    {
                        service.PrintTimesLimit = 0;
                    }
                }
                else if (IsUsingGalbeniaReport)
                {
                    ReportV11 v11 = (ReportV11)Report;
                    // Quick print comes from server init data and is only switched on here, never
                    // set back to false.
                    if (quickPrint)
                    {
                        v11.QuickPrint = quickPrint;
                    }
                    if (AllowPrint != null)
                    {
                        v11.AllowPrint = AllowPrint.Value;
                    }
                    if (MasterDetailKeyFieldVisible != null)
                    {
                        v11.MasterDetailKeyFieldVisible = MasterDetailKeyFieldVisible.Value;
                    }
                    if (DefaultUsePosPrint)
                    {
                        v11.DefaultUsePosPrint = DefaultUsePosPrint;
                    }
                    v11.AllowSaveBaseStyle = AllowSaveBaseStyle;
                }
                else
                {
                    ReportV10 v10 = (ReportV10)Report;
                    if (AllowPreviewEdit != null)
                    {
                        v10.AllowPreviewEdit = AllowPreviewEdit.Value;
                    }
                    if (AllowPrint != null && !AllowPrint.Value)
                    {
                        v10.PrintTimesLimit = 0;
                    }
                }
                Report.LanguageKind = (int)ClientSettings.Language;
                // Passes false so pagers with ShowAll use the post form instead of the pager
                // client id.
                IHashObject dataObj = GetReportData(false);
                if (executeAction != ReportExecuteAction.ExportData)
                {
                    ShowReport(dataObj, executeAction);
                }
                else
                {
                    ExportData(dataObj);
                }
                if (report is ReportService)
                {
                    //报表服务异步显示，等待对话框关闭后再统计
                    DispatcherTimer timer = new DispatcherTimer();
                    // The report service shows its dialog asynchronously, so a timer polls
                    // EndShowDialog and collects counts and calls DoAfterReport once it is closed;
                    // the finally block below has already restored the owner by then.
                    timer.Tick += delegate(object s, EventArgs args)
                    {
                        if (report.EndShowDialog)
                        {
                            executeInfo.GetTimes(Report);
                            if (businessInterceptor != null)
                            {
                                businessInterceptor.DoAfterReport(new BusinessReportInterceptorAfterReportEventArgs(this, executeAction, executeInfo));
                            }
                            timer.Stop();
                        }
                    };
                    timer.Start();
                }
                else
                {
                    // Other providers return after their dialog, so counts are read at once.
                    executeInfo.GetTimes(Report);
                    if (businessInterceptor != null)
                    {
                        businessInterceptor.DoAfterReport(new BusinessReportInterceptorAfterReportEventArgs(this, executeAction, executeInfo));
                    }
                }
            }
            finally
            {
                if (needFocus)
                {
                    UIUtils.FocusPlugin();
                }
                if (disableOwner)
                {
                    Owner.IsEnabled = true;
                    Owner.Focus();
                }
            }
        }

        /// <summary>
        /// 从服务器获取报表初始数据（只获取一次）
        /// </summary>
        private void CheckGetInitData()
        {
            // Runs once per action instance; isInited is set only after InitReport succeeds, so a
            // failed request is retried on the next call. The form is cast to the proxy's
            // owning-form interface, and its service request id is passed when it has one.
            if (!isInited)
            {
                DataServiceProxy proxy = new DataServiceProxy();
                proxy.OwningForm = (IWebServiceProxyOwningForm)Form;
                if (Form != null && Form.HasService && Form.Service != null)
                {
                    proxy.RequestId = Form.Service.RequestId;
                }
                InitReport(proxy.GetReportInitData());
                isInited = true;
            }
        }

        private bool GridPagerIsLoading()
        {
            // True if any selected grid's pager is still loading; DoExecuteReport then returns
            // without printing.
            foreach (DataGrid grid in Grids)
            {
                DataPager pager = grid.FindPager();
                if (pager != null && pager.IsLoading)
                {
                    return true;
                }
            }
            return false;
        }

        string cookie;

        /// <summary>
        /// 从服务器初始化
        /// </summary>
        private void InitReport(IHashObject result)
        {
            // Server master fields are added as hidden fields to the declared MasterFields,
            // creating it if absent, with values stored as strings. Because init runs once, they
            // are not added twice.
            IHashObject masterFields = result.GetValue<IHashObject>("masterFields");
            if (masterFields != null)
            {
                MasterFields myMasterFields = GetMasterFields();
                if (myMasterFields == null)
                {
                    myMasterFields = new MasterFields();
                    items.Add(myMasterFields);
                }
                foreach (KeyValuePair<string, object> item in masterFields)
                {
                    ReportField field = new ReportField();
                    field.FieldName = item.Key;
                    field.Value = item.Value != null ? item.Value.ToString() : null;
                    field.IsVisible = false;
                    myMasterFields.Fields.Add(field);
                }
            }
            cookie = result.GetValue<string>("cookie");
            quickPrint = result.GetValue<bool>("quickPrint");
        }

        /// <summary>
        /// 检查并创建报表关联相关内容
        /// </summary>
        /// <param name="dataObj"></param>
        private void CheckAssociateReport(IHashObject dataObj)
        {
            // Builds a master-detail layout from the first two grid tables and does nothing unless
            // both key fields are set. Fewer than two tables raise AbortException. The first
            // table's columns become the master fields, and gridList is replaced by a one-entry
            // list holding the second table; tables beyond the second are dropped.
            if (!IsAssociateReport) return;

            //设置关联字段
            Report.SetMasterDetailRelation(masterKeyField, detailKeyField);

            MasterFieldDataCollection masterFields = (MasterFieldDataCollection)dataObj["masterFields"];
            IList list = dataObj.GetValue<IList>("gridList");
            if (list == null || list.Count < 2)
                throw new Galbenia.Common.AbortException("主从关系表样式创建失败，请检查指定的是否表格少于2个");
            IList list1 = new HashObject[1];

            //获取第一个列信息
            DetailFieldDataCollection firstDetailFields = null;
            firstDetailFields = GetDetailFieldsFromReportData(list[0] as IHashObject);
            DoCheckAssociateMasterDataFields(masterFields, firstDetailFields);

            IHashObject detailFieldObj = list[1] as IHashObject;
            DoCheckAssociateDetailDataFields(detailFieldObj);
            list1[0] = detailFieldObj;

            dataObj["gridList"] = list1;
        }

        /// <summary>
        /// 处理作为关联表时，master中的字段信息
        /// </summary>
        /// <param name="masterFields"></param>
        /// <param name="firstDetailFields"></param>
        private void DoCheckAssociateMasterDataFields(MasterFieldDataCollection masterFields, DetailFieldDataCollection firstDetailFields)
        {
            masterFields.Clear();
            foreach (DetailFieldData field in firstDetailFields)
            {
                MasterFieldData mfield = new MasterFieldData();
                mfield.dataField = field.dataField;
                mfield.name = field.name;
                // The row-number field is always hidden in the master; the master key field is
                // hidden when MasterDetailKeyFieldVisible is explicitly false; other fields keep
                // their hidden state.
                if (field.name == "行号"
                    || (IsAssociateReport
                        && masterDetailKeyFieldVisible == false
                        && masterKeyField.Equals(mfield.name)))
                    mfield.hidden = true;
                else mfield.hidden = field.hidden;
                masterFields.Add(mfield);
            }
        }

        private void DoCheckAssociateDetailDataFields(IHashObject detailFieldObj)
        {
            // Copies each detail field into a new object, marks the one named by the detail key
            // field, and hides the field named like the master key when key visibility is
            // explicitly false.
            DetailFieldDataCollection newDetailFields = new DetailFieldDataCollection();
            DetailFieldDataCollection detailFields = GetDetailFieldsFromReportData(detailFieldObj);
            foreach (DetailFieldData field in detailFields)
            {
                DetailFieldData newField = new DetailFieldData();
                newField.dataField = field.dataField;
                newField.name = field.name;
                newField.hidden = field.hidden;
                newField.after = field.after;
                newField.calcSum = field.calcSum;
                newField.caption = field.caption;
                newField.columnType = field.columnType;
                newField.columnWidth = field.columnWidth;
                newField.decimalDigits = field.decimalDigits;
                newField.decimalScale = field.decimalScale;
                newField.isDetailKeyField = (IsAssociateReport && newField.name.Equals(detailKeyField));
                newField.isDynamic = field.isDynamic;
                newField.itemData = field.itemData;
                newField.newName = field.newName;
                newField.replaceText = field.replaceText;
                newField.size = field.size;
                newField.sumFromMaster = field.sumFromMaster;
                newField.textAlign = field.textAlign;
                newField.upperCaseKind = field.upperCaseKind;
                newField.footer = field.footer;
                if (IsAssociateReport && masterDetailKeyFieldVisible == false
                    && masterKeyField.Equals(field.name))
                    newField.hidden = true;
                else newField.hidden = field.hidden;
                newDetailFields.Add(newField);
            }
            detailFieldObj["detailFields"] = newDetailFields;
        }

        /// <summary>
        /// 执行报表（内部使用方法）
        /// </summary>
        private void ShowReport(IHashObject dataObj, ReportExecuteAction executeAction)
        {
            // A false result from the provider's LoadData ends the run without printing. The
            // associate rewrite happens after loading, so it affects the generated template, not
            // the loaded data.
            bool loadOK = LoadData(dataObj);
            if (!loadOK) return;
            CheckAssociateReport(dataObj);

            if (CreateReport)
            {
                try
                {
                    // Template creation errors of type InvalidOperationException become an
                    // AbortException telling the user to check the print manager.
                    DoCreateReport(dataObj);
                }
                catch (InvalidOperationException ex)
                {
                    throw new Galbenia.Common.AbortException("创建报表样式失败，不能打印。请检查打印管理器是否正确安装：" + ex.Message);
                }
            }

            switch (executeAction)
            {
                case ReportExecuteAction.Execute:
                    // DirectPrint turns both Execute and Print into printing without a dialog;
                    // PrintDirectly always does.
                    if (!DirectPrint)
                    {
                        Report.Execute(ReportName);
                    }
                    else
                    {
                        Report.PrintWithoutDialog();
                    }
                    break;
                case ReportExecuteAction.PrintDirectly:
                    Report.PrintWithoutDialog();
                    break;
                case ReportExecuteAction.Print:
                    if (!DirectPrint)
                    {
                        Report.Print();
                    }
                    else
                    {
                        Report.PrintWithoutDialog();
                    }
                    SetDefaultExecuteAction(executeAction);
                    break;
                case ReportExecuteAction.Preview:
                    Report.Preview();
                    SetDefaultExecuteAction(executeAction);
                    break;
                case ReportExecuteAction.Design:
                    // Design needs the site path set before the designer opens.
                    Report.SetSitePath(BrowserUtils.SitePath);
                    Report.Design();
                    break;
                // None and ExportData are not valid here, since export is routed to ExportData by
                // DoExecuteReport.
                default:
                    throw new InvalidOperationException();
            }
        }

        private void SetDefaultExecuteAction(ReportExecuteAction executeAction)
        {
        }

        void SetButtonText(string text)
        {
            IDropDownButton btn = Owner as IDropDownButton;
            if (btn != null) btn.RefreshText(text);
        }

        private void ExportData(IHashObject dataObj)
        {
            bool loadOk = LoadData(dataObj);
            if (loadOk)
            {
                // For the extended provider, each column expand from the interceptor is applied as
                // an expand row before exporting.
                if (HasReportColumnExpand && IsUsingGalbeniaReport)
                {
                    foreach (KeyValuePair<string, ReportColumnExpandInfo> item in reportColumnExpands)
                    {
                        ReportColumnExpandInfo info = item.Value;
                        string reportFieldsName = string.Join(",", info.FieldNames);
                        Report.ExpandRow(info.GroupCaption, reportFieldsName, true, false, false);
                    }
                }
                CheckAssociateReport(dataObj);
                Report.ExportData();
            }
        }

        /// <summary>
        /// Null or empty both mean no column expands; it guards the code that enumerates
        /// reportColumnExpands.
        /// </summary>
        private bool HasReportColumnExpand
        {
            get
            {
                return reportColumnExpands != null && reportColumnExpands.Count > 0;
            }
        }

        private bool CurGridHasExpand
        {
            get
            {
                return HasReportColumnExpand && GetCurGridExpandsInfo().Count > 0;
            }
        }

        private bool LoadData(IHashObject dataObj)
        {
            ///可以拦截修改字段信息
            DetailFieldDataCollection detailFields = GetDetailFieldsFromReportData(dataObj);
            IList gridList = dataObj.GetValue<IList>("gridList");
            if (gridList != null && gridList.Count > 0)
            {
                detailFields = GetDetailFieldsFromReportData((IHashObject)gridList[0]);
            }
            // Cleared on every load, so expands exist only when the interceptor has just supplied
            // them.
            reportColumnExpands = null;
            if (detailFields != null && detailFields.Count > 0 && FirstGrid != null)
            {
                if (Interceptor != null)
                {
                    Report.TemplateName = ReportName;
                    MasterFieldDataCollection masterFields = GetMasterFieldsFromReportData(dataObj);
                    IHashObjectList objs = null;
                    IHashObject detailData = dataObj.GetValue<IHashObject>("detailData");
                    if (gridList != null && gridList.Count > 0)
                    {
                        detailData = ((IHashObject)(gridList[0])).GetValue<IHashObject>("detailData");
                    }
                    if (detailData != null)
                    {
                        objs = detailData.GetValue<IHashObjectList>("itemList");
                    }
                    ReportInterceptorBeforePrintEventArgs e = new ReportInterceptorBeforePrintEventArgs(this, masterFields, detailFields, objs, StyleIndex, currentAction);
                    // When gridList is present the second entry is read too; both places that
                    // build gridList make at least two entries.
                    if (gridList != null && gridList.Count > 0)
                    {
                        DetailFieldDataCollection detailFields1 = GetDetailFieldsFromReportData((IHashObject)gridList[1]);
                        IHashObject detailData1 = ((IHashObject)(gridList[1])).GetValue<IHashObject>("detailData");
                        e.AddDetailFieldList(detailFields1);
                        if (detailData1 != null) e.AddDetailLists(detailData1.GetValue<IHashObjectList>("itemList"));
                        else e.AddDetailLists(null);
                    }
                    Interceptor.DoBeforePrint(e);
                    // The interceptor may change ReportName, so the data object is updated
                    // afterwards.
                    dataObj["reportName"] = ReportName;//可能被修改，有必要重新赋值
                    if (gridList != null && gridList.Count > 0)
                    {
                        for (int i = 0; i < gridList.Count; i++)
                        {
                            HashObject dataObj1 = (HashObject)gridList[i];
                            // expandFields is refreshed from the grids the interceptor may have
                            // changed; entries without a matching grid are left as they were.
                            if (i < grids.Length) dataObj1["expandFields"] = grids[i].ExpandFields ?? string.Empty;
                        }
                    }
                    else dataObj["expandFields"] = FirstGrid.ExpandFields ?? string.Empty;
                    reportColumnExpands = e.Expands;
                }
            }

            // The data is serialized to JSON for the provider; an InvalidOperationException from
            // loading is turned into an AbortException.
            string data = JavaScriptSerializer.SerializeInternal(dataObj);
            bool loadOk = true;
            try
            {
                loadOk = Report.LoadData(data);
            }
            catch (InvalidOperationException ex)
            {
                throw new Galbenia.Common.AbortException("不能打印。请检查打印管理器是否正确安装：" + ex.Message);
            }
            return loadOk;
        }

        private static MasterFieldDataCollection GetMasterFieldsFromReportData(IHashObject dataObj)
        {
            return dataObj.GetValue<MasterFieldDataCollection>("masterFields");
        }

        private static DetailFieldDataCollection GetDetailFieldsFromReportData(IHashObject dataObj)
        {
            return dataObj.GetValue<DetailFieldDataCollection>("detailFields");
        }

        private static string GetFieldName(string name)
        {
            // Cuts names to 29 bytes; two long names can end up equal, which is why callers number
            // repeated names.
            return StringUtils.SubstringByByte(name, 29);
        }

        /// <summary>
        /// Maps the lowercase text values "center" and "right"; anything else, including null, is
        /// treated as left.
        /// </summary>
        private static ReportHAlign ToReportHAlign(string align)
        {
            if (align == "center") return ReportHAlign.Center;
            else if (align == "right") return ReportHAlign.Right;
            else return ReportHAlign.Left;
        }

        private static ReportHAlign ToReportHAlign(HorizontalAlignment alignment)
        {
            switch (alignment)
            {
                case HorizontalAlignment.Center: return ReportHAlign.Center;
                case HorizontalAlignment.Right: return ReportHAlign.Right;
                default: return ReportHAlign.Left;
            }
        }

        private void DoCreateReport(IHashObject dataObj)
        {
            // Detail field lists come from every gridList entry when present, otherwise from the
            // single detailFields entry.
            DetailFieldDataCollection detailFields = GetDetailFieldsFromReportData(dataObj);
            IList<DetailFieldDataCollection> detailFieldsList = null;
            IList gridList = dataObj.GetValue<IList>("gridList");
            if (gridList != null && gridList.Count > 0)
            {
                detailFieldsList = new List<DetailFieldDataCollection>(gridList.Count);
                foreach (IHashObject item in gridList)
                {
                    DetailFieldDataCollection d1 = GetDetailFieldsFromReportData(item);
                    detailFieldsList.Add(d1);
                }
            }

            ///明细控件信息
            int[] detailWidthList = null;
            int[] visibleFieldCountList = null;

            int detailWidth = 0;
            int visibleFieldCount = 0;
            int maxDetailWidth;
            int maxVisibleFieldCount;
            if (detailFieldsList != null)
            {
                detailWidthList = new int[detailFieldsList.Count];
                visibleFieldCountList = new int[detailFieldsList.Count];
                int j = 0;
                maxDetailWidth = 0;
                maxVisibleFieldCount = 0;
                foreach (DetailFieldDataCollection item in detailFieldsList)
                {
                    DetailFieldDataCollection d1 = item;
                    // Widths and visible counts are kept per table, and their maxima decide page
                    // orientation and whether detail tables are drawn.
                    CountDetailFields(d1, out detailWidth, out visibleFieldCount);
                    detailWidthList[j] = detailWidth;
                    visibleFieldCountList[j] = visibleFieldCount;
                    maxDetailWidth = Math.Max(maxDetailWidth, detailWidth);
                    maxVisibleFieldCount = Math.Max(maxVisibleFieldCount, visibleFieldCount);
                    j++;
                }
            }
            else
            {
                CountDetailFields(detailFields, out detailWidth, out visibleFieldCount);
                maxDetailWidth = detailWidth;
                maxVisibleFieldCount = visibleFieldCount;
            }

            const int HMargin = 10;
            const int VMargin = 10;
            // A4 page minus 10 mm margins on each side gives 190 by 277 mm; dpm converts
            // millimetres to 96-DPI pixels. pageWidthHalf is round(190 × 96 / 25.4) = 718, so the
            // layout is portrait when the widest table is under 1436 pixels.
            const double dpm = 96d / 25.4d;
            const double pageWidth = 210.0 - HMargin * 2;  //A4 unit: mm
            const double pageHeight = 297.0 - VMargin * 2;  //A4 unit: mm
            int pageWidthHalf = (int)Math.Round(pageWidth * dpm);  //一半的横行页宽度
            //当报表的字段大于一半的横排宽度时，使用横行报表
            bool verticalPageOriented = maxDetailWidth < pageWidthHalf * 2;

            string reportName = ReportName;

            Report.CreateTemplate(reportName, verticalPageOriented);

            Report.SetTempatePageMargin(HMargin, VMargin);
            DataGrid grid = FirstGrid;
            Chart chart = FirstChart;
            if (grid == null && chart != null)
            {
                // A chart without a grid gets a chart template using the grouping field from the
                // chart pivot and the series titles; pixel sizes are divided by dpm to get
                // millimetres.
                report.AddChart((int)chart.Mode, (int)chart.ValueLabelKind, chart.DecimalScale, "分组字段",
                    GetChartFields(chart), chart.Title, chart.IsValueVisible.Value, chart.View3D, chart.Width / dpm, chart.Height / dpm);
            }
            else
            {
                // Row width in millimetres follows orientation: 190 for portrait, 277 for
                // landscape.
                double pageWidthOfRow = verticalPageOriented ? pageWidth : pageHeight;
                Report.AddTable();
                int iLine = 0;
                // The top row holds the system date on the left and total pages on the right.
                Report.AddRow(2);
                Report.AddCell("日期", ReportFieldKind.System, 100, false, -1, ReportHAlign.Left, ReportFieldFormat.NotChange);
                Report.AddCell("总页码", ReportFieldKind.System, 100, false, -1, ReportHAlign.Right, ReportFieldFormat.NotChange);
                Report.EndRow();
                iLine++;
                // The subtitle row is added only when there is a note, from this action or the
                // client settings, and it shifts iLine by one.
                if (!string.IsNullOrEmpty(ReoprtNameNote))
                {
                    Report.AddRow(1);
                    Report.AddCell(ReoprtNameNote, ReportFieldKind.None, pageWidthOfRow, false, -1, ReportHAlign.Center, ReportFieldFormat.NotChange);
                    this.Report.SetCellFont(10, false);
                    Report.EndRow();
                    iLine++;
                }
                Report.AddRow(1);
                // The title row uses the report name in a 20-point bold cell with extra row
                // height.
                Report.AddCell(reportName, ReportFieldKind.None, pageWidthOfRow, false, -1, ReportHAlign.Center, ReportFieldFormat.NotChange);
                this.Report.SetCellFont(20, true);
                Report.EndRow();
                Report.SetRowHeight(8);//加行距使像个标题
                iLine++;
                AddEmptyLine(pageWidthOfRow);
                iLine++;
                ///生成主表区域
                MasterFieldDataCollection masterFields = (MasterFieldDataCollection)dataObj["masterFields"];
                MasterFieldDataCollection masterFields1 = new MasterFieldDataCollection();
                MasterFieldDataCollection masterFields2 = new MasterFieldDataCollection();
                int masterFieldCount = masterFields.Count;
                List<string> fieldNames = null;
                if (masterFieldCount > 0)
                {
                    fieldNames = new List<string>(masterFieldCount);
                    foreach (MasterFieldData item in masterFields)
                    {
                        if (!item.hidden)
                        {
                            if (!item.isFooter)
                            {
                                masterFields1.Add(item);
                            }
                            else
                            {
                                masterFields2.Add(item);
                            }
                        }
                        else
                        {
                            fieldNames.Add(item.name);
                        }
                    }
                }

                ///主表
                if (masterFields1.Count > 0)
                {
                    int lineIndex = AddHeaderFooter(pageWidthOfRow, masterFields1, fieldNames);
                    iLine += lineIndex;
                    AddEmptyLine(pageWidthOfRow, 18);
                    iLine++;
                }

                ///明细表
                if (maxVisibleFieldCount > 0)
                {
                    if (detailFieldsList != null)
                    {
                        int i = 0;
                        foreach (DetailFieldDataCollection item in detailFieldsList)
                        {
                            DetailFieldDataCollection fields = item;
                            // Tables after the first start a new template table with row count 0
                            // and isFirst false, which makes header and expand lookups use the
                            // second grid; isFirst is set back to true afterwards.
                            if (i > 0)
                            {
                                Report.AddTable();
                                iLine = 0;
                                isFirst = false;
                            }
                            AddReportTemplateTable(fields, visibleFieldCountList[i], pageWidthOfRow, detailWidthList[i], iLine, masterFields);
                            i++;
                        }
                        isFirst = true;
                    }
                    else
                    {
                        AddReportTemplateTable(detailFields, visibleFieldCount, pageWidthOfRow, detailWidth, iLine, masterFields);
                    }
                }
                ///主表
                if (masterFields2.Count > 0)
                {
                    // Footer master fields go after the details, separated by an empty line.
                    AddEmptyLine(pageWidthOfRow, 18);
                    AddHeaderFooter(pageWidthOfRow, masterFields2, fieldNames);
                }

                Report.SaveTemplate();
            }
        }

        /// <summary>
        /// 计算有多少个可见的条目、明细本身宽度
        /// </summary>
        /// <param name="detailFields"></param>
        /// <param name="detailWidth"></param>
        /// <param name="visibleFieldCount"></param>
        private static void CountDetailFields(DetailFieldDataCollection detailFields, out int detailWidth, out int visibleFieldCount)
        {
            // Visible fields without a width get one: (size + 1) × 12 when size is positive, else
            // 60; the width is written back to the field. Example: size 10 gives 132.
            detailWidth = 0;
            visibleFieldCount = 0;
            if (detailFields.Count > 0)
            {
                foreach (DetailFieldData field in detailFields)
                {
                    if (field.hidden)
                    {
                        continue;
                    }
                    visibleFieldCount++;
                    if (field.columnWidth <= 0)
                    {
                        field.columnWidth = field.size > 0 ? (field.size + 1) * 12 : 60;
                    }
                    detailWidth += field.columnWidth;
                }
            }
        }

        private void AddReportTemplateTable(DetailFieldDataCollection detailFields, int visibleFieldCount, double pageWidth, int detailWidth, int lineIndex, MasterFieldDataCollection masterFields)
        {
            // Scales grid pixel widths to the page width in millimetres. Example: 190 mm over 950
            // pixels gives 0.2 mm per pixel; a total width of 0 is treated as 1.
            double widthRatio = pageWidth / (detailWidth > 0 ? detailWidth : 1);

            MultiLevelDetailHeaders multiLevelHeaders;
            // Multi-level headers are used when GetMultiLevelDetailHeaders returns a layout;
            // otherwise a single header row is written. lineIndex advances by the rows written.
            if (ShowDetailHeader)
            {
                multiLevelHeaders = GetMultiLevelDetailHeaders(detailFields);
                if (multiLevelHeaders == null)
                {
                    AddSingleDetailHeader(widthRatio, visibleFieldCount, detailFields, masterFields, lineIndex);
                    lineIndex++;
                }
                else
                {
                    AddMultiLevelDetailHeader(widthRatio, lineIndex, multiLevelHeaders);
                    lineIndex += multiLevelHeaders.rowCount;
                }
            }

            /// Add  the data row;
            AddReportTempalteDetailRow(detailFields, visibleFieldCount, lineIndex, widthRatio);
            lineIndex++;

            /// Add the footer row;
            bool hasFooterRow = AddReportTemplateFooterRow(detailFields, visibleFieldCount, lineIndex, widthRatio);
            // Expand rows are applied only for expands that received a first cell index while the
            // data or footer row was built.
            if (HasReportColumnExpand)
            {
                IList<ReportColumnExpandInfo> curGridExpandInfos = GetCurGridExpandsInfo();
                foreach (ReportColumnExpandInfo item in curGridExpandInfos)
                {
                    if (item.FirstCellIndex == null) continue;
                    string reportFieldsName = string.Join(",", item.FieldNames);
                    Report.ExpandRow(item.GroupCaption, reportFieldsName, ShowDetailHeader, true, hasFooterRow);
                }
            }
        }

        private IList<ReportColumnExpandInfo> GetCurGridExpandsInfo()
        {
            IList<ReportColumnExpandInfo> curGridExpandInfos = new List<ReportColumnExpandInfo>();
            DataGrid curGrid = FirstGrid;
            // The second grid is used only when processing a later table and exactly two grids are
            // selected. If no expand names a grid, all expands apply to every table.
            // reportColumnExpands must be non-null here.
            if (!isFirst && Grids.Length == 2) curGrid = Grids[1];
            bool hasGridName = false;
            foreach (KeyValuePair<string, ReportColumnExpandInfo> item in reportColumnExpands)
            {
                hasGridName = hasGridName || !string.IsNullOrEmpty(item.Value.GridName);
            }
            foreach (KeyValuePair<string, ReportColumnExpandInfo> item in reportColumnExpands)
            {
                if (!hasGridName) curGridExpandInfos.Add(item.Value);
                else if (curGrid.Name == item.Value.GridName) curGridExpandInfos.Add(item.Value);
            }
            return curGridExpandInfos;
        }

        private void AddReportTempalteDetailRow(DetailFieldDataCollection detailFields, int visibleFieldCount, int lineIndex, double widthRatio)
        {
            IList<ReportCellInfo> cells = new List<ReportCellInfo>();
            int detailFieldCount = detailFields.Count;
            IList<string> usedFieldNames = new List<string>(detailFieldCount);
            int detailFieldPos = 0;
            while (detailFieldPos < detailFieldCount)
            {
                DetailFieldData field = detailFields[detailFieldPos];
                if (field.hidden)
                {
                    detailFieldPos++;
                    continue;
                }

                int decimalDigits = -1;
                if (field.columnType == "Number")
                {
                    decimalDigits = GetReportDecimalDigits(field);
                }

                string fieldName = GetFieldName(field.name);
                // The extended provider keeps full field names; other providers use the 29-byte
                // cut names.
                if (IsUsingGalbeniaReport) fieldName = field.name;
                usedFieldNames.Add(fieldName);
                int sameNameFieldCount = 0;
                // Counts earlier cells with the same name to append a suffix. Example: three
                // fields cut to "Amount" become Amount, Amount2, Amount3. The name is saved in
                // newName so the footer row can refer to it.
                for (int i = 0; i < usedFieldNames.Count - 1; i++)
                {
                    if (usedFieldNames[i] == fieldName)
                    {
                        sameNameFieldCount++;
                    }
                }
                // A hundredth repeat of one name stops the template build with an AbortException.
                if (sameNameFieldCount >= 99)
                {
                    throw new Galbenia.Common.AbortException("截短后明细重名字段“" + fieldName + "”不能超过99个");
                }
                if (sameNameFieldCount > 0)
                {
                    fieldName = fieldName + (sameNameFieldCount + 1);
                }
                field.newName = fieldName;
                ReportCellInfo cell = new ReportCellInfo(fieldName, ReportFieldKind.Detail, decimalDigits, field, widthRatio);
                cells.Add(cell);

                detailFieldPos++;
            }
            ProcessReportColumnExpandAndAddTemplateRow(visibleFieldCount, lineIndex, cells, false);
        }

        private void ProcessReportColumnExpandAndAddTemplateRow(int visibleFieldCount, int lineIndex, IList<ReportCellInfo> cells, bool isFooter)
        {
            // Cell texts are adjusted before the row is written, and merges are applied after it
            // exists, since MergeCell refers to cells already written.
            if (CurGridHasExpand)
            {
                ProcessReportColumnExpandCellsText(cells, isFooter);
            }
            AddReportTemplateRow(visibleFieldCount, cells);
            if (CurGridHasExpand)
            {
                ProcessReportColumnExpandMergeCells(lineIndex);
            }
        }

        private void ProcessReportColumnExpandCellsText(IList<ReportCellInfo> cells, bool isFooter)
        {
            // The first cell of each expand group shows its caption, except in a footer row where
            // only a Total cell keeps it; later cells of the same group are blanked and lose their
            // field binding. The first cell's index is stored for merging and expand rows.
            string curGroupName = null;
            ReportColumnExpandInfo curInfo = null;
            for (int i = 0; i < cells.Count; i++)
            {
                ReportCellInfo cell = cells[i];
                string groupName = cell.GroupName;
                if (string.IsNullOrEmpty(groupName)) continue;
                if (groupName != curGroupName)
                {
                    curInfo = FindReportColumnExpandInfo(groupName);
                    if (curInfo != null)
                    {
                        cell.Text = (isFooter && cell.FieldKind != ReportFieldKind.Total) ? string.Empty : curInfo.GroupCaption;
                        curInfo.FirstCellIndex = i;
                    }
                    curGroupName = groupName;
                }
                else if (curInfo != null)
                {
                    cell.Text = string.Empty;
                    cell.FieldKind = ReportFieldKind.None;
                }
            }
        }

        private void ProcessReportColumnExpandMergeCells(int lineIndex)
        {
            List<ReportColumnExpandInfo> list = new List<ReportColumnExpandInfo>();
            foreach (KeyValuePair<string, ReportColumnExpandInfo> item in reportColumnExpands)
            {
                list.Add(item.Value);
            }
            if (list.Count == 0)
            {
                return;
            }
            else if(Grids.Length == 1)
            {
                // Nullable.Compare orders entries without an index first, and the loop then skips
                // them; merged ranges go left to right.
                list.Sort(delegate(ReportColumnExpandInfo item1, ReportColumnExpandInfo item2)
                {
                    // Entries without a FirstCellIndex sort first and are skipped in the loop.
                    return Nullable.Compare(item1.FirstCellIndex, item2.FirstCellIndex);
                });
                foreach (ReportColumnExpandInfo item in list)
                {
                    ReportColumnExpandInfo info = item;
                    if (info.FirstCellIndex == null) continue;
                    int startIndex = info.FirstCellIndex.Value;
                    // A group covers one cell per field name. Example: first cell 3 with four
                    // fields merges cells 3 to 6 in this row.
                    int endIndex = startIndex + info.FieldNames.Length - 1;
                    Report.MergeCell(lineIndex, startIndex, lineIndex, endIndex);
                }
            }
            else
            {
                //只有2个用菜盘名称的情况
                if(!string.IsNullOrEmpty(list[0].GridName))
                {
                    foreach (ReportColumnExpandInfo item in list)
                    {
                        ReportColumnExpandInfo info = item;
                        // With named expands, Report.PageIndex serves as the index of the grid
                        // whose expands are merged.
                        if (Grids[Report.PageIndex].Name != info.GridName) continue;
                        if (info.FirstCellIndex == null) continue;
                        int startIndex = info.FirstCellIndex.Value;
                        int endIndex = startIndex + info.FieldNames.Length - 1;
                        Report.MergeCell(lineIndex, startIndex, lineIndex, endIndex);
                    }
                }
                else
                {
                    // Without grid names, the expand at position PageIndex is merged, if it exists
                    // and has a first cell.
                    if (list.Count <= Report.PageIndex || list[Report.PageIndex].FirstCellIndex == null) return;
                    ReportColumnExpandInfo info = list[Report.PageIndex];
                    int startIndex = info.FirstCellIndex.Value;
                    int endIndex = startIndex + info.FieldNames.Length - 1;
                    Report.MergeCell(lineIndex, startIndex, lineIndex, endIndex);
                }
            }
        }

        private void AddReportTemplateRow(int visibleFieldCount, IList<ReportCellInfo> cells)
        {
            Report.AddRow(visibleFieldCount);
            foreach (ReportCellInfo cell in cells)
            {
                // Image cells on ReportV11 use the image width and height; other cells use the
                // scaled column width and the zero-display option.
                if (cell.ImageInfo != null && Report is ReportV11)
                {
                    Report.AddCell(cell.Text, cell.FieldKind, cell.ImageInfo.width, true, cell.DecimalDigits, cell.HAlign, cell.FieldFormat);
                    report.SetCellForImage(cell.ImageInfo.height);
                }
                else
                {
                    Report.AddCell(cell.Text, cell.FieldKind, cell.CellWidth, true, cell.DecimalDigits, cell.HAlign, cell.FieldFormat);
                    Report.SetCellForNumber(cell.DisplayEmptyForZero);
                }
            }
            Report.EndRow();
        }

        private bool AddReportTemplateFooterRow(DetailFieldDataCollection detailFields, int visibleFieldCount, int lineIndex, double widthRatio)
        {
            // A footer row exists only if some visible field has a footer that parses as a decimal
            // and the mode is not CurrentPage.
            int visibleFooterCount = 0;
            foreach (DetailFieldData item in detailFields)
            {
                DetailFieldData field = item;
                if (field.hidden) continue;
                if (string.IsNullOrEmpty(field.footer)) continue;
                bool isNum = NumberUtils.IsDecimal(field.footer);
                if (isNum) visibleFooterCount++;
            }
            if (visibleFooterCount == 0 || this.ReportMode == ReportMode.CurrentPage) return false;

            IList<ReportCellInfo> cells = new List<ReportCellInfo>();
            foreach (DetailFieldData item in detailFields)
            {
                DetailFieldData field = item;
                if (field.hidden) continue;
                int decimalDigits = -1;
                string fieldFooter = field.footer ?? string.Empty;
                ReportFieldKind fieldKind = ReportFieldKind.None;
                if (!string.IsNullOrEmpty(fieldFooter) && !string.IsNullOrEmpty(field.name))
                {
                    // calcSum footers become Total cells on the detail name, which may be the
                    // numbered newName; sumFromMaster footers bind to a master field named "_" +
                    // name plus a fixed suffix. Other footers stay as plain text.
                    if (field.calcSum)
                    {
                        fieldFooter = field.newName ?? field.name;
                        fieldKind = ReportFieldKind.Total;
                        decimalDigits = GetReportDecimalDigits(field);
                    }
                    else if (field.sumFromMaster)
                    {
                        fieldFooter = "_" + (field.newName ?? field.name) + "_合计";
                        fieldKind = ReportFieldKind.Master;
                        decimalDigits = GetReportDecimalDigits(field);
                    }
                }
                ReportCellInfo cell = new ReportCellInfo(fieldFooter, fieldKind, decimalDigits, field, widthRatio);
                cells.Add(cell);
            }
            ProcessReportColumnExpandAndAddTemplateRow(visibleFieldCount, lineIndex, cells, true);
            return true;
        }

        private static int GetReportDecimalDigits(DetailFieldData field)
        {
            // Only positive digit counts are passed on; 0 or less becomes -1.
            if (field.decimalDigits > 0)
            {
                return field.decimalDigits;
            }
            return -1;
        }

        private void AddEmptyLine(double pageWidth)
        {
            AddEmptyLine(pageWidth, 15);
        }

        private void AddEmptyLine(double pageWidth, int lineHeight)
        {
            Report.AddRow(1);
            Report.AddCell(string.Empty, ReportFieldKind.None, pageWidth, false, -1, ReportHAlign.Center, ReportFieldFormat.NotChange);
            Report.EndRow();
        }

        private int AddHeaderFooter(double pageWidth, MasterFieldDataCollection fields, IList<string> fieldNames)
        {
            int lineIndex = 0;
            bool evenFlag = false;
            // Each master field is a caption cell plus a value cell, a quarter of the row wide,
            // two fields per row. Example: five fields make three rows, the last padded with two
            // empty cells. The return value is the number of rows written.
            double cellWidth = pageWidth / 4;
            int fieldsCount = fields.Count;
            if (fieldsCount == 1)
            {
                // A single field gets a two-cell row with half-width cells; its name is neither
                // numbered nor added to fieldNames.
                Report.AddRow(2);
                MasterFieldData field = fields[0];
                AddHeaderFooterField(field.name, field.name, cellWidth * 2, field.imageInfo);
                Report.EndRow();
                return 1;
            }
            for (int j = 0; j < fieldsCount; j++)
            {
                MasterFieldData field = fields[j];
                if (j % 2 == 0)
                {
                    lineIndex++;
                    Report.AddRow(4);
                    evenFlag = false;
                }

                string fieldName = GetFieldName(field.name);
                int sameNameFieldCount = 0;
                for (int i = 0, c = fieldNames.Count; i < c; i++)
                {
                    if (fieldNames[i] == fieldName)
                    {
                        sameNameFieldCount++;
                    }
                }
                fieldNames.Add(fieldName);
                if (sameNameFieldCount >= 99)
                {
                    throw new Galbenia.Common.AbortException("截短后主表重名字段“" + fieldName + "”不能超过99个");
                }
                if (sameNameFieldCount > 0)
                {
                    fieldName = fieldName + (sameNameFieldCount + 1);
                }
                AddHeaderFooterField(field.name, fieldName, cellWidth, field.imageInfo);

                if (j % 2 == 1)
                {
                    Report.EndRow();
                    evenFlag = true;
                }
            }
            if (!evenFlag)
            {
                Report.AddCell(string.Empty, ReportFieldKind.None, cellWidth, true, -1, ReportHAlign.Left, ReportFieldFormat.NotChange);
                Report.AddCell(string.Empty, ReportFieldKind.None, cellWidth, true, -1, ReportHAlign.Left, ReportFieldFormat.NotChange);
                Report.EndRow();
            }
            return lineIndex;
        }

        private void AddHeaderFooterField(string caption, string name, double fieldWidth, ReportImageInfo imageInfo)
        {
            Report.AddCell(caption, ReportFieldKind.None, fieldWidth, true, -1, ReportHAlign.Left, ReportFieldFormat.NotChange);
            this.Report.SetCellFont(9, true);
            Report.AddCell(name, ReportFieldKind.Master, fieldWidth, true, -1, ReportHAlign.Left, ReportFieldFormat.NotChange);
            if (imageInfo != null)
            {
                // The image keeps its aspect ratio at the field width, capped at twice that width.
                // Example: a 200 by 100 image in a 40 mm field gets height 20.
                double height = imageInfo.height / (imageInfo.width > 0 ? imageInfo.width : 1) * fieldWidth;
                height = Math.Min(height, 2 * fieldWidth);
                Report.SetCellForImage(height);
            }
        }

        private void AddSingleDetailHeader(double widthRatio, int visibleFieldCount, DetailFieldDataCollection detailFields, MasterFieldDataCollection masterFields, int lineIndex)
        {
            Report.AddRow(visibleFieldCount);
            string curGroupName = null;
            IList<ReportColumnExpandInfo> needMergeInfos = new List<ReportColumnExpandInfo>();
            int visibleColIndex = 0;
            foreach (DetailFieldData field in detailFields)
            {
                if (field.hidden) continue;
                string caption = field.caption;
                if (string.IsNullOrEmpty(caption))
                {
                    caption = field.name;
                }
                // A master field named "_" + the column name with a value replaces the header text
                // and binds it to that master field.
                MasterFieldData masterField = ReportUtils.FindMasterField(masterFields, "_" + field.name);
                ReportFieldKind fieldKind = ReportFieldKind.None;
                if (masterField != null && !string.IsNullOrEmpty(masterField.value))
                {
                    fieldKind = ReportFieldKind.Master;
                    caption = "_" + field.name;
                }
                // The first column of an expand group shows the group caption bound as a master
                // field, and the header cells from there over all of the group's fields are merged
                // after the row.
                if (!string.IsNullOrEmpty(field.groupName) && field.groupName != curGroupName && fieldKind == ReportFieldKind.None)
                {
                    ReportColumnExpandInfo info = FindReportColumnExpandInfo(field.groupName);
                    if (info != null)
                    {
                        fieldKind = ReportFieldKind.Master;
                        caption = info.GroupCaption;
                        ReportColumnExpandInfo info1 = new ReportColumnExpandInfo();
                        info1.FieldNames = info.FieldNames;
                        info1.FirstCellIndex = visibleColIndex;
                        needMergeInfos.Add(info1);
                    }
                    curGroupName = field.groupName;
                }
                if (field.imageInfo != null)
                    Report.AddCell(caption, fieldKind, field.imageInfo.width, true, -1, ToReportHAlign(field.headerAlign), ReportFieldFormat.NotChange);
                else Report.AddCell(caption, fieldKind, field.columnWidth * widthRatio, true, -1, ToReportHAlign(field.headerAlign), ReportFieldFormat.NotChange);
                Report.SetCellFont(9, true);
                visibleColIndex++;
            }
            Report.EndRow();
            foreach (ReportColumnExpandInfo item in needMergeInfos)
            {
                ReportColumnExpandInfo info = item;
                int startIndex = info.FirstCellIndex.Value;
                int endIndex = startIndex + info.FieldNames.Length - 1;
                Report.MergeCell(lineIndex, startIndex, lineIndex, endIndex);
            }
        }

        #region ** MultiLevelDetailHeaders **

        /// <summary>
        /// A rowCount by colCount grid of header cells that AddMultiLevelDetailHeader writes out
        /// and merges.
        /// </summary>
        private class MultiLevelDetailHeaders
        {
            public int rowCount;
            public int colCount;

            public MultiLevelHeaderRowsCells rowsCells;
        }

        private class MultiLevelHeaderRowCells : List<MultiLevelHeaderCell> { }
        private class MultiLevelHeaderRowsCells : List<MultiLevelHeaderRowCells> { }
        /// <summary>
        /// Positions are relative to the header block; rowSpan and colSpan are set only on the
        /// top-left cell of a merged area and stay 0 elsewhere.
        /// </summary>
        private class MultiLevelHeaderCell
        {
            public int rowIndex;
            public int colIndex;

            public int rowSpan;
            public int colSpan;
            public string text;

            public double width;
            public ReportHAlign align;

            public bool textFromMaster;
        }

        /// <summary>
        /// colSpan is null for ordinary columns, the group's field count for the first entry of an
        /// expanded group, and 0 for the entries after it.
        /// </summary>
        private class MultiLevelDetailColumnInfo
        {
            public Column column;

            public int headerLevel;
            public string caption;
            public int? colSpan;

            public int width;
            public ReportHAlign align;

            public bool headerFromMaster;
        }

        /// <summary>
        /// Records where an expanded grid column sits in the column list and where its group starts
        /// in the detail fields.
        /// </summary>
        private class MultiLevelDetailColumnNeedExpandInfo
        {
            public string groupName;//分组名称,组名
            public MultiLevelDetailColumnInfo columnInfo;
            public int firstColumnIndex;
            public int firstFieldIndex;//第一列的记录
        }

        private MultiLevelDetailHeaders GetMultiLevelDetailHeaders(DetailFieldDataCollection detailFields)
        {
            DataGrid grid;
            bool isLastGrid = !isFirst;
            if (!isLastGrid)
            {
                grid = FirstGrid;
            }
            else
            {
                grid = Grids[1];
            }

            // Returns null, which selects the single header row, when the grid has one header
            // level, has no records and no visible band, or has no bands; without the extended
            // provider, two or more grids also fall back.
            if (grid == null
                || grid.MaxHeaderLevel <= 1 || (grid.RecordCount == 0 && !grid.HasVisibleBand)
                || grid.Bands == null) return null;

            if (!IsUsingGalbeniaReport && Grids.Length >= 2)
            {
                return null;
            }

            MultiLevelDetailHeaders result = new MultiLevelDetailHeaders();
            int rc = result.rowCount = grid.MaxHeaderLevel;

            IList<MultiLevelDetailColumnInfo> columns = GetMultiLevelDetailColumnInfoList(grid, detailFields);

            int cc = columns.Count;
            int extraCol = 0;
            // A row-number column is added at the left and shifts band positions by one.
            if (grid.ShowRowNo)
            {
                ++cc;
                extraCol = 1;
            }
            result.colCount = cc;

            //初始化行列
            MultiLevelHeaderRowsCells rs = new MultiLevelHeaderRowsCells();
            result.rowsCells = rs;
            // Every slot starts null and must be filled by AddDetailHeaderCells before
            // AddMultiLevelDetailHeader reads it.
            for (int i = 0; i < rc; i++)
            {
                MultiLevelHeaderRowCells r = new MultiLevelHeaderRowCells();
                for (int j = 0; j < cc; j++)
                {
                    r.Add(null);
                }
                rs.Add(r);
            }

            //处理多层表头
            List<Column> bands = grid.Bands;
            int ci;

            // Band levels 1 to rc - 1 map to rows 0 to rc - 2; the bottom row is left for leaf
            // columns.
            for (int bh = 1, br = 0; bh <= rc - 1; bh++, br++)
            {
                foreach (Column band in bands)
                {
                    if (!band.BandVisible || !band.ReportVisible || band.HeaderLevel != bh)
                    {
                        continue;
                    }
                    Column firstChildColumn = DataGridBand.GetBandFirstVisbileColumn(band);
                    if (string.IsNullOrEmpty(firstChildColumn.DataField))
                    {
                        continue;
                    }
                    ci = IndexOfVisibleColumn(columns, firstChildColumn) + extraCol;
                    int colSpan0 = band.VisibleColumnCount;
                    string caption0 = band.Caption;
                    int width0 = (int)band.BandWidth;
                    // A band whose first child is an expanded group spans as many columns as the
                    // expanded entries and takes their total width.
                    if (CurGridHasExpand && firstChildColumn.Parent == band)
                    {
                        if (!string.IsNullOrEmpty(firstChildColumn.GroupName))
                        {
                            foreach (string item in reportColumnExpands.Keys)
                            {
                                if (firstChildColumn.GroupName == item)
                                {
                                    colSpan0 = GetMultiLevelDetailColumnInfoCount(columns, firstChildColumn);
                                    width0 = (int)(firstChildColumn.ActualWidth * colSpan0);
                                }
                            }
                        }
                    }
                    AddDetailHeaderCells(rs, br, ci, 1, colSpan0, caption0, width0, ReportHAlign.Center);
                }
            }

            ci = 0;
            if (grid.ShowRowNo)
            {
                // The row-number header spans all header rows with a fixed width of 40.
                AddDetailHeaderCells(rs, 0, ci, rc, 1, grid.RowNoColumnCaption, 40, ReportHAlign.Center);
                ci++;
            }

            foreach (MultiLevelDetailColumnInfo column in columns)
            {
                int colSpan = 1;
                int width = column.width;
                // The first entry of an expanded group spans as many columns as entries share its
                // grid column; entries with colSpan 0 take the normal path as single empty cells
                // at their own positions.
                if (column.colSpan != null && column.colSpan != 0)
                {
                    //处理伸展表头的条目，幽灵无视
                    colSpan = GetMultiLevelDetailColumnInfoCount(columns, column.column);
                    if (colSpan == 0)
                    {
                        ci++;
                        continue;
                    }
                    width = column.width * colSpan;
                }
                int rowIndex = column.headerLevel - 1;
                // Leaf headers start at their own level and reach the bottom. Example: three rows
                // and header level 2 give row index 1 and span 2.
                int rowSpan = rc - column.headerLevel + 1;
                ReportHAlign align = column.align;
                AddDetailHeaderCells(rs, rowIndex, ci, rowSpan, colSpan, column.caption, width, align, column.headerFromMaster);
                ci++;
            }

            return result;
        }
        private int GetMultiLevelDetailColumnInfoCount(IList<MultiLevelDetailColumnInfo> visibleColumns, Column column)
        {
            int result = 0;
            foreach (MultiLevelDetailColumnInfo item in visibleColumns)
            {
                if (item.column == column)
                {
                    result++;
                }
            }
            return result;
        }

        /// <summary>
        /// Skips delete columns, columns without data or report field, and columns hidden from
        /// reports, then orders the rest by DisplayIndex; two columns with the same DisplayIndex
        /// make Dictionary.Add throw.
        /// </summary>
        private IList<MultiLevelDetailColumnInfo> GetMultiLevelDetailColumnInfoList(DataGrid grid, DetailFieldDataCollection detailFields)
        {
            IList<MultiLevelDetailColumnInfo> list = new List<MultiLevelDetailColumnInfo>();
            IDictionary<int, MultiLevelDetailColumnInfo> columnMap = new Dictionary<int, MultiLevelDetailColumnInfo>();
            List<int> columnOrders = new List<int>();

            foreach (Column column in grid.ColumnsInternal)
            {
                if (column is RowDeleteColumn)
                {
                    continue;
                }
                if (string.IsNullOrEmpty(column.DataField) || string.IsNullOrEmpty(column.ReportField))
                {
                    continue;
                }
                if (!column.ReportVisible)
                {
                    continue;
                }
                MultiLevelDetailColumnInfo info = new MultiLevelDetailColumnInfo();
                info.column = column;
                info.headerLevel = column.HeaderLevel;
                info.caption = column.Caption;
                info.width = (int)column.ActualWidth;
                info.align = ToReportHAlign(column.HeaderAlign);
                if (column is ImageColumn)
                {
                    ImageColumn c = column as ImageColumn;
                    if (c.ReportImageWidth > 0)
                    {
                        // An image column with a report image width uses it instead of its
                        // on-screen width.
                        info.width = (int)c.ReportImageWidth;
                    }
                }
                int displayIndex = column.DisplayIndex;
                columnMap.Add(displayIndex, info);
                columnOrders.Add(displayIndex);
            }
            columnOrders.Sort(delegate(int a, int b) { return a.CompareTo(b); });
            foreach (int displayIndex in columnOrders)
            {
                list.Add(columnMap[displayIndex]);
            }

            if (CurGridHasExpand)
            {
                ExpandMultiLevelDetailColumns(list, detailFields);
            }

            return list;
        }

        private void ExpandMultiLevelDetailColumns(IList<MultiLevelDetailColumnInfo> list, DetailFieldDataCollection detailFields)
        {
            IList<MultiLevelDetailColumnNeedExpandInfo> infos = new List<MultiLevelDetailColumnNeedExpandInfo>();
            int index = 0;
            foreach (MultiLevelDetailColumnInfo item in list)
            {
                // A column counts as expandable when its column name matches a detail field group.
                string groupName = item.column.ColumnName;
                if (!string.IsNullOrEmpty(groupName))
                {
                    DetailFieldData fieldData1;
                    int colIndex = detailFields.FindIndexByGroupName(groupName, out fieldData1);
                    if (colIndex >= 0)
                    {
                        MultiLevelDetailColumnNeedExpandInfo info = new MultiLevelDetailColumnNeedExpandInfo();
                        info.groupName = groupName;
                        info.columnInfo = item;
                        info.firstColumnIndex = index;
                        info.firstFieldIndex = colIndex;
                        infos.Add(info);
                    }
                }
                index++;
            }
            // Expansions are applied from the last to the first, so list positions recorded for
            // earlier columns stay valid.
            for (int i = infos.Count - 1; i >= 0; i--)
            {
                DoExpandMultiLevelDetailColumns(infos[i], list, detailFields);
            }
        }

        private void DoExpandMultiLevelDetailColumns(MultiLevelDetailColumnNeedExpandInfo expandInfo, IList<MultiLevelDetailColumnInfo> list, DetailFieldDataCollection detailFields)
        {
            int firstColumnIndex = expandInfo.firstColumnIndex;
            // Removes all grid columns of the group from its first position onward, then inserts
            // one entry per detail field of that group from the group's first field on.
            for (int j = list.Count - 1; j >= firstColumnIndex; j--)
            {
                if (list[j].column.GroupName == expandInfo.groupName)
                {
                    list.RemoveAt(j);
                }
            }
            int insertPos = firstColumnIndex;
            MultiLevelDetailColumnInfo masterInfo = expandInfo.columnInfo;
            bool needSetCaption = true;
            for (int j = expandInfo.firstFieldIndex; j < detailFields.Count; j++)
            {
                DetailFieldData fieldData = detailFields[j];
                if (fieldData.groupName == expandInfo.groupName)
                {
                    MultiLevelDetailColumnInfo info = new MultiLevelDetailColumnInfo();
                    info.column = masterInfo.column;
                    info.headerLevel = masterInfo.headerLevel;
                    if (needSetCaption)
                    {
                        ReportColumnExpandInfo columnInfo = GetReportColumnExpandInfo(fieldData.groupName);
                        info.caption = columnInfo.GroupCaption;
                        info.colSpan = columnInfo.FieldNames.Length;
                        info.headerFromMaster = true;
                        needSetCaption = false;
                    }
                    else
                    {
                        info.caption = null;
                        info.colSpan = 0;
                    }
                    info.width = masterInfo.width;
                    info.align = masterInfo.align;
                    list.Insert(insertPos, info);
                    insertPos++;
                }
                else
                {
                    // A non-group field in between resets the flag, so a separate run of the same
                    // group gets its own caption.
                    needSetCaption = true;
                }
            }
        }

        private ReportColumnExpandInfo GetReportColumnExpandInfo(string groupName)
        {
            ReportColumnExpandInfo result = FindReportColumnExpandInfo(groupName);
            if (result == null) throw new InvalidOperationException("找不到 ReportColumnExpandInfo，groupName=" + groupName);
            return result;
        }

        private ReportColumnExpandInfo FindReportColumnExpandInfo(string groupName)
        {
            string groupName0 = groupName;
            ReportColumnExpandInfo result=null;
            // For the second of two grids, the name with suffix "2" is tried first, then the plain
            // name. Example: "Size" looks up "Size2", then "Size". Null without expands or a
            // match.
            if (grids.Length == 2 && !isFirst)
            {
                groupName = groupName + "2";
            }
            if (reportColumnExpands != null && !reportColumnExpands.TryGetValue(groupName, out result))
            {
                if (!reportColumnExpands.TryGetValue(groupName0, out result)) result = null;
            }
            return result;
        }

        /// <summary>
        /// Returns the position among the visible columns, or throws InvalidOperationException when
        /// the column is not there.
        /// </summary>
        private static int IndexOfVisibleColumn(IList<MultiLevelDetailColumnInfo> visibleColumns, Column column)
        {
            int result = 0;
            foreach (MultiLevelDetailColumnInfo item in visibleColumns)
            {
                if (column == item.column)
                {
                    return result;
                }
                result++;
            }
            throw new InvalidOperationException("找不到可见列 " + column.ColumnName);
        }

        private void AddDetailHeaderCells(MultiLevelHeaderRowsCells rowsCells, int rowIndex, int colIndex, int rowSpan, int colSpan, string text, int width, ReportHAlign align)
        {
            AddDetailHeaderCells(rowsCells, rowIndex, colIndex, rowSpan, colSpan, text, width, align, false);
        }

        private void AddDetailHeaderCells(MultiLevelHeaderRowsCells rowsCells, int rowIndex, int colIndex, int rowSpan, int colSpan, string text, int width, ReportHAlign align, bool textFromMaster)
        {
            // Fills the rectangle: only the top-left cell gets the text and, when larger than one
            // cell, the spans; the rest get empty text. Width is split evenly: 120 over 3 columns
            // gives 40 each.
            for (int i = 0; i < rowSpan; i++)
            {
                for (int j = 0; j < colSpan; j++)
                {
                    MultiLevelHeaderCell cell = new MultiLevelHeaderCell();
                    cell.rowIndex = rowIndex + i;
                    cell.colIndex = colIndex + j;
                    if (i == 0 && j == 0)
                    {
                        if (rowSpan > 1 || colSpan > 1)
                        {
                            cell.rowSpan = rowSpan;
                            cell.colSpan = colSpan;
                        }
                        cell.text = text ?? string.Empty;
                    }
                    else
                    {
                        cell.text = string.Empty;
                    }
                    cell.textFromMaster = textFromMaster;
                    cell.width = colSpan == 1 ? width : (double)width / colSpan;
                    cell.align = align;
                    MultiLevelHeaderRowCells row = rowsCells[cell.rowIndex];
                    row[cell.colIndex] = cell;
                }
            }
        }

        private void AddMultiLevelDetailHeader(double widthRatio, int lineIndex, MultiLevelDetailHeaders detailHeaders)
        {
            //根据获取的单元格表头集合构造报表样式
            int rowCount = detailHeaders.rowCount;
            int colCount = detailHeaders.colCount;
            MultiLevelHeaderRowsCells rowsCells = detailHeaders.rowsCells;
            // All header rows are written first and merged afterwards, offset by lineIndex, since
            // merges refer to rows already in the template.
            for (int i = 0; i < rowCount; i++)
            {
                MultiLevelHeaderRowCells row = rowsCells[i];
                Report.AddRow(colCount);
                for (int j = 0; j < colCount; j++)
                {
                    MultiLevelHeaderCell cell = row[j];
                    Report.AddCell(cell.text, cell.textFromMaster ? ReportFieldKind.Master : ReportFieldKind.None,
                        cell.width * widthRatio, true, -1, cell.align, ReportFieldFormat.NotChange);
                    this.Report.SetCellFont(9, true);
                }
                Report.EndRow();
            }
            //合并表头
            for (int i = 0; i < rowCount; i++)
            {
                MultiLevelHeaderRowCells row = rowsCells[i];
                for (int j = 0; j < colCount; j++)
                {
                    MultiLevelHeaderCell cell = row[j];
                    int rowIdx = cell.rowIndex;
                    int colIdx = cell.colIndex;
                    int rowSpan = cell.rowSpan;
                    int colSpan = cell.colSpan;
                    if (rowSpan > 1 || colSpan > 1)
                    {
                        int startRow = lineIndex + rowIdx;
                        int startCol = colIdx;
                        int endRow = lineIndex + rowIdx + rowSpan - 1;
                        int endCol = colIdx + colSpan - 1;
                        Report.MergeCell(startRow, startCol, endRow, endCol);
                    }
                }
            }
        }

        #endregion
        #endregion

        #region >>自定义属性 (17)

        /// <summary>
        /// 打印关键字
        /// </summary>
        public string Grid
        {
            get { return gridNames; }
            set
            {
                // Clearing the cache makes the next Grids read use the new list.
                gridNames = value;
                grids = null;
            }
        }

        /// <summary>
        /// 打印图表
        /// </summary>
        public string Chart
        {
            get { return chartNames; }
            set { chartNames = value; }
        }

        /// <summary>
        /// 设置具有统一关系的主从表的Key字段，并连接主从表
        /// </summary>
        public string MasterDetailKeyFields
        {
            // Needs exactly two comma parts, master key then detail key; any other value is
            // ignored and earlier keys stay. Both keys set make IsAssociateReport true.
            set
            {
                string[] arr;
                if (!string.IsNullOrEmpty(value) && value.Split(',').Length == 2)
                {
                    arr = value.Split(',');
                    masterKeyField = arr[0];
                    detailKeyField = arr[1];
                }
            }
        }

        /// <summary>
        /// 是否显示基础样式
        /// </summary>
        public bool? ReportBaseStyleVisible
        {
            get { return reportBaseStyleVisible; }
            set { reportBaseStyleVisible = value; }
        }

        bool IsAssociateReport
        {
            get { return !string.IsNullOrEmpty(masterKeyField) && !string.IsNullOrEmpty(detailKeyField); }
        }
        /// <summary>
        /// 设置具有统一关系的主从表的Key字段，并连接主从表时是否看见主表Key字段
        /// </summary>
        [TypeConverter(typeof(NullableBoolConverter))]
        public bool? MasterDetailKeyFieldVisible
        {
            get { return masterDetailKeyFieldVisible; }
            set { masterDetailKeyFieldVisible = value; }
        }

        string reportName;

        /// <summary>
        /// 报表名称
        /// </summary>
        public string ReportName
        {
            get { return reportName; }
            // Stored in normalized form, so the name used as a template name never contains the
            // replaced characters.
            set { reportName = NormalizeReportName(value); }
        }

        /// <summary>
        /// Replaces the nine characters in the first string with the character at the same index in
        /// the second. Example: "a/b" becomes "a／b". Null or empty is returned unchanged.
        /// </summary>
        static string NormalizeReportName(string reportName)
        {
            if (string.IsNullOrEmpty(reportName)) return reportName;
            for (int i = 0; i < ("\\/:*?\"<>|".Length); i++)
            {
                reportName = reportName.Replace("\\/:*?\"<>|"[i], "＼／：＊？＂＜＞｜"[i]);
            }
            return reportName;
        }

        string reportNameNote;

        /// <summary>
        /// 报表标题副注。为空时默认取系统配置
        /// </summary>
        public string ReoprtNameNote
        {
            get
            {
                // Falls back to the client settings note, normalized, whenever the own note is
                // empty, and keeps it once non-empty.
                if (string.IsNullOrEmpty(reportNameNote)) reportNameNote = NormalizeReportName(ClientSettings.ReportNameNote);
                return reportNameNote;
            }
            set { reportNameNote = NormalizeReportName(value); }
        }

        /// <summary>
        /// 服务器Cookie
        /// </summary>
        public string ServerCookie
        {
            get
            {
                // Reading the cookie triggers the one-time server init if it has not happened yet.
                CheckGetInitData();
                return cookie;
            }
        }

        /// <summary>
        /// 获取主表数据的数据源。
        /// </summary>
        public event EventHandler<ReportGetMasterDataEventArgs> GetMasterData;

        /// <summary>
        /// 提前装载数据并修改数据集
        /// </summary>
        public event EventHandler<ReportInitDetailDataEventArgs> InitDetailData;

        /// <summary>
        /// 提前装载数据并修改数据集
        /// </summary>
        public event EventHandler<ReportInitDetailListEventArgs> InitDetailList;

        /// <summary>
        /// 初始化报表样式
        /// </summary>
        public event EventHandler<ReportInitStyleEventArgs> InitReportStyle;

        bool showMasterFields = true;

        /// <summary>
        /// 显示表头
        /// </summary>
        public bool ShowMasterFields
        {
            get { return showMasterFields; }
            set { showMasterFields = value; }
        }

        bool showDetailHeader = true;

        /// <summary>
        /// 显示明细表表头
        /// </summary>
        public bool ShowDetailHeader
        {
            get { return showDetailHeader; }
            set { showDetailHeader = value; }
        }

        bool createReport = true;

        /// <summary>
        /// 创建报表样式
        /// </summary>
        public bool CreateReport
        {
            get { return createReport; }
            set { createReport = value; }
        }

        bool directPrint;

        /// <summary>
        /// 是否弹出对话框
        /// </summary>
        public bool DirectPrint
        {
            get { return directPrint; }
            set { directPrint = value; }
        }

        ReportMode reportMode;

        /// <summary>
        /// 当前页即当前条目:CurrentPage,当前查询:FullData
        /// </summary>
        public ReportMode ReportMode
        {
            get
            {
                return reportMode;
            }
            set
            {
                reportMode = value;
            }
        }

        bool fullModelContainsFilterCondition;

        /// <summary>
        /// 是否在全部查询中包含当前查询条件
        /// </summary>
        public bool FullModelContainsFilterCondition
        {
            get { return fullModelContainsFilterCondition; }
            set { fullModelContainsFilterCondition = value; }
        }

        string rowNoExpr;

        /// <summary>
        /// 行号表达式，如果为null或空白，用一般形式，如果赋值为Int32，用当前页，如果为自定义公式，如1+Int32(myText.Text)，表示对于不同页进行不同处理。（注意在客户端或报表工具中都支持，但用URL直接调用有的版本不支持自定义公式）
        /// </summary>
        public string RowNoExpr
        {
            get { return rowNoExpr; }
            set { rowNoExpr = value; }
        }

        /// <summary>
        /// -1 means the provider's default limit; DoExecuteReport passes only values of 0 or more.
        /// </summary>
        int printTimesLimit = -1;

        /// <summary>
        /// 最大打印份数限制（打印预览界面上限制打印次数）。为 -1 则按默认配置
        /// </summary>
        public int PrintTimesLimit
        {
            get { return printTimesLimit; }
            set { printTimesLimit = value; }
        }

        /// <summary>
        /// 打印设置里是否默认采用POS打印纸大小
        /// </summary>
        bool defaultUsePosPrint;

        /// <summary>
        /// 打印设置里是否默认采用POS打印纸大小
        /// </summary>
        public bool DefaultUsePosPrint
        {
            get { return defaultUsePosPrint; }
            set { defaultUsePosPrint = value; }
        }

        object tag;

        /// <summary>
        /// 辅助对象
        /// </summary>
        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        bool useDefaultForExportExcel;

        /// <summary>
        /// 当具体模块个性化参数进行报表导出excel时，是否使用标准化设置
        /// </summary>
        public bool UseDefaultForExportExcel
        {
            get { return useDefaultForExportExcel; }
            set { useDefaultForExportExcel = value; }
        }

        bool allowSaveBaseStyle;

        /// <summary>
        /// 是否允许保存基础样式
        /// </summary>
        public bool AllowSaveBaseStyle
        {
            // Only this class reads the value, to pass it to ReportV11.
            private get { return allowSaveBaseStyle; }
            set { allowSaveBaseStyle = value; }
        }

        #endregion >>

        #region >>自定义字段 (14)

        private ReportFieldsCollection items = new ReportFieldsCollection();

        /// <summary>
        /// Both set from server init data: quickPrint by InitReport, isInited by CheckGetInitData
        /// once that succeeds.
        /// </summary>
        bool quickPrint;
        bool isInited;

        /// <summary>
        /// Last provider version read by IsInstalledOk or CheckUseNewReport; shown in the menu and
        /// sent to the install page.
        /// </summary>
        string version = string.Empty;

        bool? useGalbeniaReport;
        bool? allowPrint;
        bool? allowPreviewEdit;
        bool? allowDesign;
        bool? reportBaseStyleVisible;
        bool? masterDetailKeyFieldVisible;

        /// <summary>
        /// report is the active provider chosen by Report; the other three fields hold the
        /// candidates created in DoInitialize.
        /// </summary>
        IReportProvider report;
        ReportV11 reportV11;
        ReportV10 reportV10;
        ReportService reportService;
        /// <summary>
        /// The client setting at the time the provider was chosen; compared by
        /// IsUsingGalbeniaReport and CheckUseNewReport.
        /// </summary>
        bool oldUseGalbeniaReport;
        ReportExecuteAction currentAction;

        string gridNames;
        string chartNames;
        string masterKeyField;
        string detailKeyField;

        PopupMenu popupMenu;
        MenuItem styleMenuItem;
        MenuItem checkMenuItem;
        MenuItem versionMenuItem;
        MenuItem printMenuItem;
        MenuItem previewMenuItem;
        MenuItem designMenuItem;
        MenuItem exportMenuItem;
        MenuItem exportWebMenuItem;

        internal BusinessReportInterceptorCheckReportEventArgs checkReportEventArgs;

        /// <summary>
        /// Expands supplied by the interceptor in LoadData, keyed by group name, with "2" appended
        /// for the second grid's groups.
        /// </summary>
        IDictionary<string, ReportColumnExpandInfo> reportColumnExpands;

        /// <summary>
        /// 当前是否在处理第一个明细表
        /// </summary>
        bool isFirst = true;

        /// <summary>
        /// 是否允许导出数据
        /// </summary>
        bool? allowExport = ClientSettings.ReportDefaultAllowExport;

        /// <summary>
        /// 执行按钮行为
        /// </summary>
        protected ReportExecuteAction defaultExecuteAction = ReportExecuteAction.None;

        /// <summary>
        /// One object reused across runs: reset before each and passed to DoAfterReport after, so a
        /// handler keeping it sees the next run's counts.
        /// </summary>
        ReportExecuteInfo executeInfo = new ReportExecuteInfo();
        #endregion >>



        /// <summary>
        /// 构造函数
        /// </summary>
        public ReportAction()
        {
        }

        private class ReportCellInfo
        {
            public string Text { get; set; }
            public ReportFieldKind FieldKind { get; set; }
            public double CellWidth { get; set; }
            public int DecimalDigits { get; set; }
            public ReportHAlign HAlign { get; set; }
            public string GroupName { get; set; }
            public ReportFieldFormat FieldFormat { get; set; }
            public bool DisplayEmptyForZero { get; set; }
            public ReportImageInfo ImageInfo { get; set; }

            public ReportCellInfo(string text, ReportFieldKind fieldKind, int decimalDigits, DetailFieldData field, double widthRatio)
            {
                this.Text = text;
                this.FieldKind = fieldKind;
                this.DecimalDigits = decimalDigits;
                // Width is the field width scaled to the page. An image is resized in place to the
                // cell width with its aspect kept: 100 by 50 in a 40 mm cell becomes 40 by 20.
                this.CellWidth = field.columnWidth * widthRatio;
                this.HAlign = ReportAction.ToReportHAlign(field.textAlign);
                this.GroupName = field.groupName;
                this.FieldFormat = GetReportFieldFormat(field);
                this.DisplayEmptyForZero = field.displayEmptyForZero;
                this.ImageInfo = field.imageInfo;
                if (ImageInfo != null)
                {
                    double oldWidth = ImageInfo.width;
                    ImageInfo.width = CellWidth;
                    ImageInfo.height = CellWidth * ImageInfo.height / (oldWidth > 0 ? oldWidth : 1);
                }
            }
            private ReportFieldFormat GetReportFieldFormat(DetailFieldData field)
            {
                // Thousand separators give DisplayThousandSeperator, or AccountFormat when digits
                // and scale are both 2; upper-case kinds 1 and 2 override that with MoneyToUpper
                // and NumToUpper.
                ReportFieldFormat result = ReportFieldFormat.NotChange;
                if (field.displayThousandSeperator)
                {
                    result = ReportFieldFormat.DisplayThousandSeperator;
                    if (field.decimalDigits == 2 && field.decimalScale == 2) result = ReportFieldFormat.AccountFormat;
                }
                if (field.upperCaseKind == 1) result = ReportFieldFormat.MoneyToUpper;
                if (field.upperCaseKind == 2) result = ReportFieldFormat.NumToUpper;
                return result;
            }
        }
    }
}
