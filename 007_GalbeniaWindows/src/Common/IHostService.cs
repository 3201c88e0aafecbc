namespace Galbenia.Windows.Common
{
    /// <summary>
    /// 程序宿主提供的服务：记录日志、处理宿主的消息
    /// </summary>
    public interface IHostService
    {
        void Log(string message);

        void ProcessMessages();
    }
}
