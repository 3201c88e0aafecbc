/*
 * Declares only a callback for a failed file part upload, receiving the error message as a string.
 */
using Galbenia.Common;
using System.Windows.Browser;
using Galbenia.Windows.Controls;
using System.Windows;
using Galbenia.Windows.Controls.UI;
using System.Windows.Controls;

namespace Galbenia.Windows.Controls
{
    #region 事件委托
    internal delegate void FilePartUploadFailedEventHandler(string error);
    #endregion
}
