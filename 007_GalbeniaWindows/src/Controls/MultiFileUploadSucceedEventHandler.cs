/*
 * Declares the callback for a successful multi-file upload, taking file names.
 */
namespace Galbenia.Windows.Controls {
    
    
    public delegate void MultiFileUploadSucceedEventHandler(string[]  filenames);
}
