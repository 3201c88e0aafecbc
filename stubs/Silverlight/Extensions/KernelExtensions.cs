// Silverlight-only member of WPF's BitmapSource: SetSource(Stream), which loads the image from a
// stream into a BitmapImage (the only BitmapSource the report devices create).
using System.IO;

namespace System.Windows.Media.Imaging
{
    public static class KernelExtensions
    {
        extension(BitmapSource source)
        {
            public void SetSource(Stream stream)
            {
                BitmapImage image = (BitmapImage)source;
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
            }
        }
    }
}
