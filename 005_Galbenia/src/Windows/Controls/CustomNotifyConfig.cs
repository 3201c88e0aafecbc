namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 自定义列的定制配置：接管了自定义列通知的处理者通过 NotifyConfig 回调交回它的设定
    /// </summary>
    public class CustomNotifyConfig
    {
        /// <summary>
        /// 选择列显示的字段
        /// </summary>
        public string DisplayField { get; set; }
    }
}
