using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Galbenia.Common;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls.Primitives
{
	/// <summary>
	/// 用于显示单元格。
	/// </summary>
	public sealed class DataGridCellsPresenter : Panel
	{
		/// <summary>
		/// Saved by each measure pass; for fixed-height rows it is the height limit passed to the
		/// cells.
		/// </summary>
		double desiredHeight; // Current desired height
		DataGridRow owningRow;

		private double _fillerLeftEdge;

		private double DesiredHeight
		{
			get { return this.desiredHeight; }
			set { this.desiredHeight = value; }
		}

		private DataGrid OwningGrid
		{
			get 
			{
				if (this.OwningRow != null)
				{
					return this.OwningRow.OwningGrid;
				}
				return null;
			}
		}

		internal DataGridRow OwningRow
		{
			get { return this.owningRow; }
			set { this.owningRow = value; }
		}

		/// <summary>
		/// ArrangeOverride
		/// </summary>
		/// <param name="finalSize">包含数据表格的最终大小</param>
		/// <returns>数据表格最终显示在屏幕上的大小</returns>	
		protected override Size ArrangeOverride(Size finalSize)
		{
			if (this.OwningGrid == null)
			{
				return base.ArrangeOverride(finalSize);
			}

			double frozenLeftEdge = this.OwningGrid.FrozenHorizontalOffset; // Left boundary of the displayable region.
			double cellLeftEdge = -frozenLeftEdge; // Left boundary of the cell being currently arranged.
			double scrollingLeftEdge = -this.OwningGrid.HorizontalOffset - frozenLeftEdge;

			foreach (Column column in this.OwningGrid.ColumnsInternal.GetVisibleColumns())
			{
				// we always arrange the cells in displayIndex order
				DataGridCell cell = this.OwningRow.Cells[column.Index];
				// 不准单击/双击隐藏的删除列(deleteColumn)
				if (this.OwningGrid.IsReadOnly && cell.OwningColumn.ColumnName == "deleteColumn")
				{
					continue;
				}
				DebugUtils.Assert(object.ReferenceEquals(cell.OwningColumn, column));
				DebugUtils.Assert(column.IsVisible);

				double cellLeft; //Left edge of the cell we're arranging 
				double cellWidth = column.ActualWidth;

				if (column.IsFrozen)
				{
					// Frozen columns are always placed from frozenLeftEdge towards
					// right
					cellLeft = cellLeftEdge;
					cellLeftEdge += cellWidth;
				}
				else
				{
					//Non-Frozen columns are always placed from scrollingLeftEdge towards
					//the right
					cellLeft = scrollingLeftEdge;
				}

				if (cell.Visibility == Visibility.Visible)
				{
					var width = GetCellWidth(cell, cellWidth);
					cell.Arrange(new Rect(cellLeft, 0, width, finalSize.Height));
					// The arguments are passed in a different order from the parameter names, so
					// the frozen-edge parameter receives the running frozen edge and the cell-edge
					// parameter receives the scrolling edge.
					EnsureCellClip(cell, width, finalSize.Height, cellLeftEdge, scrollingLeftEdge, frozenLeftEdge);
				}

				// The scrolling edge advances past frozen columns too, so scrolling cells start to
				// the right of all frozen width.
				scrollingLeftEdge += cellWidth;
			}
			_fillerLeftEdge = scrollingLeftEdge;
			// arrange the left-over space to the right of the cells
			this.OwningRow.FillerCell.Arrange(new Rect(_fillerLeftEdge, 0, this.OwningGrid.ColumnsInternal.FillerColumn.FillerWidth, finalSize.Height));

			return finalSize;
		}

		private static void EnsureCellClip(DataGridCell cell, double width, double height, double frozenLeftEdge, double cellLeftEdge, double frozenHorizontalOffset)
		{
			if (!cell.OwningColumn.IsFrozen && frozenLeftEdge > cellLeftEdge)
			{
				// The cell intersects with the frozen columns
				ClipCell(cell, width, height, frozenLeftEdge - cellLeftEdge);
			}
			else if (cell.OwningColumn.IsFrozen && frozenHorizontalOffset > 0)
			{
				// The cell is frozen and set to Visibility.Visible, make sure we clip at the edges of Cells Presenter
				ClipCell(cell, width, height, frozenLeftEdge > 0 ? width - frozenLeftEdge : width);
			}
			else
			{
				// No Clipping needed
				cell.Clip = null;
			}
		}

		/// <summary>
		/// Hides the left xClip pixels of the cell; xClip is capped at the width and rounded, e.g.
		/// width 80 and xClip 100.4 leaves an empty 0-wide rectangle.
		/// </summary>
		private static void ClipCell(DataGridCell cell, double width, double height, double xClip)
		{
			var clipGeometry = new RectangleGeometry();
			xClip = Math.Round(Math.Min(width, xClip));
			clipGeometry.Rect = new Rect(xClip, 0, Math.Max(0, width - xClip), height);
			cell.Clip = clipGeometry;
		}

		/// <summary>
		/// The current cell is never collapsed; it is hidden with an empty clip instead, so it
		/// keeps its visible state.
		/// </summary>
		private static void EnsureCellDisplay(DataGridCell cell, bool displayColumn)
		{
			if (cell.IsCurrent)
			{
				// 当前单元格始终是可见的，但是裁切以后的可见性不正确
				if (displayColumn)
				{
					cell.Visibility = Visibility.Visible;
					cell.Clip = null;
				}
				else
				{
					RectangleGeometry clipGeometry = new RectangleGeometry();
					clipGeometry.Rect = Rect.Empty;
					cell.Clip = clipGeometry;
				}
			}
			else
			{
				cell.Visibility = displayColumn ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		/// <summary>
		/// 确认填充列的可见性。
		/// </summary>
		internal void EnsureFillerVisibility()
		{
			FillerColumn fillerColumn = this.OwningGrid.ColumnsInternal.FillerColumn;
			Visibility newFillerVisbility = fillerColumn.IsActive ? Visibility.Visible : Visibility.Collapsed;
			if (this.OwningRow.FillerCell.Visibility != newFillerVisbility)
			{
				this.OwningRow.FillerCell.Visibility = newFillerVisbility;
				// Resize the FillerCell to match the new width
				if (newFillerVisbility == Visibility.Visible)
				{
					this.OwningRow.FillerCell.Arrange(new Rect(this._fillerLeftEdge, 0, fillerColumn.FillerWidth, this.ActualHeight));
				}
			}
			// Make sure that the last visible column has a gridline if
			// none of the columns to its left have a gridline.
			Column lastVisibleColumn = this.OwningGrid.ColumnsInternal.LastVisibleColumn;
			if (lastVisibleColumn != null)
			{
				DataGridCell lastDataGridCell = this.OwningRow.Cells[lastVisibleColumn.Index];
				lastDataGridCell.EnsureGridLine(lastVisibleColumn, this.OwningGrid.ColumnsInternal.LastVisibleFrozenColumn);
			}
		}

		private static double GetCellWidth(DataGridCell cell, double value)
		{
			return !cell.HasRowMerge ? value : cell.RowMergeWidth;
		}

		/// <summary>
		/// MeasureOverride
		/// </summary>
		/// <param name="availableSize">要使用的上限</param>
		/// <returns>数据表格所需的大小</returns>	
		protected override Size MeasureOverride(Size availableSize)
		{
			if (this.OwningGrid == null)
			{
				return base.MeasureOverride(availableSize);
			}
			bool autoSizeHeight;
			double maxHeight;
			double heightConstraint;
			if (double.IsNaN(this.OwningGrid.RowHeight))
			{
				autoSizeHeight = true;
				maxHeight = 0; // Starting height for row
				heightConstraint = Double.PositiveInfinity; // Height constraint for auto rows
			}
			else
			{
				maxHeight = this.OwningGrid.RowHeight;
				heightConstraint = this.DesiredHeight;
				autoSizeHeight = false;
			}
			Column lastVisibleColumn = this.OwningGrid.ColumnsInternal.LastVisibleColumn;
			Column lastVisibleFrozenColumn = this.OwningGrid.ColumnsInternal.LastVisibleFrozenColumn;

			double totalVisibleWidths = this.OwningGrid.ColumnsInternal.VisibleEdgedColumnsWidth;

			double frozenLeftEdge = this.OwningGrid.FrozenHorizontalOffset; // Left boundary of the displayable region.
			double cellLeftEdge = -frozenLeftEdge; // Left boundary of the cell being currently measured.
			double scrollingLeftEdge = -this.OwningGrid.HorizontalOffset - frozenLeftEdge;
			bool displayHorizontalAdjustment = this.OwningGrid.HorizontalAdjustment > 0;
			foreach (Column column in this.OwningGrid.ColumnsInternal.GetVisibleColumns())
			{
				DataGridCell cell = this.OwningRow.Cells[column.Index];
				// Determine if the cell can be displayed. First column is always Displayed
				bool displayCell = this.ShouldDisplayCell(column, cellLeftEdge, scrollingLeftEdge);
				// On the first row, or for a cell with a row merge, the cell is always measured;
				// the last column is also kept when there is a horizontal adjustment.
				bool displayColumn = displayCell || 
					(!(this.OwningRow.Index != 0 && !cell.HasRowMerge) ||
					(displayHorizontalAdjustment && column == lastVisibleColumn));

				EnsureCellDisplay(cell, displayColumn);

				// 不准单击/双击隐藏的删除列(deleteColumn)
				if (this.OwningGrid.IsReadOnly && cell.OwningColumn.ColumnName == "deleteColumn")
				{
					continue;
				}

				if (displayColumn)
				{
					var width = column.EffectiveWidth;
					double desiredColumnWidth = width.IsAbsolute 
						? column.ActualWidth 
						: column.ActualMaxWidth;
					bool autoSizeCell = width.IsSizeToCells || width.IsAuto;
					// 测量单元格大小
					cell.Measure(new Size(GetCellWidth(cell, desiredColumnWidth), heightConstraint));
					// 只为可见列设置表格线填充
					if (column != lastVisibleColumn)
					{
						cell.EnsureGridLine(lastVisibleColumn, lastVisibleFrozenColumn);
					}

					// Only cells that can really be seen add to the auto height; cells kept for
					// other reasons do not.
					if (autoSizeHeight && displayCell)
					{
						maxHeight = Math.Max(maxHeight, cell.DesiredSize.Height);
					}

					if (autoSizeCell)
					{
						// Auto-sized columns only grow here; their desired width never shrinks
						// during measure.
						if (cell.DesiredSize.Width > column.DesiredWidth)
						{
							column.DesiredWidth = cell.DesiredSize.Width;
						}
					}
				}

				if (column.IsFrozen)
				{
					cellLeftEdge += column.ActualWidth;
				}
				scrollingLeftEdge += column.ActualWidth;
			}

			this.DesiredHeight = maxHeight;

			// We should measure the filler as well.
			this.OwningRow.FillerCell.Measure(new Size(Double.PositiveInfinity, this.DesiredHeight));                

			return new Size(totalVisibleWidths, this.DesiredHeight);
		}

		internal void Recycle()
		{
			this.DesiredHeight = 0;
		}

		/// <summary>
		/// Visible when the cell's right edge is past zero and past the frozen edge, and its left
		/// edge does not exceed the cells width; frozen columns are checked at the frozen edge.
		/// </summary>
		private bool ShouldDisplayCell(Column column, double frozenLeftEdge, double scrollingLeftEdge)
		{
			DebugUtils.Assert(this.OwningGrid != null);
			DebugUtils.Assert(this.OwningGrid.HorizontalAdjustment >= 0);
			DebugUtils.Assert(this.OwningGrid.HorizontalAdjustment <= this.OwningGrid.HorizontalOffset);

			if (!column.IsVisible)
			{
				return false;
			}
			scrollingLeftEdge += OwningGrid.HorizontalAdjustment;
			double cellLeftEdge = column.IsFrozen ? frozenLeftEdge : scrollingLeftEdge; //Left edge of the cell we're checking 
			double cellRightEdge = cellLeftEdge + column.ActualWidth; // Right edge of the cell we're checking 
			return DoubleUtils.GreaterThan(cellRightEdge, 0) && DoubleUtils.LessThanOrClose(cellLeftEdge, OwningGrid.CellsWidth) && DoubleUtils.GreaterThan(cellRightEdge, frozenLeftEdge);
		}        
	}
}
