/*
 * Splits a designed table's rows into page bands. Run resets each cell's width to OrigWidth and
 * refreshes the layout, then classifies the rows. Rows joined by row spans are handled as one
 * block. Blocks made only of dash rows become DashRow. A block that holds a detail cell, or a
 * group-sum cell when grouping is allowed, widens the detail range, and rows before or after that
 * range become header or footer. Finally every non-dash row is copied into the matching band of
 * the template page, with each copy pointing at one shared copy of the table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galbenia.Report.Elements;

namespace Galbenia.Report.Controls
{
	/// <summary>
	/// 初始化行表格
	/// </summary>
	class AppendBandRowsHelper
	{
		private TableElement tableElement;
		private TableElement contentTableElement;
		private Page templatePage;
		internal AppendBandRowsHelper(TableElement tableElement, Page templatePage)
		{
			this.tableElement = tableElement;
			// Every appended row copy is attached to this one table copy rather than to the design
			// table.
			contentTableElement = new TableElement(tableElement);
			this.templatePage = templatePage;
		}

		bool DetailCellExists(Row row)
		{
			for (int i = 0; i < row.Cells.Count; i++)
			{
				Cell cell = row.Cells[i];

				if (cell.FieldKind == FieldKind.Detail)
				{
					return true;
				}
				else
				{
					// A group-sum cell only counts as detail when the template page allows
					// grouping.
					if ((cell.FieldKind == FieldKind.GroupSum) && (this.templatePage.GetIsAllowGrouping()))
						return true;
				}
			}

			return false;
		}
		bool DetailCellExists(int formRowIndex, int toRowIndex)
		{
			for (int i = formRowIndex; i < toRowIndex; i++)
			{
				if (DetailCellExists(tableElement.Rows[i]))
				{
					return true;
				}
			}

			return false;
		}
		bool DetailCellExists(IList<Row> rows)
		{
			foreach (Row row in rows)
			{
				if (DetailCellExists(row))
				{
					return true;
				}
			}

			return false;
		}

		IList<Row> GetConsecutiveRows(int rowIndex)
		{
			if ((rowIndex >= tableElement.Rows.Count) || (rowIndex < 0))
			{
				throw new Exception(string.Format("无效索引位置：{0}", rowIndex));
			}
			IList<Row> rows = new List<Row>();
			// If row 2 has a visible cell with RowSpan 3, maxToIndex becomes 4 and rows 2–4 are
			// collected; if row 3 itself spans 3, the block grows to row 5. The end of the table
			// also stops the loop.
			int maxToIndex = rowIndex;
			do
			{
				if (rowIndex >= tableElement.Rows.Count)
				{
					break;
				}
				Row row = tableElement.Rows[rowIndex];
				int maxRowSpan = GetMaxRowSpan(row);
				if (maxRowSpan > 1)
				{
					maxToIndex = Math.Max(rowIndex + maxRowSpan - 1, maxToIndex);
				}
				rows.Add(row);
				rowIndex += 1;
			} while (rowIndex <= maxToIndex);

			return rows;
		}
		int GetMaxRowSpan(Row row)
		{
			int maxRowSpan = 0;

			foreach (Cell cell in row.Cells)
			{
				// Invisible cells do not widen the block; a row with no visible spanning cells
				// returns 0, and its block is just that row.
				if (!cell.IsVisible)
				{
				}
				else if (cell.RowSpan > maxRowSpan)
				{
					maxRowSpan = cell.RowSpan;
				}
			}

			return maxRowSpan;
		}

		void UpdateRowsType()
		{
			int i = 0;
			int detailIndexFrom = -1;
			int detailIndexTo = -1;
			while (i < tableElement.Rows.Count)
			{
				IList<Row> rows = GetConsecutiveRows(i);
				int rowIndexFrom = i;
				// rowIndexTo is exclusive, so it is where the next block starts.
				int rowIndexTo = i + rows.Count;
				i = rowIndexTo;

				if (IsDashRows(rows))
				{
					SetRowsType(rows, RowType.DashRow);
				}
				else
				{
					bool detailCellExists = DetailCellExists(rows);
					if (!detailCellExists)
					{
						// Blocks without detail keep their current type here; the second pass
						// gives them header, footer or detail.
						continue;
					}
					SetRowsType(rows, RowType.BodyDetail);

					if (detailIndexFrom < 0)
					{
						detailIndexFrom = rowIndexFrom;
					}
					if (rowIndexTo > detailIndexTo)
					{
						detailIndexTo = rowIndexTo;
					}
				}
			}
			// With no detail block, every row becomes BodyHeader, including rows that were just
			// marked DashRow.
			if (detailIndexFrom < 0)
			{
				SetRowsType(tableElement.Rows, RowType.BodyHeader);
			}
			else
				UpdateRowsType(detailIndexFrom, detailIndexTo);
		}
		bool IsDashRows(IList<Row> rows)
		{
			foreach (Row row in rows)
			{
				if (!row.IsDashRow)
				{
					return false;
				}
			}

			return true;
		}
		void SetRowsType(IList<Row> rows, RowType rowType)
		{
			foreach (Row row in rows)
			{
				row.RowType = rowType;
			}
		}
		void SetRowsType(int fromIndex, int toIndex, RowType rowType)
		{
			for (int i = fromIndex; (i < toIndex) && (i < tableElement.Rows.Count); i++)
			{
				Row row = tableElement.Rows[i];
				row.RowType = rowType;
			}
		}
		/// <summary>
		/// With detail rows from 2 up to 5 (exclusive), rows 0–1 become header, rows 2–4 become
		/// detail and rows from 5 on become footer. Dash rows stay DashRow, and non-detail rows
		/// that lie between two detail blocks become detail.
		/// </summary>
		void UpdateRowsType(int detailIndexFrom, int detailIndexTo)
		{
			int i = 0;
			while (i < tableElement.Rows.Count)
			{
				Row row = tableElement.Rows[i];

				if (row.IsDashRow)
				{
					row.RowType = RowType.DashRow;
				}
				else if (i < detailIndexFrom)
				{
					row.RowType = RowType.BodyHeader;
				}
				else if (i >= detailIndexTo)
				{
					row.RowType = RowType.BodyFooter;
				}
				else
					row.RowType = RowType.BodyDetail;

				i += 1;
			}
		}
		void AppendRow(Row row)
		{
			row.TableElement = this.contentTableElement;
			// DashRow reaches the default branch and throws; Run avoids this by skipping rows
			// whose IsDashRow is set.
			switch (row.RowType)
			{
				case RowType.BodyHeader:
					this.templatePage.Bands[BandKind.PageBodyHeader].Elements.Add(row);
					break;
				case RowType.BodyDetail:
					this.templatePage.Bands[BandKind.PageDetail].Elements.Add(row);
					break;
				case RowType.BodyFooter:
					this.templatePage.Bands[BandKind.PageBodyFooter].Elements.Add(row);
					break;
				default:
					throw new NotImplementedException();
			}
		}
		internal void Run()
		{
			UpdateCellWidth();
			tableElement.RefreshLayout(false);
			UpdateRowsType();

			int i = 0;
			while (i < tableElement.Rows.Count)
			{
				Row row = tableElement.Rows[i];
				// Border flags and the last-row flag are set on the design row before new Row(row)
				// is built from it.
				UpdateExtrudeCell(i);
				if (i == tableElement.Rows.Count - 1)
				{
					row.IsLastDesignRow = true;
				}
				if (row.IsDashRow)
				{
				}
				else
					AppendRow(new Row(row));

				i += 1;
			}
		}

		void UpdateCellWidth()
		{
			foreach (var row in tableElement.Rows)
			{
				foreach (var cell in row.Cells)
				{
					cell.Width = cell.OrigWidth;
				}
			}
		}

		void UpdateExtrudeCell(int rowIndex)
		{
			Row row = tableElement.Rows[rowIndex];
			// The last row has no following row to compare with.
			if (rowIndex >= tableElement.Rows.Count - 1)
				return;

			Row nextRow = tableElement.Rows[rowIndex + 1];
			int nextRowColCount = GetColCount(nextRow);
			int colCount = 0;
			foreach (var cell in row.Cells)
			{
				// With cell spans 2, 2 and 2 and a next row totalling 4 columns, the running
				// totals are 2, 4 and 6, so only the third cell gets its bottom border drawn.
				colCount += cell.ColSpan;
				if (colCount > nextRowColCount)
				{
					cell.CanRenderBottomBorder = true;
				}
			}
		}

		private int GetColCount(Row row)
		{
			if (row == null)
				return 0;

			int colCount = 0;
			foreach (var cell in row.Cells)
			{
				colCount += cell.ColSpan;
			}
			return colCount;
		}
	}
}
