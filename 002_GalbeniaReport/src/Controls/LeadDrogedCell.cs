/*
 * Holds a grid row and column index plus three flags as a plain value, with each property reading
 * or writing its own field and no checks.
 */
namespace Galbenia.Report.Controls
{
    /// <summary>
    /// As a struct it is copied on assignment, so setting a property on a copy leaves the original
    /// unchanged; a default instance has both indices zero and every flag false.
    /// </summary>
    internal struct LeadDrogedCell
    {
        private bool isAllowDragLine;
        /// <summary>
        /// Any int is accepted, including negatives, since the setter does not validate.
        /// </summary>
        private int rowIndex;
        private int columnIndex;
        private bool isRightAndBottom;
        private bool isY;
        public int RowIndex
        {
            get { return rowIndex; }
            set { rowIndex = value; }
        }
        public int ColumnIndex
        {
            get { return columnIndex; }
            set { columnIndex = value; }
        }
        public bool IsRightAndBottom
        {
            get { return isRightAndBottom; }
            set { isRightAndBottom = value; }
        }
        public bool IsAllowDragLine
        {
            get { return isAllowDragLine; }
            set { isAllowDragLine = value; }
        }
        public bool IsY
        {
            get { return isY; }
            set { isY = value; }
        }
    }
}
