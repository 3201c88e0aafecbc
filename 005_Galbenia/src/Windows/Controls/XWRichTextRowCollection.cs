using System.Collections.Generic;
using System.Windows;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// The rows of an XWRichTextBox from top to bottom; it starts with one empty row, so the box
    /// always has a row to put the caret in.
    /// </summary>
    internal class XWRichTextRowCollection : List<XWRichTextRow>
    {
        private XWRichTextBox ownerRichTextBox;

        public XWRichTextRowCollection()
        {
            this.Add(new XWRichTextRow(this));
        }

        public XWRichTextBox OwnerRichTextBox
        {
            get { return this.ownerRichTextBox; }
            set { this.ownerRichTextBox = value; }
        }

        /// <summary>
        /// The row after row, or null when row is the last one or not in the collection.
        /// </summary>
        public XWRichTextRow NextRow(XWRichTextRow row)
        {
            int index = this.IndexOf(row);
            if (index == -1 || index + 1 >= this.Count) return null;
            return this[index + 1];
        }

        /// <summary>
        /// The row before row, or null when row is the first one or not in the collection.
        /// </summary>
        public XWRichTextRow PreRow(XWRichTextRow row)
        {
            int index = this.IndexOf(row);
            if (index <= 0) return null;
            return this[index - 1];
        }

        /// <summary>
        /// The caret point for a click at point: in the row under it (the last row when the click
        /// is below the text), at the caret X that row gives; control is the control hit.
        /// </summary>
        public Point GetCaretPoint(Point point, out InnerControlBase control)
        {
            XWRichTextRow row = this[this.Count - 1];
            foreach (XWRichTextRow item in this)
            {
                if (item.StartPoint.Y <= point.Y && item.EndPoint.Y > point.Y)
                {
                    row = item;
                    break;
                }
            }
            // Controls always holds at least one control, so there is one to take the caret.
            control = row.Controls[0];
            double x = row.GetCaretX(point.X, out control);
            return new Point(x, row.StartPoint.Y);
        }
    }
}
