/*
 * Rich text editing control built from a template. OnApplyTemplate finds the named parts, wires
 * the canvas mouse handlers, fills in a default size and adds the caret and a separator line to
 * the canvas. The constructor creates the row collection, selection section and caret, which are
 * then shared by all the handlers. Mouse down places the caret and the selection start, mouse move
 * either extends the selection or forwards a drag to the caret's inner control, and mouse up or
 * leaving the canvas ends it. ApplyMenuHandle applies formatting to a selection or inserts content
 * at the caret.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Browser;
using Galbenia.Net;
using Galbenia.Collections;


namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 富文本编辑控件
    /// </summary>
    public class XWRichTextBox : Control, IApproach
    {
        #region 成员变量
        private XWRichTextRowCollection rowCollection;
        private XWRichTextSelectedSection selectedSection;
        private XWRichText selectedText;
        private Canvas canvas;
        private ScrollViewer viewer;//滚动条
        private MouseState mouseState;

        private Grid grid;
        internal XWRichTextCaret Caret
        {
            get { return caret; }
        }
        #endregion

        private XWRichTextCaret caret;

        private Border border;

        /// <summary>
        /// Marker control that splits a row's inline controls at a selection boundary. It is
        /// created in OnApplyTemplate on the first row and moved between rows by ApplyMenuHandle.
        /// </summary>
        SeparatelineInnerControl separateline;

        /// <summary>
        /// XWRichTextBox构造函数
        /// </summary>
        public XWRichTextBox()
        {
            this.DefaultStyleKey = typeof(XWRichTextBox);
            this.MouseState = MouseState.None;
            this.rowCollection = new XWRichTextRowCollection();
            // The row collection gets its back reference before the selection section and caret
            // are built, since both of those are also given this control.
            this.rowCollection.OwnerRichTextBox = this;
            this.selectedSection = new XWRichTextSelectedSection(this);
            this.caret = new XWRichTextCaret(this);

        }

        /// <summary>
        /// Any change to a state other than None removes the previous selection's borders and shows
        /// the caret. Setting None leaves the borders in place, so a finished selection stays
        /// visible.
        /// </summary>
        internal MouseState MouseState
        {
            get { return this.mouseState; }
            private set
            {
                if (value != MouseState.None && selectedSection != null && this.selectedSection != null)
                {
                    this.selectedSection.RemveBorders();
                    this.caret.Visibility = Visibility.Visible;
                }
                this.mouseState = value;
            }
        }

        internal XWRichTextSelectedSection SelectedSection
        {
            get { return this.selectedSection; }
        }

        /// <summary>
        /// 覆盖此方法
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Canvas and border are used right away without null checks, so the template needs
            // parts named panel and border.
            this.grid = GetTemplateChild("LayoutRoot") as Grid;
            this.border = GetTemplateChild("border") as Border;
            this.canvas = GetTemplateChild("panel") as Canvas;
            this.viewer = GetTemplateChild("viewer") as ScrollViewer;
            this.canvas.MouseLeftButtonDown += new MouseButtonEventHandler(XWRichTextBoxMouseLeftButtonDown);
            this.canvas.MouseMove += new MouseEventHandler(CanvasMouseMove);
            this.canvas.MouseLeftButtonUp += (sender, e) =>
                {
                    // On mouse up, an inner control that is being dragged finishes its action, the
                    // I-beam cursor returns, and the owning row and caret are laid out again. The
                    // mouse state resets to None in every case.
                    if (this.caret.InnerControl != null && this.caret.InnerControl.ControlMouseState != MouseState.None)
                    {
                        this.caret.InnerControl.DoMouseUp();
                        this.border.Cursor = Cursors.IBeam;
                        //更新行的布局，现在控件的尺寸确定
                        this.caret.OwnerRow.UpdateLayout(this.caret.OwnerRow.StartPoint, this.caret);
                        this.caret.UpdateLayout();
                    }
                    this.MouseState = MouseState.None;
                };
            this.canvas.MouseEnter += (sender, e) =>
                {
                    // While an inner control drag is in progress, the border keeps the cursor that
                    // control set.
                    if (this.caret.InnerControl != null && this.caret.InnerControl.ControlMouseState != MouseState.None)
                    {
                        return;
                    }
                    this.border.Cursor = Cursors.IBeam;
                };
            this.canvas.MouseLeave += (sender, e) =>
                {
                    // Leaving the canvas ends any selection that is in progress.
                    this.border.Cursor = Cursors.Arrow;
                    this.MouseState = MouseState.None;
                };

            // An unset size defaults to 200 by 300, and the canvas is 10 smaller each way, giving
            // 190 by 290.
            if (double.IsNaN(this.Width))
                this.Width = 200;
            if (double.IsNaN(this.Height))
                this.Height = 300;
            canvas.Width = this.Width - 10;
            canvas.Height = this.Height - 10;

            this.canvas.Children.Add(this.caret);
            // RowCollection must already hold a row at index 0. The separator starts in that row,
            // and its content is added to the canvas once.
            separateline = new SeparatelineInnerControl(this.RowCollection[0]);
            this.canvas.Children.Add((FrameworkElement)separateline.Content);

        }

        internal void ApplyMenuHandle(object value)
        {
            // A selection counts only when start and end differ and value is an IHashObject of
            // properties. Otherwise value is handed to the caret's inner control to insert.
            bool isSelected = selectedSection.StartPoint != selectedSection.EndPoint && value is IHashObject;
            bool isGreater = false;//记录分割线相对于开始点的坐标
            if (isSelected)
            {
                List<XWRichTextRow> rows = this.selectedSection.ListRow;
                // An empty row list returns at once and skips the relayout below.
                if (rows.Count == 0) return;

                // The separator moves to the last selected row and is inserted at whichever
                // selection point lies further along, as decided by EndGreaterThanStart. This
                // happens before the properties are applied.
                this.separateline.OwnerRow = rows[rows.Count - 1];
                //先把选择的末尾处添加一个分割线,这样防止前后分割位置改变时把前面的格式的一部分给改变了
                isGreater = selectedSection.EndGreaterThanStart(this.separateline.OwnerRow);
                if (isGreater)
                {
                    this.InsertSeparateline(selectedSection.EndPoint);
                }
                else
                {
                    this.InsertSeparateline(selectedSection.StartPoint);
                }
                selectedSection.ApplyPropertyValue((IHashObject)value);
            }
            else
            {
                this.caret.InnerControl.InsertControl(this.caret, value);
            }
            this.caret.OwnerRow.UpdateLayout(this.caret.OwnerRow.StartPoint, this.caret);
            this.caret.UpdateLayout();

            // Afterwards the selection is normalised. If the end was not past the start, the old
            // end becomes the start, and then the end moves to the separator's position.
            if (isSelected)
            {
				if (!isGreater)
                {
					selectedSection.StartPoint = selectedSection.EndPoint;
				}
				selectedSection.EndPoint = separateline.StartPoint;
			}
        }

        private void InsertSeparateline(Point point)
        {
            foreach (InnerControlBase control in this.separateline.OwnerRow.Controls)
            {
                // The separator goes right after the first control whose horizontal span contains
                // point.X. A control at X 40 with width 30 covers 40 up to but not including 70.
                // If no control matches, nothing is inserted.
                if (control.StartPoint.X <= point.X && control.StartPoint.X + control.Width > point.X)
                {
                    this.separateline.OwnerRow.Controls.Insert(this.separateline.OwnerRow.Controls.IndexOf(control) + 1, separateline);
                    break;
                }
            }
        }

        #region 公共属性
        internal XWRichTextRowCollection RowCollection
        {
            get { return this.rowCollection; }
            private set { this.rowCollection = value; }
        }

        /// <summary>
        /// 选择文本
        /// </summary>
        public XWRichText SelectedText
        {
            get { return this.selectedText; }
            set { this.selectedText = value; }
        }

        internal Canvas Canvas
        {
            get { return this.canvas; }
        }

        internal ScrollViewer Scroll
        {
            get { 
					return this.viewer; 
				}
        }

        #endregion





        #region Event Handler

        private void XWRichTextBoxMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Setting LeftDown clears the old selection borders through the MouseState setter
            // before the caret moves.
            this.MouseState = MouseState.LeftDown;
            this.OnMouseLeftButtonDown(e);

            InnerControlBase control;
            var point = e.GetPosition(canvas);

            // GetCaretPoint maps the click to a caret position and returns the inner control under
            // it.
            var newCaretPoint = this.rowCollection.GetCaretPoint(point, out control);

            this.caret.SetPosition(newCaretPoint, control);

            // A zero-height inner control leaves the caret's current height unchanged.
            if (this.caret.InnerControl.Height != 0)
            {
                this.caret.Height = this.caret.InnerControl.Height;
            }

            // The selection start is the caret point shifted right by the measured width of the
            // text before SelectionStart, so it sits on a character boundary rather than at the
            // control's origin.
            this.selectedSection.StartPoint =
                new Point(
                    this.caret.CurrentPoint.X + XWRichTextCaret.CalculateTextLength(this.caret, this.caret.Text.Substring(0, this.caret.SelectionStart))
                    , this.caret.CurrentPoint.Y);


        }

        private void CanvasMouseMove(object sender, MouseEventArgs e)
        {
            this.RaiseMouseMove(e);
        }

        internal void RaiseMouseMove(MouseEventArgs e)
        {
			//打乱报表布局函数会报异常，暂时屏蔽
			if (this.caret.InnerControl is TableInnerControl)
            {
                return;
            }

            // The first move after a press turns it into a selection.
            if (this.MouseState == MouseState.LeftDown)
            {
                this.MouseState = MouseState.Select;
            }

            Point newPoint = e.GetPosition(this.Canvas);

            // When the inner control is being dragged, it receives the move and the border takes
            // its cursor. The state drops to None so that no text is selected during the drag.
            if (this.caret.InnerControl != null && this.caret.InnerControl.ControlMouseState != MouseState.None)
            {
                this.border.Cursor = ((FrameworkElement)this.caret.InnerControl.Content).Cursor;
                this.caret.InnerControl.DoMouseMove(e);
                this.MouseState = MouseState.None;
            }
            else
            {
                if (this.MouseState == MouseState.Select)
                {
                    // The end point follows the mouse, and the caret is hidden while the selection
                    // shows a border.
                    this.selectedSection.EndPoint = newPoint;
                    this.caret.Visibility = this.selectedSection.HasBorder ? Visibility.Collapsed : Visibility.Visible;
                }
            }
        }
        #endregion

        /// <summary>
        /// This control supplies no value, so GetNewValue returns null.
        /// </summary>
        public object GetNewValue()
        {
            return null;
        }
    }
}
