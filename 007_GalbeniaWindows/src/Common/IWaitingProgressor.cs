/*
 * Progress reporter that can also take a status text, be hidden, and be disposed.
 */
using System;
using Galbenia.Common;

namespace Galbenia.Windows.Common {
    /// <summary>
    /// 显示等待提示和进度的对象；Dispose 时隐藏
    /// </summary>
    public interface IWaitingProgressor : IProgressor, IDisposable {
        void UpdateStatus(string status);

        void Hide();
    }
}
