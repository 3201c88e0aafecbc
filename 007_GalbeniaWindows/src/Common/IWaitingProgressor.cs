using System;
using Galbenia.Common;

namespace Galbenia.Windows.Common
{
    /// <summary>
    /// 带进度的等待提示：Maximum、Value 为进度，UpdateStatus 更新提示文字，Hide 或 Dispose 时关闭
    /// </summary>
    public interface IWaitingProgressor : IProgressor, IDisposable
    {
        void UpdateStatus(string status);

        void Hide();
    }
}
