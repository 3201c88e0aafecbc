/*
 * Receives the print-limit settings from the client cache and stores them in a static property
 * shared by every instance.
 */
using Galbenia.Collections;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls.IxveRix.Common
{
    /// <summary>
    /// 打印限制配置的客户端数据缓存消费者：ReportLimitData 是管理员在 ReportLimit 窗体中保存的打印限制，
    /// 没有配置时为 null（打印不受限制）。
    /// </summary>
    public class ReportLimitDataCustomer : IClientCacheConsumer
    {
        /// <summary>
        /// 打印限制：printCount、radioAllCount、allCount、custmorCount、inputPassword、password
        /// </summary>
        public static IHashObject ReportLimitData { get; internal set; }

        #region IClientCacheConsumer 成员

        public void SetData(object value)
        {
            // The as-cast turns a value of any other type into null, which reads the same as
            // having no configuration.
            ReportLimitData = value as IHashObject;
        }

        #endregion
    }
}
