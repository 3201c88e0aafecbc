/*
 * Contract for a sectioned key/value settings file: Open reports success as a Boolean, each Write
 * stores a typed value under a section and key, and each Read takes a default of the same type it
 * returns.
 */
using System;

namespace Galbenia.BaseOcx.Common
{
    public interface IIniFileService
    {
        Boolean Open(String fileName);

        void Close();

        void WriteString(String section, String key, String value);

        void WriteInteger(String section, String key, Int32 value);

        void WriteBool(String section, String key, Boolean value);

        void WriteFloat(String section, String key, Double value);

        String ReadString(String section, String key, String defaultValue);

        Int32 ReadInteger(String section, String key, Int32 defaultValue);

        Boolean ReadBool(String section, String key, Boolean defaultValue);

        Double ReadFloat(String section, String key, Double defaultValue);
    }
}
