// Stand-in for Silverlight's System.Windows.Controls.OpenFileDialog (the browser's open dialog).
// No user is here to choose a file: the dialog answers as a user who cancels, unless the setting
// GALBENIA_OPEN_FILE names the file the user chooses; File then gives that file.
using System.IO;

namespace System.Windows.Controls
{
    public sealed class OpenFileDialog
    {
        private FileInfo file;

        public bool Multiselect { get; set; }

        public bool? ShowDialog()
        {
            string fileName = Environment.GetEnvironmentVariable("GALBENIA_OPEN_FILE");
            file = string.IsNullOrEmpty(fileName) ? null : new FileInfo(fileName);
            return file != null;
        }

        /// <summary>The chosen file; null when no file was chosen.</summary>
        public FileInfo File
        {
            get { return file; }
        }
    }
}
