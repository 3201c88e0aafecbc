/*
 * Declares the callback for one file's successful upload, taking its filename.
 */
namespace Galbenia.Windows.Controls {
    
    
    public delegate void MultiOneFileSucceedEventHandler(string filename);
}
