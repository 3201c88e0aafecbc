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

            /// <summary>The stand-in plug-in runs in its (stand-in) browser page.</summary>
            public bool IsRunningOutOfBrowser
            {
                get { return false; }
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

namespace System.Windows.Media
{
    using System.Collections.Generic;

    /// <summary>Silverlight-only member of WPF's VisualTreeHelper.</summary>
    public static class VisualTreeHelperExtensions
    {
        extension(VisualTreeHelper)
        {
            /// <summary>The elements of subtree under a point given in the host's coordinates.</summary>
            public static IEnumerable<UIElement> FindElementsInHostCoordinates(Point intersectingPoint, UIElement subtree)
            {
                List<UIElement> result = new List<UIElement>();
                Window window = Application.Current == null ? null : Application.Current.MainWindow;
                Point local = window != null ? window.TranslatePoint(intersectingPoint, subtree) : intersectingPoint;
                VisualTreeHelper.HitTest(subtree, null, hit =>
                {
                    UIElement element = hit.VisualHit as UIElement;
                    if (element != null)
                    {
                        result.Add(element);
                    }
                    return HitTestResultBehavior.Continue;
                }, new PointHitTestParameters(local));
                return result;
            }
        }
    }
}
