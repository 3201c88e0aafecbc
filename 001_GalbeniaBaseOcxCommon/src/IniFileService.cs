/*
 * Forwards INI-file opens, reads and writes by name to the host script object from
 * LocalService.Service, passing section, key and value unchanged. Each Read call hands its default
 * to the host and returns whatever comes back, converted to the expected type.
 */
using System;
using System.Windows.Browser;

namespace Galbenia.BaseOcx.Common
{
    /// <summary>
    /// Wrapper over the host's INI file object; each member forwards to the host method of the same name.
    /// </summary>
    internal class IniFileService : LocalService, IIniFileService
    {
        public Boolean Open(String fileName)
        {
            // The cast unboxes, so anything other than a boxed Boolean from the host throws
            // InvalidCastException. ReadBool behaves the same way.
            return (Boolean)Service.Invoke("Open", new object[] { fileName });
        }

        public void Close()
        {
            Service.Invoke("Close", new object[] { });
        }

        public void WriteString(String section, String key, String value)
        {
            Service.Invoke("WriteString", new object[] { section, key, value });
        }

        public void WriteInteger(String section, String key, Int32 value)
        {
            Service.Invoke("WriteInteger", new object[] { section, key, value });
        }

        public void WriteBool(String section, String key, Boolean value)
        {
            Service.Invoke("WriteBool", new object[] { section, key, value });
        }

        public void WriteFloat(String section, String key, Double value)
        {
            Service.Invoke("WriteFloat", new object[] { section, key, value });
        }

        public String ReadString(String section, String key, String defaultValue)
        {
            return Service.Invoke("ReadString", new object[] { section, key, defaultValue }).ToString();
        }

        public Int32 ReadInteger(String section, String key, Int32 defaultValue)
        {
            // Convert.ToInt32 accepts any numeric result, unlike the unboxing casts in ReadBool
            // and ReadFloat.
            return Convert.ToInt32(Service.Invoke("ReadInteger", new object[] { section, key, defaultValue }));
        }

        public Boolean ReadBool(String section, String key, Boolean defaultValue)
        {
            return (Boolean)Service.Invoke("ReadBool", new object[] { section, key, defaultValue });
        }

        public Double ReadFloat(String section, String key, Double defaultValue)
        {
            // Unboxing needs a boxed Double exactly: a boxed Int32 2 throws InvalidCastException
            // instead of giving 2.0.
            return (Double)Service.Invoke("ReadFloat", new object[] { section, key, defaultValue });
        }
    }
}
