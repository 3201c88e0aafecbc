/*
 * Finds the leaf columns under a column band and locates columns next to a band in display order.
 * GetLeafColumns walks the band's Children depth-first and yields only non-band columns. The first
 * and last lookups compare DisplayIndex across those leaves. The before-band lookup takes the
 * band's first visible leaf and scans the owning grid's visible columns, in display order, up to
 * that leaf's position.
 */
using System.Collections.Generic;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 列组（含有子列 <see cref="Column.Children"/> 的列）的查找方法。
    /// </summary>
    internal static class DataGridBand
    {
        /// <summary>
        /// 按显示顺序返回列组下第一个可见的末级列；没有时返回 null。
        /// </summary>
        public static Column GetBandFirstVisbileColumn(Column band)
        {
            Column result = null;
            foreach (Column column in GetLeafColumns(band))
            {
                // This keeps the smallest DisplayIndex among visible leaves, not the first in
                // Children order, and the strict comparison keeps the earlier leaf on a tie. For
                // example, leaves with DisplayIndex 5, 2 (hidden) and 3 give the column at 3.
                if (column.IsVisible && (result == null || column.DisplayIndex < result.DisplayIndex))
                {
                    result = column;
                }
            }
            return result;
        }

        /// <summary>
        /// 按显示顺序返回列组下最后一个可见的末级列；没有时返回 null。
        /// </summary>
        public static Column GetBandLastVisbileColumn(Column band)
        {
            Column result = null;
            foreach (Column column in GetLeafColumns(band))
            {
                // This mirrors the first-column search but keeps the largest DisplayIndex, with
                // ties also keeping the earlier leaf.
                if (column.IsVisible && (result == null || column.DisplayIndex > result.DisplayIndex))
                {
                    result = column;
                }
            }
            return result;
        }

        /// <summary>
        /// 返回显示在列组之前、不属于任何列组的最后一个可见列；没有时返回 null。
        /// </summary>
        public static Column GetFirstVisbileNonbandColumnBeforeBand(Column band)
        {
            Column first = GetBandFirstVisbileColumn(band);
            // The result is null when the band has no visible leaf or that leaf is not attached to
            // a grid.
            if (first == null || first.OwningGrid == null)
            {
                return null;
            }
            Column result = null;
            foreach (Column column in first.OwningGrid.ColumnsInternal.GetVisibleColumns())
            {
                // GetVisibleColumns yields in display order, so every column from here on sits at
                // or after the band's start and can be skipped.
                if (column.DisplayIndex >= first.DisplayIndex)
                {
                    break;
                }
                // Columns with a parent belong to some band and are skipped, and each later match
                // overwrites result so the nearest one wins. For display order A (no parent), B
                // (in another band), C (this band's first leaf), the result is A.
                if (!column.HasParent)
                {
                    result = column;
                }
            }
            return result;
        }

        /// <summary>
        /// 列组下所有的末级列（子列组展开）。
        /// </summary>
        internal static IEnumerable<Column> GetLeafColumns(Column band)
        {
            // The recursion is lazy through yield and includes hidden leaves. Nested bands are
            // expanded rather than returned, and a band with no children yields nothing.
            foreach (Column child in band.Children)
            {
                if (child.IsBand)
                {
                    foreach (Column leaf in GetLeafColumns(child))
                    {
                        yield return leaf;
                    }
                }
                else
                {
                    yield return child;
                }
            }
        }
    }
}
