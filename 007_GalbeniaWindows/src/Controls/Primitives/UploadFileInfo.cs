/*
 * Pairs a file with a data field name, giving an empty name when no file is set.
 */
using System.IO;

namespace Galbenia.Windows.Controls.Primitives
{
    public class UploadFileInfo
    {
        public FileInfo File;
        public string DataField;

        public string Name { get { return File == null ? string.Empty : File.Name; } }
    }
}
