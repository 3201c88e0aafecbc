/*
 * Declares the callback for a failed multi-file upload, taking one string.
 */
namespace Galbenia.Windows.Controls {
    
    
    public delegate void MultiFileUploadFailedEventHandler(string ex);
}
