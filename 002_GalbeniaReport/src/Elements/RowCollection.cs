/*
 * A row list owned by one TableElement. Inserting above or below a row first gives the new row the
 * cell structure of the row currently at that index, or three blank cells when there is none. It
 * also clears the new row's dash flag and appends the row when the position is past the end.
 * RefreshLayout stacks the rows top to bottom from the table's origin and renumbers them. It then
 * writes the widest row width back to the table, along with a height no smaller than the rows'
 * total.
 */
using System;
using System.Collections.Generic;

using Galbenia.Data;

namespace Galbenia.Report.Elements
{
    /// <summary>
    /// Row集合
    /// </summary>
    public class RowCollection : List<Row>
    {
        /// <summary>
        /// These are running totals rebuilt on every RefreshLayout call; they are not kept in step
        /// with inserts.
        /// </summary>
        private double width;
        private double height;
        private TableElement tableElement;

        internal RowCollection(TableElement tableElement)
        {
            this.tableElement = tableElement;
        }

        /// <summary>
        /// 插入行
        /// </summary>
        internal void InsertAbove(int rowIndex, Row row)
        {
            // An index at or past Count leaves no source row, so the new row gets the default
            // three blank cells.
            Row srcRow = rowIndex >= this.Count ? null : this[rowIndex];
            this.CloneRowStruct(srcRow, ref row);
            row.IsDashRow = false;//Dash行默认不显示
            this.InsertRow(rowIndex, row);
        }

        /// <summary>
        /// 插入行
        /// </summary>
        internal void InsertBlow(int rowIndex, Row row)
        {
            // The structure is still copied from the row at rowIndex, the row the new one goes
            // under.
            Row srcRow = rowIndex >= this.Count ? null : this[rowIndex];
            this.CloneRowStruct(srcRow, ref row);
            row.IsDashRow = false;//Dash行默认不显示
            // For example, with two rows, InsertBlow(1) targets index 2, which equals Count, so
            // InsertRow appends the row.
            this.InsertRow(rowIndex + 1, row);
        }

       
        /// <summary>
        /// 克隆指定行的结构
        /// </summary>
        /// <param name="srcRow"></param>
        /// <param name="destRow"></param>
        private void CloneRowStruct(Row srcRow, ref Row destRow)
        {
            // A row that already has cells keeps them untouched; only an empty row gets a
            // structure.
            if (destRow.Cells.Count > 0)
            {
                return;
            }

            if (srcRow == null || srcRow.Cells.Count == 0)
            {
                //默认3列，没有任何数据的空行
                for (int i = 0; i < 3; i++)
                {
                    // Three blank cells are inserted at position 0 in turn.
                    destRow.Cells.InsertCell(0, new Cell());
                }
            }
            else
            {
                //根据指定的列数，新建空行
                for (int i = 0; i < srcRow.Cells.Count; i++)
                {
                    // Each cell starts as a copy of the source cell, so layout properties carry
                    // over. Text, colours, kind, field kind and row span are then reset, so a
                    // merged source cell does not span in the new row.
                    Cell cell = new Cell(srcRow.Cells[i]);
                    cell.Text = "";
                    cell.BackColor = "white";
                    cell.TextColor = "black";
								cell.CellKind = CellKind.Default;
                    cell.RowSpan = 1;
                    cell.FieldKind = FieldKind.None;
                    destRow.Cells.InsertCell(i, cell);
                }
            }
        }

        /// <summary>
        /// 刷新布局
        /// </summary>
        internal void RefreshLayout()
        {
            double startY = tableElement.Y;
            double startX = tableElement.X;
            width = height = 0;
            // For example, starting at Y 10 with rows of height 5 and 7, the rows land at Y 10 and
            // 15 and height totals 12.
            for (int i = 0; i < this.Count; i++)
            {
                this[i].Index = i;
                this[i].X = startX;
                this[i].Y = startY;
                this[i].TableElement = tableElement;
                this[i].RefreshLayout();
                width = Math.Max(width, this[i].Width);
                height += this[i].Height;
                startY += this[i].Height;
            }

            if (tableElement == null)
            {
                return;
            }

            tableElement.Width = width;
            // The table height only grows: an existing 20 stays 20 against rows totalling 12,
            // while 25 of rows would raise it to 25.
            tableElement.Height = tableElement.Height < height ? height : tableElement.Height;
        }
        
        #region private method
        /// <summary>
        /// 插入行
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="row"></param>
        private void InsertRow(int rowIndex, Row row)
        {
            // Positions at or past Count append, so an out-of-range index from InsertBlow still
            // works.
            if (rowIndex < this.Count)
            {
                this.Insert(rowIndex, row);
            }
            else
            {
                this.Add(row);
            }
            // Each inserted row is tied to the owning table.
            row.TableElement = tableElement;
        }

        #endregion
    }
}
