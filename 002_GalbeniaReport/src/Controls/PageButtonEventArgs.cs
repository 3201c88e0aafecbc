/*
 * Event data built from a TextBlock: its Text becomes the label and its Tag is converted to an
 * integer page index.
 */
using System;
using System.Windows.Controls;

namespace Galbenia.Report.Controls
{
    public class PageButtonEventArgs : EventArgs
    {
        private string text;
        private int pageIndex;

        public string Text
        {
            get { return text; }
        }
        public int PageIndex
        {
            get { return pageIndex; }
        }

        internal PageButtonEventArgs(TextBlock textBlock)
        {
            this.text = textBlock.Text;
            // Convert.ToInt32 turns a null Tag into 0, and a Tag string such as "5" into 5.
            this.pageIndex = Convert.ToInt32(textBlock.Tag);
        }
    }
}
