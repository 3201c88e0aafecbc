// Silverlight-only member of WPF's Key enum: Silverlight has one Ctrl key, where WPF tells the
// left key from the right one. It stands for the left key.
namespace System.Windows.Input
{
    public static class KeyExtensions
    {
        extension(Key)
        {
            public static Key Ctrl
            {
                get { return Key.LeftCtrl; }
            }
        }
    }
}
