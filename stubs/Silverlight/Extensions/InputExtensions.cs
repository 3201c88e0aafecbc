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
