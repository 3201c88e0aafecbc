using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Collections;
using Galbenia.Report.Elements;
using Galbenia.Collections;
using Hashtable = Galbenia.Collections.Hashtable;
using Galbenia.Report.UI;
using Galbenia.Report.Kernel;
using System.Windows.Threading;
using Galbenia.Windows.Controls;
using MenuItem = Galbenia.Windows.Controls.MenuItem;
using Galbenia.Windows.Common;
using Galbenia.Report.Controls.Internal;
using Galbenia.Report.Controls.CustomEvent;

namespace Galbenia.Report.Controls
{
    /// <summary>
    /// 表ReportControl
    /// </summary>
    public class TableControl : ReportControl, IBorderProperty
    {
        /// <summary>
        /// Records one cell's row index and horizontal extent, from X to X + OrigWidth in
        /// millimetres, and starts a cell list that already holds that cell.
        /// </summary>
        private struct Tp
        {
            public int rowIndex;
            public double startX;
            public double endX;
            public List<Cell> cells;
            public Tp(Cell cell)
            {
                rowIndex = cell.RowIndex;
                startX = cell.X;
                endX = cell.X + cell.OrigWidth;
                cells = new List<Cell>();
                cells.Add(cell);
            }
        }

        /// <summary>
        /// The table model; every coordinate in it is in millimetres and is converted to canvas
        /// pixels through Screen.MMToXPixie and Screen.MMToYPixie before hit testing or drawing.
        /// </summary>
        private TableElement element;
        /// <summary>
        /// The template part named "Canvas"; it stays null until OnApplyTemplate runs, and the
        /// element renders into it.
        /// </summary>
        private Canvas canvas;
        /// <summary>
        /// A 10 by 10 pixel handle placed just above and left of the table's origin; pressing it
        /// selects the whole table, and the timer removes it again one second after the mouse
        /// leaves.
        /// </summary>
        private Border border = new Border();
        /// <summary>
        /// A one-shot delay: each Tick removes the handle and stops the timer, and entering the
        /// handle stops it before it can fire.
        /// </summary>
        private DispatcherTimer dispatcherTimer = new DispatcherTimer();
        /// <summary>
        /// The dashed guide line shown on the parent canvas while an inner grid line is dragged;
        /// its presence in the parent's children is how MouseMove tells that a drag is running.
        /// </summary>
        private Line dragLine = new Line();
        /// <summary>
        /// The origin for incremental drag steps; each accepted move overwrites it with the current
        /// point, so every step applies only the delta since the last accepted position.
        /// </summary>
        private Point dragMouseLeftDown = new Point();
        /// <summary>
        /// The press position; on release its Y is compared with the release Y to recognise a click
        /// that did not move a horizontal grid line.
        /// </summary>
        private Point mouseleftDown = new Point();
        /// <summary>
        /// Holds row index, column index, IsY (true for a vertical line, which changes widths),
        /// IsRightAndBottom and IsAllowDragLine; after a completed drag it is replaced with a fresh
        /// instance so stale indices are not reused.
        /// </summary>
        private LeadDrogedCell leadDragedCell = new LeadDrogedCell();//最初标识拖动表格格点的单元格
        /// <summary>
        /// Set by FindCellIndex; it keeps its previous value when a click hits no row.
        /// </summary>
        private int tableCurrentRowIndex = 0;
        /// <summary>
        /// Set by FindCellIndex to -1 before each search, so -1 means the last click hit no cell.
        /// </summary>
        private int tableCurrentColumnIndex = 0;
        /// <summary>
        /// The four green outline lines: index 1 is the right edge, 2 the bottom and 3 the left, as
        /// positioned in SetTableBorder; index 0 never gets coordinates or mouse handlers.
        /// </summary>
        private Line[] tableBorderLines = new Line[4];
        /// <summary>
        /// The shared selection; several methods sort it in place by descending Y or X, so its
        /// order depends on the last operation that ran.
        /// </summary>
        private List<Cell> selectedCells = new List<Cell>();
        /// <summary>
        /// A corner parity set: each cell corner toggles its key, so for cells that tile a
        /// rectangle only the four outer corners survive; a 2x2 block of equal cells leaves its
        /// centre seen four times and its edge midpoints twice, which all cancel, and the four
        /// outer corners once each.
        /// </summary>
        private Hashtable selectedControlCornerHashtable = new Hashtable();

        /// <summary>
        /// Initializes a new instance of the <see cref="TableControl"/> class.
        /// </summary>
        /// <param name="tableElement">The table element.</param>
        internal TableControl(TableElement tableElement)
            : base(tableElement)
        {
            // Both the element and DefaultStyleKey are set before the template is applied, so the
            // style lookup and the ReportElement override are ready when OnApplyTemplate runs.
            element = tableElement;
            this.DefaultStyleKey = typeof(TableControl);

            // The guide line is black, 1 pixel wide, and dashed 2 on, 2 off.
            dragLine = new Line();
            dragLine.Stroke = ColorUtils.CreateSolidColorBrush("black");
            dragLine.StrokeThickness = 1;
            DoubleCollection collection = new DoubleCollection();
            collection.Add(2);
            collection.Add(2);
            dragLine.StrokeDashArray = collection;
            // The guide line lies above the table while dragging, so a release over the line must
            // also end the drag; otherwise the line would take the mouse-up and the drag would
            // never finish.
            dragLine.MouseLeftButtonUp += new MouseButtonEventHandler(TableControl_MouseLeftButtonUp);
        }
        /// <summary>
        /// 设置鼠标状态
        /// </summary>
        internal SetReportMouseState SetMouseState { get; set; }
        /// <summary>
        /// 获取鼠标状态
        /// </summary>
        internal GetReportMouseState GetMouseState { get; set; }
        /// <summary>
        /// Occurs when [table click].
        /// </summary>
        public event TableClickEventHandler TableClick;
        /// <summary>
        /// Gets the drag border.
        /// </summary>
        /// <value>The drag border.</value>
        public Border DragBorder
        {
            get
            {
                return border;
            }
        }

        /// <summary>
        /// Gets the drag canvas.
        /// </summary>
        /// <value>The drag canvas.</value>
        public Canvas DragCanvas
        {
            get
            {
                return canvas;
            }
        }

        /// <summary>
        /// Returns the template canvas, so it is null until OnApplyTemplate has run; RenderControl
        /// sizes this canvas and renders into it.
        /// </summary>
        internal override Canvas Canvas
        {
            get
            {
                return canvas;

            }
        }

        /// <summary>
        /// 返回表关联的表格元素
        /// </summary>
        internal override ReportElement ReportElement
        {
            get
            {
                return element;
            }
        }

        /// <summary>
        /// Gets the table current column index.
        /// </summary>
        /// <value>The table current column index.</value>
        internal int TableCurrentColumnIndex
        {
            get
            {
                return this.tableCurrentColumnIndex;
            }
        }

        /// <summary>
        /// Gets the index of the table current row.
        /// </summary>
        /// <value>The index of the table current row.</value>
        internal int TableCurrentRowIndex
        {
            get
            {
                return this.tableCurrentRowIndex;
            }
        }

        /// <summary>
        /// Gets the selected cells.
        /// </summary>
        /// <value>The selected cells.</value>
        public List<Cell> SelectedCells
        {
            get
            {
                return this.selectedCells;
            }
        }

        /// <summary>
        /// Gets the current cell.
        /// </summary>
        /// <value>The current cell.</value>
        protected internal Cell CurrentCell
        {
            get
            {
                // Returns null instead of throwing when the stored indices no longer fit the
                // table, for example after rows are removed or when the column index is -1 from a
                // missed click.
                TableElement table = (TableElement)this.ReportElement;

                if (TableCurrentRowIndex < 0 || TableCurrentRowIndex >= table.Rows.Count)
                {
                    return null;
                }

                Row row = table.Rows[TableCurrentRowIndex];

                if (tableCurrentColumnIndex < 0 || tableCurrentColumnIndex >= row.Cells.Count)
                {
                    return null;
                }

                return table.Rows[this.TableCurrentRowIndex].Cells[this.TableCurrentColumnIndex];
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is enable split cell.
        /// </summary>
        /// <value>
        ///     <c>true</c> 当选中单个或者没有选中单元格时，可拆分单元格, otherwise, <c>false</c>.
        /// </value>
        internal bool IsEnableSplitCell
        {
            get
            {
                // Splitting acts on CurrentCell, so it is offered only when at most one cell is
                // selected.
                return this.SelectedCells.Count == 0 || this.SelectedCells.Count == 1;
            }
        }

        /// <summary>
        /// 合并单元格是否可用
        /// </summary>
        /// <value>
        ///     <c>true</c>能够合并 , otherwise, <c>false</c>不能合并.
        /// </value>
        internal bool IsEnableUniteCell
        {
            get
            {
                // A merge needs exactly four unmatched corners, meaning the selected cells form
                // one rectangle, and more than one cell; a single cell also leaves four corners,
                // so it is excluded explicitly.
                return this.selectedControlCornerHashtable.Count == 4 && !(this.selectedCells.Count == 1);
            }

        }
        /// <summary>
        /// Gets a value indicating whether this instance is not select all.
        /// </summary>
        /// <value>
        ///     <c>true</c> 没有全部选中表格的单元格时, otherwise, <c>false</c>.
        /// </value>
        public bool IsNotSelectAll
        {
            get
            {
                // GetTableCellAmount counts only visible cells, and select-all adds only visible
                // cells, so after select-all the two counts match and this returns false.
                return (this.SelectedCells.Count != this.GetTableCellAmount());
            }
        }

        /// <summary>
        /// Selecteds all cells.
        /// </summary>
        /// <param name="isCheckAll">if set to <c>true</c> [is check all].</param>
        internal void SelectedAllCells(bool isCheckAll)
        {
            // Adds every visible cell not already listed, so calling it twice adds no duplicates;
            // hidden cells under a span are neither listed nor flagged, and an existing selection
            // is kept rather than cleared.
            for (int i = 0; i < element.Rows.Count; i++)
            {
                for (int j = 0; j < element.Rows[i].Cells.Count; j++)
                {
                    Cell cell = element.Rows[i].Cells[j];
                    if (cell.IsVisible && !this.selectedCells.Contains(cell))
                    {
                        this.selectedCells.Add(cell);
                        cell.IsSelected = true;
                    }
                }
            }
            this.RenderControl();
        }

        /// <summary>
        /// Builds the visual tree for the
        /// <see cref="T:System.Windows.Controls.Primitives.Thumb"/> when a new template is applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The `as` cast yields null when the template has no element of that name, and the
            // handlers below then fail on first mouse entry.
            this.canvas = this.GetTemplateChild("Canvas") as Canvas;

            dispatcherTimer.Interval = new TimeSpan(0, 0, 1);
            // The timer is set to fire once: each Tick removes the handle and stops the timer.
            dispatcherTimer.Tick += (a, b) =>
            {
                canvas.Children.Remove(border);
                dispatcherTimer.Stop();
            };
            this.border.BorderBrush = ColorUtils.CreateSolidColorBrush("black"); ;
            this.border.BorderThickness = new Thickness(1.0);
            this.border.Width = 10;
            this.border.Height = 10;

            // The negative offsets place the handle one handle-size outside the table's top-left
            // corner so it does not cover the first cell.
            this.border.SetValue(Canvas.TopProperty, (double)-this.border.Height);
            this.border.SetValue(Canvas.LeftProperty, (double)-this.border.Width);
            this.border.Child = new TextBlock();
            // Hovering the handle stops the pending removal, so the handle stays while the pointer
            // is on it.
            border.MouseEnter += (sender, e) =>
            {
                border.Cursor = System.Windows.Input.Cursors.Hand;
                dispatcherTimer.Stop();
            };
            border.MouseLeave += (sender, e) =>
            {
                border.Cursor = System.Windows.Input.Cursors.Arrow;
                dispatcherTimer.Start();
            };
            // Pressing the handle selects every cell and enters SelectTable; the next MouseMove
            // turns that state into DragReportControl, and drag-line tracking is switched off so
            // the press cannot start a grid drag.
            border.MouseLeftButtonDown += (sender, e) =>
            {
                this.ReportEditor.SelectedReportControl = this;
                this.ReportEditor.SelectedReportControl.Cursor = Cursors.Hand;
                dispatcherTimer.Stop();
                SetTableIsSelected(true);
                SetMouseState(MouseState.SelectTable);
                leadDragedCell.IsAllowDragLine = false;
            };
            // The Contains check avoids adding the same element twice, which a WPF panel does not
            // allow.
            this.MouseEnter += (sender, e) =>
            {
                TableControl tableControl = sender as TableControl;
                if (!canvas.Children.Contains(border))
                {
                    canvas.Children.Add(border);
                }
            };
            // A running control drag or grid-line drag keeps its cursor and drag flag; any other
            // state resets them, and the timer is started so the handle disappears one second
            // later.
            this.MouseLeave += (sender, e) =>
            {
                TableControl tableControl = sender as TableControl;
                MouseState mouseState = GetMouseState();
                if (mouseState != MouseState.DragReportControl && mouseState != MouseState.DragTableLine)
                {
                    leadDragedCell.IsAllowDragLine = false;
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                }

                dispatcherTimer.Start();
            };
            // Mouse handlers are attached here rather than in the constructor because they use the
            // template canvas.
            AppandEvent();
            // The outline lines are created once per template application, green and 2 pixels
            // wide; SetTableBorderLine later gives them their dash pattern and drag handlers.
            for (int i = 0; i < 4; i++)
            {
                Line tableBorderLine = new Line();
                tableBorderLine.Stroke = ColorUtils.CreateSolidColorBrush("green");
                tableBorderLine.StrokeThickness = 2;
                tableBorderLines[i] = tableBorderLine;
                this.tableBorderLines[i].Tag = "tableBorderLine";
            }
        }

        /// <summary>
        /// 添加相应的鼠标移动，按键等事件
        /// </summary>
        private void AppandEvent()
        {
            // Each handler is removed before it is added, so applying the template again does not
            // attach it twice.
            this.MouseMove -= new MouseEventHandler(TableControl_MouseMove);
            this.RightClick -= new MouseButtonEventHandler(TableControl_RightClick);
            this.MouseLeftButtonDown -= new MouseButtonEventHandler(FindCellIndex);
            this.MouseLeftButtonDown -= new MouseButtonEventHandler(TableControl_MouseLeftButtonDown);
            this.MouseLeftButtonUp -= new MouseButtonEventHandler(TableControl_MouseLeftButtonUp);
            this.DoubleClick -= new MouseButtonEventHandler(DoDoubleClick);

            this.MouseMove += new MouseEventHandler(TableControl_MouseMove);
            this.RightClick += new MouseButtonEventHandler(TableControl_RightClick);
            // FindCellIndex is attached before the press handler, so the current cell is updated
            // before TableControl_MouseLeftButtonDown and its TableClick listeners run.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(FindCellIndex);
            this.MouseLeftButtonDown += new MouseButtonEventHandler(TableControl_MouseLeftButtonDown);
            this.MouseLeftButtonUp += new MouseButtonEventHandler(TableControl_MouseLeftButtonUp);
            this.DoubleClick += new MouseButtonEventHandler(DoDoubleClick);
        }

        /// <summary>
        /// 右键事件
        /// </summary>
        private void TableControl_RightClick(object sender, MouseButtonEventArgs e)
        {
            // The clicked cell is located first, so the rebuilt menu (items are cleared each time)
            // acts on the cell under the pointer.
            this.FindCellIndex(sender, e);
            this.ReportEditor.PopMenu.Items.Clear();
            this.AddPopMenu(this.ReportEditor.PopMenu);
        }

        /// <summary>
        /// 按键双击事件
        /// </summary>
        private void DoDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Editing targets the first selected cell, or CurrentCell when nothing is selected,
            // and only Data cells outside dash rows; sender and e are not read, which lets
            // StartCellEdit pass nulls.
            InitializeTextEdit();
            Cell cell = selectedCells.Count == 0 ? this.CurrentCell : this.selectedCells[0];
            if (cell == null || cell.CellKind != CellKind.Data || element.Rows[tableCurrentRowIndex].IsDashRow)
            {
                return;
            }
            ReportControl.TextEdit.Visibility = Visibility.Visible;
            ReportControl.TextEdit.Text = cell.Text == null ? string.Empty : cell.Text;
            //得到屏幕坐标
            ReportControl.TextEdit.Width = Screen.MMToXPixie(cell.Width) - 1;
            ReportControl.TextEdit.Height = Screen.MMToYPixie(cell.Height) - 1;
            Canvas.SetLeft(ReportControl.TextEdit, Screen.MMToXPixie(cell.X) + 1);
            Canvas.SetTop(ReportControl.TextEdit, Screen.MMToXPixie(cell.Y) + 1);
            ReportEditor report = this.Container as ReportEditor;
            ReportControl.TextEdit.Visibility = Visibility.Visible;
            // The editor is removed and added again so it always ends up last among the editor
            // canvas children, before the z-index is raised as well.
            if (report.Canvas.Children.Contains(ReportControl.TextEdit))
            {
                report.Canvas.Children.Remove(ReportControl.TextEdit);
            }
            report.Canvas.Children.Add(ReportControl.TextEdit);
            Canvas.SetZIndex(ReportControl.TextEdit, 10);//设置当前的InputText显示在最上面
            // TextBase tells the shared editor which cell to write back to, and the timer is
            // started together with it.
            ReportControl.TextBase = cell;
            ReportControl.TextEditTimer.Start();
            ///进入编辑状态
            this.isEditState = true;
        }

        /// <summary>
        /// 重绘
        /// </summary>
        internal override void RenderControl()
        {
            // Pending format-paint or add-control modes are finished first, so a render does not
            // leave the editor in a half-finished tool mode.
            if (this.ReportEditor.IsFormatPaint) this.ReportEditor.FinishFormatPaint();
            if (this.ReportEditor.IsAddControl) this.ReportEditor.FinishAddControl();
            // Positions and sizes are recomputed before any pixel value is derived from them.
            element.RefreshLayout(true);
            double height = Screen.MMToXPixie(element.ActualHeight());
            double left = Screen.MMToXPixie(element.X);
            double top = Screen.MMToXPixie(element.Y);
            this.Canvas.Width = Screen.MMToXPixie(element.Width);
            this.Canvas.Height = height;

            Canvas.SetLeft(this, left);
            Canvas.SetTop(this, top);

            // The render offset is the negative of this control's position, so cells whose
            // coordinates are absolute on the page are drawn relative to the control's own canvas.
            Screen.Canvas = this.Canvas;
            Screen.RenderOffset = new Point(-Canvas.GetLeft(this), -Canvas.GetTop(this));
            Screen.RenderState = Elements.RenderState.Design;
            element.Render(Screen);

            // Drawing the outline may change the element's Height, so the canvas height for
            // overprint and distributing reports is recomputed afterwards with ActualHeight(true).
            SetTableBorder();
            if (Engine.Instance.Template.ReportKind == ReportKind.OverprintReport
                || Engine.Instance.Template.ReportKind == ReportKind.DistributingReport)
            {
                this.Canvas.Width = Screen.MMToXPixie(element.Width);
                this.Canvas.Height = Screen.MMToYPixie(element.ActualHeight(true));
            }
        }

        /// <summary>
        /// 查找鼠标所在的表元
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        internal void FindCellIndex(object sender, MouseButtonEventArgs e)
        {
            // Hit-tests the press position, in the parent canvas's pixels, against every cell, and
            // stores the row and column found in the current indices.
            TableElement originTableElement = this.element;
            Canvas parent = (Canvas)this.Parent;
            double y = e.GetPosition(parent).Y;
            double x = e.GetPosition(parent).X;
            int rowIndex = 0;           
            tableCurrentColumnIndex = -1;

            double forColspan; // 针对纵向合并行

            // 如果鼠标点击的单元格在当前行,则进入内部for利欧安环判断
            for (; rowIndex < originTableElement.Rows.Count; rowIndex++)
            {
                // After a visible cell with ColSpan n, up to n - 1 following hidden cells are
                // skipped; for ColSpan 3, forColspan becomes 2 and the next two hidden cells are
                // passed over without a hit test.
                forColspan = 0;
                int cellIndex = 0;
                for (; cellIndex < originTableElement.Rows[rowIndex].Cells.Count; cellIndex++)
                {
                    if (!originTableElement.Rows[rowIndex].Cells[cellIndex].IsVisible && forColspan != 0)
                    {
                        forColspan--;
                        continue;
                    }
                    else
                    {
                        forColspan = originTableElement.Rows[rowIndex].Cells[cellIndex].ColSpan - 1;
                    }

                    // A cell is hit when the point lies in [X, X + OrigWidth) horizontally and [Y,
                    // Y + Height) vertically, both ends converted to pixels.
                    if (x >= Screen.MMToXPixie(originTableElement.Rows[rowIndex].Cells[cellIndex].X) &&
                        x < Screen.MMToXPixie(originTableElement.Rows[rowIndex].Cells[cellIndex].X + originTableElement.Rows[rowIndex].Cells[cellIndex].OrigWidth)
                        && y >= Screen.MMToXPixie(originTableElement.Rows[rowIndex].Cells[cellIndex].Y)
                        && y < Screen.MMToXPixie(originTableElement.Rows[rowIndex].Cells[cellIndex].Y + originTableElement.Rows[rowIndex].Cells[cellIndex].Height))
                    {
                        tableCurrentColumnIndex = cellIndex;
                        break;
                    }
                }
                // The row is accepted only when the hit cell exists, is visible, and the point
                // lies between the row's first-cell top and that top plus the hit cell's height;
                // otherwise the search goes on with the next row.
                if (originTableElement.Rows[rowIndex].Cells.Count > 0 && y >= Screen.MMToXPixie(originTableElement.Rows[rowIndex].Cells[0].Y)
                    && tableCurrentColumnIndex != -1 && originTableElement.Rows[rowIndex].Cells.Count > tableCurrentColumnIndex
                    && y < Screen.MMToXPixie(originTableElement.Rows[rowIndex].Cells[0].Y + originTableElement.Rows[rowIndex].Cells[tableCurrentColumnIndex].Height)
                    && originTableElement.Rows[rowIndex].Cells[tableCurrentColumnIndex].IsVisible)
                {
                    tableCurrentRowIndex = rowIndex;
                    break;
                }
            }
            // With several cells selected the selection is kept so that a right click acts on all
            // of them; otherwise table selection is cleared and SetCellNoSelect selects just the
            // hit cell.
            if (selectedCells.Count > 1)
            {
                return;
            }
            ReportElement.SetSelected(this, false);
            this.SetCellNoSelect();
        }

