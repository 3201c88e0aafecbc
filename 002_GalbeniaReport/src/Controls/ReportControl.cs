using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Galbenia.Report.Devices;
using Galbenia.Report.Elements;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls;

namespace Galbenia.Report.Controls
{
    /// <summary>
    /// 报表控件：设计器上一个报表元素的控件。元素以毫米为单位，控件按 Screen 换算成像素，
    /// 由 RenderControl 把元素画到模板中名为 "Canvas" 的画布上。
    /// </summary>
    public abstract class ReportControl : ReportControlBase
    {
        #region 常量
        /// <summary>
        /// 边框上可以拖动改变大小的宽度（像素）
        /// </summary>
        private const double BorderSize = 4;
        /// <summary>
        /// 选中时边框的颜色
        /// </summary>
        private const string SelectedBorderColor = "green";
        #endregion

        #region 共用的文本编辑框
        private static System.Windows.Controls.TextBox textEdit;
        private static TextElementBase textBase;
        private static DispatcherTimer textEditTimer;
        private static ReportControl textEditControl;

        /// <summary>
        /// 所有报表控件共用的文本编辑框，由 InitializeTextEdit 创建
        /// </summary>
        internal static System.Windows.Controls.TextBox TextEdit
        {
            get { return textEdit; }
        }

        /// <summary>
        /// 正在编辑文本的元素（文本元素或表格的单元格）
        /// </summary>
        internal static TextElementBase TextBase
        {
            get { return textBase; }
            set { textBase = value; }
        }

        /// <summary>
        /// 编辑框显示后启动，到时把焦点移到编辑框
        /// </summary>
        internal static DispatcherTimer TextEditTimer
        {
            get { return textEditTimer; }
        }

        /// <summary>
        /// Creates the shared edit box on first use and makes this control the one whose edit it
        /// ends. The box leaves edit state when it loses focus: the text goes back to TextBase and
        /// the control is redrawn.
        /// </summary>
        protected void InitializeTextEdit()
        {
            textEditControl = this;
            if (textEdit != null) return;
            textEdit = new System.Windows.Controls.TextBox();
            textEdit.AcceptsReturn = true;
            textEdit.TextWrapping = TextWrapping.Wrap;
            textEdit.Visibility = Visibility.Collapsed;
            textEdit.LostFocus += (sender, e) => EndTextEdit();
            textEditTimer = new DispatcherTimer();
            textEditTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            // The box can take focus only after it has been added and laid out, hence the delay.
            textEditTimer.Tick += (sender, e) =>
            {
                textEditTimer.Stop();
                textEdit.Focus();
                textEdit.SelectAll();
            };
        }

        /// <summary>
        /// A change of the text is one undo step; leaving the box unchanged records nothing.
        /// </summary>
        private static void EndTextEdit()
        {
            if (textEdit.Visibility != Visibility.Visible) return;
            textEdit.Visibility = Visibility.Collapsed;
            ReportControl control = textEditControl;
            bool isChanged = textBase != null && textBase.Text != textEdit.Text;
            if (isChanged) textBase.Text = textEdit.Text;
            textBase = null;
            if (control == null) return;
            control.isEditState = false;
            control.RenderControl();
            if (isChanged && control.ReportEditor != null) control.ReportEditor.RaiseContentChange();
        }
        #endregion

        #region 成员变量
        /// <summary>
        /// 是否处于文本编辑状态
        /// </summary>
        protected bool isEditState;
        private Screen screen;
        private FrameworkElement container;
        private ReportControlShape shape = ReportControlShape.Rectangle;
        private string selectedBorderName;
        #endregion

        internal ReportControl(ReportElement element)
        {
            this.DefaultStyleKey = typeof(ReportControl);
            this.MouseLeftButtonDown += new MouseButtonEventHandler(ReportControl_MouseLeftButtonDown);
            this.MouseMove += new MouseEventHandler(ReportControl_MouseMove);
            this.RightClick += new MouseButtonEventHandler(ReportControl_RightClick);
        }

        #region 内部属性
        /// <summary>
        /// 模板中名为 "Canvas" 的画布，元素画在上面
        /// </summary>
        internal abstract Canvas Canvas { get; }

        /// <summary>
        /// 控件对应的报表元素
        /// </summary>
        internal abstract ReportElement ReportElement { get; }

        /// <summary>
        /// 绘制和换算坐标用的屏幕设备，由报表编辑器设置
        /// </summary>
        internal Screen Screen
        {
            get { return screen; }
            set { screen = value; }
        }

        /// <summary>
        /// 控件所在的容器（报表编辑器）
        /// </summary>
        internal FrameworkElement Container
        {
            get { return container; }
            set { container = value; }
        }

        /// <summary>
        /// 控件所在的报表编辑器，不在编辑器中时为 null
        /// </summary>
        internal ReportEditor ReportEditor
        {
            get { return container as ReportEditor; }
        }

