// Silverlight-only member of WPF's KeyEventArgs: PlatformKeyCode, the key's virtual key code.
namespace System.Windows.Input
{
    public static class KeyEventArgsExtensions
    {
        extension(KeyEventArgs e)
        {
            public int PlatformKeyCode
            {
                get { return KeyInterop.VirtualKeyFromKey(e.Key); }
            }
        }
    }
}

namespace System.Windows.Input
{
    /// <summary>Silverlight-only member of WPF's FocusManager: the element that has keyboard focus.</summary>
    public static class FocusManagerExtensions
    {
        extension(FocusManager)
        {
            public static object GetFocusedElement()
            {
                return Keyboard.FocusedElement;
            }
        }
    }
}
