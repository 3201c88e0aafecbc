/*
 * Defines a void callback type that receives a stream and an untyped state object.
 */
namespace Galbenia.Net
{
    public delegate void SyncDownloadCompletedEventHandler(System.IO.Stream stream, object state);
}
