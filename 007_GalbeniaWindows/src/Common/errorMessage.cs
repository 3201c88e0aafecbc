/*
 * Maps integer error codes to message texts in a dictionary. Reading a code that was never set
 * gives an empty string, and writing a code either adds it or replaces its text.
 */
using System.Collections.Generic;

namespace Galbenia.Windows.Common
{
    internal class ErrorMessage
    {
        public string this[int index]
        {
            get
            {
                if (_errMsg.ContainsKey(index))
                    return _errMsg[index] as string;
                else
                    return string.Empty;
            }
            set
            {
                if (_errMsg.ContainsKey(index))
                    _errMsg[index] = value;
                else
                    _errMsg.Add(index, value);
            }
        }
        Dictionary<int, string> _errMsg = new Dictionary<int, string>();
    }
}
