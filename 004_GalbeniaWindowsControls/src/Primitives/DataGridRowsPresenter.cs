/*
 * Lays out the owning grid's scrolling rows as a vertical stack. Measure records the available
 * size on the grid, lets the grid prepare its rows, measures each scrolling element at its natural
 * size, and writes the row header width and leftover height back to the grid. Arrange then stacks
 * the same elements, shifted up by the grid's negative vertical offset and left by its horizontal
 * offset, and clips the panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Galbenia.Windows.Common;

using Galbenia.Windows.Controls;

namespace Galbenia.Windows.Controls.Primitives
{
	/// <summary>
	/// Represents a control that displays an entire collection of DataGridRow
	/// items.  This class can only be used as the internal template for a 
	/// DataGrid.
	/// </summary>
	public sealed class DataGridRowsPresenter : Panel
	{

		[OptionalProperty]
		internal DataGrid OwningGrid { get; set; }
		protected override Size ArrangeOverride(Size finalSize)
		{
			// With zero height or no owning grid, the base Panel does the layout.
			if (finalSize.Height == 0 || OwningGrid == null)
			{
				return base.ArrangeOverride(finalSize);
			}
			// The filler width is settled first because it is part of the row width computed next.
			OwningGrid.OnFillerColumnWidthNeeded(finalSize.Width);
			double totalHeaderHeight = OwningGrid.ColumnsInternal.VisibleEdgedColumnsWidth + OwningGrid.ColumnsInternal.FillerColumn.FillerWidth;
			// The first row starts above the top edge by the offset, e.g. an offset of 12 puts it
			// at y = -12.
			double accumulatedHeight = -OwningGrid.NegVerticalOffset;
			foreach (UIElement element in OwningGrid.DisplayData.GetScrollingElements())
			{
				DataGridRow row = element as DataGridRow;
				if (row != null)
				{
					DebugUtils.Assert(row.Index != -1);
					row.EnsureFillerVisibility();
					// Elements that are not rows still advance the height but are not arranged
					// here.
					row.Arrange(new Rect(-OwningGrid.HorizontalOffset, accumulatedHeight, totalHeaderHeight, element.DesiredSize.Height));
				}
				accumulatedHeight += element.DesiredSize.Height;
			}
			// Adding the offset back gives the content height, e.g. rows of 30 and 30 with offset
			// 12 give 48 + 12 = 60, never less than the final height.
			double panelHeight = Math.Max(accumulatedHeight + OwningGrid.NegVerticalOffset, finalSize.Height);
			RectangleGeometry g = new RectangleGeometry();
			g.Rect = new Rect(0, 0, finalSize.Width, panelHeight);
			Clip = g;
			return new Size(finalSize.Width, panelHeight);
		}

		// CoreMeasure returns the desired size of the child rows.  
		// availableSize is the constraint 
		protected override Size MeasureOverride(Size availableSize)
		{
			if (availableSize.Height == 0 || OwningGrid == null)
			{
				return base.MeasureOverride(availableSize);
			}
			// Rows are re-measured only when the finite width differs from the last recorded one,
			// or none was recorded.
			bool invalidateRowHeight = (!OwningGrid.RowsPresenterAvailableSize.HasValue || availableSize.Width != OwningGrid.RowsPresenterAvailableSize.Value.Width) && !double.IsInfinity(availableSize.Width);
			OwningGrid.RowsPresenterAvailableSize = availableSize;
			OwningGrid.OnRowsMeasure();
			// Initialize loop variables
			double totalHeaderHeight = -OwningGrid.NegVerticalOffset;
			double totalHeaderWidth = OwningGrid.ColumnsInternal.VisibleEdgedColumnsWidth;
			double rowHeaderDesiredWidth = 0;
			foreach (UIElement element in OwningGrid.DisplayData.GetScrollingElements())
			{
				DataGridRow row = element as DataGridRow;
				if (row != null)
				{
					if (invalidateRowHeight)
					{
						row.InvalidateMeasure();
					}
				}
                element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

				if (row != null && row.HeaderCell != null)
				{
					rowHeaderDesiredWidth = Math.Max(rowHeaderDesiredWidth, row.HeaderCell.DesiredSize.Width);
				}
				totalHeaderHeight += element.DesiredSize.Height;
            }

			OwningGrid.RowHeadersDesiredWidth = rowHeaderDesiredWidth;
			// This is negative when the rows overflow the available height.
			OwningGrid.AvailableSlotElementRoom = availableSize.Height - totalHeaderHeight;

			double newWidth = totalHeaderWidth + rowHeaderDesiredWidth;
            double tmpNewWidth = totalHeaderWidth;
            // The hint check is queued on the dispatcher instead of running inside the measure
            // pass.
            base.Dispatcher.BeginInvoke(() =>
                    {
                        if (tmpNewWidth >= 32720)
                        {
                            UIUtils.ShowHint("总列宽最大只能拖到32720,否则会导致行无法显示", this, 1);
                        }
                    });
			if (OwningGrid.FrozenHorizontalOffset > 0 && newWidth < availableSize.Width)
			{
				newWidth = availableSize.Width;
			}
			// Starting from the negative offset can leave the total below zero, so it is clamped.
			totalHeaderHeight = Math.Max(0, totalHeaderHeight);
			return new Size(newWidth, totalHeaderHeight);
		}
	}
}
