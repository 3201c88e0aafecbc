/*
 * Keeps a grid's columns in two orders. Items is a flat storage order in which each band's
 * descendants follow it as one contiguous block, and Index always mirrors that position.
 * displayOrder holds the same columns in the order shown on screen. The insert and remove
 * overrides recurse into Children and subscribe to each column's Children changes, so editing a
 * band already in the grid keeps the flat list in step. Each structural change renumbers Index and
 * calls the grid's OnColumnsChanged. The queries walk displayOrder and skip bands.
 * DataGridDisplayData separately tracks the rows generated for the scrolling area together with a
 * stack of rows kept for reuse.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 表格的所有列：列组之后紧跟着它的子列。<see cref="Column.Index"/> 是列在其中的位置，也是行的单元格序号；
    /// 另外记录显示顺序。
    /// </summary>
    public class DataGridColumnCollection : ObservableCollection<Column>
    {
        private readonly DataGrid owningGrid;
        /// <summary>
        /// Holds exactly the columns in Items but in display order, so a column's display index is
        /// its position here.
        /// </summary>
        private readonly List<Column> displayOrder = new List<Column>();
        /// <summary>
        /// Created once per collection and never added to Items or displayOrder, so no enumeration
        /// or width total here includes it.
        /// </summary>
        private readonly FillerColumn fillerColumn;

        internal DataGridColumnCollection(DataGrid owningGrid)
        {
            this.owningGrid = owningGrid;
            this.fillerColumn = new FillerColumn(owningGrid);
        }

        /// <summary>
        /// 按列名（没有时按数据字段）查找的列。
        /// </summary>
        public Column this[string name]
        {
            // Lookup rules belong to the grid's FindColumn, and this indexer only forwards to it.
            get { return this.owningGrid.FindColumn(name); }
        }

        /// <summary>
        /// 所有的列，顺序同 <see cref="Column.Index"/>。
        /// </summary>
        internal List<Column> ItemsInternal
        {
            // Returns a fresh copy on each call, so callers may iterate it while the collection
            // changes, and editing the copy does not change the collection.
            get { return new List<Column>(this.Items); }
        }

        internal FillerColumn FillerColumn
        {
            get { return this.fillerColumn; }
        }

        protected override void InsertItem(int index, Column item)
        {
            // OwningGrid is set before the base insert, because that insert raises
            // CollectionChanged and handlers then already see the column attached.
            item.OwningGrid = this.owningGrid;
            base.InsertItem(index, item);
            // An in-range request places the column there and shifts the rest, while a negative or
            // too-large request appends it. With three columns shown, a request of 1 inserts at
            // position 1, and a request of 3 or 7 appends.
            int requested = item.RequestedDisplayIndex;
            if (requested >= 0 && requested < this.displayOrder.Count)
            {
                this.displayOrder.Insert(requested, item);
            }
            else
            {
                this.displayOrder.Add(item);
            }
            // Inserting shifts every later item, so all indexes are renumbered rather than just
            // the new one.
            this.UpdateIndexes();
            // This subscription lets later edits to this band's Children reach
            // Children_CollectionChanged.
            item.Children.CollectionChanged += this.Children_CollectionChanged;
            // 列组的子列紧跟在列组之后
            int next = index + 1;
            foreach (Column child in item.Children)
            {
                // Parent must be set before the recursive insert, because IndexAfterDescendants
                // follows Parent links to find where the child's block ends.
                child.Parent = item;
                this.InsertItem(next, child);
                next = this.IndexAfterDescendants(child);
            }
            // Each recursive call also reaches this line, so inserting a band with n descendants
            // notifies the grid n+1 times.
            this.owningGrid.OnColumnsChanged();
        }

        protected override void RemoveItem(int index)
        {
            Column item = this[index];
            // Descendants are removed first, depth-first, while iterating a snapshot of Children.
            // A child that is not in the collection is skipped.
            foreach (Column child in new List<Column>(item.Children))
            {
                int childIndex = this.IndexOf(child);
                if (childIndex >= 0) this.RemoveItem(childIndex);
            }
            // The item is found again by reference after the recursive removals rather than
            // trusting the original argument.
            index = this.IndexOf(item);
            // Unsubscribing stops later edits to this column's Children from changing the
            // collection.
            item.Children.CollectionChanged -= this.Children_CollectionChanged;
            base.RemoveItem(index);
            this.displayOrder.Remove(item);
            item.OwningGrid = null;
            // An Index of -1 marks a column that is no longer in any collection.
            item.Index = -1;
            this.UpdateIndexes();
            this.owningGrid.OnColumnsChanged();
        }

        protected override void SetItem(int index, Column item)
        {
            // Replacing means removing the old column's whole block and then inserting the new
            // column with its descendants. The new column's RequestedDisplayIndex decides its
            // display position, not the old column's place.
            this.RemoveItem(index);
            this.InsertItem(index, item);
        }

        protected override void ClearItems()
        {
            // Each column is detached and its Index reset, then the grid is notified once rather
            // than once per column.
            foreach (Column column in this.Items)
            {
                column.Children.CollectionChanged -= this.Children_CollectionChanged;
                column.OwningGrid = null;
                column.Index = -1;
            }
            base.ClearItems();
            this.displayOrder.Clear();
            this.owningGrid.OnColumnsChanged();
        }

        private int IndexAfterDescendants(Column column)
        {
            int index = this.IndexOf(column) + 1;
            // This relies on descendants being contiguous and stops at the first item outside the
            // column's subtree.
            while (index < this.Count && IsDescendantOf(this[index], column))
            {
                index++;
            }
            return index;
        }

        private static bool IsDescendantOf(Column column, Column band)
        {
            // The walk follows Parent links upward, so a column is never its own descendant.
            for (Column parent = column.Parent; parent != null; parent = parent.Parent)
            {
                if (parent == band) return true;
            }
            return false;
        }

        private void Children_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Old items are removed before new ones are added, so a Replace on a band's Children
            // removes the old child's subtree and then inserts the new one.
            if (e.OldItems != null)
            {
                foreach (Column column in e.OldItems)
                {
                    int index = this.IndexOf(column);
                    if (index >= 0) this.RemoveItem(index);
                }
            }
            if (e.NewItems != null)
            {
                foreach (Column column in e.NewItems)
                {
                    // A new child is added only when its Parent already points to a band in this
                    // collection and it is not present yet. Unlike InsertItem, this handler does
                    // not set Parent.
                    if (column.Parent != null && this.Contains(column.Parent) && !this.Contains(column))
                    {
                        // The child is placed after the band's existing descendants, which makes
                        // it the last entry in that band's block.
                        this.InsertItem(this.IndexAfterDescendants(column.Parent), column);
                    }
                }
            }
        }

        private void UpdateIndexes()
        {
            for (int i = 0; i < this.Count; i++)
            {
                this[i].Index = i;
            }
        }

        internal int GetDisplayIndex(Column column)
        {
            // The result is -1 for a column that is not in this collection.
            return this.displayOrder.IndexOf(column);
        }

        /// <summary>
        /// 把列移到显示顺序的指定位置，其余的列依次移动。
        /// </summary>
        internal void MoveDisplayIndex(Column column, int displayIndex)
        {
            // A column that is not in displayOrder leaves the order unchanged and sends no
            // notification.
            if (!this.displayOrder.Remove(column))
            {
                return;
            }
            // The target is clamped to the range 0 through the count after removal. With four
            // columns, moving one to 10 leaves a count of 3, so it is inserted at 3, which is
            // last.
            if (displayIndex < 0) displayIndex = 0;
            if (displayIndex > this.displayOrder.Count) displayIndex = this.displayOrder.Count;
            this.displayOrder.Insert(displayIndex, column);
            this.owningGrid.OnColumnDisplayIndexChanged(column);
        }

        /// <summary>
        /// 按显示顺序返回所有的列（包括不可见的列和列组）。
        /// </summary>
        public IEnumerable<Column> GetDisplayedColumns()
        {
            // Returns a snapshot array, so later reorders do not affect callers.
            return this.displayOrder.ToArray();
        }

        /// <summary>
        /// 按显示顺序返回可见的列（不含列组）。
        /// </summary>
        public IEnumerable<Column> GetVisibleColumns()
        {
            List<Column> result = new List<Column>(this.displayOrder.Count);
            foreach (Column column in this.displayOrder)
            {
                if (column.IsVisible && !column.IsBand) result.Add(column);
            }
            return result;
        }

        /// <summary>
        /// 列是否冻结：在可见列中的位置小于冻结列数。
        /// </summary>
        internal bool IsFrozen(Column column)
        {
            // Position counts only the visible non-band columns before the target. With
            // FrozenColumnCount 2 and order A (visible), B (hidden), C (visible), D, the columns
            // A, B and C are frozen and D is not. A count of 0 makes every column unfrozen, and an
            // unknown column gives false.
            int position = 0;
            foreach (Column c in this.displayOrder)
            {
                if (c.IsBand) continue;
                if (position >= this.owningGrid.FrozenColumnCount) return false;
                if (c == column) return true;
                if (c.IsVisible) position++;
            }
            return false;
        }

        public Column FirstVisibleColumn
        {
            get
            {
                // Returns the first visible column, or null when there is none.
                foreach (Column column in this.GetVisibleColumns())
                {
                    return column;
                }
                return null;
            }
        }

        public Column LastVisibleColumn
        {
            get
            {
                Column result = null;
                foreach (Column column in this.GetVisibleColumns())
                {
                    result = column;
                }
                return result;
            }
        }

        public Column LastVisibleFrozenColumn
        {
            get
            {
                Column result = null;
                foreach (Column column in this.GetVisibleColumns())
                {
                    // The scan stops at the first visible column that is not frozen, so frozen
                    // columns are treated as a leading run.
                    if (!column.IsFrozen) break;
                    result = column;
                }
                return result;
            }
        }

        /// <summary>
        /// 可见的列数（不含列组）。
        /// </summary>
        public int VisibleColumnCount
        {
            get
            {
                int count = 0;
                foreach (Column column in this.GetVisibleColumns())
                {
                    count++;
                }
                return count;
            }
        }

        /// <summary>
        /// 按显示顺序在指定列之前的列（不含列组）；没有时返回 null。
        /// </summary>
        public Column GetPreviousColumn(Column column)
        {
            return this.GetPreviousColumn(column, null, null, null);
        }

        /// <summary>
        /// 按显示顺序在指定列之前、且可见性、冻结和只读符合要求（null 为不限）的列；没有时返回 null。
        /// </summary>
        public Column GetPreviousColumn(Column column, bool? isVisible, bool? isFrozen, bool? isReadOnly)
        {
            // A column that is not in displayOrder gives -1, the loop never runs, and the result
            // is null. Bands are always skipped, whatever the filters say.
            int index = this.displayOrder.IndexOf(column);
            for (int i = index - 1; i >= 0; i--)
            {
                Column c = this.displayOrder[i];
                if (c.IsBand) continue;
                if (isVisible.HasValue && c.IsVisible != isVisible.Value) continue;
                if (isFrozen.HasValue && c.IsFrozen != isFrozen.Value) continue;
                if (isReadOnly.HasValue && c.ActualIsReadOnly != isReadOnly.Value) continue;
                return c;
            }
            return null;
        }

        /// <summary>
        /// 可见列的总宽度。
        /// </summary>
        public double VisibleEdgedColumnsWidth
        {
            get
            {
                double result = 0;
                foreach (Column column in this.GetVisibleColumns())
                {
                    // The sum covers frozen and unfrozen visible columns but not the filler
                    // column.
                    result += column.ActualWidth;
                }
                return result;
            }
        }

        /// <summary>
        /// 冻结的可见列的总宽度。
        /// </summary>
        internal double VisibleFrozenColumnsWidth
        {
            get
            {
                double result = 0;
                foreach (Column column in this.GetVisibleColumns())
                {
                    // This uses the same leading-run assumption as LastVisibleFrozenColumn.
                    if (!column.IsFrozen) break;
                    result += column.ActualWidth;
                }
                return result;
            }
        }
    }

    /// <summary>
    /// 显示区中已生成的行（按行号排列）。
    /// </summary>
    internal class DataGridDisplayData
    {
        /// <summary>
        /// rows[i] is the row for slot FirstScrollingSlot + i, so the list must stay contiguous.
        /// </summary>
        private readonly List<DataGridRow> rows = new List<DataGridRow>();
        /// <summary>
        /// Rows taken off the bottom are kept here and are reused last-in, first-out.
        /// </summary>
        private readonly Stack<DataGridRow> recycledRows = new Stack<DataGridRow>();

        /// <summary>
        /// 显示区中第一行的行号。
        /// </summary>
        public int FirstScrollingSlot { get; set; }

        public int NumDisplayedScrollingElements
        {
            get { return this.rows.Count; }
        }

        /// <summary>
        /// 显示区中的行，从上到下。
        /// </summary>
        public IEnumerable<System.Windows.UIElement> GetScrollingElements()
        {
            return this.rows.ToArray();
        }

        internal IList<DataGridRow> Rows
        {
            get { return this.rows; }
        }

        /// <summary>
        /// 行号对应的已显示的行；不在显示区时为 null。
        /// </summary>
        public System.Windows.UIElement GetDisplayedElement(int slot)
        {
            // With FirstScrollingSlot 10 and five rows, slot 12 maps to rows[2], while slots 9 and
            // 15 give null.
            int i = slot - this.FirstScrollingSlot;
            return i >= 0 && i < this.rows.Count ? this.rows[i] : null;
        }

        internal void AddRow(DataGridRow row)
        {
            this.rows.Add(row);
        }

        internal DataGridRow RemoveLastRow()
        {
            // This throws ArgumentOutOfRangeException when no rows are shown. The removed row is
            // both recycled and returned.
            DataGridRow row = this.rows[this.rows.Count - 1];
            this.rows.RemoveAt(this.rows.Count - 1);
            this.recycledRows.Push(row);
            return row;
        }

        internal DataGridRow PopRecycledRow()
        {
            // The result is null when no recycled row is available.
            return this.recycledRows.Count > 0 ? this.recycledRows.Pop() : null;
        }

        /// <summary>
        /// 丢弃所有的行（列改变之后行需要重新生成）。
        /// </summary>
        internal IList<DataGridRow> ClearRows()
        {
            // Both the displayed and the recycled rows are returned so the caller can deal with
            // all of them. FirstScrollingSlot is left unchanged.
            List<DataGridRow> result = new List<DataGridRow>(this.rows);
            result.AddRange(this.recycledRows);
            this.rows.Clear();
            this.recycledRows.Clear();
            return result;
        }
    }
}
