using System;

namespace Galbenia.Report.Controls.CustomEvent
{
    /// <summary>
    /// Carries no data; it only signals that an operation should be recorded.
    /// </summary>
    public class RecordOperateEventArgs : EventArgs
    {
    }
}