        /// <summary>
        /// 表示内容区域的背景部分
        /// </summary>
        internal void TableControl_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Parent must be a Canvas; this handler also runs from the parent during a drag, once
            // the press handler has subscribed it there.
            Canvas parent = (Canvas)this.Parent;
            MouseState mouseState = GetMouseState();
            // The first move after pressing the whole-table handle turns SelectTable into
            // DragReportControl; the local mouseState still holds the old value for the checks
            // below.
            if (mouseState == MouseState.SelectTable)
            {
                SetMouseState(MouseState.DragReportControl);
            }
            if (mouseState == MouseState.DragRectangle || mouseState == MouseState.EditTableCell || parent == null)
            {
                leadDragedCell.IsAllowDragLine = false;
                return;
            }
            // The guide line exists only between press and release on a grid line, so its presence
            // means a drag is in progress.
            if (parent.Children.Contains(dragLine))
            {//拖动状态
                MoveDragLine(parent, e);
            }
            else
            {
                if (mouseState == MouseState.DragReportControl) return;
                //格式刷状体
                if (this.ReportEditor.IsFormatPaint)
                {
                    this.Cursor = null;
                    return;
                }
                //没拖动状态
                this.Cursor = System.Windows.Input.Cursors.Arrow;
                // The cursor is reset to an arrow, then SetCursorStyleByMove may change it to a
                // resize cursor; this runs only while the pointer is within the table's vertical
                // extent and no green line is being dragged.
                double tableHeight = element.ActualHeight(true);

                if (mouseState != MouseState.DragGreenLine
                    && e.GetPosition(parent).Y <= Screen.MMToYPixie(tableHeight + element.Y)
                    && Screen.MMToYPixie(element.Y) <= e.GetPosition(parent).Y)
                {
                    SetCursorStyleByMove(e, parent);
                }
            }
        }

        /// <summary>
        /// 表示内容区域的背景部分
        /// </summary>
        internal void TableControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //如果不是表格线，清空上次拖动的单元格轨迹
            Canvas parent = (Canvas)this.Parent;
            // The press position is stored before SetCellNoSelect, which reads the cursor that the
            // last hover set.
            mouseleftDown = e.GetPosition(parent);
            this.SetCellNoSelect();
            if (this.TableClick != null) TableClick(this, new TableClickEventArgs());
            // An arrow or hand cursor means the press was not on a grid line, so no guide line is
            // created.
            if (this.Cursor == System.Windows.Input.Cursors.Arrow || this.Cursor == System.Windows.Input.Cursors.Hand)
            {
                leadDragedCell.IsAllowDragLine = false;
                return;
            }//还原到初始状态

