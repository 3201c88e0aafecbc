namespace Galbenia.Net
{
    /// <summary>
    /// Callback for a web-service call that succeeded; the call's result is not passed.
    /// </summary>
    public delegate void WebServiceSucceedEventHandler();

    /// <summary>
    /// Callback for a web-service call that succeeded, with its result decoded to T.
    /// </summary>
    public delegate void WebServiceSucceedEventHandler<T>(T result);
}
