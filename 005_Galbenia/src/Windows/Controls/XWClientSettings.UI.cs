namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// XW 控件的客户端设置（界面窗体用到的部分），由程序启动时设置。
    /// </summary>
    public static partial class XWClientSettings
    {
        #region 使用第 3 版的界面与功能
        private static bool useXiWa3;
        /// <summary>
        /// 获取或设置使用第 3 版的界面与功能（如公式说明、按树选择基本信息）
        /// </summary>
        public static bool UseXiWa3
        {
            get { return useXiWa3; }
            set { useXiWa3 = value; }
        }
        #endregion

        #region 公式列名称中另外不允许输入的字符
        private static string expressionNameFilterChars = "";
        /// <summary>
        /// 获取或设置公式列名称中另外不允许输入的字符
        /// </summary>
        public static string ExpressionNameFilterChars
        {
            get { return expressionNameFilterChars; }
            set { expressionNameFilterChars = value; }
        }
        #endregion

        #region 没有权限的列
        private static bool displayFieldWithoutAuthority;
        /// <summary>
        /// 获取或设置没有权限的列（以替换文字显示的列）也可在公式中引用
        /// </summary>
        public static bool DisplayFieldWithoutAuthority
        {
            get { return displayFieldWithoutAuthority; }
            set { displayFieldWithoutAuthority = value; }
        }
        #endregion

        #region 分布报表直接打印
        private static bool distributDirectPrint;
        /// <summary>
        /// 获取或设置分布报表直接打印，不先预览
        /// </summary>
        public static bool DistributDirectPrint
        {
            get { return distributDirectPrint; }
            set { distributDirectPrint = value; }
        }
        #endregion

        #region 分布报表只限制导出和打印
        private static bool distributeReportOnlyLimitExportAndPrint;
        /// <summary>
        /// 获取或设置分布报表只限制导出和打印
        /// </summary>
        public static bool DistributeReportOnlyLimitExportAndPrint
        {
            get { return distributeReportOnlyLimitExportAndPrint; }
            set { distributeReportOnlyLimitExportAndPrint = value; }
        }
        #endregion

        #region 自定义资料中隐藏自定义列
        private static bool hideCustomColumnInSelfData;
        /// <summary>
        /// 获取或设置自定义资料中隐藏自定义列
        /// </summary>
        public static bool HideCustomColumnInSelfData
        {
            get { return hideCustomColumnInSelfData; }
            set { hideCustomColumnInSelfData = value; }
        }
        #endregion

        #region 隐藏自定义资料的修改记录按钮
        private static bool hideEditSelfData;
        /// <summary>
        /// 获取或设置隐藏自定义资料的修改记录按钮
        /// </summary>
        public static bool HideEditSelfData
        {
            get { return hideEditSelfData; }
            set { hideEditSelfData = value; }
        }
        #endregion

        #region 隐藏自定义资料的修改类型按钮
        private static bool hideEditSelfDataType;
        /// <summary>
        /// 获取或设置隐藏自定义资料的修改类型按钮
        /// </summary>
        public static bool HideEditSelfDataType
        {
            get { return hideEditSelfDataType; }
            set { hideEditSelfDataType = value; }
        }
        #endregion

        #region 自定义资料窗体的标题
        private static string selfDataFormTitle;
        /// <summary>
        /// 获取或设置自定义资料窗体的标题，空时用窗体自己的标题
        /// </summary>
        public static string SelfDataFormTitle
        {
            get { return selfDataFormTitle; }
            set { selfDataFormTitle = value; }
        }
        #endregion

        #region 自定义资料是否分层显示
        private static bool? layerInSelfData;
        /// <summary>
        /// 获取或设置自定义资料是否分层显示，null 为不设置
        /// </summary>
        public static bool? LayerInSelfData
        {
            get { return layerInSelfData; }
            set { layerInSelfData = value; }
        }
        #endregion

        #region 自定义列的数据类型中包括自定义资料
        private static bool customFormIncludeSelfData;
        /// <summary>
        /// 获取或设置自定义列的数据类型中包括自定义资料
        /// </summary>
        public static bool CustomFormIncludeSelfData
        {
            get { return customFormIncludeSelfData; }
            set { customFormIncludeSelfData = value; }
        }
        #endregion

        #region 定位内容中不允许输入的字符
        private static string locateWordFilterChars = "";
        /// <summary>
        /// 获取或设置定位内容中不允许输入的字符
        /// </summary>
        public static string LocateWordFilterChars
        {
            get { return locateWordFilterChars; }
            set { locateWordFilterChars = value; }
        }
        #endregion

        #region 定位找不到记录时提示
        private static bool locationSysPrompt = true;
        /// <summary>
        /// 获取或设置定位找不到记录时提示
        /// </summary>
        public static bool LocationSysPrompt
        {
            get { return locationSysPrompt; }
            set { locationSysPrompt = value; }
        }
        #endregion

        #region 定位后关闭定位窗体
        private static bool isLocateClose;
        /// <summary>
        /// 获取或设置定位后关闭定位窗体
        /// </summary>
        public static bool IsLocateClose
        {
            get { return isLocateClose; }
            set { isLocateClose = value; }
        }
        #endregion
    }
}
