// Stand-in for Silverlight's System.Windows.Browser.HttpUtility, handing on to the framework's
// URL encoding.
namespace System.Windows.Browser
{
    public static class HttpUtility
    {
        public static string UrlEncode(string url)
        {
            return Uri.EscapeDataString(url ?? string.Empty);
        }

        public static string UrlDecode(string url)
        {
            return Uri.UnescapeDataString((url ?? string.Empty).Replace('+', ' '));
        }
    }
}
