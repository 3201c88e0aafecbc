// Silverlight-only members of WPF types (Silverlight's Application.Host,
// DesignerProperties.IsInDesignTool), as extension members so the existing code finds them.
using System.Windows.Interop;

namespace System.Windows
{
    public static class ApplicationExtensions
    {
        extension(Application application)
        {
            /// <summary>The plug-in that hosts the program.</summary>
            public SilverlightHost Host
            {
                get { return SilverlightHost.Current; }
            }
        }
    }
}

namespace System.ComponentModel
{
    public static class DesignerPropertiesExtensions
    {
        extension(DesignerProperties)
        {
            /// <summary>The program never runs inside a design tool here.</summary>
            public static bool IsInDesignTool
            {
                get { return false; }
            }
        }
    }
}
