// Stand-in for Silverlight's System.Windows.Controls.SaveFileDialog (the browser's save dialog).
// No user is here to choose a file: the dialog answers as a user who cancels, unless the setting
// GALBENIA_SAVE_FILE names the file the user chooses; OpenFile then creates (or overwrites) it.
using System.IO;

namespace System.Windows.Controls
{
    public sealed class SaveFileDialog
    {
        private string fileName;

        public string Filter { get; set; }

        public string DefaultExt { get; set; }

        /// <summary>The chosen file's name without its folder; empty when no file was chosen.</summary>
        public string SafeFileName
        {
            get { return string.IsNullOrEmpty(fileName) ? string.Empty : Path.GetFileName(fileName); }
        }

        public bool? ShowDialog()
        {
            fileName = Environment.GetEnvironmentVariable("GALBENIA_SAVE_FILE");
            return !string.IsNullOrEmpty(fileName);
        }

        /// <summary>Opens the chosen file for writing; throws when no file was chosen.</summary>
        public Stream OpenFile()
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new InvalidOperationException("No file was chosen.");
            }
            return new FileStream(fileName, FileMode.Create, FileAccess.Write);
        }
    }
}
