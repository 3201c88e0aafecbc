// Silverlight-only members of WPF's MediaElement: AutoPlay (play as soon as the media has opened)
// and SetSource(Stream) (media from a stream rather than an address). WPF plays only from an
// address and, for Play/Stop to be called, wants LoadedBehavior Manual: AutoPlay is kept beside the
// element and carried out when the media opens, and a stream is copied to a temporary file that
// becomes the element's Source.
using System.IO;

namespace System.Windows.Controls
{
    public static class MediaElementExtensions
    {
        private static readonly DependencyProperty AutoPlayProperty =
            DependencyProperty.RegisterAttached("AutoPlay", typeof(bool), typeof(MediaElementExtensions), new PropertyMetadata(true));

        extension(MediaElement media)
        {
            public bool AutoPlay
            {
                get { return (bool)media.GetValue(AutoPlayProperty); }
                set
                {
                    media.SetValue(AutoPlayProperty, value);
                    media.LoadedBehavior = MediaState.Manual;
                    media.MediaOpened -= OnMediaOpened;
                    media.MediaOpened += OnMediaOpened;
                }
            }

            /// <summary>The caller may close the stream once this returns.</summary>
            public void SetSource(Stream stream)
            {
                string fileName = Path.GetTempFileName();
                using (FileStream file = File.Create(fileName))
                {
                    stream.CopyTo(file);
                }
                media.Source = new Uri(fileName);
            }
        }

        private static void OnMediaOpened(object sender, RoutedEventArgs e)
        {
            MediaElement media = (MediaElement)sender;
            if ((bool)media.GetValue(AutoPlayProperty))
            {
                media.Play();
            }
        }
    }
}
