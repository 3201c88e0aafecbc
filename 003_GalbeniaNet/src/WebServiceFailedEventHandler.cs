namespace Galbenia.Net
{
    /// <summary>
    /// Callback for a web-service call that failed: a network error or an error status of the site.
    /// </summary>
    public delegate void WebServiceFailedEventHandler(System.Exception ex);
}
