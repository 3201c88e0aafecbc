namespace Galbenia.Net
{
    /// <summary>
    /// Proxy of a page's own service (the services of the dialog screens); calls go as for any
    /// web service.
    /// </summary>
    public class PageServiceProxy : WebServiceProxy
    {
        public PageServiceProxy(string path)
            : base(path)
        {
        }
    }
}