            dragMouseLeftDown = mouseleftDown;
            //如果没添加过 就初始话拖动的辅助线
            if (!parent.Children.Contains(dragLine)) parent.Children.Add(dragLine);
            // For a row line the guide runs across the whole parent at the bottom edge of the row
            // held in leadDragedCell.
            if (this.Cursor == System.Windows.Input.Cursors.SizeNS)
            {//Y向辅助布局
                dragLine.X1 = 0;
                dragLine.Y1 = Screen.MMToYPixie(element.Rows[leadDragedCell.RowIndex].Y
                    + element.Rows[leadDragedCell.RowIndex].Height);
                dragLine.X2 = parent.Width;
                dragLine.Y2 = dragLine.Y1;
                SetMouseState(MouseState.DragTableLine);
            }
            // For a column line the guide sits on the cell's left edge, or on its right edge when
            // the hover matched the right-hand border of the last cell in the row.
            if (this.Cursor == System.Windows.Input.Cursors.SizeWE)
            {//X向辅助布局
                dragLine.X1 = Screen.MMToYPixie(element.Rows[leadDragedCell.RowIndex].Cells[leadDragedCell.ColumnIndex].X);
                if (leadDragedCell.IsRightAndBottom)
                {
                    dragLine.X1 += Screen.MMToYPixie(element.Rows[leadDragedCell.RowIndex].Cells[leadDragedCell.ColumnIndex].Width);
                }
                dragLine.Y1 = 0;
                dragLine.X2 = dragLine.X1;
                dragLine.Y2 = parent.Height;
                SetMouseState(MouseState.DragTableLine);
            }
            // The handlers are attached to the parent so the drag keeps tracking when the pointer
            // leaves the control; MouseLeftButtonUp removes them again.
            parent.MouseMove += new MouseEventHandler(TableControl_MouseMove);
            parent.MouseLeftButtonUp += new MouseButtonEventHandler(TableControl_MouseLeftButtonUp);
        }

        /// <summary>
        /// 能够显示辅助线
        /// </summary>
        private bool EnableShowDragLine(Point point)
        {
            // For other report kinds a guide line is always allowed; for overprint and
            // distributing reports it is refused only when the point's Y, in millimetres, falls
            // within a dash row, and the first row containing that Y decides.
            if (Engine.Instance.Template.ReportKind != ReportKind.OverprintReport
                && Engine.Instance.Template.ReportKind != ReportKind.DistributingReport)
            {
                return true;
            }
            double yPixieToMM = Screen.YPixieToMM(point.Y);
            foreach (Row row in element.Rows)
            {
                if (yPixieToMM >= row.Y && row.Y + row.Height >= yPixieToMM)
                {
                    return row.IsDashRow == false;
                }
            }
            return true;
        }

        /// <summary>
        /// 表示内容区域的背景部分
        /// </summary>
        internal void TableControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Cleanup runs first: the guide line and the handlers added on press are removed
            // whether or not anything changes.
            Canvas parent = (Canvas)this.Parent;
            this.Cursor = System.Windows.Input.Cursors.Arrow;
            if (parent != null)
            {
                parent.Children.Remove(dragLine);
                parent.MouseMove -= new MouseEventHandler(TableControl_MouseMove);
                parent.MouseLeftButtonUp -= new MouseButtonEventHandler(TableControl_MouseLeftButtonUp);
            }
            // A release at the press Y with a horizontal line in hand (IsY false) moved nothing,
            // so no height change is applied.
            if (mouseleftDown.Y == e.GetPosition(parent).Y && !leadDragedCell.IsY) return;
            if (leadDragedCell.IsAllowDragLine)
            {
                // Both refresh methods run, but each returns early unless the line kind matches,
                // so only the height or only the width is changed; the lead cell is then reset.
                this.RefreshCellsHeigth();
                this.RefreshCellsWidth();
                this.RenderControl();
                this.ReportEditor.RaiseContentChange();
                leadDragedCell = new LeadDrogedCell();
            }
        }

        /// <summary>
        /// 删除表格的单元格
        /// </summary>
        /// <param name="choosedCellHandle">The choosed cell handle.</param>
        internal bool RemoveCellInTable(CellHandle choosedCellHandle)
        {
            // Dispatches to one of the four delete modes; only row removal refreshes layout here,
            // because the other modes refresh as they go.
            switch (choosedCellHandle)
            {
                case CellHandle.RemoveRow:
                    TableRemoveSelectedRows();
                    element.RefreshLayout(true);
                    break;

                case CellHandle.RemoveColumn:
                    TableRemoveColumn();
                    break;

                case CellHandle.RightMoveLeft:
                    TableRightMoveLeft();
                    break;

                case CellHandle.BlowMoveUp:
                    TableBlowMoveUp();
                    break;
            }
            // 删除单元格后，重新绘表格
            this.RenderControl();

            // 如果当前的表格的行数为0,则移除表格
            if (element.Rows.Count == 0)
            {

                Engine.Instance.Template.CurrentPage.Elements.Remove(element);
                this.ReportEditor.Canvas.Children.Remove(this);
                for (int i = 0; i < 4; i++)
                    this.ReportEditor.Canvas.Children.Remove(this.tableBorderLines[i]);
                this.ReportEditor.Controls.Remove(this);
            }

            return true;
        }

        /// <summary>
        /// 删除行
        /// </summary>
        internal void TableRemoveSelectedRows()
        {
            // The row indices come back sorted from highest to lowest, so each RemoveAt leaves the
            // smaller indices still to be removed valid; for rows [4, 2], removing row 4 first
            // keeps row 2 at index 2.
            IList<int> rowIndexList = this.GetSelectedRowIndex(true);
            Row row;

            foreach (int i in rowIndexList)
            {
                row = element.Rows[i];
                // Spans are adjusted before the row disappears, while cell row indices still
                // describe the old layout.
                foreach (Cell cell in row.Cells)
                {
                    this.CalMultiCells(rowIndexList, cell);
                }

                element.Rows.RemoveAt(i);
            }
            this.selectedCells.Clear();
        }

        /// <summary>
        /// Cals the multi cells.
        /// </summary>
        /// <param name="rowIndexList">The row index list.</param>
        /// <param name="cell">The cell.</param>
        private void CalMultiCells(IList<int> rowIndexList, Cell cell)
        {
            // Walks upward from the cell's row to the nearest visible cell in the same column,
            // which owns any span that crosses the removed row; a hidden cell only ends the scan
            // of its row, and the walk continues to the row above.
            for (int i = cell.RowIndex; i >= 0; i--)
            {
                bool IsRemove = false;
                for (int j = element.Rows[i].Cells.Count - 1; j >= 0; j--)
                {
                    Cell tempCell = element.Rows[i].Cells[j];
                    if (IsSameColumn(cell, tempCell))
                    {
                        if (!tempCell.IsVisible)
                        {
                            break;
                        }
                        IsRemove = true;
                        // When the owner is unselected but its own row is being removed, its span
                        // moves to the surviving rows below; otherwise a spanning owner just loses
                        // one row.
                        if (!tempCell.IsSelected && tempCell.RowSpan > 1 && rowIndexList.Contains(tempCell.RowIndex))
                        {
                            SetNextRowCellSpan(rowIndexList, tempCell);
                        }
                        else if (tempCell.RowSpan > 1) tempCell.RowSpan -= 1;
                        break;
                    }
                }
                if (IsRemove) return;
            }
        }

        /// <summary>
        /// Sets the next row cell span.
        /// </summary>
        /// <param name="rowIndexList">The row index list.</param>
        /// <param name="tempCell">The temp cell.</param>
        private void SetNextRowCellSpan(IList<int> rowIndexList, Cell tempCell)
        {
            // For each row the span covers, removed rows are counted, and every surviving row's
            // same-column cell gets the span minus the removed rows counted so far and copies the
            // owner's properties; for an owner at row 2 with RowSpan 3 and row 2 removed, the
            // cells in rows 3 and 4 each get RowSpan 2.
            int removeCount = 0;
            for (int i = 0; i < tempCell.RowSpan; i++)
            {
                if (rowIndexList.Contains(tempCell.RowIndex + i))
                {
                    removeCount++;
                    continue;
                }
                foreach (Cell cell in element.Rows[tempCell.RowIndex + i].Cells)
                {
                    if (IsSameColumn(cell, tempCell))
                    {
                        cell.RowSpan = tempCell.RowSpan - removeCount;
                        cell.CopyProperty(tempCell, true);
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether [is same column] [the specified cell].
        /// </summary>
        /// <param name="cell">The cell.</param>
        /// <param name="tempCell">The temp cell.</param>
        /// <returns></returns>
        private static bool IsSameColumn(Cell cell, Cell tempCell)
        {
            // Two cells are in the same column when both their left and right edges agree within
            // 0.01 mm; width is taken from OrigWidth.
            return tempCell.X + 0.01 > cell.X && tempCell.X - 0.01 < cell.X
                 && tempCell.X + tempCell.OrigWidth + 0.01 > cell.X + cell.OrigWidth
                 && tempCell.X + tempCell.OrigWidth - 0.01 < cell.X + cell.OrigWidth;
        }

        /// <summary>
        /// 删除表的单元格，并上移
        /// </summary>
        internal void TableBlowMoveUp()
        {
            // Shifts each selected cell's column up by one row: walking down, every same-column
            // cell is removed from its row and, except in the starting row, reinserted one row
            // higher with the previous cell's RowSpan.
            if (!CanRemoveCell()) return;
            int tempRowIndex;
            int tempRowSpan;
            int tempRowIndex2;
            int tp2;
            int tempRowSpan2;
            Row tempRow;
            int indexJ;
            Cell cell;
            Cell tempCell2;
            foreach (Cell tempCell in selectedCells)
            {
                tempRowIndex = tempCell.RowIndex;
                tempRowSpan = tempCell.RowSpan;
                tp2 = 0;
                for (tempRowIndex2 = tempCell.RowIndex; tempRowIndex2 < element.Rows.Count; tempRowIndex2++)
                {
                    tempRow = element.Rows[tempRowIndex2];
                    for (indexJ = 0; indexJ < tempRow.Cells.Count; indexJ++)
                    {
                        cell = tempRow.Cells[indexJ];
                        if (IsSameColumn(cell, tempCell))
                        {
                            if (!cell.IsVisible)
                            {
                                break;
                            }
                            // When the removed cell's span reaches the last row, a blank cell of
                            // the same size and span fills its old place, so the bottom row does
                            // not lose that column.
                            element.Rows[tempRowIndex2].Cells.Remove(cell);
                            if (tempRowIndex2 + cell.RowSpan - 1 == element.Rows.Count - 1)
                            {
                                tempCell2 = new Cell() { Height = cell.Height, Width = cell.Width, OrigWidth = cell.OrigWidth, OrigHeight = cell.OrigHeight, RowSpan = cell.RowSpan };
                                element.Rows[tempRowIndex2].Cells.Insert(indexJ, tempCell2);
                            }
                            tempRowSpan2 = cell.RowSpan;
                            if (tempRowIndex2 != tempCell.RowIndex)
                            {
                                cell.RowSpan = tempRowSpan;
                                element.Rows[tempRowIndex].Cells.Insert(tp2, cell);
                            }
                            tempRowSpan = tempRowSpan2;
                            tempRowIndex = tempRowIndex2;
                            // The position and span just taken are remembered, so the next cell
                            // found lower down is inserted there.
                            tp2 = indexJ;
                            break;
                        }
                    }
                }
                // Layout is refreshed after each selected cell so the next cell's column test sees
                // updated coordinates.
                element.RefreshLayout(true);
            }
        }

        /// <summary>
        /// Determines whether [can remove cell].
        /// </summary>
        /// <returns>
        ///     <c>true</c> 当其他行都包含与删除行的单元格X相同的单元格时，可以删除行, otherwise, <c>false</c>.
        /// </returns>
        private bool CanRemoveCell()
        {
            // Every row from each selected cell's row down to the table's end must hold a cell in
            // the same column, or moving cells up would leave a gap; one missing row makes the
            // whole delete refuse.
            foreach (Cell tempCell in selectedCells)
            {
                for (int tempRowIndex = tempCell.RowIndex; tempRowIndex < element.Rows.Count; tempRowIndex++)
                {
                    Row tempRow = element.Rows[tempRowIndex];
                    bool isEnable = false;
                    foreach (Cell cell in tempRow.Cells)
                    {
                        if (IsSameColumn(cell, tempCell))
                        {
                            isEnable = true;
                            break;
                        }
                    }
                    if (!isEnable)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 删除表的单元格，并左移
        /// </summary>
        internal void TableRightMoveLeft()
        {
            // Sorting by descending Y handles lower cells first. In each row the selected cell
            // spans, cells to its right are visited from right to left and their spanning owners
            // adjusted, then the matching cell is removed and cells further left are not visited.
            selectedCells.Sort(CellYSort);
            foreach (Cell tempCell in selectedCells)
            {
                for (int i = 0; i < tempCell.RowSpan; i++)
                {
                    Row tempRow = element.Rows[tempCell.RowIndex + i];
                    for (int j = tempRow.Cells.Count - 1; j >= 0; j--)
                    {
                        Cell cell = tempRow.Cells[j];
                        if (IsSameColumn(cell, tempCell))
                        {
                            tempRow.Cells.Remove(cell);
                            break;
                        }
                        this.CalMultiCells(tempCell, cell);
                    }
                }
                element.RefreshLayout(true);
            }
        }

        /// <summary>
        /// Cals the multi cells.
        /// </summary>
        /// <param name="selectCell">The select cell.</param>
        /// <param name="cell">The cell.</param>
        private void CalMultiCells(Cell selectCell, Cell cell)
        {
            // Finds the nearest visible same-column owner above the cell; an owner lying wholly
            // inside the selected cell's vertical range is left alone, and otherwise it is split
            // only when its height equals the sum of its spanned rows within 0.01 mm.
            bool IsRemove = false;
            for (int i = cell.RowIndex; i >= 0; i--)
            {
                for (int j = element.Rows[i].Cells.Count - 1; j >= 0; j--)
                {
                    Cell tempCell = element.Rows[i].Cells[j];
                    if (tempCell.IsVisible && IsSameColumn(cell, tempCell))
                    {
                        IsRemove = true;
                        if (selectCell.Y - 0.01 < tempCell.Y && selectCell.Y + selectCell.Height + 0.01 > tempCell.Y + tempCell.Height)
                        {
                            break;
                        }
                        double totalHeight = 0.0;
                        for (int z = tempCell.RowIndex; z < tempCell.RowIndex + tempCell.RowSpan; z++)
                        {
                            totalHeight += element.Rows[z].Height;
                        }
                        if (totalHeight + 0.01 > tempCell.Height && totalHeight - 0.01 < tempCell.Height)
                        {
                            SplitMergeCell(selectCell, cell, tempCell);
                        }
                        break;
                    }
                }
                if (IsRemove) return;
            }
        }

        /// <summary>
        /// 拆分合并的单元
        /// </summary>
        /// <param name="selectCell">跟随单元格</param>
        /// <param name="cell">正在删除的单元格</param>
        /// <param name="tempCell">合并的整体单元格</param>
        private void SplitMergeCell(Cell selectCell, Cell cell, Cell tempCell)
        {
            // Shortens the owner's span to end where the deleted cell begins and gives the rest to
            // cells below. For an owner at row 1 with RowSpan 4 and a deleted cell at row 2 with
            // RowSpan 1, the owner gets RowSpan 1, the row 2 cell RowSpan min(3, 1) = 1, and the
            // row 3 cell RowSpan 4 - 1 - 1 = 2.
            int tempRowSpan = tempCell.RowSpan;
            if (selectCell.RowIndex == tempCell.RowIndex) tempCell.RowSpan = selectCell.RowSpan;
            else
            {
                if (tempCell.RowIndex > selectCell.RowIndex)
                {
                    tempCell.RowSpan = tempCell.RowSpan + tempCell.RowIndex - selectCell.RowSpan - selectCell.RowIndex + 1;
                }
                else tempCell.RowSpan = cell.RowIndex - tempCell.RowIndex == 0 ? 1 : cell.RowIndex - tempCell.RowIndex;
            }

            if (tempRowSpan > tempCell.RowSpan)
            {
                foreach (Cell temp2Cell in element.Rows[tempCell.RowIndex + tempCell.RowSpan].Cells)
                {
                    if (!IsSameColumn(cell, temp2Cell)) continue;
                    temp2Cell.RowSpan = Math.Min(tempRowSpan - tempCell.RowSpan, selectCell.RowSpan);
                    if ((temp2Cell.RowSpan + tempCell.RowSpan) < tempRowSpan)
                    {
                        foreach (Cell temp3Cell in element.Rows[selectCell.RowIndex + selectCell.RowSpan].Cells)
                        {
                            if (IsSameColumn(cell, temp3Cell))
                            {
                                if (tempCell.RowIndex == selectCell.RowIndex) temp3Cell.RowSpan = tempRowSpan - tempCell.RowSpan;
                                else temp3Cell.RowSpan = tempRowSpan - tempCell.RowSpan - selectCell.RowSpan;
                                break;
                            }
                        }
                    }
                    break;
                }

            }
        }

        /// <summary>
        /// 删除表格的列
        /// </summary>
        internal void TableRemoveColumn()
        {
            // The leftmost and rightmost selected cells bound the scan, so cells wholly outside
            // that horizontal range are never touched.
            if (selectedCells.Count == 0) return;
            Cell leftCell = selectedCells[0];
            Cell rightCell = selectedCells[0];
            foreach (Cell tempCell in selectedCells)
            {
                if (tempCell.X < leftCell.X) leftCell = tempCell;
                if (tempCell.X + tempCell.OrigWidth > rightCell.X + rightCell.OrigWidth) rightCell = tempCell;
            }
            IList<Cell> removedCells = new List<Cell>();
            // Each selected column is processed once: a cell whose column matches an already
            // processed cell is skipped, so a column selected in several rows is not removed
            // twice.
            foreach (Cell tempCell in selectedCells)
            {
                bool isRemove = false;
                foreach (Cell tempRemovedCell in removedCells)
                {
                    isRemove = IsSameColumn(tempCell, tempRemovedCell);
                    if (isRemove) break;
                }
                if (isRemove) continue;
                removedCells.Add(tempCell);
                foreach (Row tempRow in element.Rows)
                {
                    this.CalRemoveCell(leftCell, rightCell, tempCell, tempRow);
                }
                element.RefreshLayout(true);
            }
            selectedCells.Clear();
        }

        /// <summary>
        /// Cals the remove cell.
        /// </summary>
        /// <param name="leftCell">The left cell.</param>
        /// <param name="rightCell">The right cell.</param>
        /// <param name="tempCell">The temp cell.</param>
        /// <param name="row">The row.</param>
        private void CalRemoveCell(Cell leftCell, Cell rightCell, Cell tempCell, Row row)
        {
            // Scans right to left so removing a cell does not shift the indices still to be
            // visited, and skips cells wholly outside the bounding range.
            int indexI = row.Cells.Count - 1;
            for (; indexI >= 0; indexI--)
            {
                Cell tempCell2 = row.Cells[indexI];
                if (tempCell2.X + tempCell2.OrigWidth < leftCell.X || tempCell2.X > rightCell.X + rightCell.OrigWidth)
                {
                    continue;
                }
                // A cell lying inside the removed column is deleted. A cell containing the column
                // shrinks by its width; for a removed column at X 20, width 10, a cell at X 10,
                // width 30 becomes 20 wide. Cells overlapping only one side are trimmed by the
                // overlap.
                if (ContainsColumn(tempCell, tempCell2))
                {
                    row.Cells.Remove(tempCell2);
                }
                else if (ContainsColumn(tempCell2, tempCell))
                {
                    tempCell2.Width = tempCell2.Width - tempCell.Width;
                    tempCell2.OrigWidth = tempCell2.OrigWidth - tempCell.OrigWidth;
                }
                else if (CrossColumn(tempCell, tempCell2))
                {
                    tempCell2.Width = tempCell.X - tempCell2.X;
                    tempCell2.OrigWidth = tempCell.X - tempCell2.X;
                }
                else if (CrossColumn(tempCell2, tempCell))
                {
                    // Trims a cell that starts inside the removed column by the overlap; for a
                    // removed column at X 20, width 10, a cell at X 25, width 20 becomes 20 + 25 -
                    // 30 = 15.
                    tempCell2.Width = tempCell2.Width + tempCell2.X - (tempCell.X + tempCell.Width);
                    tempCell2.OrigWidth = tempCell2.OrigWidth + tempCell2.X - (tempCell.X + tempCell.OrigWidth);
                }
                else { }//重叠列
            }
        }

        /// <summary>
        /// Crosses the column.
        /// </summary>
        /// <param name="tempCell">The temp cell.</param>
        /// <param name="cell">The cell.</param>
        /// <returns></returns>
        private bool CrossColumn(Cell tempCell, Cell cell)
        {
            // True when the second cell starts left of the first and its right edge falls inside
            // the first, more than 0.01 mm past the first's left edge and before its right edge.
            return tempCell.X > cell.X && cell.X + cell.OrigWidth - 0.01 > tempCell.X &&
                cell.X + cell.OrigWidth < tempCell.X + tempCell.OrigWidth;
        }

        /// <summary>
        /// Contains the column.
        /// </summary>
        /// <param name="tempCell">The temp cell.</param>
        /// <param name="cell">The cell.</param>
        /// <returns></returns>
        private bool ContainsColumn(Cell tempCell, Cell cell)
        {
            // True when the second cell's horizontal extent lies inside the first's, with 0.1 mm
            // tolerance on each edge.
            return cell.X + 0.1 > tempCell.X && cell.X + cell.OrigWidth < tempCell.X + tempCell.OrigWidth + 0.1;
        }

        /// <summary>
        /// 设置单元格线条颜色
        /// </summary>
        /// <param name="colorStr">The color STR.</param>
        internal void SetCellBorderColor(string colorStr)
        {
            // The selection is split into groups, and each group is passed to the row of its first
            // cell, which applies the colour to those cells.
            List<List<Cell>> selectedCellsList = this.GroupSelectedCells();
            if (selectedCellsList == null) return;
            foreach (List<Cell> selectCells in selectedCellsList)
            {
                if (selectCells.Count > 0)
                    element.Rows[selectCells[0].RowIndex].SetCellBorderColor(selectCells, colorStr);
            }
        }

        /// <summary>
        /// 重设表格的线条
        /// </summary>
        internal void ReResetTableBorderLines(int index)
        {
            // Each line is removed before being inserted at the given index, because a child
            // cannot appear twice; SetTableBorderLine is applied on the way, so handlers and dash
            // style are refreshed on every render.
            Canvas parent = (Canvas)this.Parent;
            foreach (Line line in this.tableBorderLines)
            {
                parent.Children.Remove(line);
                this.SetTableBorderLine(line);
                parent.Children.Insert(index, line);
            }
        }

        /// <summary>
        /// Groups the selected cells.
        /// </summary>
        /// <returns></returns>
        private List<List<Cell>> GroupSelectedCells()
        {
            // Splits the selection, in its current order, into runs of consecutive entries whose
            // bottom row (RowIndex + RowSpan) is the same; a change of bottom row starts a new
            // run, and an empty selection returns null.
            if (selectedCells.Count == 0) return null;
            Cell firstCell = selectedCells[0];
            List<List<Cell>> selectedCellsList = new List<List<Cell>>();
            List<Cell> tempCellList = new List<Cell>();

            for (int i = 0; i < selectedCells.Count; i++)
            {
                if (firstCell.RowIndex + firstCell.RowSpan == selectedCells[i].RowIndex + selectedCells[i].RowSpan)
                {
                    if (firstCell.X + firstCell.OrigWidth < selectedCells[i].X + 0.1 || firstCell.X + firstCell.OrigWidth > selectedCells[i].X - 0.1)//位置相连
                    {
                        tempCellList.Add(selectedCells[i]);
                        firstCell = selectedCells[i];
                        continue;
                    }
                    //位置不相连 break
                }
                if (tempCellList.Count != 0)
                {
                    selectedCellsList.Add(tempCellList);
                }
                tempCellList = new List<Cell>();
                tempCellList.Add(selectedCells[i]);
                firstCell = selectedCells[i];
            }
            // The last run is added after the loop because only a change of bottom row flushes a
            // run inside it.
            selectedCellsList.Add(tempCellList);
            return selectedCellsList;
        }

        /// <summary>
        /// 设置单元格调线样式
        /// </summary>
        /// <param name="lineKind">The line kind.</param>
        internal void SetCellBorderStyle(LineKind lineKind)
        {
            List<List<Cell>> selectedCellsList = this.GroupSelectedCells();
            if (selectedCellsList == null) return;
            foreach (List<Cell> selectCells in selectedCellsList)
            {
                if (selectCells.Count > 0)
                    element.Rows[selectCells[0].RowIndex].SetCellBorderStyle(selectCells, lineKind);
            }
        }

        /// <summary>
        /// 设置单元格调线大小
        /// </summary>
        /// <param name="size">The size.</param>
        internal void SetCellBorderSize(int size)
        {
            List<List<Cell>> selectedCellsList = this.GroupSelectedCells();
            if (selectedCellsList == null) return;
            foreach (List<Cell> selectCells in selectedCellsList)
            {
                if (selectCells.Count > 0)
                    element.Rows[selectCells[0].RowIndex].SetCellBorderSize(selectCells, size);
            }
        }

        /// <summary>
        /// Sets the left border visible.
        /// </summary>
        /// <param name="isVisible">if set to <c>true</c> [is visible].</param>
        private void SetLeftBorderVisible(bool isVisible)
        {
            // Applies to every selected cell, inner cells included, unlike the centre-line setters
            // below, which touch only inner edges.
            foreach (Cell tempCell in selectedCells)
            {
                tempCell.LeftLineVisible = isVisible;
            }
        }

        /// <summary>
        /// Sets the top border visible.
        /// </summary>
        /// <param name="isVisible">if set to <c>true</c> [is visible].</param>
        private void SetTopBorderVisible(bool isVisible)
        {
            foreach (Cell tempCell in selectedCells)
            {
                tempCell.TopLineVisible = isVisible;
            }
        }

        /// <summary>
        /// Sets the right border visible.
        /// </summary>
        /// <param name="isVisible">if set to <c>true</c> [is visible].</param>
        private void SetRightBorderVisible(bool isVisible)
        {
            foreach (Cell tempCell in selectedCells)
            {
                tempCell.RightLineVisible = isVisible;
            }
        }

        /// <summary>
        /// Sets the bottom border visible.
        /// </summary>
        /// <param name="isVisible">if set to <c>true</c> [is visible].</param>
        private void SetBottomBorderVisible(bool isVisible)
        {
            foreach (Cell tempCell in selectedCells)
            {
                tempCell.BottomLineVisible = isVisible;
            }
        }

        /// <summary>
        /// 设置水平中线是否可见
        /// </summary>
        /// <param name="isVisible">if set to <c>true</c> [is visible].</param>
        internal void SetVCenterBorderVisible(bool isVisible)
        {
            // Sets only inner vertical lines: the cell's left edge must lie strictly inside the
            // selection's bounding box, and cells whose left neighbour is unselected are skipped
            // because that edge is an outer border.
            if (selectedCells == null || selectedCells.Count == 0) return;
            double[] pointArray = new double[4];
            pointArray = GetRec();
            foreach (Cell tempCell in selectedCells)
            {
                if (tempCell.X > pointArray[0] && tempCell.X < pointArray[1]
                    && tempCell.Y >= pointArray[2] && tempCell.Y + tempCell.Height <= pointArray[3])
                    if (!CheckIsLeftBorder(tempCell))
                        tempCell.LeftLineVisible = isVisible;
            }
        }

        /// <summary>
        /// 设置垂直中线是否可见.
        /// </summary>
        /// <param name="isVisible">if set to <c>true</c> [is visible].</param>
        internal void SetHCenterBorderVisible(bool isVisible)
        {
            // Sets only inner horizontal lines: the cell's top must lie strictly below the
            // selection's top, and cells with an unselected cell above them are skipped.
            if (selectedCells == null || selectedCells.Count == 0) return;
            double[] pointArray = new double[4];
            pointArray = GetRec();
            foreach (Cell tempCell in selectedCells)
            {
                if (tempCell.X >= pointArray[0] && tempCell.X + tempCell.OrigWidth <= pointArray[1]
                    && tempCell.Y > pointArray[2] && tempCell.Y < pointArray[3])
                    if (!CheckIsTopBorder(tempCell))
                        tempCell.TopLineVisible = isVisible;
            }
        }

        /// <summary>
        /// Checks the is top border.
        /// </summary>
        /// <param name="cell">The cell.</param>
        /// <returns></returns>
        private bool CheckIsTopBorder(Cell cell)
        {
            // Reads the row above the cell; callers pass only cells whose Y lies below the
            // selection's top edge. True when an unselected cell above lies within the cell's
            // horizontal extent.
            TableElement tableElement = this.ReportElement as TableElement;
            foreach (Cell topCell in tableElement.Rows[cell.RowIndex - 1].Cells)
            {
                if (topCell.X >= cell.X && topCell.X + topCell.OrigWidth <= cell.X + cell.OrigWidth
                    && !topCell.IsSelected) return true;
            }
            return false;
        }

        /// <summary>
        /// Checks the is left border.
        /// </summary>
        /// <param name="cell">The cell.</param>
        /// <returns></returns>
        private bool CheckIsLeftBorder(Cell cell)
        {
            // Compares by column index, not position: for each row the cell spans, it checks the
            // cell at ColumnIndex - 1 in that row, and one unselected neighbour makes the edge an
            // outer border.
            TableElement tableElement = this.ReportElement as TableElement;
            for (int i = 0; i < cell.RowSpan; i++)
            {
                int rowIndex = cell.RowIndex + i;
                if (!CheckCellIndexIsOut(rowIndex, cell.ColumnIndex - 1) && !tableElement.Rows[rowIndex].Cells[cell.ColumnIndex - 1].IsSelected)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Checks the cell index is out.
        /// </summary>
        /// <param name="rowIndex">Index of the row.</param>
        /// <param name="columnIndex">Index of the column.</param>
        /// <returns>
        ///     <c>true</c> if [is cell index is out] [the specified row index]; otherwise, <c>false</c>.
        /// </returns>
        private bool CheckCellIndexIsOut(int rowIndex, int columnIndex)
        {
            // Negative indices and indices beyond the table both count as outside.
            if (rowIndex < 0 || columnIndex < 0) return true;
            else if (element.Rows.Count > rowIndex && element.Rows[rowIndex].Cells.Count > columnIndex)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 得到垂直中线是否可见
        /// </summary>
        internal bool GetVCenterBorderVisible()
        {
            // Filters inner vertical edges exactly as the matching setter does; it returns false
            // when none qualify or their LeftLineVisible values differ, and otherwise returns the
            // shared value.
            if (selectedCells == null || selectedCells.Count == 0) return false;
            double[] pointArray = new double[4];
            pointArray = GetRec();
            IList<bool> visibleList = new List<bool>();
            foreach (Cell tempCell in selectedCells)
            {
                if (tempCell.X > pointArray[0] && tempCell.X < pointArray[1]
                    && tempCell.Y >= pointArray[2] && tempCell.Y + tempCell.Height <= pointArray[3])
                {
                    if (CheckIsLeftBorder(tempCell))
                    {
                        continue;
                    }
                    if (!visibleList.Contains(tempCell.LeftLineVisible) && visibleList.Count > 0)
                        return false;
                    visibleList.Add(tempCell.LeftLineVisible);
                }
            }
            if (visibleList.Count < 1) return false;
            return visibleList[0];
        }

        /// <summary>
        /// Gets the rec.
        /// </summary>
        /// <returns>选择块的(x,y)和宽高.</returns>
        /// x = halvePointArray[0]
        /// y = halvePointArray[2,
        /// width = halvePointArray[1] - halvePointArray[0];
        /// height = halvePointArray[3] - halvePointArray[2];
        private double[] GetRec()
        {
            // Requires a non-empty selection; returns the bounding box in millimetres as [left,
            // right, top, bottom], with cell widths taken from OrigWidth.
            double leftX = selectedCells[0].X;
            double rightX = leftX + selectedCells[0].OrigWidth;
            double topY = selectedCells[0].Y;
            double bottomY = topY + selectedCells[0].Height;
            foreach (Cell tempCell in selectedCells)
            {
                if (tempCell.X < leftX)
                    leftX = tempCell.X;
                if (tempCell.X + tempCell.OrigWidth > rightX)
                    rightX = tempCell.X + tempCell.OrigWidth;
                if (tempCell.Y < topY)
                    topY = tempCell.Y;
                if (tempCell.Y + tempCell.Height > bottomY)
                    bottomY = tempCell.Y + tempCell.Height;
            }
            double[] halvePointArray = { leftX, rightX, topY, bottomY };
            return halvePointArray;
        }

        /// <summary>
        /// 得到水平中线是否可见
        /// </summary>
        internal bool GetHCenterBorderVisible()
        {
            if (selectedCells == null || selectedCells.Count == 0)
                return false;
            double[] pointArray = new double[4];
            pointArray = GetRec();

            IList<bool> visibleList = new List<bool>();
            foreach (Cell tempCell in selectedCells)
            {
                if (tempCell.X >= pointArray[0] && tempCell.X + tempCell.OrigWidth <= pointArray[1]
                    && tempCell.Y > pointArray[2] && tempCell.Y < pointArray[3])
                {
                    if (CheckIsTopBorder(tempCell))
                    {
                        continue;
                    }
                    if (!visibleList.Contains(tempCell.TopLineVisible) && visibleList.Count > 0)
                        return false;
                    visibleList.Add(tempCell.TopLineVisible);
                }
            }
            if (visibleList.Count < 1) return false;
            return visibleList[0];
        }

        /// <summary>
        /// 得到单元格线条颜色
        /// </summary>
        internal string GetCellBorderColor()
        {
            // Returns the colour shared by all four sides of every selected cell, and "Black" when
            // nothing is selected or any side differs.
            if (selectedCells.Count < 1) return "Black";
            Cell[] selectCells = new Cell[selectedCells.Count];
            selectedCells.CopyTo(selectCells, 0);
            string borderColor = selectCells[0].LeftLineColor;
            foreach (Cell tempCell in selectedCells)
            {
                if (!borderColor.Equals(tempCell.LeftLineColor)
                    || !borderColor.Equals(tempCell.RightLineColor)
                    || !borderColor.Equals(tempCell.TopLineColor)
                    || !borderColor.Equals(tempCell.BottomLineColor))
                {
                    borderColor = "Black";
                    break;
                }
            }
            return borderColor;
        }

        /// <summary>
        /// 得到单元格线条样式
        /// </summary>
        internal LineKind GetCellBorderStyle()
        {
            // Same rule as the colour getter, with Solid as the fallback.
            if (selectedCells.Count < 1) return Elements.LineKind.Solid;
            Cell[] selectCells = new Cell[selectedCells.Count];
            selectedCells.CopyTo(selectCells, 0);
            LineKind lineKind = selectCells[0].LeftLineKind;
            foreach (Cell tempCell in selectedCells)
            {
                if (lineKind != tempCell.LeftLineKind
                    || lineKind != tempCell.RightLineKind
                    || lineKind != tempCell.TopLineKind
                    || lineKind != tempCell.BottomLineKind)
                {
                    lineKind = Elements.LineKind.Solid;
                    break;
                }
            }
            return lineKind;
        }

        /// <summary>
        /// 得到单元格线条大小
        /// </summary>
        internal int GetCellBorderSize()
        {
            // Same rule again, with a width of 1 as the fallback.
            if (selectedCells.Count < 1) return 1;
            Cell[] selectCells = new Cell[selectedCells.Count];
            selectedCells.CopyTo(selectCells, 0);
            int lineWidth = selectCells[0].LeftLineWidth;
            foreach (Cell tempCell in selectedCells)
            {
                if (lineWidth != tempCell.LeftLineWidth
                    || lineWidth != tempCell.RightLineWidth
                    || lineWidth != tempCell.TopLineWidth
                    || lineWidth != tempCell.BottomLineWidth)
                {
                    lineWidth = 1;
                    break;
                }
            }
            return lineWidth;
        }

        /// <summary>
        /// 得到单元格背景色
        /// </summary>
        internal string GetCellFillColor()
        {
            // Returns the BackColor shared by every selected cell, and "White" when nothing is
            // selected or any cell differs.
            if (selectedCells.Count < 1) return "White";
            Cell[] selectCells = new Cell[selectedCells.Count];
            selectedCells.CopyTo(selectCells, 0);
            string fillColor = selectCells[0].BackColor;
            foreach (Cell tempCell in selectedCells)
            {
                if (!fillColor.Equals(tempCell.BackColor)
                    || !fillColor.Equals(tempCell.BackColor)
                    || !fillColor.Equals(tempCell.BackColor)
                    || !fillColor.Equals(tempCell.BackColor))
                {
                    fillColor = "White";
                    break;
                }
            }
            return fillColor;
        }

        /// <summary>
        /// Gets the cell border visible.
        /// </summary>
        /// <returns></returns>
        internal Dictionary<int, bool> GetCellBorderVisible()
        {
            // Keys 0 to 3 are left, top, right and bottom; with no selection all four report
            // visible.
            Dictionary<int, bool> borderVisible = new Dictionary<int, bool>();
            if (selectedCells.Count < 1)
            {
                borderVisible.Add(0, true);
                borderVisible.Add(1, true);
                borderVisible.Add(2, true);
                borderVisible.Add(3, true);
                return borderVisible;
            }
            borderVisible.Add(0, this.GetLeftVisible());
            borderVisible.Add(1, this.GetTopVisible());
            borderVisible.Add(2, this.GetRightVisible());
            borderVisible.Add(3, this.GetBottomVisible());
            return borderVisible;
        }

        /// <summary>
        /// Gets the left visible.
        /// </summary>
        /// <returns></returns>
        private bool GetLeftVisible()
        {
            // Only cells on the selection's outer left edge are checked; the result is true only
            // when all of them have the line visible, so mixed values and all-hidden both give
            // false.
            List<Cell> leftSelectedCells = this.GetLeftSelectedCells();
            if (leftSelectedCells == null || leftSelectedCells.Count == 0) return true;
            bool visible = leftSelectedCells[0].LeftLineVisible;
            foreach (Cell tempCell in leftSelectedCells)
            {
                if (visible != tempCell.LeftLineVisible)
                {
                    visible = false;
                    break;
                }
            }
            return visible;
        }

        /// <summary>
        /// Gets the top visible.
        /// </summary>
        /// <returns></returns>
        private bool GetTopVisible()
        {
            List<Cell> topSelectedCells = this.GetTopSelectedCells();
            if (topSelectedCells == null || topSelectedCells.Count == 0) return true;
            bool visible = topSelectedCells[0].TopLineVisible;
            foreach (Cell tempCell in topSelectedCells)
            {
                if (visible != tempCell.TopLineVisible)
                {
                    visible = false;
                    break;
                }
            }
            return visible;
        }

        /// <summary>
        /// Gets the right visible.
        /// </summary>
        /// <returns></returns>
        private bool GetRightVisible()
        {
            List<Cell> rightSelectedCells = this.GetRightSelectedCells();
            if (rightSelectedCells == null || rightSelectedCells.Count == 0) return true;
            bool visible = rightSelectedCells[0].RightLineVisible;
            foreach (Cell tempCell in rightSelectedCells)
            {
                if (visible != tempCell.RightLineVisible)
                {
                    visible = false;
                    break;
                }
            }
            return visible;
        }

        /// <summary>
        /// Gets the bottom visible.
        /// </summary>
        /// <returns></returns>
        private bool GetBottomVisible()
        {
            List<Cell> bottomSelectedCells = this.GetBottomSelectedCells(this.selectedCells);
            if (bottomSelectedCells == null || bottomSelectedCells.Count == 0) return true;
            bool visible = bottomSelectedCells[0].BottomLineVisible;
            foreach (Cell tempCell in bottomSelectedCells)
            {
                if (visible != tempCell.BottomLineVisible)
                {
                    visible = false;
                    break;
                }
            }
            return visible;
        }

        /// <summary>
        /// 选中多个表格单元格
        /// </summary>
        /// <param name="mouseLeftDownPoint">按下时的坐标</param>
        /// <param name="mousePoint">抬起时的坐标</param>
        internal bool SelectTableCells(Point mouseLeftDownPoint, Point mousePoint)
        {
            // Rebuilds the selection from scratch, which is why both the list and the corner set
            // are cleared first.
            selectedControlCornerHashtable.Clear();
            selectedCells.Clear();
            Point leftUpPoint = new Point(Screen.MMToXPixie(element.X), Screen.MMToYPixie(element.Y));
            Point downRightPoint = new Point(Screen.MMToXPixie(element.X + element.Width),
                Screen.MMToYPixie(element.Y + element.ActualHeight(true)));
            // && binds tighter than ||, so this returns false when the table is already selected
            // and the point is over it, or when rubber-banding with a rectangle that misses the
            // table entirely.
            if (ReportElement.GetSelected(this) && this.MouseIsOverTableReport(this, mousePoint)
                || GetMouseState() == MouseState.DragRectangle
                && !this.JudgeTwoRectIsAcross(mouseLeftDownPoint, mousePoint, leftUpPoint, downRightPoint)) return false;
            TableElement originTableElement = (TableElement)this.ReportElement;
            bool isDash = false;
            for (int i = 0; i < originTableElement.Rows.Count; i++)
            {
                // Dash rows are never selected; once any cell has been selected, a dash row also
                // blocks selection in every later row.
                if (originTableElement.Rows[i].IsDashRow)
                {
                    if (selectedCells.Count != 0)
                        isDash = true;
                    continue;
                }
                for (int j = 0; j < originTableElement.Rows[i].Cells.Count; j++)
                {
                    Cell tempCell = originTableElement.Rows[i].Cells[j];
                    double X = Screen.MMToXPixie(tempCell.X);
                    double Y = Screen.MMToYPixie(tempCell.Y);
                    // Zero-sized cells start deselected.
                    if (tempCell.Width == 0.0 || tempCell.Height == 0.0)
                    {
                        tempCell.IsSelected = false;
                    }
                    // A cell is selected when it is visible and its pixel rectangle intersects the
                    // dragged rectangle; its corners go into the parity set used to decide whether
                    // a merge is possible.
                    if (tempCell.IsVisible &&
                        JudgeTwoRectIsAcross(mouseLeftDownPoint, mousePoint, new Point(X, Y),
                        new Point(X + Screen.MMToXPixie(tempCell.Width), Y + Screen.MMToYPixie(tempCell.Height))) && !isDash)
                    {
                        tempCell.IsSelected = true;
                        SaveSelectedControlPoints(tempCell, X, Y, selectedControlCornerHashtable);
                        selectedCells.Add(tempCell);
                    }
                    else
                    {
                        tempCell.IsSelected = false;
                    }
                    // A hidden cell takes the selected flag of the cell directly above with the
                    // same X and width; rows are processed top-down, so the flag passes down a
                    // whole span.
                    if (!tempCell.IsVisible)
                    {
                        foreach (Cell beforeCell in originTableElement.Rows[i - 1].Cells)
                        {
                            if (beforeCell.X == tempCell.X && beforeCell.OrigWidth == tempCell.OrigWidth && beforeCell.IsSelected)
                            {
                                tempCell.IsSelected = true;
                            }
                        }
                    }
                }
            }
            this.RenderControl();
            return true;
        }

        /// <summary>
        /// 拆分单元格
        /// </summary>
        /// <param name="rows">The rows.</param>
        /// <param name="columns">The columns.</param>
        internal bool SplitCell(int rows, int columns)
        {
            // Splits CurrentCell into a grid. A spanning cell may be split into at most RowSpan
            // rows; columns are split first and every clone from that step is collected, so the
            // row step leaves those cells' spans alone.
            selectedCells.Clear();
            Cell tableCell = ((TableElement)this.ReportElement).Rows[TableCurrentRowIndex].Cells[TableCurrentColumnIndex];
            if (tableCell.RowSpan != 1 && tableCell.RowSpan < rows)
            {
                Galbenia.Windows.Common.MessageBox.Show(string.Format("数字应该在{0}到{1}之间", 1, tableCell.RowSpan));
                return false;
            }
            List<Cell> affectedCell = new List<Cell>();
            // The row split runs only if the column split succeeded; SplitColumnCell throws for a
            // cell whose ColSpan is not 1.
            if (SplitColumnCell(tableCell, columns, affectedCell) && SplitRowCell(tableCell, rows, columns, affectedCell))
            {
                new AppendBandRowsHelper(element, Engine.Instance.Template.CurrentPage).Run();
                ((TableElement)this.ReportElement).RefreshLayout(true);
                this.RenderControl();
                return true;
            }
            return false;
        }

        /// <summary>
        /// 合并单元格
        /// </summary>
        /// <param name="topLeftRowIndex">The top left row index.</param>
        /// <param name="topLeftCellIndex">Index of the top left cell.</param>
        /// <param name="rightBottomRowIndex">Index of the right bottom row.</param>
        /// <param name="rightBottomCellIndex">Index of the right bottom cell.</param>
        public void UniteCell(int topLeftRowIndex, int topLeftCellIndex, int rightBottomRowIndex, int rightBottomCellIndex)
        {
            // Checks indices against the row and cell counts before any cell is read, and throws
            // with a message.
            if (element.Rows.Count < topLeftRowIndex || element.Rows.Count < rightBottomRowIndex)
                throw new Exception("指定的行数超出表格范围！");
            if (element.Rows[topLeftRowIndex].Cells.Count < topLeftCellIndex
                || element.Rows[rightBottomRowIndex].Cells.Count < rightBottomCellIndex)
                throw new Exception("指定的列数超出表格范围！");
            selectedCells.Clear();
            selectedControlCornerHashtable.Clear();
            Cell topLeftCell = element.Rows[topLeftRowIndex].Cells[topLeftCellIndex];
            Cell rightBottomCell = element.Rows[rightBottomRowIndex].Cells[rightBottomCellIndex];
            // In each row the first cell whose X reaches the top-left cell's X (within 0.1 mm)
            // starts the run, and cells are collected until one starts beyond the bottom-right
            // cell's right edge.
            for (int i = topLeftRowIndex; i <= rightBottomRowIndex; i++)
            {
                Row tempRow = element.Rows[i];
                bool IsBegin = true;
                for (int j = 0; j < tempRow.Cells.Count; j++)
                {
                    if (IsBegin)
                    {// 首先判断左端单元格
                        if (topLeftCell.X < tempRow.Cells[j].X + 0.1)
                        {// x相等即为第一个单元格的左侧x相等
                            selectedCells.Add(tempRow.Cells[j]);
                            IsBegin = false;
                        }
                    }
                    else
                    {   // 非左侧部分
                        if (rightBottomCell.X + rightBottomCell.OrigWidth + 0.1 > tempRow.Cells[j].X)
                        {
                            selectedCells.Add(tempRow.Cells[j]);
                        }
                        else { break; }

                    }
                }
            }
            foreach (Cell tempCell in selectedCells)
            {
                SaveSelectedControlPoints(tempCell, Screen.MMToXPixie(tempCell.X), Screen.MMToYPixie(tempCell.Y), selectedControlCornerHashtable);
            }
            // The corner parity set must leave exactly four corners, or the collected cells do not
            // form one rectangle and no merge is made.
            if (this.selectedControlCornerHashtable.Count != 4)
                throw new Exception("需要合并的单元格并不是一个矩形！");
            this.UniteCell();
        }

        /// <summary>
        /// 合并单元格
        /// </summary>
        internal void UniteCell()
        {
            // Merges into the first selected cell. In its row, other selected or enclosed cells
            // add their width to it and are removed. In later rows, cells aligned with its X
            // become hidden, cleared cells of its width, and all others are removed.
            if (selectedCells == null || selectedCells.Count <= 1) { return; }
            Cell leadCell = selectedCells[0];
            TableElement parent = element;
            Rect rectOfSelectCells = this.GetSelectCellsRect();
            int tempRowIndex = selectedCells[0].RowIndex;
            int selectCellRowSpan = 1;
            for (int i = selectedCells[0].RowIndex; i < parent.Rows.Count; i++)
            {
                for (int j = 0; j < parent.Rows[i].Cells.Count; j++)
                {

                    if (parent.Rows[i].Cells[j] == leadCell) continue;
                    if (parent.Rows[i].Cells[j].IsSelected || this.CheckCellIsInRect(parent.Rows[i].Cells[j], rectOfSelectCells))
                    {
                        if (tempRowIndex == i)
                        {// 从所选择的表格区域开始的第一行，进行左右比较，看是否需要合并在第一行中
                            leadCell.OrigWidth += parent.Rows[i].Cells[j].OrigWidth;
                            parent.Rows[i].Cells.RemoveAt(j);
                            j--;
                        }
                        else
                        {
                            if (leadCell.X > parent.Rows[i].Cells[j].X + 0.01
                                || leadCell.X < parent.Rows[i].Cells[j].X - 0.01)
                            {
                                parent.Rows[i].Cells.RemoveAt(j);
                                j--;
                            }
                            else
                            {
                                parent.Rows[i].Cells[j].OrigWidth = leadCell.OrigWidth;
                                parent.Rows[i].Cells[j].IsVisible = false;
                                parent.Rows[i].Cells[j].Clear();
                            }
                        }
                        // Tracks how many rows the merged area covers. For a 2x2 block of equal
                        // cells starting at row 0, the last touched cell in row 1 has RowSpan 1,
                        // giving 1 - 0 + 1 = 2.
                        selectCellRowSpan = i - tempRowIndex + parent.Rows[i].Cells[j].RowSpan;
                    }
                }
            }
            selectedCells.Clear();
            selectedCells.Add(leadCell);
            leadCell.ColSpan = 1;
            // The selection is reduced to the merged cell before RemoveMoreRows collapses rows
            // that are now wholly hidden and sets its final RowSpan.
            this.RemoveMoreRows(leadCell, parent, selectCellRowSpan);
            this.RenderControl();
        }

        /// <summary>
        /// Checks the cell is in rect.
        /// </summary>
        /// <param name="cell">The cell.</param>
        /// <param name="rect">The rect.</param>
        /// <returns></returns>
        private bool CheckCellIsInRect(Cell cell, Rect rect)
        {
            // Containment is exact, with no tolerance; the cell's width is OrigWidth.
            if (cell.X >= rect.X && cell.X + cell.OrigWidth <= rect.X + rect.Width
                && cell.Y >= rect.Y && cell.Y + cell.Height <= rect.Y + rect.Height) return true;
            return false;
        }

        /// <summary>
        /// Gets the select cells rect.
        /// </summary>
        /// <returns></returns>
        private Rect GetSelectCellsRect()
        {
            // The rectangle is anchored at the first selected cell's X and Y rather than the
            // minimum over all cells, and grows to the farthest right and bottom edge; an empty
            // selection gives a zero-sized rectangle at the origin.
            Rect rect = new Rect();
            if (selectedCells.Count == 0) return rect;
            rect.X = selectedCells[0].X;
            rect.Y = selectedCells[0].Y;
            foreach (Cell cell in selectedCells)
            {
                rect.Width = Math.Max(rect.Width, cell.X + cell.OrigWidth - selectedCells[0].X);
                rect.Height = Math.Max(rect.Height, cell.Height + cell.Y - selectedCells[0].Y);
            }
            return rect;
        }


        /// <summary>
        /// 插入列
        /// </summary>
        /// <param name="isRight">if set to <c>true</c> [is right].</param>
        internal void InsertColumnInTable(bool isRight)
        {
            // CellXSort orders by descending X, so the first entry has the greatest X and the last
            // the smallest.
            if (selectedCells.Count < 1) return;
            selectedCells.Sort(CellXSort);
            if (isRight) this.RightInsertColumn();
            else this.LeftIndertColumn();

            // After inserting, the table is refitted to the printable width: page width divided by
            // the page column count minus the left margin for split-column reports, otherwise page
            // width minus both margins.
            double width = 0.0;
            PageSettings page = Engine.Instance.Template.PageSettings;
            if (Engine.Instance.Template.ReportKind == ReportKind.DetailSpliteColumnReport)
                width = page.RealPageWidth / page.PageColumns - page.MarginLeft;
            else
                width = page.RealPageWidth - page.MarginLeft - page.MarginRight;
            element.RefreshLayoutByTableWidth(width, false);
            this.RenderControl();
        }

        /// <summary>
        /// 光标位置插入列
        /// </summary>
        private void RightInsertColumn()
        {
            //因为选中的单元格是按X排序的所以第一个是最左边的单元格
            Cell leftCell = selectedCells[0];
            // Works row by row from the right edge of the first sorted cell: if that edge is at or
            // past the row's last cell, a cell is appended; otherwise a cell is inserted before
            // the cell starting at that edge.
            foreach (Row row in element.Rows)
            {
                bool isInsert = false;//是否插入了单元格
                //当所选中的最左边的单元格右边的X大于这一行中最右边单元格的X则在这一行的最后插入新的单元格
                Cell lastCell = row.Cells[row.Cells.Count - 1];
                if (leftCell.X + leftCell.OrigWidth + 0.1 > lastCell.X + lastCell.OrigWidth)
                {
                    this.InsertCell(row, row.Cells.Count);
                    isInsert = true;
                }
                if (isInsert) continue;
                for (int i = 0; i < row.Cells.Count; i++)
                {
                    Cell tempCell = row.Cells[i];
                    //当所选中的最左边的单元格右边的X等于这一行中单元格的X则在这一行当前的单元格处插入新的单元格
                    if (tempCell.X + 0.1 > leftCell.X + leftCell.OrigWidth && tempCell.X - 0.1 < leftCell.X + leftCell.OrigWidth)
                    {
                        this.InsertCell(row, i);
                        isInsert = true;
                    }
                        //判断当当前的X大于选择最左边的单元格的X并小于他的宽，则说明这个单元格被切断则进行宽的修改不用插入
                    else if (leftCell.X + leftCell.OrigWidth > tempCell.X && leftCell.X + leftCell.OrigWidth + 0.1 < tempCell.X + tempCell.OrigWidth)
                    {
                        tempCell.Width = tempCell.Width + leftCell.Width;
                        tempCell.OrigWidth = tempCell.OrigWidth + leftCell.OrigWidth;
                        isInsert = true;
                    }
                    if (isInsert) break;
                }
                if (isInsert) continue;
            }
        }

        /// <summary>
        /// 从前向后插入
        /// </summary>
        private void LeftIndertColumn()
        {
            // Works from the left edge of the last sorted cell: a row gets a new cell before the
            // cell starting at that X, or its straddling cell is widened; rows with neither are
            // left unchanged.
            Cell rightCell = selectedCells[selectedCells.Count - 1];
            foreach (Row row in element.Rows)
            {
                bool isInsert = false;//是否插入了单元格
                for (int i = 0; i < row.Cells.Count; i++)
                {
                    Cell tempCell = row.Cells[i];
                    //如果当前的X等于所有选中的最右边的单元格的X则在当前的单元格处插入新的单元格
                    if (tempCell.X + 0.1 > rightCell.X && tempCell.X - 0.1 < rightCell.X)
                    {
                        this.InsertCell(row, i);
                        isInsert = true;
                    }
                        //判断当当前的X大于选择最右边的单元格的X并小于他的宽，则说明这个单元格被切断则进行宽的修改不用插入
                    else if (rightCell.X > tempCell.X && rightCell.X + 0.1 < tempCell.X + tempCell.OrigWidth)
                    {
                        tempCell.Width = tempCell.Width + rightCell.Width;
                        tempCell.OrigWidth = tempCell.OrigWidth + rightCell.OrigWidth;
                        isInsert = true;
                    }
                    if (isInsert) break;
                }
                if (isInsert) continue;//如果已经插入则不用插入了
            }
        }

        /// <summary>
        /// 插入单元格
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="index">The index.</param>
        private void InsertCell(Row row, int index)
        {
            // New cells take CurrentCell's width, so they match the cell the menu was opened on.
            Cell newCell = new Cell();
            newCell.Width = newCell.OrigWidth = this.CurrentCell.OrigWidth;
            row.Cells.Insert(index, newCell);
        }

        /// <summary>
        /// 插入行
        /// </summary>
        /// <param name="isBlow">if set to <c>true</c> [is blow].</param>
        internal void InsertRowInTable(bool isBlow)
        {
            // CellYSort orders by descending Y, so the first entry is the lowest cell and the last
            // the highest.
            if (selectedCells.Count < 1) return;
            selectedCells.Sort(CellYSort);
            //插入行方式
            if (isBlow) BlowInsertRow();
            else AboveInsertRow();

            this.Height += Screen.MMToYPixie(5);
            //约束表格高度
            Band bandDetail = Engine.Instance.Template.CurrentPage.Bands[BandKind.PageDetail];
            double areaTop = bandDetail.Y;
            double areaHeight = bandDetail.Height;
            element.ChangeTableHeightByBands(areaTop, areaHeight);
            this.RenderControl();
        }

        /// <summary>
        /// 向上插入
        /// </summary>
        private void AboveInsertRow()
        {
            // The highest selected cell's row is the insertion point. For each other cell in that
            // row the nearest visible same-column owner above is found. An owner starting at that
            // row is skipped, because the new row goes above it; an owner starting higher with
            // RowSpan > 1 grows by one, because the new row falls inside its span.
            Cell firstCell = selectedCells[selectedCells.Count - 1];
            //由选中的单元格插列
            foreach (Cell tempCell in firstCell.Row.Cells)
            {
                if (firstCell == tempCell) continue;
                bool IsInsert = false;
                for (int indexI = tempCell.RowIndex; indexI >= 0; indexI--)
                {
                    IsInsert = false;
                    //对于每个要插入的列遍历每一行并将符合条件的进行插入
                    foreach (Cell tempCell2 in element.Rows[indexI].Cells)
                    {
                        if (IsSameColumn(tempCell, tempCell2))
                        {
                            if (!tempCell2.IsVisible)//类似与跨单元的影子单元格
                            {
                                break;
                            }
                            IsInsert = true;//因为在一行中符合条件的单元格只有一个所以标记下
                            if (firstCell.Y + 0.01 > tempCell2.Y && firstCell.Y - 0.01 < tempCell2.Y) continue;//直接插入
                            if (tempCell2.RowSpan > 1) tempCell2.RowSpan += 1;//对于与插入行的在上方的行数不一致的进行RowSpan处理
                            break;
                        }
                    }
                    if (IsInsert)
                    {//如果在一行中找到这个条件的单元格 则跳出所有行的循环
                        break;
                    }
                }
            }
            element.Height += Screen.MMToYPixie(5);
            element.Rows.InsertAbove(firstCell.RowIndex, new Row());
        }

        /// <summary>
        /// 向下插入
        /// </summary>
        private void BlowInsertRow()
        {
            // The lowest selected cell is the reference. Owners whose bottom edge matches its
            // bottom edge keep their span, other spanning owners grow by one, and the new row goes
            // after the reference cell's last spanned row; a cell at row 3 with RowSpan 2 gets a
            // new row after row 4.
            Cell firstCell = selectedCells[0];
            foreach (Cell tempCell in firstCell.Row.Cells)
            {
                if (firstCell == tempCell) continue;
                bool IsInsert = false;
                for (int indexI = tempCell.RowIndex; indexI >= 0; indexI--)
                {
                    IsInsert = false;
                    foreach (Cell tempCell2 in element.Rows[indexI].Cells)
                    {
                        if (IsSameColumn(tempCell, tempCell2))
                        {
                            if (!tempCell2.IsVisible)
                            {
                                break;
                            }
                            IsInsert = true;
                            if (firstCell.Y + firstCell.Height + 0.01 > tempCell2.Y + tempCell2.Height &&
                                firstCell.Y + firstCell.Height - 0.01 < tempCell2.Y + tempCell2.Height) continue;
                            if (tempCell2.RowSpan > 1) tempCell2.RowSpan += 1;
                            break;
                        }
                    }
                    if (IsInsert)
                    {
                        break;
                    }
                }
            }
            element.Height += Screen.MMToYPixie(5);
            element.Rows.InsertBlow(firstCell.RowIndex + firstCell.RowSpan - 1, new Row());
        }

        /// <summary>
        /// 设置选中的表格单元格属性
        /// </summary>
        /// <param name="backColor">Color of the back.</param>
        /// <returns></returns>
        internal bool SetSelectedCellBackColor(string backColor)
        {
            // Returns false with no selection. SetBackColor also clears each cell's IsSelected
            // flag, but the list itself is kept.
            if (this.selectedCells.Count < 1)
            {
                return false;
            }

            this.SetBackColor(backColor);
            this.RenderControl();
            return true;
        }

        /// <summary>
        /// 清除
        /// </summary>
        internal void Clear()
        {
            // Removes the border lines at indices 1 to 3 (right, bottom and left) from the parent,
            // which must be a Canvas.
            Canvas parent = (Canvas)this.Parent;
            for (int i = 1; i < 4; i++)
            {
                parent.Children.Remove(this.tableBorderLines[i]);
            }
        }

        /// <summary>
        /// 得到表单元格的总个数
        /// </summary>
        private int GetTableCellAmount()
        {
            // Counts only visible cells, matching what select-all adds, so IsNotSelectAll can
            // become false.
            int sum = 0;
            for (int i = 0; i < element.Rows.Count; i++)
            {
                for (int j = 0; j < element.Rows[i].Cells.Count; j++)
                {
                    if (element.Rows[i].Cells[j].IsVisible) sum++;
                }
            }
            return sum;
        }

        /// <summary>
        /// Sets the mouse style by cell left and top.
        /// </summary>
        /// <param name="cell">The cell.</param>
        /// <param name="mousePoint">The mouse point.</param>
        /// <param name="rowIndex">Index of the row.</param>
        /// <param name="ColumnIndex">Index of the column.</param>
        /// <returns></returns>
        private bool SetMouseStyleByCellLeftAndTop(Cell cell, Point mousePoint, int rowIndex, int ColumnIndex)
        {
            // Tests a 2-pixel band around the cell's left edge, within its row, and around its top
            // edge; the top test runs second, so at a corner the row line wins.
            bool returnValue = false;
            double leftX = Screen.MMToXPixie(cell.X);
            double y = Screen.MMToYPixie(cell.Y);
            if (mousePoint.X <= leftX + 2 && mousePoint.X >= leftX - 2 && this.IsMouseInRow(mousePoint, element.Rows[rowIndex]))
            {
                this.Cursor = System.Windows.Input.Cursors.SizeWE;
                returnValue = true;
                leadDragedCell.IsY = true;
            }
            // The top edge of the table's first row is excluded, because dragging it would move
            // the table rather than a row boundary.
            if (mousePoint.Y <= y + 2 && mousePoint.Y >= y - 2 && cell.Y != element.Y
                && element.Rows[rowIndex].Cells[ColumnIndex].IsVisible &&
                mousePoint.X >= leftX && mousePoint.X <= Screen.MMToXPixie(cell.X + cell.OrigWidth))
            {
                this.Cursor = System.Windows.Input.Cursors.SizeNS;
                returnValue = true;
                leadDragedCell.IsY = false;
            }
            // A top edge is the bottom of the row above, hence rowIndex - 1 for row lines. The
            // lead cell's indices are written even when nothing matched, and IsAllowDragLine
            // records whether a line was found.
            leadDragedCell.RowIndex = leadDragedCell.IsY ? rowIndex : rowIndex - 1;
            leadDragedCell.ColumnIndex = ColumnIndex;
            leadDragedCell.IsRightAndBottom = false;
            leadDragedCell.IsAllowDragLine = returnValue;
            return returnValue;
        }

        /// <summary>
        /// Sets the mouse style by cell right and bottom.
        /// 当选中的单元格为右边的时候
        /// </summary>
        /// <param name="cell">The cell.</param>
        /// <param name="mousePoint">The mouse point.</param>
        /// <param name="rowIndex">Index of the row.</param>
        /// <param name="ColumnIndex">Index of the column.</param>
        /// <returns></returns>
        private bool SetMouseStyleByCellRightAndBottom(Cell cell, Point mousePoint, int rowIndex, int ColumnIndex)
        {
            // Applies only to the last cell of a row. A phantom cell is built whose left and top
            // edges sit 101.6 / Dpi millimetres inside the real right and bottom edges, and the
            // left-and-top test is reused on it.
            Cell tempCell = new Cell();
            tempCell.RowSpan = cell.RowSpan;
            tempCell.X = cell.X + cell.OrigWidth - 101.6 / Screen.Dpi.Width;
            tempCell.Y = cell.Y + cell.Height - 101.6 / Screen.Dpi.Height;
            bool returnValue;
            if (!(element.Rows[rowIndex].Cells.Count - 1 == ColumnIndex)) return false;
            returnValue = this.SetMouseStyleByCellLeftAndTop(tempCell, mousePoint, rowIndex, ColumnIndex);
            if (returnValue)
            {
                leadDragedCell.IsRightAndBottom = true;
                leadDragedCell.IsAllowDragLine = true;
            }
            // For a row line the left-and-top test stored rowIndex - 1; adding one points back at
            // this row, whose bottom edge is being dragged.
            if (!leadDragedCell.IsY)//Y向不考虑 增加格点底部和右边显示
            {
                leadDragedCell.RowIndex += 1;
            }
            return returnValue;
        }

        /// <summary>
        /// 拖动状态时的相应
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        private void MoveDragLine(Canvas parent, MouseEventArgs e)
        {
            // Moves the guide line by the pointer's motion since the last accepted point; a step
            // that breaks a bound is ignored and leaves the anchor unchanged.
            double tX;
            double t1, t2;
            int posionV;
            Band detailBand;
            if (this.Cursor == Cursors.SizeNS)
            {
                // For a row line the new Y must stay at least 4 pixels below the row's top, so the
                // row cannot collapse to nothing.
                tX = e.GetPosition(parent).Y - dragMouseLeftDown.Y;
                tX = dragLine.Y1 + tX;
                //左边界
                t1 = 0;
                if (!(element.Rows.Count > this.leadDragedCell.RowIndex)) return;
                t1 = Screen.MMToYPixie(element.Rows[this.leadDragedCell.RowIndex].Y) + 4;
                if (tX < t1) { return; };
                // 右边界
                t2 = 0;
                // The rows below must still fit: their total height (in millimetres) is subtracted
                // from the detail band's bottom to give the lowest allowed Y.
                for (posionV = leadDragedCell.RowIndex + 1; posionV < element.Rows.Count; posionV++)
                {
                    t2 += element.Rows[posionV].Height;
                }
                detailBand = Engine.Instance.Template.CurrentPage.Bands[BandKind.PageDetail];
                if (tX >= Screen.MMToYPixie(detailBand.Y + detailBand.Height - t2))
                {
                    return;
                }
                if (!this.JudgeNSMoveArea()) { return; }
                dragLine.Y1 = tX;
                dragLine.Y2 = dragLine.Y1;
                dragMouseLeftDown = e.GetPosition(parent);
            }
            if (this.Cursor == Cursors.SizeWE)
            {
                // For a column line, the element supplies how far the line may move left and right
                // in millimetres; the bounds are shrunk by 4 pixels, and the lower bound is kept
                // in rightBorderHeight and the upper one in leftBorderHeight.
                tX = e.GetPosition(parent).X - dragMouseLeftDown.X;
                tX = dragLine.X1 + tX;
                Cell tempCell = element.Rows[leadDragedCell.RowIndex].Cells[leadDragedCell.ColumnIndex];
                //左右边界
                double rightBorderHeight = 0, leftBorderHeight = 0;
                element.CalculateDragMoveSpace(ref rightBorderHeight, ref leftBorderHeight, ref leadDragedCell);
                rightBorderHeight = Screen.MMToXPixie(tempCell.X - rightBorderHeight) + 4;
                leftBorderHeight = Screen.MMToXPixie(tempCell.X + leftBorderHeight) - 4;
                //如果相对于的单元格在行的最左边，则左侧的为0
                if (leadDragedCell.ColumnIndex == 0)
                {
                    rightBorderHeight = 0;
                }
                // When dragging a right edge, the line may not cross the cell's own left edge plus
                // 4 pixels.
                if (leadDragedCell.IsRightAndBottom)
                {
                    //如果相对于的单元格是在选择的最右或下方，则左侧的就直接设为选择的最左或上方的位置
                    rightBorderHeight = Screen.MMToYPixie(tempCell.X) + 4;
                }
                // The right edge of a row's last cell may go as far as the canvas width divided by
                // the page column count.
                if (leadDragedCell.ColumnIndex == element.Rows[leadDragedCell.RowIndex].Cells.Count - 1 && leadDragedCell.IsRightAndBottom)
                {
                    leftBorderHeight = parent.Width / Engine.Instance.Template.PageSettings.PageColumns;
                }
                if (tX <= rightBorderHeight || tX >= leftBorderHeight) { return; }
                dragLine.X1 = tX;
                dragLine.X2 = dragLine.X1;
                dragMouseLeftDown = e.GetPosition(parent);
            }
        }

        /// <summary>
        /// 为true的时候表示，接下来的移动是起作用的（鼠标位置被限制在表格的Y轴区域内）
        /// 为false的时候，不进行移动图形的绘制
        /// </summary>
        /// <returns></returns>
        private bool JudgeNSMoveArea()
        {
            //上下边界
            double bottomHeight = 0;
            // Returns false when the control's Y is already at or below the band bottom minus the
            // heights of the rows after the lead row.
            for (int i = leadDragedCell.RowIndex + 1; i < element.Rows.Count; i++)
            {
                bottomHeight += element.Rows[i].Height;
            }
            Band detailBand = Engine.Instance.Template.CurrentPage.Bands[BandKind.PageDetail];
            if (this.Y >= Screen.MMToYPixie(detailBand.Y + detailBand.Height - bottomHeight))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 通过改变格子的大小实现改变整个表格的大小
        /// </summary>
        private void RefreshCellsWidth()
        {
            // Applies only to column lines. With no selection, the element moves the single line;
            // with a selection, the selected cells touching the line decide whether one line or
            // one line per merged row is moved.
            if (!this.leadDragedCell.IsY)
            {
                return;
            }
            if (selectedCells.Count > 0)
            {
                //是否已找到选中的单元格
                bool leadCellIsSelected = false;
                IList<Cell> changeWidthCells = new List<Cell>();
                //得到所有需要更改宽度的单元格
                leadCellIsSelected = this.GetChangeWidthCells(leadCellIsSelected, changeWidthCells);
                //改变的单元格最左边是否是边缘单元格
                bool changecellIsAtLeft = false;
                foreach (Cell tempChangeCell in changeWidthCells)
                {
                    // The multi-row path is used only when one of those cells covers the lead row,
                    // directly or through its span, and the lead cell is not in the first column.
                    if (tempChangeCell.RowIndex == leadDragedCell.RowIndex
                        || tempChangeCell.RowIndex < leadDragedCell.RowIndex
                        && tempChangeCell.RowIndex + tempChangeCell.RowSpan - 1 >= leadDragedCell.RowIndex)
                    {

                        changecellIsAtLeft = true;
                        break;
                    }
                }
                if (!changecellIsAtLeft || leadDragedCell.ColumnIndex == 0)
                    element.DragLineToRefreshCellsWidth(false, dragLine.X1, Screen.Dpi.Width, ref this.leadDragedCell);
                else //当左边为边缘，右侧为最右侧的时候为合并的单元格
                {
                    IList<LeadDrogedCell> tempDragedCells = new List<LeadDrogedCell>();
                    // The whole drag is dropped when the selected cells cannot carry the line on
                    // their own; otherwise every collected row moves its line to the same X.
                    if (!CanChangeCellWidth(leadCellIsSelected, changeWidthCells, tempDragedCells)) return;
                    for (int i = 0; i < tempDragedCells.Count; i++)
                    {
                        LeadDrogedCell tempDragedCell = tempDragedCells[i];
                        element.DragLineToRefreshCellsWidth(true, dragLine.X1, Screen.Dpi.Width, ref tempDragedCell);
                    }
                }
            }
            else
                element.DragLineToRefreshCellsWidth(false, dragLine.X1, Screen.Dpi.Width, ref this.leadDragedCell);
        }

        /// <summary>
        /// Gets the change width cells.
        /// </summary>
        /// <param name="leadCellIsSelected">if set to <c>true</c> [lead cell is selected].</param>
        /// <param name="changeWidthCells">The change width cells.</param>
        /// <returns></returns>
        private bool GetChangeWidthCells(bool leadCellIsSelected, IList<Cell> changeWidthCells)
        {
            // Collects the selected cells with an edge, left or right (Width-based, 0.1 mm
            // tolerance), on the lead cell's X; leadCellIsSelected is passed by value, so the
            // result comes back only as the return value.
            Cell leadCell = element.Rows[leadDragedCell.RowIndex].Cells[leadDragedCell.ColumnIndex];//所在的单元格
            int tempRowIndex;
            foreach (Cell tempCell in selectedCells)
            {
                //找到一个符合条件的单元格
                if (tempCell.X + tempCell.Width + 0.1 >= leadCell.X && tempCell.X + tempCell.Width - 0.1 <= leadCell.X ||
                    tempCell.X - 0.1 <= leadCell.X && tempCell.X + 0.1 >= leadCell.X)
                {
                    changeWidthCells.Add(tempCell);
                    if (leadCellIsSelected) continue;
                    for (tempRowIndex = tempCell.RowIndex; tempRowIndex >= 0; tempRowIndex--)
                    {
                        foreach (Cell tempCell2 in element.Rows[tempRowIndex].Cells)
                        {
                            // Searches upward for a visible cell starting exactly at the lead X
                            // that is the same cell as the collected one, which means the lead
                            // cell itself is selected.
                            if (tempCell2.IsVisible && tempCell2.X == leadCell.X)
                            {
                                if (tempCell.RowIndex == tempCell2.RowIndex && tempCell.ColumnIndex == tempCell2.ColumnIndex)
                                {
                                    leadCellIsSelected = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return leadCellIsSelected;
        }

        /// <summary>
        /// Determines whether this instance [can change cell width].
        /// Need Shorting by x
        /// </summary>
        /// <param name="leadCellIsSelected">if set to <c>true</c> [lead cell is selected].</param>
        /// <param name="changeWidthCells">The change width cells.</param>
        /// <param name="tempDragedCells">The temp draged cells.</param>
        /// <returns></returns>
        private bool CanChangeCellWidth(bool leadCellIsSelected, IList<Cell> changeWidthCells, IList<LeadDrogedCell> tempDragedCells)
        {
            // Splits the touching cells by side of the line. When all of them are on one side, the
            // drag is refused if the neighbouring cells on the other side span more rows, because
            // moving the line would also reshape unselected rows.
            double x = element.Rows[leadDragedCell.RowIndex].Cells[leadDragedCell.ColumnIndex].X;
            IList<Cell> leftCells = new List<Cell>();
            IList<Cell> rightCells = new List<Cell>();
            foreach (Cell tempCell in changeWidthCells)
            {
                if (tempCell.X < x) leftCells.Add(tempCell);
                else rightCells.Add(tempCell);
            }
            int selectedChangeRowCount = GetCellsRowSpan(changeWidthCells);
            IList<Cell> otherSideChangeCells = new List<Cell>();
            if (leftCells.Count == 0) otherSideChangeCells = this.GetOtherSideChangeCells(rightCells, true);
            else if (rightCells.Count == 0) otherSideChangeCells = this.GetOtherSideChangeCells(leftCells, false);
            int otherSideChangeRowCount = GetCellsRowSpan(otherSideChangeCells);
            if (otherSideChangeRowCount > selectedChangeRowCount) return false;
            if (leftCells.Count != 0 && rightCells.Count != 0)
            {
                if (!this.IsContainsOtherSideCells(leftCells, rightCells)) return false;
            }
            // Once the drag is allowed, each touching cell adds one lead entry for every row it
            // spans.
            for (int i = 0; i < changeWidthCells.Count; i++)
            {
                this.AddMergedCell(leadCellIsSelected, tempDragedCells, changeWidthCells[i]);
            }
            return true;
        }

        /// <summary>
        /// Determines whether [is contains other side cells] [the specified left cells].
        /// Need shorting by Y
        /// </summary>
        /// <param name="leftCells">The left cells.</param>
        /// <param name="rightCells">The right cells.</param>
        /// <returns></returns>
        private bool IsContainsOtherSideCells(IList<Cell> leftCells, IList<Cell> rightCells)
        {
            // Compares each side's top and summed height: the side that starts no lower and is at
            // least as tall is taken as the outer one, and the row-span total of the left cells
            // must not be smaller than that of the cells across from it.
            bool IsContains = false;
            double leftCellY = leftCells[0].Y;
            double leftCellsHeight = 0.0;
            foreach (Cell tempChangeCell in leftCells)
            {
                leftCellY = Math.Min(tempChangeCell.Y, leftCellY);
                leftCellsHeight += tempChangeCell.Height;
            }
            double rightCellsY = rightCells[0].Y;
            double rightCellsHeight = 0.0;
            foreach (Cell tempOtherCell in rightCells)
            {
                rightCellsY = Math.Min(tempOtherCell.Y, rightCellsY);
                rightCellsHeight += tempOtherCell.Height;
            }
            if (leftCellY - 0.1 < rightCellsY && leftCellsHeight + 0.1 > rightCellsHeight)
            {
                IList<Cell> otherSideChangeCells = this.GetOtherSideChangeCells(leftCells, false);
                if (!(GetCellsRowSpan(leftCells) < GetCellsRowSpan(otherSideChangeCells))) IsContains = true;
            }
            else if (rightCellsY - 0.1 < leftCellY && rightCellsHeight + 0.1 > leftCellsHeight)
            {
                IList<Cell> otherSideChangeCells = this.GetOtherSideChangeCells(rightCells, true);
                if (!(GetCellsRowSpan(leftCells) < GetCellsRowSpan(otherSideChangeCells))) IsContains = true;
            }
            return IsContains;
        }

        /// <summary>
        /// Gets the cells row span.
        /// </summary>
        /// <param name="cells">The cells.</param>
        /// <returns></returns>
        private static int GetCellsRowSpan(IList<Cell> cells)
        {
            // Sums the RowSpan values, so the same cell listed twice counts twice.
            int rowSpan = 0;
            foreach (Cell tempCell in cells)
            {
                rowSpan += tempCell.RowSpan;
            }
            return rowSpan;
        }

        /// <summary>
        /// Gets the other side change cells.
        /// </summary>
        /// <param name="selectedChangeCells">The selected change cells.</param>
        /// <param name="isRight">if set to <c>true</c> [is right].</param>
        /// <returns></returns>
        private IList<Cell> GetOtherSideChangeCells(IList<Cell> selectedChangeCells, bool isRight)
        {
            // With isRight true it finds, in each spanned row, the cell whose right edge meets the
            // selected cell's left edge; with false, the cell starting at its right edge.
            IList<Cell> otherSideChangeCells = new List<Cell>();
            foreach (Cell tempSelectedCell in selectedChangeCells)
            {
                for (int i = 0; i < tempSelectedCell.RowSpan; i++)
                {
                    foreach (Cell tempOtherCell in element.Rows[tempSelectedCell.RowIndex + i].Cells)
                    {
                        bool isBeforeCell = isRight ? IsBeforeCell(tempSelectedCell, tempOtherCell) : IsBeforeCell(tempOtherCell, tempSelectedCell);
                        if (!isBeforeCell)
                        {
                            continue;
                        }
                        else
                        {
                            // A hidden neighbour is resolved to the visible owner of its span by
                            // searching the rows above; each cell is listed once.
                            if (tempOtherCell.IsVisible)
                            {
                                if (!otherSideChangeCells.Contains(tempOtherCell)) otherSideChangeCells.Add(tempOtherCell);
                                break;
                            }
                            else
                            {
                                for (int j = tempSelectedCell.RowIndex - 1; j >= 0; j--)
                                {
                                    Cell cell = element.Rows[j].CalcInSpanAreaCell(tempOtherCell);
                                    if (cell != null && cell.IsVisible)
                                    {
                                        if (!otherSideChangeCells.Contains(cell)) otherSideChangeCells.Add(cell);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return otherSideChangeCells;
        }

        /// <summary>
        /// Determines whether [is before cell] [the specified cell1].
        /// </summary>
        /// <param name="cell1">The cell1.</param>
        /// <param name="cell2">The cell2.</param>
        /// <returns>
        ///     <c>true</c> if [is before cell] [the specified cell1]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsBeforeCell(Cell cell1, Cell cell2)
        {
            // True when cell2's right edge meets cell1's left edge within 0.1 mm, which makes
            // cell2 the immediate left neighbour.
            bool isBefore = cell2.X + cell2.OrigWidth + 0.1 > cell1.X && cell2.X + cell2.OrigWidth - 0.1 < cell1.X;
            return isBefore;
        }

        /// <summary>
        /// Adds the merged cell.
        /// </summary>
        /// <param name="leadCellIsSelected">if set to <c>true</c> [lead cell is selected].</param>
        /// <param name="leadDragedCells">The lead draged cells.</param>
        /// <param name="changeCell">The change cell.</param>
        private void AddMergedCell(bool leadCellIsSelected, IList<LeadDrogedCell> leadDragedCells, Cell changeCell)
        {
            // In every row the changed cell spans, each cell starting at the lead X (within 0.1
            // mm) becomes a lead entry; Contains uses LeadDrogedCell's own equality to skip
            // entries already listed.
            double x = element.Rows[leadDragedCell.RowIndex].Cells[leadDragedCell.ColumnIndex].X;
            for (int i = 0; i < changeCell.RowSpan; i++)
            {
                foreach (Cell tempOtherCell in element.Rows[changeCell.RowIndex + i].Cells)
                {
                    if (tempOtherCell.X + 0.1 >= x && tempOtherCell.X - 0.1 <= x)
                    {
                        LeadDrogedCell tempLeadDragedCell = this.CreateLeadDrogedCell(tempOtherCell);
                        if (leadDragedCells.Contains(tempLeadDragedCell))
                        {
                            continue;
                        }
                        leadDragedCells.Add(tempLeadDragedCell);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the lead droged cell.
        /// </summary>
        /// <param name="changeCell">The change cell.</param>
        /// <returns></returns>
        private LeadDrogedCell CreateLeadDrogedCell(Cell changeCell)
        {
            // Keeps the current lead's column index and right-edge flag but takes the row from the
            // given cell, so the same drag can be applied to each row in turn.
            return new LeadDrogedCell()
            {
                ColumnIndex = leadDragedCell.ColumnIndex,
                RowIndex = changeCell.RowIndex,
                IsRightAndBottom = leadDragedCell.IsRightAndBottom
            };
        }

        /// <summary>
        /// 改变行高
        /// </summary>
        private void RefreshCellsHeigth()
        {
            // Applies only to row lines; after the element changes row heights, the control's
            // height is synced, falling back to ActualHeight when the stored Height is negative.
            if (this.leadDragedCell.IsY) return;
            element.DragLineToRefreshCellHeight(dragLine.Y1, Screen.Dpi.Height, ref this.leadDragedCell);

            if (element.Height < 0)
            {
                this.Height = Screen.MMToYPixie(element.ActualHeight()) + 1;
            }
            else
            {
                this.Height = Screen.MMToYPixie(element.Height) + 1;
            }
        }

        /// <summary>
        /// 根据鼠标的移动改变
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        /// <param name="parent">The parent.</param>
        private void SetCursorStyleByMove(MouseEventArgs e, Canvas parent)
        {
            // Finds the first cell edge under the pointer, row by row; only the first dash row is
            // tested, and later dash rows are skipped.
            Point point = e.GetPosition(parent);
            bool setFirstDashTag = true;//设置表格时虚线部分只产生一次响应
            for (int indexI = 0; indexI < element.Rows.Count; indexI++)//遍历每一行
            {
                if (element.Rows[indexI].IsDashRow)
                {
                    if (!setFirstDashTag) continue;
                    setFirstDashTag = false;
                }
                int indexJ = 0;
                for (indexJ = 0; indexJ < element.Rows[indexI].Cells.Count; indexJ++)
                {
                    if (SetMouseStyleByCellLeftAndTop(element.Rows[indexI].Cells[indexJ], e.GetPosition(parent), indexI, indexJ))
                    {
                        break;
                    }
                }
                // When the inner loop broke early, an edge was found and the row scan stops;
                // otherwise indexJ is moved back to the last cell so its right and bottom edges
                // can be tested.
                if (indexJ < element.Rows[indexI].Cells.Count) { break; }
                indexJ--;
                if (indexJ >= 0 && this.IsMouseInCell(point, element.Rows[indexI].Cells[indexJ])
                    && SetMouseStyleByCellRightAndBottom(element.Rows[indexI].Cells[indexJ], point, indexI, indexJ)) break;
            }
            // If no cell edge matched, a 4-pixel band above the table's bottom edge lets the last
            // row be resized from below, except when the last row is a dash row.
            if (this.Cursor == System.Windows.Input.Cursors.Arrow)
            {
                //当点击末行的边界时候，实现改变表格高度
                if (element.Rows[element.Rows.Count - 1].IsDashRow) return;
                if (Screen.MMToYPixie(element.Y + element.ActualHeight(true)) > point.Y
                    && Screen.MMToYPixie(element.Y + element.ActualHeight(true)) - 4 < point.Y
                    && Screen.MMToYPixie(element.X) < point.X
                    && Screen.MMToYPixie(element.X + element.Width) > point.X)
                {
                    this.Cursor = System.Windows.Input.Cursors.SizeNS;
                    this.leadDragedCell.IsY = false;
                    this.leadDragedCell.RowIndex = element.Rows.Count - 1;
                    this.leadDragedCell.IsRightAndBottom = true;
                    this.leadDragedCell.IsAllowDragLine = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Determines whether [is mouse in cell] [the specified mouse point].
        /// </summary>
        /// <param name="mousePoint">The mouse point.</param>
        /// <param name="cell">The cell.</param>
        /// <returns>
        ///     <c>true</c> if [is mouse in cell] [the specified mouse point]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsMouseInCell(Point mousePoint, Cell cell)
        {
            // Inclusive bounds using OrigHeight and OrigWidth; hidden cells never match.
            return Screen.MMToYPixie(cell.Y) <= mousePoint.Y
                && Screen.MMToYPixie(cell.Y + cell.OrigHeight) >= mousePoint.Y
                && Screen.MMToYPixie(cell.X) <= mousePoint.X
                && Screen.MMToYPixie(cell.X + cell.OrigWidth) >= mousePoint.X && (cell.IsVisible);
        }

        /// <summary>
        /// Determines whether [is mouse in row] [the specified mouse point].
        /// </summary>
        /// <param name="mousePoint">The mouse point.</param>
        /// <param name="row">The row.</param>
        /// <returns>
        ///     <c>true</c> if [is mouse in row] [the specified mouse point]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsMouseInRow(Point mousePoint, Row row)
        {
            // Inclusive test of the pointer's Y against the row's top and bottom in pixels.
            return mousePoint.Y >= Screen.MMToYPixie(row.Y) && mousePoint.Y <= Screen.MMToYPixie(row.Y + row.Height);
        }

        /// <summary>
        /// Sets the table is selected.
        /// </summary>
        /// <param name="IsSelected">if set to <c>true</c> [is selected].</param>
        private void SetTableIsSelected(bool IsSelected)
        {
            // Exits early when nothing would change: selecting a table whose cells are already all
            // selected, or deselecting one already deselected with an empty list.
            if (ReportElement.GetSelected(this).CompareTo(IsSelected) == 0)
            {
                if (!(IsNotSelectAll || !IsSelected)) return;
                if (!IsSelected && selectedCells.Count == 0) return;
            }
            selectedCells.Clear();
            foreach (Row row in element.Rows)
            {
                // Dash rows are skipped; hidden cells get the flag but are not listed, so the list
                // holds only visible cells.
                if (row.IsDashRow) continue;
                foreach (Cell cell in row.Cells)
                {
                    if (IsSelected && cell.IsVisible) selectedCells.Add(cell);
                    cell.IsSelected = IsSelected;
                }
            }
            ReportElement.SetSelected(this, IsSelected);
            this.RenderControl();
        }

        /// <summary>
        /// Sets the cell no select.
        /// </summary>
        private void SetCellNoSelect()
        {
            // Does nothing while the cursor shows a resize arrow, so pressing on a grid line keeps
            // the selection for the drag.
            if (this.Cursor == System.Windows.Input.Cursors.SizeNS || this.Cursor == System.Windows.Input.Cursors.SizeWE) return;
            // Cells stay flagged only when the table is selected and every visible cell is listed;
            // otherwise all flags are cleared.
            bool tp = !IsNotSelectAll && ReportElement.GetSelected(this);
            foreach (Row row in element.Rows)
            {
                foreach (Cell cell in row.Cells)
                {
                    cell.IsSelected = tp;
                }
            }
            // With the arrow cursor and a hit cell, the selection becomes just that cell.
            if (this.Cursor == System.Windows.Input.Cursors.Arrow && tableCurrentColumnIndex != -1)
            {
                selectedCells.Clear();
                selectedCells.Add(element.Rows[tableCurrentRowIndex].Cells[tableCurrentColumnIndex]);
                element.Rows[tableCurrentRowIndex].Cells[tableCurrentColumnIndex].IsSelected = true;
            }
            this.RenderControl();
            if (GetMouseState() == MouseState.SelectTable)
            {
                canvas.Children.Add(border);
            }
        }

        /// <summary>
        /// Removes the more rows.
        /// </summary>
        /// <param name="cell">The cell.</param>
        /// <param name="tableElement">The table element.</param>
        /// <param name="rowspan">The rowspan.</param>
        private void RemoveMoreRows(Cell cell, TableElement tableElement, int rowspan)
        {
            // 判定是否合并当前行
            double height = 0;
            // Scans bottom-up. Each wholly hidden row lowers the merged cell's span, and its
            // height is added to the next row up that still has a visible cell; for RowSpan 2 with
            // row 1 hidden, the span becomes 1 and row 0 absorbs row 1's height.
            List<int> lRow = new List<int>();
            int y = element.Rows.Count - 1;
            for (; y >= 0; y--)
            {
                // 可以合并的行:如果整行为不可见且有影子列，整行的列都为影子列
                if (element.Rows[y].IsAllCellHide())
                {
                    rowspan--; // 目标rowspan - 1
                    height += element.Rows[y].Height; // 记录高度 用于调整目标行的高度
                    lRow.Add(y); // 记录可以合并的行索引
                }
                else
                {
                    element.Rows[y].SetAllCellOrgHeight(height);
                    height = 0;
                }
            }
            // Every other visible spanning cell loses one row of span for each of its rows that is
            // about to be removed.
            for (y = 0; y < element.Rows.Count; y++)
            {
                for (int x = 0; x < element.Rows[y].Cells.Count; x++)
                {
                    if (!element.Rows[y].Cells[x].IsVisible || element.Rows[y].Cells[x].RowSpan == 1) continue;
                    int rw = element.Rows[y].Cells[x].RowSpan;
                    for (int j = y; j < rw + y; j++)
                    {
                        if (lRow.Contains(j))
                        {
                            element.Rows[y].Cells[x].RowSpan -= 1;
                        }
                    }
                }
            }
            // 合并行
            for (y = 0; y < lRow.Count; y++)
            {
                element.Rows.RemoveAt(lRow[y]);
            }
            cell.RowSpan = rowspan;
            // The current indices are updated to the merged cell, whose position may have changed.
            tableCurrentRowIndex = cell.RowIndex;
            tableCurrentColumnIndex = cell.ColumnIndex;
        }

        /// <summary>
        /// Checks the row cell is same row span.
        /// </summary>
        /// <param name="cell">The cell.</param>
        /// <param name="tableElement">The table element.</param>
        /// <param name="startY">The start Y.</param>
        /// <returns></returns>
        private bool CheckRowCellIsSameRowSpan(Cell cell, TableElement tableElement, int startY)
        {
            // True when every cell in the row except the given one has the same RowSpan and that
            // span is greater than 1.
            bool isSameSpan = true;
            Cell tempCell = tableElement.Rows[startY].Cells[0];

            for (int j = 0; j < tableElement.Rows[startY].Cells.Count; j++)
            {
                if (tableElement.Rows[startY].Cells[j] == cell)
                {
                    continue;
                }
                if (tempCell == cell)
                {
                    tempCell = tableElement.Rows[startY].Cells[j];
                }
                if (tempCell.RowSpan != tableElement.Rows[startY].Cells[j].RowSpan || tempCell.RowSpan == 1)
                {
                    isSameSpan = false;
                    break;
                }
                tempCell = tableElement.Rows[startY].Cells[j];
            }

            return isSameSpan;
        }
        #region IBorderProperty
        /// <summary>
        /// Sets the back color.
        /// </summary>
        /// <param name="value">The value.</param>
        protected override void SetBackColor(string value)
        {
            // Selected cells also lose their IsSelected flag here, so the new colour is not hidden
            // under selection highlighting.
            foreach (var cell in selectedCells)
            {
                cell.BackColor = value;
                cell.IsSelected = false;
            }
        }
        /// <summary>
        /// Gets the color of the back.
        /// </summary>
        /// <returns></returns>
        protected override string GetBackColor()
        {
            // Returns null when the selected cells disagree, and reads the table element itself
            // when nothing is selected.
            return GetValueFormPropertyName("BackColor");
        }
        /// <summary>
        /// Sets the color of the text.
        /// </summary>
        /// <param name="value">The value.</param>
        protected override void SetTextColor(string value)
        {
            // Text, font and alignment setters write the same named property on every selected
            // cell by reflection.
            SetValueByPropertyName("TextColor", value);
        }

        protected override string GetTextColor()
        {
            return GetValueFormPropertyName("TextColor");
        }
        /// <summary>
        /// Sets the border font.
        /// </summary>
        /// <param name="value">The value.</param>
        protected override void SetBorderFont(bool value)
        {
            SetValueByPropertyName("BoldFont", value);
        }

        protected override bool? GetBorderFont()
        {
            var result = GetValueFormPropertyName("BoldFont");
            // Null means mixed values across the selection; otherwise the shared text is parsed
            // back to bool.
            return result == null ? null : (bool?)Convert.ToBoolean(result);
        }
        /// <summary>
        /// Sets the name of the font.
        /// </summary>
        /// <param name="value">The value.</param>
        protected override void SetFontName(string value)
        {
            SetValueByPropertyName("FontName", value);
        }

        protected override string GetFontName()
        {
            return GetValueFormPropertyName("FontName");
        }
        /// <summary>
        /// Sets the size of the font.
        /// </summary>
        /// <param name="value">The value.</param>
        protected override void SetFontSize(double value)
        {
            SetValueByPropertyName("FontSize", value);
        }

        protected override double? GetFontSize()
        {
            var result = GetValueFormPropertyName("FontSize");
            // Null means mixed values; otherwise the shared text is parsed back to double.
            return result == null ? null : (double?)Convert.ToDouble(result);
        }
        /// <summary>
        /// Sets the italic font.
        /// </summary>
        /// <param name="value">if set to <c>true</c> [value].</param>
        protected override void SetItalicFont(bool value)
        {
            SetValueByPropertyName("ItalicFont", value);
        }
        protected override bool? GetItalicFont()
        {
            var result = GetValueFormPropertyName("ItalicFont");
            return result == null ? null : (bool?)Convert.ToBoolean(result);
        }
        /// <summary>
        /// Sets the underline font.
        /// </summary>
        /// <param name="value">if set to <c>true</c> [value].</param>
        protected override void SetUnderlineFont(bool value)
        {
            SetValueByPropertyName("UnderlineFont", value);
        }
        protected override bool? GetUnderlineFont()
        {
            var result = GetValueFormPropertyName("UnderlineFont");
            return result == null ? null : (bool?)Convert.ToBoolean(result);
        }
        /// <summary>
        /// Null or empty means mixed or unset and gives Stretch; TryParse does not throw, and
        /// leaves the value at its default, Left, when the text does not parse.
        /// </summary>
        protected override System.Windows.HorizontalAlignment GetTextHAlign()
        {
            var result = GetValueFormPropertyName("TextHAlign");
            if (string.IsNullOrEmpty(result)) { return HorizontalAlignment.Stretch; }
            try
            {
                HorizontalAlignment alignment;
                Enum.TryParse(result, out alignment);
                return alignment;
            }
            catch { return System.Windows.HorizontalAlignment.Left; }
        }
        protected override void SetTextHAlign(System.Windows.HorizontalAlignment align)
        {
            SetValueByPropertyName("TextHAlign", align);
        }

        /// <summary>
        /// Null or empty gives Stretch; unparsable text leaves the enum default, Top.
        /// </summary>
        protected override System.Windows.VerticalAlignment GetTextVAlign()
        {
            var result = GetValueFormPropertyName("TextVAlign");
            if (string.IsNullOrEmpty(result)) { return VerticalAlignment.Stretch; }
            try
            {
                VerticalAlignment alignment;
                Enum.TryParse(result, out alignment);
                return alignment;
            }
            catch { return System.Windows.VerticalAlignment.Center; }
        }
        protected override void SetTextVAlign(System.Windows.VerticalAlignment align)
        {
            SetValueByPropertyName("TextVAlign", align);
        }
        protected override void SetWordWrap(bool wrap)
        {
            SetValueByPropertyName("WordWrap", wrap);
        }
        /// <summary>
        /// Mixed values count as no wrapping.
        /// </summary>
        protected override bool GetWordWrap()
        {
            var result = GetValueFormPropertyName("WordWrap");
            return result != null && Convert.ToBoolean(result);
        }
        /// <summary>
        /// Sets the value by name of the property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="obj">The obj.</param>
        private void SetValueByPropertyName(string propertyName, object obj)
        {
            // Type.GetProperty returns null for an unknown name, so the name must exist on Cell,
            // and obj must fit the property's type, or SetValue fails.
            foreach (Cell cell in selectedCells)
            {
                cell.GetType().GetProperty(propertyName).SetValue(cell, obj, null);
            }
        }
        /// <summary>
        /// Gets the value by name of the property.
        /// </summary>
        /// <returns></returns>
        private string GetValueFormPropertyName(string propertyName)
        {
            // Values are compared as strings; the first difference returns null.
            if (selectedCells.Count == 0) return GetPropertyValue(element, propertyName);
            string t = GetPropertyValue(selectedCells[0], propertyName);
            foreach (Cell cell in selectedCells)
            {
                if (t != GetPropertyValue(cell, propertyName))
                {
                    t = null; break;
                }
            }
            return t;
        }
        /// <summary>
        /// Gets the property value.
        /// </summary>
        /// <returns></returns>
        private string GetPropertyValue(object obj, string propertyName)
        {
            // Values are converted with ToString, so the getters parse them back into their real
            // types.
            object value = obj.GetType().GetProperty(propertyName).GetValue(obj, null);
            return value == null ? null : value.ToString();
        }

        /// <summary>
        /// 判定两个单元格所在列是否交叉重叠
        /// </summary>
        private bool JudgeCellInCellColumn(Point oneLeftTopPoint, Point oneRightBottomPoint,
            Point twoLeftTopPoint, Point twoRightBottomPoint)
        {
            // Checks only X for horizontal overlap. All comparisons are strict, so spans that
            // merely touch, and spans that are identical, both return false.
            if (//第一个的左端点在第二个的内部
                oneLeftTopPoint.X > twoLeftTopPoint.X && oneLeftTopPoint.X < twoRightBottomPoint.X) { return true; }
            if (//第一个的右端点在第二个的内部
                oneLeftTopPoint.X < twoLeftTopPoint.X && oneRightBottomPoint.X > twoLeftTopPoint.X) { return true; }
            if (//第一个的宽大于第二个的宽
                oneLeftTopPoint.X < twoLeftTopPoint.X && twoRightBottomPoint.X < oneRightBottomPoint.X) { return true; }
            if (//第二个的宽大于第一个的宽
                oneLeftTopPoint.X > twoLeftTopPoint.X && twoRightBottomPoint.X > oneRightBottomPoint.X) { return true; }
            return false;

        }
        #endregion

        /// <summary>
        /// Sets the cell row span when remove column.
        /// </summary>
        /// <param name="cell">The cell.</param>
        /// <param name="isRemoveDisplay">if set to <c>true</c> [is remove display].</param>
        /// <param name="tp">The tp.</param>
        private static void SetCellRowSpanWhenRemoveColumn(Cell cell, bool isRemoveDisplay, int tp)
        {
            // When the flag is set the span becomes 1; otherwise a positive count tp gives a span
            // of tp + 1, and zero or less leaves it unchanged.
            if (isRemoveDisplay)
            {
                cell.RowSpan = 1;
            }
            else
            {
                if (tp > 0)
                {
                    cell.RowSpan = tp + 1;
                }
            }
        }

        /// <summary>
        /// 保存点击选中骨架时记录的起始坐标与终点坐标
        /// </summary>
        /// <param name="_cell">The _cell.</param>
        /// <param name="cellX">The cell X.</param>
        /// <param name="cellY">The cell Y.</param>
        /// <param name="selectedControlCornerHashtable">The selected control corner hashtable.</param>
        private void SaveSelectedControlPoints(Cell _cell, double cellX, double cellY, Hashtable selectedControlCornerHashtable)
        {
            // Hidden cells add no corners, so a merged area counts once through its visible owner.
            if (!_cell.IsVisible) return;
            double cellWidth = Screen.MMToXPixie(_cell.Width);
            double cellHeight = Screen.MMToYPixie(_cell.Height);

            CheckItemIsInHashtable(cellX, cellY, selectedControlCornerHashtable);
            CheckItemIsInHashtable(cellX + cellWidth, cellY, selectedControlCornerHashtable);
            CheckItemIsInHashtable(cellX, cellY + cellHeight, selectedControlCornerHashtable);
            CheckItemIsInHashtable(cellX + cellWidth, cellY + cellHeight, selectedControlCornerHashtable);
        }

        /// <summary>
        /// Checks the item is in hashtable.
        /// </summary>
        /// <param name="cellX">The cell X.</param>
        /// <param name="cellY">The cell Y.</param>
        /// <param name="selectedControlCornerHashtable">The selected control corner hashtable.</param>
        private void CheckItemIsInHashtable(double cellX, double cellY, Hashtable selectedControlCornerHashtable)
        {
            // Coordinates are rounded to 11 decimals so that the same corner reached from
            // neighbouring cells yields one key; each visit toggles the key in or out.
            string key = Math.Round(cellX, 11) + "/" + Math.Round(cellY, 11);
            if (selectedControlCornerHashtable.ContainsKey(key))
            {
                selectedControlCornerHashtable.Remove(key);
            }
            else
            {
                selectedControlCornerHashtable.Add(key, "");
            }
        }

        /// <summary>
        /// Judges the two rect is across.
        /// </summary>
        /// <param name="oneLeftTopPoint">矩形一的左上角顶点</param>
        /// <param name="oneRightBottomPoint">矩形一的右下角顶点</param>
        /// <param name="twoLeftTopPoint">矩形二的左上角顶点</param>
        /// <param name="twoRightBottomPoint">矩形二的右下角顶点</param>
        /// <returns></returns>
        private bool JudgeTwoRectIsAcross(Point oneLeftTopPoint, Point oneRightBottomPoint,
            Point twoLeftTopPoint, Point twoRightBottomPoint)
        {
            // The first rectangle is normalised from two opposite points, so a drag in any
            // direction works. Rect.Intersect gives Rect.Empty only when the rectangles do not
            // meet; rectangles that merely touch give a zero-width result, which counts as
            // crossing.
            double pmX = 0;
            double pmY = 0;
            if (oneRightBottomPoint.X > oneLeftTopPoint.X)
            {
                pmX = oneLeftTopPoint.X;
            }
            else pmX = oneRightBottomPoint.X;
            if (oneRightBottomPoint.Y > oneLeftTopPoint.Y)
            {
                pmY = oneLeftTopPoint.Y;
            }
            else pmY = oneRightBottomPoint.Y;
            Rect rect = new Rect(pmX, pmY, Math.Abs(oneLeftTopPoint.X - oneRightBottomPoint.X),
                Math.Abs(oneLeftTopPoint.Y - oneRightBottomPoint.Y));
            Rect rect2 = new Rect(twoLeftTopPoint.X, twoLeftTopPoint.Y,
                Math.Abs(twoLeftTopPoint.X - twoRightBottomPoint.X),
                Math.Abs(twoLeftTopPoint.Y - twoRightBottomPoint.Y));
            rect.Intersect(rect2);
            return (rect != Rect.Empty);

        }

        /// <summary>
        /// Mouse the is over table report.
        /// </summary>
        /// <param name="tableControl">The table control.</param>
        /// <param name="mousePoint">The mouse point.</param>
        /// <returns></returns>
        private bool MouseIsOverTableReport(TableControl tableControl, Point mousePoint)
        {
            // Strict comparisons, so a point exactly on the outline is outside; height comes from
            // ActualHeight().
            TableElement _tableElement = (TableElement)tableControl.ReportElement;
            // 判断鼠标框是否在表格内部
            if (Screen.MMToYPixie(_tableElement.Y) < mousePoint.Y
                && Screen.MMToYPixie(_tableElement.Y + _tableElement.ActualHeight()) > mousePoint.Y
                && Screen.MMToYPixie(_tableElement.X) < mousePoint.X
                && Screen.MMToYPixie(_tableElement.X + _tableElement.Width) > mousePoint.X)
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Splits the column cell.
        /// </summary>
        /// <param name="tableCell">The table cell.</param>
        /// <param name="columns">The columns.</param>
        /// <param name="i">The i.</param>
        /// <returns></returns>
        private bool SplitColumnCell(Cell tableCell, int columns, List<Cell> affectedCell)
        {
            // Forwards with the flag set to true.
            return SplitColumnCell(tableCell, columns, affectedCell, true);
        }

        /// <summary>
        /// Splits the column cell.
        /// </summary>
        /// <param name="tableCell">The table cell.</param>
        /// <param name="columns">The columns.</param>
        /// <param name="i">The i.</param>
        /// <param name="IsRemoveDisplay">if set to <c>true</c> [is remove display].</param>
        private bool SplitColumnCell(Cell tableCell, int columns, List<Cell> affectedCell, bool visible)
        {
            // The split cell is always recorded as affected. Splitting into 0 or 1 columns changes
            // nothing, and a cell spanning columns is refused with an exception.
            TableElement _tableElement = (TableElement)this.ReportElement;
            affectedCell.Add(tableCell);
            if (tableCell.ColSpan != 1) throw new Exception("当前单元格跨列不符合要求！");
            if (columns == 1 || columns == 0) return true;
            double metrixWidth = tableCell.Width;
            tableCell.Width = tableCell.Width / columns;
            // 获得选中行中的单元格的rowSpan值，该值用于相应的行中添加选中行中
            // 同一列的的单元格，例如选择的第二行中的第一个单元格的rowSpan值为3，
            // 则会在第四行中添加一个单元格，该单元格的width属性等于第二行中的
            // 第一个单元格的width属性
            int tp = tableCell.RowSpan;
            // In each row the cell spans, the cell at that column gets the remaining span (tp - i)
            // and columns - 1 clones inserted after it.
            for (int i = 0; i < tp; i++)
            {
                Cell cell = _tableElement.Rows[this.TableCurrentRowIndex + i].CalcInSpanAreaCell(tableCell);
                cell.RowSpan = tp - i;
                // 插入列
                this.InsertCell(cell, columns, this.TableCurrentRowIndex + i, affectedCell, tableCell.Width);

            }

            // The original cell keeps whatever width is left, so the total is preserved: 30 mm
            // split three ways gives clones of 10 mm and an original of 30 - 2 × 10 = 10 mm.
            tableCell.OrigWidth = metrixWidth - (columns - 1) * (tableCell.Width);
            tableCell.Width = tableCell.OrigWidth;
            tableCell.ColSpan = 1;

            return true;
        }

        /// <summary>
        /// Splits the row cell.
        /// </summary>
        /// <param name="tableCell">The table cell.</param>
        /// <param name="rows">The rows.</param>
        /// <param name="columns">The columns.</param>
        private bool SplitRowCell(Cell tableCell, int rows, int columns, List<Cell> affectedCell)
        {
            // Splitting into 0 or 1 rows changes nothing; otherwise the current row keeps the
            // height left after rows - 1 equal slices.
            if (rows == 0 || rows == 1) return true;
            double rowHeight = tableCell.Height / rows;
            TableElement tableElement = (TableElement)this.ReportElement;
            Row currentRow = tableElement.Rows[this.TableCurrentRowIndex];
            currentRow.Height = tableCell.Height - (rows - 1) * rowHeight;
            for (int i = 0; i < currentRow.Cells.Count; i++)
            {
                // For a spanning cell, OrigHeight is the row height divided by RowSpan / rows,
                // using integer division on the spans.
                currentRow.Cells[i].OrigHeight = tableCell.RowSpan > 1 ? currentRow.Height / (tableCell.RowSpan / rows) : currentRow.Height;
            }
            Row temp;
            //增加相应的行数，由于是直接相临的行数默认为一行
            if (tableCell.RowSpan == 1)
            {
                // Each new row is inserted directly after the current row, so the copies stack
                // under it; cells in the current row that were not split get their span extended
                // by rows - 1 so they cover the new rows.
                for (int i = 0; i < rows - 1; i++)
                {
                    temp = CreateNewRow(rowHeight, tableElement, currentRow);
                    tableElement.Rows.Insert(this.TableCurrentRowIndex + 1, temp);
                }
                for (int i = 0; i < currentRow.Cells.Count; i++)
                {
                    if (!affectedCell.Contains(currentRow.Cells[i]))
                    {
                        this.SetStrideRowCellRowSpan(tableElement, TableCurrentRowIndex - 1, currentRow.Cells[i], rows);
                    }
                }
            }
            else
            {
                // For a cell spanning several rows no rows are added: the span is cut into blocks
                // of RowSpan / rows. For RowSpan 4 and rows 2, the rows at offsets 2 and 0 each
                // give the split columns RowSpan 2.
                int tempRowSpan = tableCell.RowSpan / rows;
                int selfCloseRowSpan = tableCell.RowSpan;
                Cell tempCell = currentRow.Cells[this.TableCurrentColumnIndex];
                for (int i = 0; i < affectedCell.Count; i++)
                {
                    for (int j = selfCloseRowSpan - tempRowSpan; j >= 0; j -= tempRowSpan)
                    {
                        temp = tableElement.Rows[j + this.TableCurrentRowIndex];
                        foreach (Cell tempCell2 in temp.Cells)
                        {
                            if (!IsSameColumn(tempCell2, tempCell))
                                continue;
                            for (int z = 0; z < columns; z++)
                            {
                                temp.Cells[tempCell2.ColumnIndex + z].RowSpan = tempRowSpan;
                            }
                            break;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Creates the new row.
        /// </summary>
        /// <param name="tpRowHeight">Height of the tp row.</param>
        /// <param name="tableElement">The table element.</param>
        /// <param name="_currentRow">The _current row.</param>
        /// <returns></returns>
        private static Row CreateNewRow(double tpRowHeight, TableElement tableElement, Row _currentRow)
        {
            // Copies the current row's structure, then clears text, field binding and colours and
            // sets span and heights, so the new row is blank but has the same cells.
            Row temp = new Row(_currentRow);
            for (int i = 0; i < temp.Cells.Count; i++)
            {
                temp.Cells[i].Text = string.Empty;
                temp.Cells[i].BackColor = "white";
                temp.Cells[i].TextColor = "black";
                temp.Cells[i].CellKind = CellKind.Default;
                temp.Cells[i].FieldKind = FieldKind.None;
                temp.Cells[i].RowSpan = 1;
                temp.Cells[i].FieldKind = FieldKind.None;
                temp.Cells[i].OrigHeight = tpRowHeight;
                temp.Cells[i].Height = tpRowHeight;
            }
            temp.TableElement = tableElement;
            temp.Height = tpRowHeight;
            return temp;
        }

        /// <summary>
        /// Inserts the cell.
        /// </summary>
        /// <param name="tableCell">The table cell.</param>
        /// <param name="columns">The columns.</param>
        /// <param name="rowIndex">Index of the row.</param>
        /// <param name="affectedCell">The affected cell.</param>
        /// <param name="cellOrgWidth">Width of the cell org.</param>
        private void InsertCell(Cell tableCell, int columns, int rowIndex, List<Cell> affectedCell, double cellOrgWidth)
        {
            // Clones are placed side by side after the cell, at X + width × (j + 1), and inserted
            // at the same column index in every row; only clones in the current row are tracked as
            // affected.
            if (tableCell == null) { return; }
            TableElement _tableElement = (TableElement)this.ReportElement;
            for (int j = 0; j < columns - 1; j++)
            {
                var cell = (Cell)tableCell.Clone();
                cell.OrigWidth = cellOrgWidth;
                cell.Y = tableCell.Y;
                cell.X = tableCell.X + cellOrgWidth + j * cellOrgWidth;

                cell.Text = string.Empty;
                cell.FieldKind = FieldKind.None;
                cell.CellKind = CellKind.Default;
                cell.RowSpan = tableCell.RowSpan;
                cell.ColSpan = 1;
                if (rowIndex == TableCurrentRowIndex)
                {
                    affectedCell.Add(cell);
                }
                _tableElement.Rows[rowIndex].Cells.Insert(TableCurrentColumnIndex + 1 + j, cell);
            }
            // In spanned rows below, the existing cell is narrowed here; the current row's cell is
            // narrowed later by SplitColumnCell.
            if (rowIndex != TableCurrentRowIndex)
            {
                tableCell.OrigWidth = cellOrgWidth;
                tableCell.Width = tableCell.OrigWidth;
                tableCell.ColSpan = 1;
            }
        }

        /// <summary>
        /// Sets the stride row cell row span.
        /// </summary>
        /// <param name="tableElement">The table element.</param>
        /// <param name="rowIndex">Index of the row.</param>
        /// <param name="cell">The cell.</param>
        private void SetStrideRowCellRowSpan(TableElement tableElement, int rowIndex, Cell cell, int rows)
        {
            // A hidden cell is resolved to its span owner one row up, recursing upward until a
            // visible owner is found, whose span then grows by rows - 1.
            if (!cell.IsVisible)
            {
                cell = tableElement.Rows[rowIndex].CalcInSpanAreaCell(cell);
                this.SetStrideRowCellRowSpan(tableElement, rowIndex - 1, cell, rows);
            }
            else
            {
                cell.RowSpan += rows - 1;
            }
        }

        /// <summary>
        /// Gets the left selected cells.
        /// </summary>
        /// <returns></returns>
        internal List<Cell> GetLeftSelectedCells()
        {
            // A cell is on the left edge when it is in the first column or no cell at ColumnIndex
            // - 1 in any of its rows is selected.
            if (selectedCells.Count == 0) return null;
            List<Cell> leftSelectedCells = new List<Cell>();
            foreach (Cell tempCell in selectedCells)
            {
                if (tempCell.ColumnIndex == 0)
                {
                    leftSelectedCells.Add(tempCell);
                }
                else if (CheckLeftBorder(tempCell)) leftSelectedCells.Add(tempCell);
            }
            return leftSelectedCells;
        }
        /// <summary>
        /// Checks the left border.
        /// </summary>
        /// <param name="cell">The cell.</param>
        /// <returns></returns>
        private bool CheckLeftBorder(Cell cell)
        {
            // Any selected left neighbour in any of the cell's rows makes it an inner cell.
            TableElement tableElement = this.ReportElement as TableElement;
            for (int i = 0; i < cell.RowSpan; i++)
            {
                if (!CheckCellIndexIsOut(cell.RowIndex + i, cell.ColumnIndex - 1)
                    && tableElement.Rows[cell.RowIndex + i].Cells[cell.ColumnIndex - 1].IsSelected) return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the right selected cells.
        /// </summary>
        /// <returns></returns>
        internal List<Cell> GetRightSelectedCells()
        {
            // Assumes the selection is grouped by row: the entry before each change of RowIndex is
            // taken as that row's right end, plus the final entry; for rows [0, 0, 1, 1] the
            // entries at positions 1 and 3 are returned.
            if (selectedCells.Count == 0) return null;
            List<Cell> rightSelectedCells = new List<Cell>();
            double rowIndex = selectedCells[0].RowIndex;
            for (int i = 1; i < selectedCells.Count; i++)
            {
                if (selectedCells[i].RowIndex == rowIndex) continue;
                rowIndex = selectedCells[i].RowIndex;
                rightSelectedCells.Add(selectedCells[i - 1]);
            }
            if (!rightSelectedCells.Contains(selectedCells[selectedCells.Count - 1]))
                rightSelectedCells.Add(selectedCells[selectedCells.Count - 1]);
            return rightSelectedCells;
        }
        /// <summary>
        /// Gets the top selected cells.
        /// </summary>
        /// <returns></returns>
        public List<Cell> GetTopSelectedCells()
        {
            // A cell is on the top edge when it is in row 0 or no selected cell above overlaps it.
            if (selectedCells.Count == 0) return null;
            List<Cell> topSelectedCells = new List<Cell>();
            foreach (Cell tempCell in selectedCells)
            {
                if (tempCell.RowIndex == 0)
                {
                    topSelectedCells.Add(tempCell);
                }
                else if (CheckTopBorder(tempCell)) topSelectedCells.Add(tempCell);
            }
            return topSelectedCells;
        }

        /// <summary>
        /// Checks the top border.
        /// </summary>
        /// <param name="cell">The cell.</param>
        /// <returns></returns>
        private bool CheckTopBorder(Cell cell)
        {
            // A cell above counts as overlapping when it starts inside, ends inside, or covers the
            // cell's extent, with 0.01 mm tolerance; any such selected cell makes this an inner
            // edge.
            TableElement tableElement = this.ReportElement as TableElement;
            foreach (Cell topCell in tableElement.Rows[cell.RowIndex - 1].Cells)
            {
                bool A = topCell.X >= cell.X - 0.01 && topCell.X < cell.X + cell.OrigWidth - 0.01;
                bool B = topCell.X + topCell.OrigWidth > cell.X + 0.01 && topCell.X + topCell.OrigWidth <= cell.X + cell.OrigWidth - 0.01;
                bool C = topCell.X <= cell.X - 0.01 && topCell.X + topCell.OrigWidth >= (cell.X + cell.OrigWidth) - 0.01;
                if ((A || B || C) && topCell.IsSelected) return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the bottom selected cells.
        /// </summary>
        /// <returns></returns>
        internal List<Cell> GetBottomSelectedCells(List<Cell> collections)
        {
            // A single selected cell is its own bottom edge; otherwise a cell qualifies when its
            // span reaches the last row or no selected cell below overlaps it.
            if (collections.Count == 0) return null;
            if (collections.Count == 1)
            {
                List<Cell> cells = new List<Cell>();
                cells.Add(collections[0]);
                return cells;
            }
            TableElement tableElement = this.ReportElement as TableElement;
            List<Cell> bottomSelectedCells = new List<Cell>();
            foreach (Cell tempCell in collections)
            {
                if (tempCell.RowIndex + tempCell.RowSpan == tableElement.Rows.Count)
                {
                    bottomSelectedCells.Add(tempCell);
                }
                else if (CheckBottom(tempCell)) bottomSelectedCells.Add(tempCell);
            }
            return bottomSelectedCells;
        }
        /// <summary>
        /// Checks the bottom.
        /// </summary>
        /// <returns></returns>
        private bool CheckBottom(Cell cell)
        {
            // Uses the same overlap test as the top-edge check, against the row just past the
            // cell's span.
            TableElement tableElement = this.ReportElement as TableElement;
            if (tableElement.Rows.Count <= (cell.RowIndex + cell.RowSpan)) return true;
            foreach (Cell rownCell in tableElement.Rows[cell.RowIndex + cell.RowSpan].Cells)
            {
                bool A = rownCell.X >= cell.X - 0.01 && rownCell.X < cell.X + cell.OrigWidth - 0.01;
                bool B = rownCell.X + rownCell.OrigWidth > cell.X + 0.01 && rownCell.X + rownCell.OrigWidth <= cell.X + cell.OrigWidth - 0.01;
                bool C = rownCell.X <= cell.X - 0.01 && rownCell.X + rownCell.OrigWidth >= cell.X + cell.OrigWidth - 0.01;
                if ((A || B || C) && rownCell.IsSelected) return false;
            }
            return true;
        }



        /// <summary>
        /// Moves the table border line.
        /// </summary>
        /// <param name="point">The point.</param>
        internal void MoveTableBorderLine(Point point)
        {
            // The dragged line is the first outline line still showing a resize cursor from its
            // last MouseEnter.
            TableElement tableElement = this.element;
            Line dragedLine = new Line();
            foreach (Line tempLine in this.tableBorderLines)
            {
                if (tempLine.Cursor != null && tempLine.Cursor != System.Windows.Input.Cursors.Arrow)
                {
                    dragedLine = tempLine;
                    break;
                }
            }
            // 表格高度大于单元格高度和
            if (!this.TableBorderLineEnableMove(dragedLine, point))
                return;
            // 当为上边线时
            if (dragedLine.Cursor == System.Windows.Input.Cursors.SizeNS
                && Screen.MMToYPixie(tableElement.ActualHeight() + tableElement.Y) < point.Y)
            {//整体上下画线
                // The bottom line follows the pointer downward: the right line's lower end, the
                // bottom line, and the left line's lower end move to the pointer's Y, and the
                // element's Height becomes the distance from its top.
                this.tableBorderLines[1].Y2 = point.Y;
                this.tableBorderLines[2].Y1 = point.Y;
                this.tableBorderLines[2].Y2 = this.tableBorderLines[2].Y1;
                this.tableBorderLines[3].Y1 = point.Y;
                tableElement.Height = Screen.YPixieToMM(point.Y) - tableElement.Y;
            }
            if (dragedLine.Cursor == Cursors.SizeWE)
            {//整体左右画线
                // A vertical line widens the last cell of every row (right line) or the first cell
                // of every row (left line); moving the left line also shifts the table's X by the
                // same amount, so the right edge stays put.
                double distance = Screen.YPixieToMM(point.X - this.dragMouseLeftDown.X);
                for (int i = 0; i < tableElement.Rows.Count; i++)
                {
                    if (dragedLine == this.tableBorderLines[1])
                    {
                        tableElement.Rows[i].Cells[tableElement.Rows[i].Cells.Count - 1].OrigWidth += distance;
                    }
                    else
                    {
                        tableElement.Rows[i].Cells[0].OrigWidth += -distance;
                    }
                }
                if (dragedLine == this.tableBorderLines[3])
                {
                    tableElement.X += distance;
                    dragedLine.X1 = Screen.MMToXPixie(tableElement.X);
                    dragedLine.X2 = dragedLine.X1;
                }
                else
                {
                    dragedLine.X1 = point.X;
                    dragedLine.X2 = dragedLine.X1;
                }
                this.RenderControl();
            }
            // The bottom line's ends are realigned to the side lines, and the anchor moves to the
            // current point so the next step is incremental.
            this.tableBorderLines[2].X1 = this.tableBorderLines[1].X1;
            this.tableBorderLines[2].X2 = this.tableBorderLines[3].X2;
            this.dragMouseLeftDown = point;
        }

        /// <summary>
        /// Sets the table border.
        /// 绘制表格的4条线
        /// </summary>
        internal void SetTableBorder()
        {
            // The lowest allowed outline Y is the detail band's top plus its height divided by the
            // page row count, less one pixel.
            Band detailBand = Engine.Instance.Template.CurrentPage.Bands[BandKind.PageDetail];
            double bottomBorderY = Screen.MMToYPixie(detailBand.Y + detailBand.Height / Engine.Instance.Template.PageSettings.PageRows) - 1;
            Canvas parent = (Canvas)this.Parent;
            if (parent == null) return;

            TableElement tableElement = element;
            // A NaN Height, meaning unset, falls back to the content height in pixels.
            Height = double.IsNaN(this.Height) ? Screen.MMToYPixie(element.ActualHeight()) : this.Height;

            // 当是单据正式版式时，纸张高度应为表格实际高度，不应该为高度属性
            if (Engine.Instance.Template.ReportKind == ReportKind.OverprintReport
                || Engine.Instance.Template.ReportKind == ReportKind.DistributingReport)
            {
                bottomBorderY = Screen.MMToYPixie(element.ActualHeight(true) + Y) > bottomBorderY ? bottomBorderY : Screen.MMToYPixie(element.ActualHeight(true) + Y);
            }
            else
            {
                bottomBorderY = Height + Screen.MMToYPixie(Y) > bottomBorderY ? bottomBorderY : Height + Screen.MMToYPixie(Y);
            }
            // When the content overflows the band, the outline is removed and Height is set to a
            // negative value; RefreshCellsHeigth reads a negative Height as a cue to use
            // ActualHeight.
            if (tableElement.Y + tableElement.ActualHeight() > detailBand.Y + detailBand.Height)
            {
                for (int i = 0; i < 4; i++)
                {
                    parent.Children.Remove(tableBorderLines[i]);
                }
                tableElement.Height = (detailBand.Y + detailBand.Height) - tableElement.Y - tableElement.ActualHeight();
            }
            else
            {
                // A table whose top lies below the band is moved to the band's top.
                if (tableElement.Y > detailBand.Y + detailBand.Height)
                {
                    tableElement.Y = detailBand.Y;
                    Canvas.SetTop(this, Screen.MMToYPixie(tableElement.Y));
                }

                if (tableElement.ActualHeight() + tableElement.Y > detailBand.Height + detailBand.Y)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        canvas.Children.Remove(tableBorderLines[i]);
                    }
                    tableElement.Height = Screen.YPixieToMM(bottomBorderY - Screen.MMToYPixie(tableElement.Y));
                }
                else
                {
                    // The control's height and the element's Height are synced to the clamped
                    // bottom, and the outline is laid out: rightX holds the table's left X and
                    // bottomX its right X, despite their names.
                    this.Height = bottomBorderY - Screen.MMToYPixie(tableElement.Y);
                    bottomBorderY += 1;
                    tableElement.Height = Screen.YPixieToMM(this.Height);
                    double leftX = Screen.MMToYPixie(tableElement.Y + tableElement.ActualHeight(true));
                    double rightX = Screen.MMToXPixie(tableElement.X);
                    double bottomX = Screen.MMToXPixie(tableElement.X + tableElement.Width);
                    if (double.IsNaN(tableElement.Width)) bottomX = Screen.MMToXPixie(tableElement.X);
                    //Right
                    tableBorderLines[1].X1 = bottomX;
                    // The side lines start at GetRightCellY rather than the table's top, and run
                    // down to the clamped bottom.
                    tableBorderLines[1].Y1 = GetRightCellY();
                    tableBorderLines[1].X2 = bottomX;
                    tableBorderLines[1].Y2 = bottomBorderY;

                    //bottom
                    tableBorderLines[2].X1 = bottomX;
                    tableBorderLines[2].Y1 = bottomBorderY;
                    tableBorderLines[2].X2 = rightX;
                    tableBorderLines[2].Y2 = bottomBorderY;

                    //Left
                    tableBorderLines[3].X1 = rightX;
                    tableBorderLines[3].Y1 = bottomBorderY;
                    tableBorderLines[3].X2 = rightX;
                    tableBorderLines[3].Y2 = GetRightCellY();

                    // The lines are re-inserted at the control's index in the parent, and the
                    // parent's MouseLeave handler is attached only once.
                    ReResetTableBorderLines(parent.Children.IndexOf(this));
                    parent.MouseLeave -= new MouseEventHandler(TableBorderLineParentCanvas_MouseLeave);
                    parent.MouseLeave += new MouseEventHandler(TableBorderLineParentCanvas_MouseLeave);
                }
            }
        }

        /// <summary>
        /// Gets the right cell Y.
        /// </summary>
        /// <returns></returns>
        private double GetRightCellY()
        {
            // Picks the widest row, where a tie goes to the later row because of <=, and returns
            // the bottom of its last cell in pixels; for rows 100, 120 and 120 mm wide, each 5 mm
            // tall, it returns Y + 10 + 5 mm.
            double y = 0.0;
            double width = 0.0;
            double heigth = 0.0;
            for (int i = 0; i < element.Rows.Count; i++)
            {
                double tWidth = 0.0;
                int j = 0;
                for (; j < element.Rows[i].Cells.Count; j++)
                {
                    tWidth += element.Rows[i].Cells[j].OrigWidth;
                }
                if (width <= tWidth)
                {
                    y = element.Y + heigth + element.Rows[i].Cells[j - 1].Height;
                    width = tWidth;
                }
                heigth += element.Rows[i].Height;
            }
            return Screen.MMToYPixie(y);
        }

        /// <summary>
        /// Sets the table border line.
        /// </summary>
        /// <param name="line">The line.</param>
        private void SetTableBorderLine(Line line)
        {
            if (line == tableBorderLines[0])
                return;

            line.StrokeDashArray = new DoubleCollection() { 3, 0.5 };
            line.MouseEnter -= new MouseEventHandler(TableBorderLine_MouseEnter);
            line.MouseLeftButtonDown -= new MouseButtonEventHandler(TableBorderLine_MouseLeftButtonDown);
            line.MouseMove -= new MouseEventHandler(TableBorderLine_MouseMove);

            line.MouseEnter += new MouseEventHandler(TableBorderLine_MouseEnter);
            line.MouseLeftButtonDown += new MouseButtonEventHandler(TableBorderLine_MouseLeftButtonDown);
            line.MouseMove += new MouseEventHandler(TableBorderLine_MouseMove);

        }

        /// <summary>
        /// Tables the border line_ mouse enter.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void TableBorderLine_MouseEnter(object sender, MouseEventArgs e)
        {
            // A horizontal line shows a vertical-resize cursor and a vertical line a horizontal
            // one; the cursor stays set after the pointer leaves, and that is how
            // MoveTableBorderLine finds the dragged line.
            Line tag = (Line)sender;
            if (tag.Y1 == tag.Y2)
            {
                tag.Cursor = System.Windows.Input.Cursors.SizeNS;
            }
            else
            {
                tag.Cursor = System.Windows.Input.Cursors.SizeWE;
            }
        }

        /// <summary>
        /// Tables the border line_ mouse left button down.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void TableBorderLine_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Enters DragGreenLine and records the anchor. Only the bottom line subscribes a
            // release handler on the parent, so side-line drags apply live in MoveTableBorderLine
            // while a bottom drag is committed on release.
            TableControl tableControl = this;
            if (tableControl == null) return;
            this.SetMouseState(MouseState.DragGreenLine);
            dragMouseLeftDown = e.GetPosition((Canvas)Parent);
            if ((Line)sender == this.tableBorderLines[2])
            {
                ((Canvas)Parent).MouseLeftButtonUp += new MouseButtonEventHandler(TableBorderLine_MouseLeftButtonUp);
            }
        }

        /// <summary>
        /// Tables the border line parent canvas_ mouse leave.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        private void TableBorderLineParentCanvas_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the parent canvas ends a green-line drag, so a release outside it cannot
            // leave the mode on.
            if (this.GetMouseState() == MouseState.DragGreenLine)
            {
                this.SetMouseState(MouseState.None);
            }
        }

        /// <summary>
        /// Tables the border line_ mouse left button up.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void TableBorderLine_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is Canvas)
            {
                // The release handler is detached at once, so it runs only once per press.
                Point point = e.GetPosition((Canvas)Parent);
                ((Canvas)sender).MouseLeftButtonUp -= new MouseButtonEventHandler(TableBorderLine_MouseLeftButtonUp);
                double detailBandBottomY = Screen.MMToYPixie(Engine.Instance.Template.CurrentPage.Bands[BandKind.PageDetail].Height +
                    Engine.Instance.Template.CurrentPage.Bands[BandKind.PageDetail].Y);
                double height = 0.0;
                // A release between the table top and the band bottom sets the height from the
                // pointer; otherwise the bottom line's current Y is used.
                if (point.Y > Screen.MMToYPixie(element.Y) && point.Y < detailBandBottomY)
                {
                    height = point.Y - Screen.MMToYPixie(element.Y);
                }
                else
                {
                    height = tableBorderLines[2].Y1 - Screen.MMToYPixie(element.Y);
                }
                //5-10最小刷新,点击时候不刷新
                if (Math.Abs(height - this.Height) > 5)
                    this.Height = height;
                double tableHeight = Screen.MMToYPixie(element.ActualHeight());
                this.Height = this.Height > tableHeight ? this.Height : tableHeight;
                this.RenderControl();
                this.ReportEditor.RaiseContentChange();
            }
        }

        /// <summary>
        /// Tables the border line_ mouse move.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void TableBorderLine_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves are applied only in DragGreenLine, which the line's press handler sets and the
            // parent's MouseLeave clears.
            if (this.GetMouseState() == MouseState.DragGreenLine)
            {
                Point point = e.GetPosition((Canvas)Parent);
                this.MoveTableBorderLine(point);
            }
        }

        /// <summary>
        /// Tables the border line enable move.
        /// </summary>
        /// <param name="dragedLine">The draged line.</param>
        /// <param name="point">The point.</param>
        /// <returns></returns>
        private bool TableBorderLineEnableMove(Line dragedLine, Point point)
        {
            // The bottom line must stay below the content and above the band limit (band height
            // divided by page rows); side lines must leave every affected cell at least 2 mm wide,
            // and the right line may not pass the canvas width divided by page columns.
            TableElement tableElement = this.element;
            if (dragedLine == this.tableBorderLines[2])
            {
                if (point.Y <= Screen.MMToYPixie(tableElement.ActualHeight() + tableElement.Y))
                    return false;
                Band band = Engine.Instance.Template.CurrentPage.Bands[BandKind.PageDetail];
                if (point.Y >= Screen.MMToYPixie(band.Y + band.Height / Engine.Instance.Template.PageSettings.PageRows))
                    return false;
            }
            bool result = true;
            double distance = Screen.YPixieToMM(point.X - this.dragMouseLeftDown.X);
            for (int i = 0; i < tableElement.Rows.Count; i++)
            {
                if (dragedLine == this.tableBorderLines[3] && tableElement.Rows[i].Cells[0].OrigWidth - distance < 2)
                {
                    result = false;
                    break;
                }

                if (dragedLine == this.tableBorderLines[1] && 
                    (tableElement.Rows[i].Cells[tableElement.Rows[i].Cells.Count - 1].OrigWidth + distance < 2 
                    || point.X > (this.Parent as Canvas).Width / Engine.Instance.Template.PageSettings.PageColumns))
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Adds the pop menu.
        /// </summary>
        /// <param name="popupMenu">The popup menu.</param>
        protected override void AddPopMenu(PopupMenu popupMenu)
        {
            // No menu items are added when the current row is out of range, is a dash row, or no
            // cell was hit.
            if (this.tableCurrentRowIndex >= element.Rows.Count || element.Rows[tableCurrentRowIndex].IsDashRow
                || this.tableCurrentColumnIndex < 0) return;
            popupMenu.Width = 30;
            popupMenu.Height = 50;
            AddPopMenuRowEvent(popupMenu);
            AddPopMenuColumnEvent(popupMenu);
            AddPopMenuCellEvent(popupMenu);
            AddPopMenuRowHeight(popupMenu);
            AddPopMenuInsertImage(popupMenu);
            AddPopMenuCellProperty(popupMenu);
        }

        /// <summary>
        /// Adds the pop menu insert image.
        /// </summary>
        /// <param name="popupMenu">The popup menu.</param>
        private void AddPopMenuInsertImage(PopupMenu popupMenu)
        {
            MenuItem menu = new MenuItem();
            menu.Text = "插入图片";
            menu.Icon = "Images/image.png";
            // The chosen file is read and saved under "rwx/" plus its file name; the first
            // selected cell becomes an Image cell whose Text holds that file name.
            menu.Click += (a, b) =>
            {
                if (selectedCells == null) return;
                Internal.OpenFileDialog ofd = new Internal.OpenFileDialog();
                ofd.Filter = "图像文件（*.jpg;*.png)|*.jpg;*.png";
                if (ofd.ShowDialog() == true)
                {
                    byte[] data = ReportService.Instance.LoadBinaryFile(ofd.FullName);
                    ReportService.Instance.SaveBinaryFile("rwx/" + ofd.FileName, data);
                    selectedCells[0].Text = ofd.FileName;
                    selectedCells[0].CellKind = CellKind.Image;
                    selectedCells[0].FieldKind = FieldKind.None;
                    this.RenderControl();
                    this.ReportEditor.RaiseContentChange();

                }
            };
            popupMenu.Items.Add(menu);
        }
        /// <summary>
        /// Adds a menu item that opens the column-width dialog for the selection.
        /// </summary>
        private void AddPopMenuColumnWidth(PopupMenu popupMenu)
        {
            MenuItem menu = new MenuItem();
            menu.Text = "设置列属性";
            menu.Click += (a, b) =>
                {
                    if (selectedCells == null)
                        return;
                    ShowSetColumnWidthModal();
                };
            popupMenu.Items.Add(menu);
        }

        private void ShowSetColumnWidthModal()
        {
            // After the descending X sort, each distinct X is inserted at the front, so diffXCells
            // ends in ascending X; X values 30, 20 and 10 give [10, 20, 30].
            selectedCells.Sort(CellXSort);
            IList<Cell> diffXCells = new List<Cell>();
            IList<double> diffCellXList = new List<double>();
            foreach (Cell cell in selectedCells)
            {
                if (diffCellXList.Contains(cell.X)) continue;
                diffCellXList.Add(cell.X);
                diffXCells.Insert(0, cell);
            }
            double minWidth = 0;
            // The dialog starts at the first sorted cell's width, which is the cell with the
            // greatest X, and is bounded by GetMaxWidth.
            double maxWidth = GetMaxWidth(diffCellXList.Count);
            double value = selectedCells[0].OrigWidth;
            SetColumnWidth setColumnWidth = new SetColumnWidth(value, minWidth, maxWidth);
            setColumnWidth.Ok += (sender, e) =>
            {
                double width = Convert.ToDouble(setColumnWidth.columnWidth.Value);
                foreach (Row row in selectedCells[0].Row.TableElement.Rows)
                {
                    foreach (Cell cell in row.Cells)
                    {
                        // Cells wholly outside the selected columns are skipped. A cell exactly
                        // matching a selected column takes the new width; a cell starting at or
                        // spanning over a selected column changes by the new width minus that
                        // column's width.
                        if (cell.X + cell.Width <= diffXCells[0].X
                        || cell.X > diffXCells[diffCellXList.Count - 1].X + diffXCells[diffCellXList.Count - 1].Width)
                        {
                            continue;
                        }
                        foreach (Cell diffCell in diffXCells)
                        {
                            if (cell.X == diffCell.X)
                            {
                                if (cell.X + cell.Width == diffCell.X + diffCell.Width)
                                {
                                    cell.OrigWidth = width;
                                    break;
                                }
                                cell.OrigWidth = cell.OrigWidth + width - diffCell.Width;
                            }
                            if (diffCell.X > cell.X && diffCell.X + diffCell.Width <= cell.X + cell.Width)
                            {
                                cell.OrigWidth = cell.OrigWidth + width - diffCell.Width;
                            }
                            else if (diffCell.X > cell.X && diffCell.X + diffCell.Width > cell.X + cell.Width)
                            {
                                cell.OrigWidth = cell.OrigWidth + width - diffCell.Width;
                                break;
                            }

                        }
                    }
                }
                this.RenderControl();
                this.ReportEditor.RaiseContentChange();
            };
            setColumnWidth.ShowModal();
        }

        /// <summary>
        /// Takes the printable right edge (printable width plus left margin), subtracts the last
        /// sorted cell's X and the widths of cells right of the first selected cell in its row, and
        /// divides the rest among the selected columns.
        /// </summary>
        private double GetMaxWidth(int cellCount)
        {
            PageSettings page = Engine.Instance.Template.PageSettings;
            double width = page.RealPageWidth - page.MarginLeft - page.MarginRight;
            double cellWidths = 0.0;
            for (int i = selectedCells[0].ColumnIndex + 1; i < selectedCells[0].Row.Cells.Count; i++)
            {
                cellWidths += selectedCells[0].Row.Cells[i].Width;
            }
            double maxWidth = (width + page.MarginLeft - selectedCells[selectedCells.Count - 1].X - cellWidths) / cellCount;
            return maxWidth;
        }
        /// <summary>
        /// Adds the pop menu row height.
        /// </summary>
        /// <param name="popupMenu">The popup menu.</param>
        private void AddPopMenuRowHeight(PopupMenu popupMenu)
        {
            MenuItem menu = new MenuItem();
            menu.Text = "设置行高";
            menu.Icon = "Images/rowHeight.png";
            menu.Click += (a, b) =>
                {
                    if (selectedCells == null)
                        return;
                    ShowSetRowHeightModal();
                };
            popupMenu.Items.Add(menu);
        }

        /// <summary>
        /// Shows the set row height modal.
        /// </summary>
        private void ShowSetRowHeightModal()
        {
            // Rows are gathered without the extra rows of spanning cells on the lowest line. The
            // dialog starts at the row's initial height when one is set, otherwise the cell
            // height, and on OK every cell in those rows gets the new OrigHeight.
            IList<int> rowIndexList = this.GetSelectedRowIndex(false);
            double minHeight = 0;
            double maxHeight = GetMaxHeight(rowIndexList.Count);
            double height = selectedCells[0].Row.IniHeightValue == 0.0 ? selectedCells[0].Height : selectedCells[0].Row.IniHeightValue;
            SetRowHeight setRowHeight = new SetRowHeight(height, minHeight, maxHeight);
            setRowHeight.Ok += (sender, e) =>
            {
                double toHeight = Convert.ToDouble(setRowHeight.RowHeight.Value);
                Row tempRow;
                foreach (int rowIndex in rowIndexList)
                {
                    tempRow = element.Rows[rowIndex];
                    foreach (Cell cell in tempRow.Cells)
                    {
                        cell.OrigHeight = toHeight;
                    }
                }
                this.RenderControl();
                this.ReportEditor.RaiseContentChange();
            };
            setRowHeight.ShowModal();
        }

        /// <summary>
        /// Gets the index of the selected row.
        /// </summary>
        /// <returns></returns>
        private IList<int> GetSelectedRowIndex(bool hasUnVisibleCell)
        {
            // Sorts the selection by descending Y. Each cell adds the rows it spans, except that
            // when hasUnVisibleCell is false, cells on the lowest selected line add only their own
            // row. The result is sorted descending: a cell at row 2 with RowSpan 2 plus a cell at
            // row 5 gives [5, 3, 2] when the flag is true.
            selectedCells.Sort(this.CellYSort);
            List<int> rowIndexList = new List<int>();
            foreach (Cell cell in selectedCells)
            {
                for (int i = 0; i < cell.RowSpan; i++)
                {
                    if (!hasUnVisibleCell)
                    {
                        if (cell.Y == selectedCells[0].Y && i != 0)
                        {
                            break;
                        }
                    }
                    if (!rowIndexList.Contains(cell.RowIndex + i))
                    {
                        rowIndexList.Add(cell.RowIndex + i);
                    }
                }
            }
            rowIndexList.Sort((int one, int two) =>
            {
                return two.CompareTo(one);
            });
            IList<int> resultrowIndexList = rowIndexList;
            return resultrowIndexList;
        }
        /// <summary>
        /// The height left below the top of the last sorted cell (the highest) inside the detail
        /// band, minus the rows after the first selected cell's row, is shared among the chosen
        /// rows.
        /// </summary>
        private double GetMaxHeight(int rowCount)
        {
            Band detailBand = Engine.Instance.Template.CurrentPage.Bands[BandKind.PageDetail];
            double tempBottomHeight = 0.0;
            for (int i = selectedCells[0].RowIndex + 1; i < selectedCells[0].Row.TableElement.Rows.Count; i++)
            {
                tempBottomHeight += selectedCells[0].Row.TableElement.Rows[i].Height;
            }
            double maxHeight = (detailBand.Height + detailBand.Y - selectedCells[selectedCells.Count - 1].Y - tempBottomHeight) / rowCount;
            return maxHeight;
        }

        /// <summary>
        /// Cells the Y sort.
        /// </summary>
        /// <param name="oneCell">The one cell.</param>
        /// <param name="twoCell">The two cell.</param>
        /// <returns></returns>
        private int CellYSort(Cell oneCell, Cell twoCell)
        {
            // Orders by descending Y; equal Y values compare as 0 and List.Sort does not keep
            // their order.
            return twoCell.Y.CompareTo(oneCell.Y);
        }
        /// <summary>
        /// Cells the X sort.
        /// </summary>
        /// <param name="oneCell">The one cell.</param>
        /// <param name="twoCell">The two cell.</param>
        /// <returns></returns>
        private int CellXSort(Cell oneCell, Cell twoCell)
        {
            // Orders by descending X, with the same tie behaviour.
            return twoCell.X.CompareTo(oneCell.X);
        }
        /// <summary>
        /// Choiceses the column handle.
        /// </summary>
        /// <param name="popupMenu">The popup menu.</param>
        /// <param name="parent">The parent.</param>
        private void AddPopMenuRowEvent(PopupMenu popupMenu)
        {
            // Both items insert relative to the selection and notify the editor that content
            // changed.
            MenuItem menu = new MenuItem();
            menu.Text = "向上插入行";
            menu.Icon = "Images/aboveInsertRow.png";
            menu.Click += (a, b) =>
            {
                InsertRowInTable(false);
                this.ReportEditor.RaiseContentChange();
            };
            popupMenu.Items.Add(menu);

            menu = new MenuItem();
            menu.Text = "向下插入行";
            menu.Icon = "Images/blowInsertRow.png";
            menu.Click += (a, b) =>
            {
                InsertRowInTable(true);
                this.ReportEditor.RaiseContentChange();
            };
            popupMenu.Items.Add(menu);
        }

        /// <summary>
        /// Choiceses the column handle.
        /// </summary>
        /// <param name="popupMenu">The popup menu.</param>
        /// <param name="parent">The parent.</param>
        private void AddPopMenuColumnEvent(PopupMenu popupMenu)
        {
            Point p = new Point(X, Y);
            Size s = new Size(element.Width, element.ActualHeight());
            //插入列
            MenuItem menu = new MenuItem();
            menu.Text = "向左插入列";
            menu.Icon = "Images/leftInsertColumn.png";
            // Left and right insertion share InsertColumnInTable; the flag picks the side.
            menu.Click += (a, b) =>
            {
                InsertColumnInTable(false);
                this.ReportEditor.RaiseContentChange();
            };
            popupMenu.Items.Add(menu);

            menu = new MenuItem();
            menu.Text = "向右插入列";
            menu.Icon = "Images/rightInsertColumn.png";
            menu.Click += (a, b) =>
            {
                InsertColumnInTable(true);
                this.ReportEditor.RaiseContentChange();
            };
            popupMenu.Items.Add(menu);
        }
        /// <summary>
        /// Choiceses the column handle.
        /// </summary>
        /// <param name="popupMenu">The popup menu.</param>
        /// <param name="parent">The parent.</param>
        private void AddPopMenuCellEvent(PopupMenu popupMenu)
        {
            MenuItem menu;

            menu = new MenuItem();
            menu.Text = "删除单元格";
            menu.Icon = "Images/deleteCell.png";
            menu.Click += (a, b) =>
                {
                    ChooseCellHandle cch = new ChooseCellHandle(this);
                    cch.Ok += (sender, e) => { this.ReportEditor.RaiseContentChange(); };
                    cch.ShowModal();
                };
            // Delete is always added once. When splitting is allowed, delete is added here and
            // `menu` is replaced by the split item, so the add below adds split; otherwise that
            // add adds delete.
            if (this.IsEnableSplitCell)
            {
                popupMenu.Items.Add(menu);
                //拆分单元格
                menu = new MenuItem();
                menu.Text = "拆分单元格";
                menu.Icon = "Images/splitCell.png";
                menu.Click += (a, b) =>
                    {
                        SplitCellHandle sch = new SplitCellHandle(this);
                        sch.Ok += (sender, e) => { this.ReportEditor.RaiseContentChange(); };
                        sch.ShowModal();
                    };
            }
            popupMenu.Items.Add(menu);
            // Merge is offered only when the selection forms a rectangle of more than one cell.
            if (this.IsEnableUniteCell)
            {
                menu = new MenuItem();
                menu.Text = "合并单元格";
                menu.Icon = "Images/mergeCell.png";
                menu.Click += (a, b) =>
                    {
                        UniteCell();
                        this.ReportEditor.RaiseContentChange();
                    };
                popupMenu.Items.Add(menu);
            }
        }

        /// <summary>
        /// Adds the pop menu cell property.
        /// </summary>
        /// <param name="popupMenu">The popup menu.</param>
        private void AddPopMenuCellProperty(PopupMenu popupMenu)
        {
            TableControl tableControl = this;
            MenuItem menu = new MenuItem();
            menu.Text = "单元格属性";
            menu.Icon = "Images/cellProperty.png";

            MenuItem menuLots = new MenuItem();
            menuLots.Text = "单元格集属性";
            menuLots.Icon = "Images/cellProperty.png";

            // Several selected cells get the multi-cell editor; otherwise the single-cell editor
            // opens on CurrentCell.
            if (this.selectedCells.Count > 1)
            {
                menuLots.Click += (a, b) =>
                    {
                        MutiCellEdit cellProperty = new MutiCellEdit(this, this.ReportEditor);
                        cellProperty.ShowModal();
                    };
                popupMenu.Items.Add(menuLots);
            }
            else
            {
                menu.Click += (a, b) =>
                    {
                        CellEdit cellProperty = new CellEdit(this.CurrentCell, this, this.ReportEditor);
                        cellProperty.ShowModal();
                    };
                popupMenu.Items.Add(menu);
            }
        }
        /// <summary>
        /// Gets a value indicating whether this instance is select last cell.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is select last cell; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelectLastCell
        {
            get
            {
                // Scans in row-major order and keeps the last visible cell; the table needs at
                // least one row with a cell.
                Cell cell = element.Rows[0].Cells[0];
                foreach (Row row in element.Rows)
                {
                    foreach (Cell tempCell in row.Cells)
                    {
                        if (tempCell.IsVisible) cell = tempCell;
                    }
                }
                return cell.IsSelected;
            }
        }
        /// <summary>
        /// Tabs the select cell.
        /// </summary>
        /// <returns></returns>
        internal void TabSelectCell()
        {
            // With nothing selected the first cell is selected. Otherwise the lowest selected cell
            // is the start, and the next visible cell becomes the only selected one; when later
            // rows hold only hidden cells, the last one examined is returned.
            if (selectedCells.Count == 0)
            {
                Cell cell = element.Rows[0].Cells[0];
                selectedCells.Add(cell);
                cell.IsSelected = true;
            }
            else
            {
                this.selectedCells.Sort(CellYSort);
                Cell firstCell = this.selectedCells[0];
                Cell nextCell = FindNextVisbleCell(firstCell);
                if (IsEditState) this.Focus();
                this.selectedCells.Clear();
                foreach (Row row in element.Rows)
                {
                    foreach (Cell cell in row.Cells)
                    {
                        bool select = cell == nextCell;
                        cell.IsSelected = select;
                        if (select) this.selectedCells.Add(cell);
                    }
                }
            }
            this.RenderControl();
        }

        /// <summary>
        /// Starts the cell edit.
        /// </summary>
        internal void StartCellEdit()
        {
            // The double-click handler does not read its arguments, so nulls are passed.
            this.DoDoubleClick(null,null);
        }

        /// <summary>
        /// Finds the next visble cell.
        /// </summary>
        /// <param name="selectCell">The select cell.</param>
        /// <returns>如果找不到反回NULL</returns>
        private Cell FindNextVisbleCell(Cell selectCell)
        {
            Cell findCell = null;
            // First looks to the right in the same row, then scans later rows from their first
            // cell.
            for (int i = selectCell.ColumnIndex + 1; i < element.Rows[selectCell.RowIndex].Cells.Count; i++)
            {
                Cell tempCell = element.Rows[selectCell.RowIndex].Cells[i];
                if (tempCell.IsVisible)
                {
                    findCell = tempCell;
                    break;
                }
            }
            if (findCell == null)
            {
                for (int i = selectCell.RowIndex + 1; i < element.Rows.Count; i++)
                {
                    foreach (Cell tempCell in element.Rows[i].Cells)
                    {
                        findCell = tempCell;
                        if (findCell.IsVisible)
                        {
                            return findCell;
                        }
                    }
                }
            }
            return findCell;
        }

        #region 线属性

        /// <summary>
        /// Null when the four sides disagree; the setter ignores null and sets all four sides on
        /// every selected cell.
        /// </summary>
        public bool? LineVisible
        {
            get
            {
                Dictionary<int, bool> borderVisible = this.GetCellBorderVisible();
                bool? result = borderVisible[0];
                for (int i = 1; i < borderVisible.Keys.Count; i++)
                {
                    if (result != borderVisible[i])
                    {
                        result = null;
                        break;
                    }
                }
                return result;
            }
            set
            {
                if (value == null) return;
                SetLeftBorderVisible(value.Value);
                SetTopBorderVisible(value.Value);
                SetRightBorderVisible(value.Value);
                SetBottomBorderVisible(value.Value);
            }
        }

        /// <summary>
        /// The getter never returns null; mixed widths report 1.
        /// </summary>
        public int? LineWidth
        {
            get
            {
                int b = this.GetCellBorderSize();
                return b;
            }
            set
            {
                if (value == null) return;
                this.SetCellBorderSize(value.Value);
            }
        }

        /// <summary>
        /// The getter never returns null; mixed styles report Solid.
        /// </summary>
        public LineKind? LineKind
        {
            get
            {
                LineKind kind = this.GetCellBorderStyle();
                return kind;
            }
            set
            {
                if (value == null) return;
                this.SetCellBorderStyle(value.Value);
            }
        }

        /// <summary>
        /// Mixed colours report "Black"; the setter applies per row group.
        /// </summary>
        public string LineColor
        {
            get
            {
                return this.GetCellBorderColor();
            }
            set
            {
                this.SetCellBorderColor(value);
            }
        }

        /// <summary>
        /// Reads the outer-left edge only, but the setter writes the left line of every selected
        /// cell.
        /// </summary>
        public bool? LeftLineVisible
        {
            get
            {
                return this.GetLeftVisible();
            }
            set
            {
                if (value == null) return;
                this.SetLeftBorderVisible(value.Value);
            }
        }

        public bool? TopLineVisible
        {
            get
            {
                return this.GetTopVisible();
            }
            set
            {
                this.SetTopBorderVisible(value.Value);
            }
        }

        public bool? RightLineVisible
        {
            get
            {
                return this.GetRightVisible();
            }
            set
            {
                this.SetRightBorderVisible(value.Value);
            }
        }

        public bool? BottomLineVisible
        {
            get
            {
                return this.GetBottomVisible();
            }
            set
            {
                this.SetBottomBorderVisible(value.Value);
                ;
            }
        }
        #endregion

        #region 单元格内容
        /// <summary>
        /// Formats the cell.
        /// </summary>
        /// <param name="sourceCell">The source cell.</param>
        /// <param name="point">The point.</param>
        public void FormatCell(Cell sourceCell, Point point)
        {
            // Format painter: the cell under the point copies the source cell's properties. Old
            // selection flags are cleared but the list is not, so the cell is appended to it;
            // after a hit the rest of that row is skipped.
            if (sourceCell == null) return;
            foreach (Row row in element.Rows)
            {
                foreach (Cell cell in row.Cells)
                {
                    if (Screen.MMToXPixie(cell.X) < point.X && point.X < Screen.MMToXPixie(cell.X + cell.OrigWidth)
                        && Screen.MMToXPixie(cell.Y) < point.Y && point.Y < Screen.MMToXPixie(cell.Y + cell.Height))
                    {
                        cell.CopyProperty(sourceCell, false);
                        foreach (Cell temp in selectedCells)
                        {
                            temp.IsSelected = false;
                        }
                        cell.IsSelected = true;
                        selectedCells.Add(cell);
                        this.RenderControl();
                        break;
                    }
                }
            }
            this.ReportEditor.RaiseSelectChange();
        }
        #endregion
    }
}
