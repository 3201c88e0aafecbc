// Stand-in for the printing ActiveX control "GalbeniaBase.BaseService" (not available here): the
// INI file object of its PosService (PosService.IniFileService). Open names a file in the
// control's folder (ReportService.Folder, the GALBENIA_OCX_DIR setting); values are read and
// written by section and key ("[section]" lines, then "key=value" lines; names without regard to
// case), and each write is saved to the file at once (UTF-8). A key that is missing, or whose
// value does not read as the type asked for, gives the caller's default. Integers and booleans
// are written as integers (a boolean as 1 or 0; any integer other than 0 reads as true), floats
// with a point. Numbers are answered as Double, as the control answers them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace GalbeniaBase
{
    public class IniFileService
    {
        private string path;
        private List<string> lines;

        internal IniFileService()
        {
        }

        public bool Open(string fileName)
        {
            this.path = ReportService.ResolvePath(fileName);
            this.lines = File.Exists(this.path) ? new List<string>(File.ReadAllLines(this.path, Encoding.UTF8)) : new List<string>();
            return true;
        }

        public void Close()
        {
            this.path = null;
            this.lines = null;
        }

        public void WriteString(string section, string key, string value)
        {
            this.Write(section, key, value ?? string.Empty);
        }

        public void WriteInteger(string section, string key, int value)
        {
            this.Write(section, key, value.ToString(CultureInfo.InvariantCulture));
        }

        public void WriteBool(string section, string key, bool value)
        {
            this.Write(section, key, value ? "1" : "0");
        }

        public void WriteFloat(string section, string key, double value)
        {
            this.Write(section, key, value.ToString("R", CultureInfo.InvariantCulture));
        }

        public string ReadString(string section, string key, string defaultValue)
        {
            return this.Read(section, key) ?? defaultValue;
        }

        public double ReadInteger(string section, string key, int defaultValue)
        {
            int value;
            return int.TryParse(this.Read(section, key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public bool ReadBool(string section, string key, bool defaultValue)
        {
            return this.ReadInteger(section, key, defaultValue ? 1 : 0) != 0;
        }

        public double ReadFloat(string section, string key, double defaultValue)
        {
            double value;
            return double.TryParse(this.Read(section, key), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        /// <summary>The key's value, or null when the section or the key is missing.</summary>
        private string Read(string section, string key)
        {
            int end;
            int index = this.Find(section, key, out end);
            return index < 0 ? null : this.lines[index].Substring(this.lines[index].IndexOf('=') + 1).Trim();
        }

        private void Write(string section, string key, string value)
        {
            int end;
            int index = this.Find(section, key, out end);
            string line = key + "=" + value;
            if (index >= 0)
            {
                this.lines[index] = line;
            }
            else if (end >= 0)
            {
                this.lines.Insert(end, line);
            }
            else
            {
                this.lines.Add("[" + section + "]");
                this.lines.Add(line);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(this.path)));
            File.WriteAllLines(this.path, this.lines.ToArray(), new UTF8Encoding(false));
        }

        /// <summary>
        /// The line of the key in the section, or -1; end is where the section's last key line
        /// ends (-1 when the section is missing).
        /// </summary>
        private int Find(string section, string key, out int end)
        {
            if (this.lines == null)
            {
                throw new InvalidOperationException("No ini file is open");
            }
            end = -1;
            for (int i = 0; i < this.lines.Count; i++)
            {
                string line = this.lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    if (end >= 0)
                    {
                        return -1;
                    }
                    if (string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase))
                    {
                        end = i + 1;
                    }
                    continue;
                }
                if (end < 0 || line.Length == 0)
                {
                    continue;
                }
                end = i + 1;
                int equals = line.IndexOf('=');
                if (equals > 0 && string.Equals(line.Substring(0, equals).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
