/*
 * Declares a one-method contract for writing a log message.
 */
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using Galbenia.Collections;

namespace Galbenia.Windows.Common {
    public interface ILogWriter {
        void Log(string message);
    }
}