        /// <summary>
        /// 控件的外形
        /// </summary>
        internal ReportControlShape Shape
        {
            get { return shape; }
            set { shape = value; }
        }

        /// <summary>
        /// 是否处于文本编辑状态
        /// </summary>
        internal bool IsEditState
        {
            get { return isEditState; }
        }

        /// <summary>
        /// 鼠标所在的可拖动边框名（见 ReportControlBorder），不在边框上时为 null
        /// </summary>
        internal string SelectedBorderName
        {
            get { return selectedBorderName; }
        }

        /// <summary>
        /// 元素的 X 坐标（毫米）
        /// </summary>
        internal double X
        {
            get { return ReportElement.X; }
        }

        /// <summary>
        /// 元素的 Y 坐标（毫米）
        /// </summary>
        internal double Y
        {
            get { return ReportElement.Y; }
        }
        #endregion

        #region 绘制
        /// <summary>
        /// Sizes and places the control from its element (millimetres to pixels) and draws the
        /// element afresh on the control's canvas. Nothing happens before the template is applied.
        /// </summary>
        internal virtual void RenderControl()
        {
            if (this.Canvas == null || this.screen == null) return;
            ReportElement element = this.ReportElement;
            this.Canvas.Children.Clear();
            this.Canvas.Width = this.Width = screen.MMToXPixie(element.Width);
            this.Canvas.Height = this.Height = screen.MMToYPixie(element.Height);
            Canvas.SetLeft(this, screen.MMToXPixie(element.X));
            Canvas.SetTop(this, screen.MMToYPixie(element.Y));
            // The shared screen draws in page coordinates, so its offset is minus the control's
            // position.
            screen.Canvas = this.Canvas;
            screen.RenderOffset = new Point(-Canvas.GetLeft(this), -Canvas.GetTop(this));
            screen.RenderState = RenderState.Design;
            element.Render(screen);
        }

        /// <summary>
        /// 设置选中效果：选中时显示边框
        /// </summary>
        internal void SetReportControlBorderBush(bool isSelected)
        {
            this.BorderBrush = isSelected ? ColorUtils.CreateSolidColorBrush(SelectedBorderColor) : null;
            this.BorderThickness = new Thickness(isSelected ? 1 : 0);
        }
        #endregion

        #region 右键菜单
        /// <summary>
        /// 添加右键菜单项
        /// </summary>
        protected virtual void AddPopMenu(PopupMenu popupMenu)
        {
        }

        /// <summary>
        /// The editor's menu is refilled for this control. It opens after every RightClick handler
        /// has run, so a control that refills it in its own handler shows its own items.
        /// </summary>
        private void ReportControl_RightClick(object sender, MouseButtonEventArgs e)
        {
            ReportEditor reportEditor = this.ReportEditor;
            if (reportEditor == null) return;
            PopupMenu popupMenu = reportEditor.PopMenu;
            popupMenu.Items.Clear();
            this.AddPopMenu(popupMenu);
            Point position = e.GetPosition(null);
            this.Dispatcher.BeginInvoke(() =>
            {
                if (popupMenu.Items.Count > 0) popupMenu.PopupAt(position);
            });
        }
        #endregion

