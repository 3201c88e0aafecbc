/*
 * Holds a row and column index pair that code outside this assembly can read but not change after
 * construction.
 */
namespace Galbenia.Windows.Controls
{
    public class MousePosition
    {
        int _rowIndex;
        int _colIndex;

        /// <summary>
        /// Both indexes start at -1 when no position is given.
        /// </summary>
        public MousePosition()
        {
            RowIndex = -1;
            ColumnIndex = -1;
        }

        public MousePosition(int rowIndex, int columnIndex)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
        }

        public int RowIndex
        {
            get { return _rowIndex; }
            internal set { _rowIndex = value; }
        }

        public int ColumnIndex
        {
            get { return _colIndex; }
            internal set { _colIndex = value; }
        }
    }
}
