using Galbenia.Collections;

namespace Galbenia.Windows.Controls.IxveRix.Common
{
    /// <summary>
    /// 类/报表/套表 自定义日志
    /// </summary>
    public interface ICustomChangeLog
    {
        /// <summary>
        /// 自定义解释日志
        /// </summary>
        /// <param name="targetForm">变化的数据记录</param>
        /// <param name="source">源行数据</param>
        /// <param name="data">客户端行数据</param>
        void Log(Form targetForm, IHashObject source, IHashObject data);
    }
}
