// Silverlight-only member of WPF's Dispatcher: BeginInvoke(Action), which takes anonymous
// methods (delegate { ... }) directly.
namespace System.Windows.Threading
{
    public static class DispatcherExtensions
    {
        extension(Dispatcher dispatcher)
        {
            public DispatcherOperation BeginInvoke(Action action)
            {
                return dispatcher.BeginInvoke((Delegate)action);
            }
        }
    }
}
