// Stand-in for Silverlight's System.Windows.Controls.OpenFileDialog (the browser's open dialog).
// No user is here to choose a file: the dialog answers as a user who cancels, unless the setting
// GALBENIA_OPEN_FILE names the file the user chooses; File is then that file.
using System.IO;

namespace System.Windows.Controls
{
    public sealed class OpenFileDialog
    {
        public string Filter { get; set; }

        public bool Multiselect { get; set; }

        /// <summary>The chosen file; null until ShowDialog returns true.</summary>
        public FileInfo File { get; private set; }

        public bool? ShowDialog()
        {
            string fileName = Environment.GetEnvironmentVariable("GALBENIA_OPEN_FILE");
            File = string.IsNullOrEmpty(fileName) ? null : new FileInfo(fileName);
            return File != null;
        }
    }
}
