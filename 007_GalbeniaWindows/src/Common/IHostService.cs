/*
 * Two host-side callbacks: Log takes a message string, ProcessMessages takes nothing.
 */
namespace Galbenia.Windows.Common {
    /// <summary>
    /// 宿主程序提供的服务（由程序启动时设置到 UIUtils.HostService）
    /// </summary>
    public interface IHostService {
        void Log(string message);

        void ProcessMessages();
    }
}
