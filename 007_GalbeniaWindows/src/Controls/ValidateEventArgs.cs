/*
 * Carries a validation result, true by default, and an optional message.
 */
using System;

namespace Galbenia.Windows.Controls
{
    public class ValidateEventArgs : EventArgs
    {
        public bool Result { get; set; }
        public string Message { get; set; }
        public ValidateEventArgs() { Result = true; }
    }
}
