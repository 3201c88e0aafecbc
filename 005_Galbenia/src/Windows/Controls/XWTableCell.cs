/*
 * Cell of a table drawn on the owning table's canvas. Each cell creates its own edit box, adds it
 * to that canvas and keeps the box's position, size, text and visibility in step with its own
 * values. Arrow keys pressed in the box are passed to the owning row for navigation. A click makes
 * this cell the table's active cell and removes the previous cell's focus border. Clear removes
 * the box from the canvas.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using Galbenia.Collections;

namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 表和图的单元格对象
    /// </summary>
    public class XWTableCell {
        #region 类变量
        XWTextEdit edit;
        #endregion

        #region 成员变量
        private XWTableRow ownnerRow;
        private Point startPoint;
        private string text;
        private double width, height;
        private uint rowSpan;
        private uint columnSpan;
        private bool visiable = true;
        #endregion

        #region 构造方法
        /// <summary>
        /// 默认的构造方法
        /// </summary>
        /// <param name="row">所属的行</param>
        public XWTableCell(XWTableRow row) {
            ownnerRow = row;
            edit = new XWTextEdit();
            edit.FontSize = 12;
            edit.Margin = new Thickness(2, 2, 2, 2);
            edit.BorderThickness = new Thickness(0);
            // The row's table canvas must already exist, because the edit box is added to it at
            // once.
            row.OwnnerTable.Canvas.Children.Add(edit);
            edit.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(EditMouseLeftButtonDown);
            edit.KeyDown += new KeyEventHandler(EditKeyDown);
            // Spans start at one row by one column.
            this.RowSpan = 1;
            this.ColumnSpan = 1;
        }

        void EditKeyDown(object sender, KeyEventArgs e) {
            // Only the four arrow keys are handled here; the row receives the cell and the key
            // event.
            switch (e.Key) {
                case Key.Up://Up键
                    ownnerRow.InputUp(ownnerRow, this, e);
                    break;
                case Key.Down://Down键
                    ownnerRow.InputDown(ownnerRow, this, e);
                    break;
                case Key.Left://Left键
                    ownnerRow.InputLeft(ownnerRow, this, e);
                    break;
                case Key.Right://Right键
                    ownnerRow.InputRight(ownnerRow, this, e);
                    break;
            }
        }

        //单击使编辑框获取焦点
        void EditMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            // The previously active cell loses its border first. Clicking the active cell again
            // simply shows it focused once more.
            XWTableCell cell = ownnerRow.OwnnerTable.ActionCell;
            if (cell != null)
                cell.LostFocus();
            cell = this;
            cell.Focus();
        }

        //编辑框得到焦点
        internal void Focus() {
            // Records this cell as the table's ActionCell and shows a 1-pixel border as the focus
            // mark.
            this.ownnerRow.OwnnerTable.ActionCell = this;
            edit.BorderThickness = new Thickness(1);
            edit.Focus();
        }

        internal void LostFocus() {
            edit.BorderThickness = new Thickness(0);
        }

        public void Clear() {
            // Only the edit box is removed; the cell keeps its values.
            ownnerRow.OwnnerTable.Canvas.Children.Remove(edit);
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 获取单元格对应的行
        /// </summary>
        public XWTableRow OwnnerRow {
            get { return this.ownnerRow; }
        }

        /// <summary>
        /// 相对于行起始点的坐标
        /// </summary>
        public Point StartPoint {
            get { return startPoint; }
            internal set {
                startPoint = value;
                // Moving the cell repositions its edit box on the canvas.
                edit.SetValue(Canvas.LeftProperty, value.X);
                edit.SetValue(Canvas.TopProperty, value.Y);
            }
        }

        /// <summary>
        ///  文本
        /// </summary>
        public string Text {
            get { return text; }
            set {
                text = value;
                edit.Text = value;
            }
        }

        /// <summary>
        /// 宽度
        /// </summary>
        public double Width {
            get { return width; }
            internal set {
                // An unchanged width skips the update. The edit box is 4 narrower than the cell,
                // matching its 2-pixel margin on each side, so a cell 80 wide gets a box 76 wide.
                if (width == value) return;//没有改变
                width = value;
                edit.Width = width - 4;
            }
        }

        /// <summary>
        /// 高度
        /// </summary>
        public double Height {
            get { return height; }
            internal set {
                // An unchanged height skips the update. Otherwise the box is 4 shorter than the
                // cell, so a 24-high cell gets a 20-high box.
                if (height == value) return;//没有改变
                height = value;
                edit.Height = height - 4;
            }
        }

        /// <summary>
        /// 竖行的个数
        /// </summary>
        public uint RowSpan {
            get { return rowSpan; }
            internal set { this.rowSpan = value; }
        }

        /// <summary>
        /// 横行的个数
        /// </summary>
        public uint ColumnSpan {
            get { return columnSpan; }
            internal set { this.columnSpan = value; }
        }

        /// <summary>
        /// 是否可视
        /// </summary>
        public bool Visiable {
            get { return this.visiable; }
            set {
                visiable = value;
                // Without a canvas the flag is stored, but the edit box is neither hidden nor
                // shown.
                if (this.ownnerRow.OwnnerTable.Canvas == null) return;
                this.edit.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        #endregion
    }
}
