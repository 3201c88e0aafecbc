using System;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// The text an XWPrintButton is about to show; a handler may change it.
    /// </summary>
    public class PrintButtonEventArgs : EventArgs
    {
        public PrintButtonEventArgs(string text)
        {
            this.Text = text;
        }

        public string Text { get; set; }
    }
}
