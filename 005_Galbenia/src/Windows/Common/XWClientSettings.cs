using Galbenia.Collections;
using Galbenia.Windows.Controls.IxveRix.Common;
using Galbenia.Windows.Controls.IxveRix.UI;

namespace Galbenia.Windows.Common
{
    /// <summary>
    /// XWGrid及其界面的客户端设置，静态类
    /// </summary>
    public static class XWClientSettings
    {
        /// <summary>
        /// 登记XW界面所用的客户端缓存的消费者，缓存代号为 "__" 加消费者的名称
        /// </summary>
        static XWClientSettings()
        {
            ClientSettings.RegisterClientCacheConsumer("__SelfDataType", new SelfDataTypeClientCacheConsumer());
            ClientSettings.RegisterClientCacheConsumer("__BusinessDataList", new BusinessDataListClientCacheConsumer());
            ClientSettings.RegisterClientCacheConsumer("__SkinConfig", new SkinConfigClientCacheConsumer());
            ClientSettings.RegisterClientCacheConsumer("__CustomReportConfig", new CustomReportConfigClientCacheConsumer());
            ClientSettings.RegisterClientCacheConsumer("__ReportLimitData", new ReportLimitDataCustomer());
            AllowCustomization = true;
            BaseInfoDisplayFields = new HashObject();
            BaseInfoCoumnVisibleInfo = new HashObject();
            GridRowBackColorInfoList = new HashObject();
        }

        /// <summary>
        /// 程序启动时调用：只为执行静态构造函数，登记以上的客户端缓存消费者
        /// </summary>
        internal static void Init()
        {
        }

        #region XWGrid
        /// <summary>
        /// 是否使用第三版的功能（行展开、公式说明等）
        /// </summary>
        public static bool UseXiWa3 { get; set; }

        /// <summary>
        /// 表格默认使用过滤面板
        /// </summary>
        public static bool UseDefaultFilterPanel { get; set; }

        /// <summary>
        /// 过滤时默认使用条件过滤窗体
        /// </summary>
        public static bool UseDefaultStrongFilter { get; set; }

        /// <summary>
        /// 表格默认是否允许导出，设定后与表格的 AllowExport 一并决定
        /// </summary>
        public static bool? GridDefaultAllowExport { get; set; }

        /// <summary>
        /// 可以进入下一层的行在行号后显示的标记，未设定时为“..”
        /// </summary>
        public static string LayerFlag { get; set; }

        /// <summary>
        /// 是否自动挖掘基础资料
        /// </summary>
        public static bool XWGridAutoBuildBaseInfo { get; set; }

        /// <summary>
        /// “添加列”菜单是否按数据集分类
        /// </summary>
        public static bool XWGridAddColumnClassify { get; set; }

        /// <summary>
        /// 是否允许增加定制开发字段
        /// </summary>
        public static bool AllowCustomization { get; set; }

        /// <summary>
        /// 运算列表达式出错时是否提示错误，否则单元格显示为空
        /// </summary>
        public static bool IsReportExpressionErrorMessage { get; set; }

        /// <summary>
        /// 是否把可变运算列的值保存到行中
        /// </summary>
        public static bool SaveDynamicExpressionColumnValue { get; set; }

        /// <summary>
        /// 各基本信息类型另外显示的附属字段：类型名 => 以逗号分隔的字段
        /// </summary>
        public static IHashObject BaseInfoDisplayFields { get; set; }

        /// <summary>
        /// 附属字段的位置
        /// </summary>
        public static AffixationFieldsPosition AffixationFieldsPosition { get; set; }

        /// <summary>
        /// 各基本信息类型的列是否显示：类型名 => 是否显示
        /// </summary>
        public static IHashObject BaseInfoCoumnVisibleInfo { get; set; }

        /// <summary>
        /// 基本信息过滤窗体的默认每页数量
        /// </summary>
        public static int BaseInfoFilterDefaultPagerPageSize { get; set; }

        /// <summary>
        /// 自定义列默认的字段，以逗号分隔
        /// </summary>
        public static string DynamicColumnDefaultDataFields { get; set; }

        /// <summary>
        /// 自定义列默认的标题，以逗号分隔
        /// </summary>
        public static string DynamicColumnDefaultDisplayCaptions { get; set; }

        /// <summary>
        /// 按基本信息字段的值设定行背景色：基本信息类型名 => XWGridRowBackColorInfo
        /// </summary>
        public static IHashObject GridRowBackColorInfoList { get; set; }

        /// <summary>
        /// 运算列的名称中不允许的字符
        /// </summary>
        public static string ExpressionNameFilterChars { get; set; }

        /// <summary>
        /// 没有权限的字段是否也可以参与运算
        /// </summary>
        public static bool DisplayFieldWithoutAuthority { get; set; }
        #endregion

        #region 层按钮
        /// <summary>
        /// 下一层按钮的文字
        /// </summary>
        public static string XWNextLayerButtonText { get; set; }

        /// <summary>
        /// 下一层按钮的提示
        /// </summary>
        public static string XWNextLayerButtonHint { get; set; }

        /// <summary>
        /// 上一层按钮的文字
        /// </summary>
        public static string XWPrevLayerButtonText { get; set; }

        /// <summary>
        /// 上一层按钮的提示
        /// </summary>
        public static string XWPrevLayerButtonHint { get; set; }
        #endregion

        #region 定位
        /// <summary>
        /// 定位时不允许的字符
        /// </summary>
        public static string LocateWordFilterChars { get; set; }

        /// <summary>
        /// 定位时是否提示
        /// </summary>
        public static bool LocationSysPrompt { get; set; }

        /// <summary>
        /// 定位后是否关闭定位窗体
        /// </summary>
        public static bool IsLocateClose { get; set; }
        #endregion

        #region 分布表
        /// <summary>
        /// 分布表是否直接打印
        /// </summary>
        public static bool DistributDirectPrint { get; set; }

        /// <summary>
        /// 分布表是否只限制导出和打印
        /// </summary>
        public static bool DistributeReportOnlyLimitExportAndPrint { get; set; }
        #endregion

        #region 自定义数据
        /// <summary>
        /// 自定义数据中是否隐藏自定义列
        /// </summary>
        public static bool HideCustomColumnInSelfData { get; set; }

        /// <summary>
        /// 自定义数据是否分层，未设定时视为分层
        /// </summary>
        public static bool? LayerInSelfData { get; set; }

        /// <summary>
        /// 自定义数据窗体的标题
        /// </summary>
        public static string SelfDataFormTitle { get; set; }

        /// <summary>
        /// 是否隐藏修改自定义数据的按钮
        /// </summary>
        public static bool HideEditSelfData { get; set; }

        /// <summary>
        /// 是否隐藏修改自定义数据类型的按钮
        /// </summary>
        public static bool HideEditSelfDataType { get; set; }

        /// <summary>
        /// 自定义列的选择类型中是否包括自定义数据类型
        /// </summary>
        public static bool CustomFormIncludeSelfData { get; set; }
        #endregion

        #region 选择器
        /// <summary>
        /// 是否记住基本信息选择窗体中的位置
        /// </summary>
        public static bool RecordBaseInfoSelector { get; set; }
        #endregion
    }
}
