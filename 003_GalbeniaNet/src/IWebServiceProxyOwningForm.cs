namespace Galbenia.Net
{
    /// <summary>
    /// The form a proxy works for. With AutoDisableOwningForm set, the form is covered by the
    /// waiting indicator while a call runs.
    /// </summary>
    public interface IWebServiceProxyOwningForm
    {
    }
}
