/*
 * Internal contract: one method returns a _RequiredServerContextInfo, the other accepts the
 * resulting value as an object.
 */
using Galbenia.Windows.Data;

namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 需要窗体从服务器取上下文数据的控件
    /// </summary>
    internal interface IServerContextConsumer {
        _RequiredServerContextInfo GetRequiredServerContextInfo();

        void SetServerContextValue(object value);
    }
}
