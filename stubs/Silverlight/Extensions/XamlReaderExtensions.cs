// Silverlight-only member of WPF's XamlReader: Load(string), which parses XAML text.
namespace System.Windows.Markup
{
    public static class XamlReaderExtensions
    {
        extension(XamlReader)
        {
            public static object Load(string xaml)
            {
                return XamlReader.Parse(xaml);
            }
        }
    }
}
