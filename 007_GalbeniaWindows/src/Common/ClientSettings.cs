/*
 * Keeps client-wide settings as static fields behind static properties, and most properties store
 * and return whatever they are given without checks. The class also keeps registries that callers
 * fill during startup: client cache consumers with their version map, dynamic control types by
 * name, and language packs. Language resource files are only queued when added, and they are read
 * and merged on the first DictionaryTable read in a language other than SimpleChinese. Several
 * report flags are nullable fields that are filled on the first read from browser init params, the
 * user config or a default, and then cached, so their inputs must be set before that read.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Text;

using Galbenia.Common;
using Galbenia.Collections;
using Galbenia.Windows.Controls;

namespace Galbenia.Windows.Common
{
    /// <summary>
    /// 客户端设置，静态类
    /// </summary>
    public static class ClientSettings
    {
        /// <summary>
        /// Key under which the user's report choice is stored in the user config. Changing it means
        /// earlier saved choices are no longer found and DefaultUseGalbeniaReport applies instead.
        /// </summary>
        private const string cUseGalbeniaReportConfigKey = "UseGalbeniaReport";

        /// <summary>
        /// Runs once, before any member of the class is first used, so the Traditional Chinese
        /// resource pack is queued before any caller can read DictionaryTable.
        /// </summary>
        static ClientSettings()
        {
            ActionManager.RegisterCorrelativeActionConfigClientCacheConsumer();
            // Only the path is recorded here; the file is read later by LoadLanguage, which passes
            // IDataGrid and the path to UIUtils.GetResourceStream. Queuing the same type again for
            // TraditionalChinese would throw from Dictionary.Add.
            AddLanguagePack(LanguageKind.TraditionalChinese, typeof(IDataGrid), "Resources/lang_tc.ini");
            // Marks the queued packs as not yet loaded, so the first DictionaryTable read in a
            // non-SimpleChinese language loads them.
            isLoaded = false;
        }

        #region 默认皮肤
	    private static string defaultSkinName = "Default";
        /// <summary>
        /// 获取或设置默认皮肤名称
        /// </summary>
        public static string DefaultSkinName
        {
            get { return defaultSkinName; }
            set { defaultSkinName = value; }
        }
        #endregion        	

        #region 默认字台尺寸
        private static int defaultFontSize = 9;
        /// <summary>
        /// 获取或设置默认字台尺寸
        /// </summary>
        public static int DefaultFontSize
        {
            get { return defaultFontSize; }
            set { defaultFontSize = value; }
        }
        #endregion

        #region 默认字型
        private static string defaultFontFamily = "Portable User Interface";
        /// <summary>
        /// 获取或设置默认字型
        /// </summary>
        public static string DefaultFontFamily
        {
            get { return defaultFontFamily; }
            set { defaultFontFamily = value; }
        }
        #endregion

        #region 十进制精度
        /// <summary>
        /// Stored as given; nothing in this class checks it against DecimalScale.
        /// </summary>
        private static int decimalPrecision = 20;
        /// <summary>
        /// 获取或设置十进制精度
        /// </summary>
        public static int DecimalPrecision
        {
            get { return decimalPrecision; }
            set { decimalPrecision = value; }
        }
        #endregion

        #region 十进制标度
        private static int decimalScale = 4;
        /// <summary>
        /// 获取或设置十进制标度
        /// </summary>
        public static int DecimalScale
        {
            get { return decimalScale; }
            set { decimalScale = value; }
        }
        #endregion      

        #region 默认选择器值
        /// <summary>
        /// 获取或设置DefaultSelectorValue
        /// </summary>
        public static object DefaultSelectorValue { get; set; }
        #endregion

        #region 确定按钮名称
        private static string okButtonText = "确定";
        /// <summary>
        /// 获取或设置确定按钮名称
        /// </summary>
        public static string OkButtonText
        {
            get { return okButtonText; }
            set { okButtonText = value; }
        }
        #endregion

        #region 取消按钮名称
        private static string cancelButtonText = "取消";
        /// <summary>
        /// 获取或设置取消按钮名称
        /// </summary>
        public static string CancelButtonText
        {
            get { return cancelButtonText; }
            set { cancelButtonText = value; }
        }
        #endregion

        #region 关闭按钮名称
        private static string closeButtonText = "关闭";
        /// <summary>
        /// 获取或设置关闭按钮名称
        /// </summary>
        public static string CloseButtonText
        {
            get { return closeButtonText; }
            set { closeButtonText = value; }
        }
        #endregion        

        #region 确定按钮快捷键
        /// <summary>
        /// Shortcut.None is the starting value for all three button shortcuts.
        /// </summary>
        private static Shortcut okButtonShortcut = Shortcut.None;
        /// <summary>
        /// 获取或设置确定按钮快捷键
        /// </summary>
        public static Shortcut OkButtonShortcut
        {
            get { return okButtonShortcut; }
            set { okButtonShortcut = value; }
        }
        #endregion

        #region 取消按钮快捷键
        private static Shortcut cancelButtonShortcut = Shortcut.None;
        /// <summary>
        /// 获取或设置取消按钮快捷键
        /// </summary>
        public static Shortcut CancelButtonShortcut
        {
            get { return cancelButtonShortcut; }
            set { cancelButtonShortcut = value; }
        }
        #endregion

        #region 关闭按钮快捷键
        private static Shortcut closeButtonShortcut = Shortcut.None;
        /// <summary>
        /// 获取或设置关闭按钮快捷键
        /// </summary>
        public static Shortcut CloseButtonShortcut
        {
            get { return closeButtonShortcut; }
            set { closeButtonShortcut = value; }
        }
        #endregion

        #region 编辑器过滤字符
        private static string editFilterChars = "";
        /// <summary>
        /// 获取或设置编辑器过滤字符
        /// </summary>
        public static string EditFilterChars
        {
            get { return editFilterChars; }
            set { editFilterChars = value; }
        }
        #endregion
			
        #region 表格默认高度	
        /// <summary>
        /// Has no initializer, so it stays 0 until set. The same holds for the other numeric fields
        /// below that have none, such as gridColumnDefaultWidth and maxMDIPageCount.
        /// </summary>
        private static int gridDefaultHeight;
        /// <summary>
        /// 获取或设置表格默认高度
        /// </summary>
        public static int GridDefaultHeight
        {
            get { return gridDefaultHeight; }
            set { gridDefaultHeight = value; }
        }
        #endregion

        #region 表格默认页大小        
        private static int gridDefaultPagerPageSize = 10;
        /// <summary>
        /// 获取或设置表格默认分页器大小
        /// </summary>
        public static int GridDefaultPagerPageSize
        {
            get { return gridDefaultPagerPageSize; }
            set { gridDefaultPagerPageSize = value; }
        }
        #endregion
        
        #region 数据表格列默认抬头对齐方式        
        // Kept as its number: the web-service client reads this class on every call (the client
        // caches), and a static field of WPF's type keeps the class from loading where WPF is absent.
        private static int gridColumnDefaultHeaderAlign = (int)HorizontalAlignment.Left;
        /// <summary>
        /// 获取或设置数据表格列默认抬头对齐方式
        /// </summary>
        public static HorizontalAlignment GridColumnDefaultHeaderAlign
        {
            // Casts the stored int back to the enum. The setter only ever stores values cast from
            // HorizontalAlignment, so a read returns what was last assigned.
            get { return (HorizontalAlignment)gridColumnDefaultHeaderAlign; }
            set { gridColumnDefaultHeaderAlign = (int)value; }
        }
        #endregion

        #region 数据表格列默认宽度
        private static double gridColumnDefaultWidth;
        /// <summary>
        /// 获取或设置数据表格列默认宽度
        /// </summary>
        public static double GridColumnDefaultWidth
        {
            get { return gridColumnDefaultWidth; }
            set { gridColumnDefaultWidth = value; }
        }
        #endregion

        #region 数据表格列是否使用替代文本运算
        private static bool gridColumnUseReplaceTextForNull = false;
        /// <summary>
        /// 获取或设置数据表格列是否使用替代文本运算
        /// </summary>
        public static bool GridColumnUseReplaceTextForNull
        {
            get { return gridColumnUseReplaceTextForNull; }
            set { gridColumnUseReplaceTextForNull = value; }
        }
        #endregion       
        
        #region 数字列是否总是将空值排到最后
        private static bool gridNumberColumnSortEmptyToLast = true;
        /// <summary>
        /// 获取或设置数字列是否总是将空值排到最后
        /// </summary>
        public static bool GridNumberColumnSortEmptyToLast
        {
            get { return gridNumberColumnSortEmptyToLast; }
            set { gridNumberColumnSortEmptyToLast = value; }
        }
        #endregion

        #region 排序字段值相等时是否取消排序
        private static bool isNoSortIfColumnEqual = false;
        /// <summary>
        /// 获取或设置排序字段值相等时是否取消排序
        /// </summary>
        public static bool IsNoSortIfColumnEqual
        {
            get { return isNoSortIfColumnEqual; }
            set { isNoSortIfColumnEqual = value; }
        }
        #endregion

        #region 远端打印组件要求的最小版本
        /// <summary>
        /// Null until assigned, as are the other version strings and cPrintDataDirName; this class
        /// does not compare them against anything.
        /// </summary>
        private static string requiredCPrintVersion;	
        /// <summary>
        /// 获取或设置远端打印组件要求的最小版本
        /// </summary>
        public static string RequiredCPrintVersion
        {
            get { return requiredCPrintVersion; }
            set { requiredCPrintVersion = value; }
        }
        #endregion

        #region carpa报表要求的最小版本
        private static string requiredGalbeniaReportVersion;
        /// <summary>
        /// 获取或设置carpa报表要求的最小版本
        /// </summary>
        public static string RequiredGalbeniaReportVersion
        {
            get { return requiredGalbeniaReportVersion; }
            set { requiredGalbeniaReportVersion = value; }
        }
        #endregion

        #region carpa数据要求的最小版本
        private static string requiredGalbeniaDbVersion;
        /// <summary>
        /// 获取或设置carpa数据要求的最小版本
        /// </summary>
        public static string RequiredGalbeniaDbVersion
        {
            get { return requiredGalbeniaDbVersion; }
            set { requiredGalbeniaDbVersion = value; }
        }
        #endregion

        #region 打印数据目录名
        private static string cPrintDataDirName;
        /// <summary>
        /// 获取或设置打印数据目录名
        /// </summary>
        public static string CPrintDataDirName
        {
            get { return cPrintDataDirName; }
            set { cPrintDataDirName = value; }
        }
        #endregion

        #region 默认刷新按钮显示状态
        private static bool gridPagerDefaultShowRefreshButton;
        /// <summary>
        /// 获取或设置表格默认分页器的刷新按钮显示状态
        /// </summary>
        public static bool GridPagerDefaultShowRefreshButton
        {
            get { return gridPagerDefaultShowRefreshButton; }
            set { gridPagerDefaultShowRefreshButton = value; }
        }

        #endregion

        #region 浏览器要求的最小版本
        private static string requiredGalbeniaBrowserVersion;
        /// <summary>
        /// 获取或设置浏览器要求的最小版本
        /// </summary>
        public static string RequiredGalbeniaBrowserVersion
        {
            get { return requiredGalbeniaBrowserVersion; }
            set { requiredGalbeniaBrowserVersion = value; }
        }
        #endregion

        #region 是否使用远端打印方式导出到Xls
        private static bool gridExportXlsUseCPrint;
        /// <summary>
        /// 是否使用远端打印方式导出到Xls
        /// </summary>
        public static bool GridExportXlsUseCPrint
        {
            get { return gridExportXlsUseCPrint; }
            set { gridExportXlsUseCPrint = value; }
        }
        #endregion

        #region 默认页码显示状态
        private static bool gridPagerDefaultShowPageSize = true;
        /// <summary>
        /// 获取或设置表格默认分页器的页码显示状态
        /// </summary>
        public static bool GridPagerDefaultShowPageSize
        {
            get { return gridPagerDefaultShowPageSize; }
            set { gridPagerDefaultShowPageSize = value; }
        }

        #endregion

        #region MDI最大打开的窗口数
        private static int maxMDIPageCount;
        /// <summary>
        /// 获取或设置MDI最大打开的窗口数
        /// </summary>
        public static int MaxMDIPageCount
        {
            get { return maxMDIPageCount; }
            set { maxMDIPageCount = value; }
        }
        #endregion

        #region 翻译表
        private static IHashObject translationTable;
        /// <summary>
        /// 获取或设置翻译表
        /// </summary>
        public static IHashObject TranslationTable
        {
            get { return translationTable; }
            set { translationTable = value; }
        }
        #endregion

        #region 字典表
        /// <summary>
        /// Merged lookup table per language. It is created by the first AddLanguagePack(kind, pack)
        /// call, and both direct packs and packs loaded from resource files end up here.
        /// </summary>
        private static IDictionary<LanguageKind, IHashObject> dictionaryPacks;
        /// <summary>
        /// Returns the merged table for the current Language and loads queued resource files the
        /// first time it is needed. WordbookTable depends on it, so reading WordbookTable can also
        /// trigger the load.
        /// </summary>
        internal static IHashObject DictionaryTable
        {
            get
            {
                // SimpleChinese needs no table, so this branch returns null without loading
                // anything, and isLoaded stays false.
                if (Language == LanguageKind.SimpleChinese) 
                { 
                    return null; 
                }
                else
                {
                    // Loads every queued language, not just the current one, and does this only
                    // once. Paths queued with AddLanguagePack(kind, type, url) after this point
                    // are never loaded.
                    if (!isLoaded && languageDictionary != null)
                    {
                        foreach (LanguageKind item in languageDictionary.Keys)
                        {
                            var dic = languageDictionary[item];
                            foreach (Type type in dic.Keys)
                            {
                                LoadLanguage(item, type, dic[type]);
                            }
                        }
                        isLoaded = true;
                    }
                    // Indexing the dictionary throws KeyNotFoundException if no pack was ever
                    // added for the current language. If no pack of any kind was added,
                    // dictionaryPacks is still null at this point.
                    return dictionaryPacks[Language];
                }
            }
        }
        #endregion

        #region 单字符字典表
        private static IHashObject wordbookTable;
        /// <summary>
        /// Subset of DictionaryTable that holds only single-character keys. For example, with keys
        /// "确" and "确定", only "确" is copied.
        /// </summary>
        internal static IHashObject WordbookTable
        {
            get
            {
                // Reading DictionaryTable here may trigger the one-time load of all queued
                // resource packs.
                if (Language == LanguageKind.SimpleChinese || DictionaryTable == null)
                { 
                    return null; 
                }
                else
                {
                    // Built once and then cached. A later change of Language or newly merged packs
                    // do not rebuild it, so it keeps the entries of the language that was current
                    // when it was first built.
                    if (wordbookTable == null)
                    {
                        wordbookTable = new HashObject();
                        foreach (string key in DictionaryTable.Keys)
                        {
                            if (key.Length != 1) continue;
                            wordbookTable.Add(key, DictionaryTable[key]);
                        }
                    }
                    return wordbookTable;
                }
            }
            private set
            {
                wordbookTable = value;
            }
        }
        #endregion

        #region 语言
        private static LanguageKind language;
        /// <summary>
        /// 获取或设置语言
        /// </summary>
        public static LanguageKind Language
        {
            get { return language; }
            // Changing the language does not clear wordbookTable. DictionaryTable follows the new
            // language, but WordbookTable does not.
            set { language = value; }
        }
        #endregion

        /// <summary>
        /// 注册版本权限提供者
        /// </summary>
        /// <param name="provider"></param>
        public static void RegisterVersionPermitProvider(IVersionPermitProvider provider)
        {
            // Overwrites any earlier provider. A null argument is stored as given.
            versionPermitProvider = provider;
        }

        internal static IVersionPermitProvider VersionPermitProvider
        {
            get { return versionPermitProvider; }
        }

        private static IVersionPermitProvider versionPermitProvider;

        /// <summary>
        /// 注册客户端缓存
        /// </summary>
        /// <param name="cacheKey">缓存代号</param>
        /// <param name="consumer">缓存消费者</param>
        public static void RegisterClientCacheConsumer(string cacheKey, IClientCacheConsumer consumer)
        {
            // A null or empty key is rejected before the lazy creation below, so an empty registry
            // never holds such a key.
            if (string.IsNullOrEmpty(cacheKey)) throw new ArgumentNullException("cacheKey");
            if (consumer == null) throw new ArgumentNullException("provider");

            // Both maps are created together, so ClientCacheVersions is non-null exactly when a
            // consumer has been registered. Nothing here adds an entry to the versions map.
            if (clientCacheConsumers == null)
            {
                clientCacheConsumers = new Dictionary<string, IClientCacheConsumer>();
                clientCacheVersions = new Dictionary<string, int>();
            }

            IClientCacheConsumer con;
            // A key can be registered only once. A second registration throws and names the type
            // already held, and it never replaces the existing consumer.
            if (clientCacheConsumers.TryGetValue(cacheKey,out con))
            {
                throw new InvalidOperationException(string.Format("客户端缓存 {0} 已被注册为 {1}",cacheKey,con.GetType().FullName));
            }

            clientCacheConsumers[cacheKey] = consumer;
        }

        /// <summary>
        /// Never returns null. An empty registry and an unknown key both end in the same Exception
        /// that names the key.
        /// </summary>
        internal static IClientCacheConsumer GetClientCacheConsumer(string cacheKey)
        {
            IClientCacheConsumer result = null;

            if (clientCacheConsumers != null)
            {
                if (!clientCacheConsumers.TryGetValue(cacheKey, out result))
                {
                    result = null;
                }
            }

            if (result == null) throw new Exception("客户端缓存 " + cacheKey + "未注册");

            return result;
        }

        internal static IDictionary<string, IClientCacheConsumer> ClientCacheConsumers
        {
            get { return clientCacheConsumers; }
        }

        private static IDictionary<string, IClientCacheConsumer> clientCacheConsumers;

        /// <summary>
        /// False both before the first registration and when the map is empty.
        /// </summary>
        internal static bool HasClientCacheConsumers
        {
            get { return clientCacheConsumers != null && clientCacheConsumers.Count > 0; }
        }

        /// <summary>
        /// Null until the first consumer is registered. The web-service client sends these versions
        /// with each call and records the version of each cache the site answers.
        /// </summary>
        internal static IDictionary<string, int> ClientCacheVersions
        {
            get { return clientCacheVersions; }
        }

        private static IDictionary<string, int> clientCacheVersions;

        #region 动态控件注册
        /// <summary>
        /// Uses the same rules as RegisterClientCacheConsumer: the map is created lazily, null or
        /// empty arguments throw, and a second registration under the same name throws instead of
        /// replacing the first.
        /// </summary>
        internal static void RegisterDynamicControlType(string registerName, Type controlType)
        {
            if (string.IsNullOrEmpty(registerName)) throw new ArgumentNullException("registerName");
            if (controlType == null) throw new ArgumentNullException("controlType");

            if (dynamicControlTypes == null)
            {
                dynamicControlTypes = new Dictionary<string, Type>();
            }
            
            Type type;
            if (dynamicControlTypes.TryGetValue(registerName, out type))
            {
                throw new InvalidOperationException(string.Format("动态控件 {0} 已被注册为 {1}", registerName, type.FullName));
            }

            dynamicControlTypes[registerName] = controlType;
        }

        internal static IDictionary<string, Type> DynamicControlTypes
        {
            get { return dynamicControlTypes; }
        }

        private static IDictionary<string, Type> dynamicControlTypes;
        #endregion        

        #region 多语言支持
        /// <summary>
        /// Resource paths queued per language and per type, waiting for the first load in
        /// DictionaryTable.
        /// </summary>
        private static IDictionary<LanguageKind, IDictionary<Type, string>> languageDictionary;
        /// <summary>
        /// Becomes true after the one-time load, and nothing in this class sets it back to false.
        /// </summary>
        private static bool isLoaded;
        /// <summary>
        /// Merges pack into the table for kind, where a later value wins for a key that is already
        /// present. For example, adding {"确定":"確定"} and then {"确定":"OK","取消":"Cancel"} leaves 确定=OK
        /// and 取消=Cancel.
        /// </summary>
        public static void AddLanguagePack(LanguageKind kind, IHashObject pack)
        {
            if (pack == null)
            {
                throw new InvalidOperationException("语言包集合不能为null");
            }

            if (dictionaryPacks == null)
                dictionaryPacks = new Dictionary<LanguageKind, IHashObject>();

            if (!dictionaryPacks.ContainsKey(kind))
            {
                // The first pack for a kind is stored as the same object, so later merges for that
                // kind write into the caller's pack.
                dictionaryPacks.Add(kind, pack);
            }
            else
            {
                IHashObject dict = dictionaryPacks[kind];
                foreach (var tag in pack.Keys)
                {
                    if (dict.ContainsKey(tag)) { dict[tag] = pack[tag]; }
                    else dict.Add(tag, pack[tag]);                        
                }
            }
        }

        /// <summary>
        /// Only records the path. Reading and merging happen in LoadLanguage, once, on the first
        /// qualifying DictionaryTable read, so the path must be queued before that read.
        /// </summary>
        public static void AddLanguagePack(LanguageKind kind, Type type, string resourceUrl)
        {
            if (languageDictionary == null)
            {
                languageDictionary = new Dictionary<LanguageKind, IDictionary<Type, string>>();
            }
            IDictionary<Type, string> dictionary=null;
            //LanguageKind对应一个IDictionary<Type, string>
            if (!languageDictionary.ContainsKey(kind))
            {
                dictionary = new Dictionary<Type, string>();
                dictionary.Add(type, resourceUrl);
                languageDictionary.Add(kind, dictionary);
            }
            else 
            {
                dictionary = languageDictionary[kind];
                // Dictionary.Add throws ArgumentException if this type already has a path queued
                // for this kind.
                dictionary.Add(type, resourceUrl);
                languageDictionary[kind] = dictionary;
            }
        }

        /// <summary>
        /// Reads one resource file as UTF-8 "key=value" lines and merges the result through
        /// AddLanguagePack(kind, pack), so a key in this file overrides the same key from packs
        /// merged earlier.
        /// </summary>
        private static void LoadLanguage(LanguageKind kind, Type type, string resourceUrl)
        {
            string sources = UIUtils.GetResourceStream(type, resourceUrl, Encoding.UTF8);
            // Splits on '\r' and '\n' separately, so each CRLF line break leaves an empty entry
            // between them, which the check below skips.
            string[] kvs = sources.Split("\r\n".ToCharArray());
            IHashObject pack = new HashObject();
            foreach (string kv in kvs)
            {
                // Skips empty entries and lines that contain no '=' at all.
                if (string.IsNullOrEmpty(kv) || kv.IndexOf('=') == -1) continue;
                // Splits on every '=', and only the first two parts are kept. A line "a=b=c" gives
                // key "a" and value "b", and "a=" gives an empty value.
                string[] vs = kv.Split(new char[] { '=' });
                pack.Add(vs[0], vs[1]);
            }
            AddLanguagePack(kind, pack);
        }

        #endregion

        #region 用户自定义等待控件
        /// <summary>
        /// Null until set; this class keeps the control only for other code to read.
        /// </summary>
        private static IWaitingControl customWaitingControl;
        public static IWaitingControl CustomWaitingControl
        {
            get { return customWaitingControl; }
            set { customWaitingControl = value; }
        }
        #endregion

        #region 表格最末页优先于最后一行
        private static bool gridPagerPriorPageToLastRow = false;
        public static bool GridPagerPriorPageToLastRow
        {
            get { return gridPagerPriorPageToLastRow; }
            set { gridPagerPriorPageToLastRow = value; }
        }
        #endregion

        #region 面板自动调整宽度
        private static bool panelAutoWidth = false;
        public static bool PanelAutoWidth
        {
            get { return panelAutoWidth; }
            set { panelAutoWidth = value; }
        }
        #endregion

        #region 刷新后显示结果摘要
        private static bool gridPagerShowSummaryAfterRefresh = true;
        public static bool GridPagerShowSummaryAfterRefresh
        {
            get { return gridPagerShowSummaryAfterRefresh; }
            set { gridPagerShowSummaryAfterRefresh = value; }
        }
        #endregion

        #region 报表公用样式面板显示状态
        /// <summary>
        /// Null means no choice has been made. This nullable pattern is also used by
        /// dropDownEditPopupByKeyDown, pagerNumericButtonCount, showGotoPagePanel,
        /// reportDefaultAllowExport, numberColumnShowCalculator and textEditHeight.
        /// </summary>
        private static bool? reportBaseStyleVisible;
        public static bool? ReportBaseStyleVisible
        {
            get { return reportBaseStyleVisible; }
            set { reportBaseStyleVisible = value; }
        }
        #endregion        

        #region 是否使用回车键弹出多值下拉编辑器
        private static bool? dropDownEditPopupByKeyDown;
        public static bool? DropDownEditPopupByKeyDown
        {
            get { return dropDownEditPopupByKeyDown; }
            set { dropDownEditPopupByKeyDown = value; }
        }
        #endregion

        #region 回车触发多维新增双击事件
        private static bool enterToDoubleClickHasMultiSelectColumn = true;
        /// <summary>
        /// 回车触发多维新增双击事件
        /// </summary>
        public static bool EnterToDoubleClickHasMultiSelectColumn
        {
            get { return enterToDoubleClickHasMultiSelectColumn; }
            set { enterToDoubleClickHasMultiSelectColumn = value; }
        }
        #endregion

        #region 分页器数据查询时自动禁用表单
        private static bool gridPagerDefaultAutoDisableFormWhenLoading;
        /// <summary>
        /// 分页器数据查询时自动禁用表单
        /// </summary>
        public static bool GridPagerDefaultAutoDisableFormWhenLoading
        {
            get { return gridPagerDefaultAutoDisableFormWhenLoading; }
            set { gridPagerDefaultAutoDisableFormWhenLoading = value; }
        }
        #endregion

        #region 报表控件是否默认计算汇总
        private static bool gridDefaultReportCalcSum = true;
        /// <summary>
        /// 报表控件是否默认计算汇总
        /// </summary>
        public static bool GridDefaultReportCalcSum
        {
            get { return gridDefaultReportCalcSum; }
            set { gridDefaultReportCalcSum = value; }
        }
        #endregion

        #region 表格分页器数字按钮个数
        private static int? pagerNumericButtonCount;
        /// <summary>
        /// 表格分页器数字按钮个数
        /// </summary>
        public static int? PagerNumericButtonCount
        {
            get { return pagerNumericButtonCount; }
            set { pagerNumericButtonCount = value; }
        }
        #endregion

        #region 分页器是否显示跳转到某页的控件
        private static bool? showGotoPagePanel;
        /// <summary>
        /// 分页器是否显示跳转到某页的控件
        /// </summary>
        public static bool? ShowGotoPagePanel
        {
            get { return showGotoPagePanel; }
            set { showGotoPagePanel = value; }
        } 
        #endregion

        #region 报表替代名称
        private static string reportNameNote;
        /// <summary>
        /// 报表替代名称
        /// </summary>
        public static string ReportNameNote
        {
            get { return reportNameNote; }
            set { reportNameNote = value; }
        }
        #endregion

        #region 保存静态列数据
        private static bool saveStaticBandColumnConfig;

        /// <summary>
        /// 获取或设置是否保存静态列的数据
        /// </summary>
        public static bool SaveStaticBandColumnConfig
        {
            get { return saveStaticBandColumnConfig; }
            set { saveStaticBandColumnConfig = value; }
        }
        #endregion

        #region 产品标识
        private static string productTag;

        /// <summary>
        /// 获取或设置产品标识
        /// </summary>
        public static string ProductTag
        {
            get { return productTag; }
            set { productTag = value; }
        }
        #endregion

        #region 相关行为配置按钮是否可见

        private static bool correlativeActionConfigVisible = true;

        /// <summary>
        /// 获取或设置相关行为配置按钮是否可见
        /// </summary>
        public static bool CorrelativeActionConfigVisible
        {
            get { return correlativeActionConfigVisible; }
            set { correlativeActionConfigVisible = value; }
        }
        #endregion

        #region 无需提示下载
        private static bool noTipsForDownload;
        /// <summary>
        /// 获取或设置无需提示下载
        /// </summary>
        public static bool NoTipsForDownload
        {
            get { return noTipsForDownload; }
            set { noTipsForDownload = value; }
        }
        #endregion

        #region 保存分页器页大小配置
        private static bool saveGridPagerPageSizeConfig;
        /// <summary>
        /// 获取或设置是否保存分页器页大小配置
        /// </summary>
        public static bool SaveGridPagerPageSizeConfig
        {
            get { return saveGridPagerPageSizeConfig; }
            set { saveGridPagerPageSizeConfig = value; }
        }
        #endregion

        #region 默认报表报表运行模式
        /// <summary>
        /// Assigning this public field directly skips nothing, because the getter below only fills
        /// it while it is null.
        /// </summary>
        public static bool? allowUseGalbeniaReport;
        internal static bool AllowUseGalbeniaReport
        {
            get
            {
                // Read once from the Silverlight init params key "useGalbeniaReport", false when
                // absent, then cached in the public field. Setting that field to null makes the
                // next read consult the init params again; setting it to a value overrides them.
                if (!allowUseGalbeniaReport.HasValue)
                {
                    allowUseGalbeniaReport = BrowserUtils.InitParams.GetValue<bool>("useGalbeniaReport", false); 
                }
                return allowUseGalbeniaReport.Value;
            }
        }
        public static bool? onlyUseGalbeniaReport;
        internal static bool OnlyUseGalbeniaReport
        {
            get 
            {
                // Same caching as AllowUseGalbeniaReport, from the init param
                // "onlyUseGalbeniaReport".
                if(!onlyUseGalbeniaReport.HasValue)
                {
                    onlyUseGalbeniaReport = BrowserUtils.InitParams.GetValue<bool>("onlyUseGalbeniaReport", false);
                }
                return onlyUseGalbeniaReport.Value; 
            }
        }
        /// <summary>
        /// Assigning this public field directly changes the value in memory without writing the
        /// user config, unlike the property setter. Null makes the next read compute it again.
        /// </summary>
        public static bool? useGalbeniaReport;
        internal static bool UseGalbeniaReport
        {
            get
            {
                // Stays false unless AllowUseGalbeniaReport is true; otherwise the saved user
                // choice is used, falling back to DefaultUseGalbeniaReport. The result is cached,
                // so DefaultUseGalbeniaReport has to be set before the first read to have any
                // effect.
                if (!useGalbeniaReport.HasValue)
                {
                    useGalbeniaReport = false;
                    // When the report is not allowed, the cached value is false and the saved user
                    // choice is not read.
                    if(AllowUseGalbeniaReport)
                        useGalbeniaReport = ConfigManager.UserConfig.GetValue<bool>(cUseGalbeniaReportConfigKey, DefaultUseGalbeniaReport);
                }
                return useGalbeniaReport.Value;
            }
            set
            {
                // The setter does not check AllowUseGalbeniaReport, and the assigned value is
                // returned as is on later reads. Each assignment writes the user config and saves
                // it at once.
                useGalbeniaReport = value;
                ConfigManager.UserConfig[cUseGalbeniaReportConfigKey] = value;                
                ConfigManager.UserConfig.Save();
            }
        }
        
        #endregion

        #region 是否使用报表服务
        /// <summary>
        /// Setting the field to null makes the next read take DefaultUseGalbeniaReportService
        /// again.
        /// </summary>
        public static bool? useReportService;
        internal static bool UseReportService
        {
            get
            {
                if (!useReportService.HasValue)
                {
                    // Cached after the first read, so DefaultUseGalbeniaReportService must be set
                    // before then to have any effect.
                    useReportService = DefaultUseGalbeniaReportService; 
                }
                return useReportService.Value;
            }
            // Kept in memory only; unlike UseGalbeniaReport, nothing is written to the user
            // config.
            set { useReportService = value; }
        }
        #endregion             

        #region 报表服务端口
        private static string reportServicePort;
        public static string ReportServicePort
        {
            get
            {
                // Both null and an empty string fall back to "8989", and the fallback is stored.
                // Assigning "" therefore gives "8989" on the next read.
                if (string.IsNullOrEmpty(reportServicePort))
                {
                    reportServicePort = "8989";
                }
                return reportServicePort;
            }
            set { reportServicePort = value; }
        }
        #endregion

        /// <summary>
        /// 是否缺省使用carpa报表
        /// </summary>
        public static bool DefaultUseGalbeniaReport { get; set; }

        /// <summary>
        /// 是否缺省使用报表服务
        /// </summary>
        public static bool DefaultUseGalbeniaReportService { get; set; }

        /// <summary>
        /// 执行报表时直接打印
        /// </summary>
        public static bool PrintOnExecuteForReport { get; set; }

        #region 从Carpa服务器接收报表数据
        private static bool useReportDataFromGalbeniaServer = false;
        /// <summary>
        /// The result is an OR of the field and the init param, read on every access without
        /// caching. Setting the property to false cannot turn it off while the init param
        /// "useReportDataFromGalbeniaServer" is true.
        /// </summary>
        public static bool UseReportDataFromGalbeniaServer
        {
            get
            {
                return useReportDataFromGalbeniaServer
                    || BrowserUtils.InitParams.GetValue<bool>("useReportDataFromGalbeniaServer", false);
            }
            set { useReportDataFromGalbeniaServer = value; }
        }

        /// <summary>
        /// Read from the init param "webExportMode" on every access. It has no setter, so code
        /// cannot override it.
        /// </summary>
        internal  static bool UseWebExport
        {
            get
            {
                return BrowserUtils.InitParams.GetValue<bool>("webExportMode", false);               
            }
        }
        #endregion                       

        #region 启用Silverlight的默认鼠标右键菜单
        private static bool enableSilverlightContextMenu = false;
        /// <summary>
        /// 启用Silverlight的默认鼠标右键菜单
        /// </summary>
        public static bool EnableSilverlightContextMenu
        {
            get { return enableSilverlightContextMenu; }
            set { enableSilverlightContextMenu = value; }
        }
        #endregion       

        #region 数字转换大写
        private static LetterConvertMode defaultLetterConvertMode = LetterConvertMode.None;
        public static LetterConvertMode DefaultLetterConvertMode
        {
            get { return defaultLetterConvertMode; }
            set { defaultLetterConvertMode = value; }
        }

        /// <summary>
        /// Null until set.
        /// </summary>
        public static string DefaultConvertToChineseChars { get; set; }
        #endregion

        #region 默认金额舍入模式
        /// <summary>
        /// Rounding to nearest is the starting mode; other code reads this as a default.
        /// </summary>
        private static NumberRoundMode defaultNumberRoundMode = NumberRoundMode.RoundToNearest;
        public static NumberRoundMode DefaultNumberRoundMode
        {
            get { return defaultNumberRoundMode; }
            set { defaultNumberRoundMode = value; }
        }
        #endregion

        #region 默认功能按钮执行模式
        /// <summary>
        /// Function buttons run in MDI mode unless this is changed.
        /// </summary>
        private static PageActionExecuteKind defaultPageActionExecuteKind = PageActionExecuteKind.ExecuteMDI;
        /// <summary>
        /// 获取或设置默认功能按钮执行模式
        /// </summary>
        public static PageActionExecuteKind DefaultPageActionExecuteKind
        {
            get { return defaultPageActionExecuteKind; }
            set { defaultPageActionExecuteKind = value; }
        }
        #endregion

        #region 报表默认允许导出
        private static bool? reportDefaultAllowExport;
        /// <summary>
        /// 报表默认允许导出
        /// </summary>
        public static bool? ReportDefaultAllowExport
        {
            get { return reportDefaultAllowExport; }
            set { reportDefaultAllowExport = value; }
        }
        #endregion

        #region 复选列值为假时显示空
        private static bool checkBoxColumnShowEmptyForFalse;
        public static bool CheckBoxColumnShowEmptyForFalse
        {
            get { return checkBoxColumnShowEmptyForFalse; }
            set { checkBoxColumnShowEmptyForFalse = value; }
        }
        #endregion

        #region 计数列总是显示计算按钮
        private static bool? numberColumnShowCalculator;
        /// <summary>
        /// 计数列总是显示计算按钮
        /// </summary>
        public static bool? NumberColumnShowCalculator
        {
            get { return numberColumnShowCalculator; }
            set { numberColumnShowCalculator = value; }
        }
        #endregion

        #region 表格自动调整宽度采用一致模式
        private static bool gridAutoWidthUseConsistentMode;
        /// <summary>
        /// 表格自动调整宽度采用一致模式
        /// </summary>
        public static bool GridAutoWidthUseConsistentMode
        {
            get { return gridAutoWidthUseConsistentMode; }
            set { gridAutoWidthUseConsistentMode = value; }
        }
        #endregion

        #region 表头是否自动换行
        private static bool bandWordWrap = true;
        /// <summary>
        /// 表头是否自动换行
        /// </summary>
        public static bool BandWordWrap
        {
            // Qualified with the class name, but it reads the same static field as the other
            // properties.
            get { return ClientSettings.bandWordWrap; }
            set { ClientSettings.bandWordWrap = value; }
        }
        #endregion

        #region 表格分页器默认页大小显示状态
        private static bool gridDefaultPagerShowPageSize = true;
        /// <summary>
        /// 表格分页器默认页大小显示状态
        /// </summary>
        public static bool GridDefaultPagerShowPageSize
        {
            get { return gridDefaultPagerShowPageSize; }
            set { gridDefaultPagerShowPageSize = value; }
        }
        #endregion      

        #region 删除列默认允许追加行
        private static bool rowDeleteColumnDefaultAllowAppendRow;
        /// <summary>
        /// 删除列默认允许追加行
        /// </summary>
        public static bool RowDeleteColumnDefaultAllowAppendRow
        {
            get { return rowDeleteColumnDefaultAllowAppendRow; }
            set { rowDeleteColumnDefaultAllowAppendRow = value; }
        }
        #endregion

        #region 系统快捷键集合
        /// <summary>
        /// Null until set; this class does not create a collection itself.
        /// </summary>
        private static SystemShortcutCollection systemShortcutCollection;
        /// <summary>
        /// 获取或设置系统快捷键集合
        /// </summary>
        public static SystemShortcutCollection SystemShortcutCollection
        {
            get { return systemShortcutCollection; }
            set { systemShortcutCollection = value; }
        }
        #endregion

        #region 显示粘贴命令
        private static bool showTextEditPasteMenuItem;
        /// <summary>
        /// 获取或设置是否可以显示粘贴命令
        /// </summary>
        public static bool ShowTextEditPasteMenuItem
        {
            get { return showTextEditPasteMenuItem; }
            set { showTextEditPasteMenuItem = value; }
        }
        #endregion

        #region 文本编辑框高度
        /// <summary>
        /// Null leaves the height unset; other code decides what null means.
        /// </summary>
        private static double? textEditHeight;
        /// <summary>
        /// 获取或设置文本编辑框高度
        /// </summary>
        public static double? TextEditHeight
        {
            get { return textEditHeight; }
            set { textEditHeight = value; }
        }
        #endregion
    }
}