        #region 选择和改变大小
        /// <summary>
        /// A press makes this control the editor's selected control before the editor's own handler
        /// sees the press. A table selects itself through its handle instead.
        /// </summary>
        private void ReportControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this is TableControl || this.ReportEditor == null) return;
            this.ReportEditor.SelectedReportControl = this;
        }

        /// <summary>
        /// While no button is down, the pointer over the border of a selected control picks the
        /// border to drag and shows the matching size cursor. The editor reads both when the drag
        /// starts.
        /// </summary>
        private void ReportControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (this is TableControl || e.LeftButton == MouseButtonState.Pressed) return;
            ReportEditor reportEditor = this.ReportEditor;
            if (reportEditor == null || reportEditor.IsAddControl || reportEditor.IsFormatPaint) return;
            selectedBorderName = ReportElement.GetSelected(this) ? GetBorderName(e.GetPosition(this)) : null;
            this.Cursor = GetBorderCursor(selectedBorderName);
        }

        private string GetBorderName(Point point)
        {
            bool left = point.X <= BorderSize;
            bool right = point.X >= this.ActualWidth - BorderSize;
            bool top = point.Y <= BorderSize;
            bool bottom = point.Y >= this.ActualHeight - BorderSize;
            if (shape == ReportControlShape.BarCode)
            {
                left = right = false;
            }
            else if (shape == ReportControlShape.Line)
            {
                LineElement lineElement = this.ReportElement as LineElement;
                if (lineElement != null && lineElement.IsHorizontal) top = bottom = false;
                else left = right = false;
            }
            if (left && top) return ReportControlBorder.LeftTop;
            if (right && top) return ReportControlBorder.RightTop;
            if (left && bottom) return ReportControlBorder.LeftBottom;
            if (right && bottom) return ReportControlBorder.RightBottom;
            if (left) return ReportControlBorder.Left;
            if (right) return ReportControlBorder.Right;
            if (top) return ReportControlBorder.Top;
            if (bottom) return ReportControlBorder.Bottom;
            return null;
        }

        private static Cursor GetBorderCursor(string borderName)
        {
            switch (borderName)
            {
                case ReportControlBorder.Left:
                case ReportControlBorder.Right:
                    return Cursors.SizeWE;
                case ReportControlBorder.Top:
                case ReportControlBorder.Bottom:
                    return Cursors.SizeNS;
                case ReportControlBorder.LeftTop:
                case ReportControlBorder.RightBottom:
                    return Cursors.SizeNWSE;
                case ReportControlBorder.RightTop:
                case ReportControlBorder.LeftBottom:
                    return Cursors.SizeNESW;
                default:
                    return Cursors.Arrow;
            }
        }
        #endregion

        #region 文本样式
        /// <summary>
        /// 背景色
        /// </summary>
        public string BackColor
        {
            get { return GetBackColor(); }
            set { SetBackColor(value); }
        }

        /// <summary>
        /// 文本颜色
        /// </summary>
        public string TextColor
        {
            get { return GetTextColor(); }
            set { SetTextColor(value); }
        }

        /// <summary>
        /// 是否粗体
        /// </summary>
        public bool? BorderFont
        {
            get { return GetBorderFont(); }
            set { if (value.HasValue) SetBorderFont(value.Value); }
        }

        /// <summary>
        /// 字体名
        /// </summary>
        public string FontName
        {
            get { return GetFontName(); }
            set { SetFontName(value); }
        }

        /// <summary>
        /// 字体大小
        /// </summary>
        public new double? FontSize
        {
            get { return GetFontSize(); }
            set { if (value.HasValue) SetFontSize(value.Value); }
        }

        /// <summary>
        /// 是否斜体
        /// </summary>
        public bool? ItalicFont
        {
            get { return GetItalicFont(); }
            set { if (value.HasValue) SetItalicFont(value.Value); }
        }

        /// <summary>
        /// 是否下划线
        /// </summary>
        public bool? UnderlineFont
        {
            get { return GetUnderlineFont(); }
            set { if (value.HasValue) SetUnderlineFont(value.Value); }
        }

        /// <summary>
        /// 文本水平对齐方式
        /// </summary>
        public HorizontalAlignment TextHAlign
        {
            get { return GetTextHAlign(); }
            set { SetTextHAlign(value); }
        }

        /// <summary>
        /// 文本垂直对齐方式
        /// </summary>
        public VerticalAlignment TextVAlign
        {
            get { return GetTextVAlign(); }
            set { SetTextVAlign(value); }
        }

        /// <summary>
        /// 文本是否自动换行
        /// </summary>
        public bool WordWrap
        {
            get { return GetWordWrap(); }
            set { SetWordWrap(value); }
        }

        // The defaults read and write the element; a table overrides them to act on its selected
        // cells.
        protected virtual void SetBackColor(string value) { ReportElement.BackColor = value; }
        protected virtual string GetBackColor() { return ReportElement.BackColor; }
        protected virtual void SetTextColor(string value) { ReportElement.TextColor = value; }
        protected virtual string GetTextColor() { return ReportElement.TextColor; }
        protected virtual void SetBorderFont(bool value) { ReportElement.BoldFont = value; }
        protected virtual bool? GetBorderFont() { return ReportElement.BoldFont; }
        protected virtual void SetFontName(string value) { ReportElement.FontName = value; }
        protected virtual string GetFontName() { return ReportElement.FontName; }
        protected virtual void SetFontSize(double value) { ReportElement.FontSize = value; }
        protected virtual double? GetFontSize() { return ReportElement.FontSize; }
        protected virtual void SetItalicFont(bool value) { ReportElement.ItalicFont = value; }
        protected virtual bool? GetItalicFont() { return ReportElement.ItalicFont; }
        protected virtual void SetUnderlineFont(bool value) { ReportElement.UnderlineFont = value; }
        protected virtual bool? GetUnderlineFont() { return ReportElement.UnderlineFont; }
        protected virtual HorizontalAlignment GetTextHAlign() { return ReportElement.TextHAlign; }
        protected virtual void SetTextHAlign(HorizontalAlignment align) { ReportElement.TextHAlign = align; }
        protected virtual VerticalAlignment GetTextVAlign() { return ReportElement.TextVAlign; }
        protected virtual void SetTextVAlign(VerticalAlignment align) { ReportElement.TextVAlign = align; }
        protected virtual void SetWordWrap(bool wrap) { ReportElement.WordWrap = wrap; }
        protected virtual bool GetWordWrap() { return ReportElement.WordWrap; }
        #endregion
    }
}
