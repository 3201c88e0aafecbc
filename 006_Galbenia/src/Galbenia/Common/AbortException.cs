using System;

namespace Galbenia.Common
{
    /// <summary>
    ///     中止当前操作的异常，其消息直接提示给用户。
    /// </summary>
    public class AbortException : Exception
    {
        public AbortException(string message)
            : base(message)
        {
        }
    }
}
