namespace Galbenia.Windows.Common
{
    /// <summary>
    /// 消息框关闭后的回调
    /// </summary>
    public delegate void MessageBoxShowClosedHandler();

    /// <summary>
    /// 确认框关闭后的回调，result 为是否按了确定
    /// </summary>
    public delegate void MessageBoxConfirmClosedHandler(bool result);

    /// <summary>
    /// 询问框关闭后的回调，result 为所按按钮的序号，关闭时为 -1
    /// </summary>
    public delegate void MessageBoxAskClosedHandler(int result);

    /// <summary>
    /// 输入框关闭后的回调，未按确定时 result 为 null
    /// </summary>
    public delegate void MessageBoxPromptClosedHandler(string result);

    /// <summary>
    /// 输入框关闭后的回调，未按确定时 result 为 null
    /// </summary>
    public delegate void MessageBoxPromptClosedHandler<T>(T result);
}
