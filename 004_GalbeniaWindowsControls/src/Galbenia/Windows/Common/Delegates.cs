/*
 * Callbacks fired when server file or folder browsing closes, passing one result string.
 */
namespace Galbenia.Windows.Common
{
    public delegate void BrowseForServerFileClosedHandler(string result);

    public delegate void BrowseForServerFolderClosedHandler(string result);
}
