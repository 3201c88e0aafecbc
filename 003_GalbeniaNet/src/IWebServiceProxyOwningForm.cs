namespace Galbenia.Net
{
    /// <summary>
    /// The form a proxy works for. With AutoDisableOwningForm set, the form is covered by the
    /// waiting indicator and temporarily disabled while a call runs.
    /// </summary>
    public interface IWebServiceProxyOwningForm
    {
        /// <summary>
        /// Set while a call of a proxy with AutoDisableOwningForm runs; the form then ignores input.
        /// </summary>
        bool IsTemporaryDisabled { get; set; }
    }
}
