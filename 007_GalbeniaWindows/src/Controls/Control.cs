/*
 * Base class for custom WPF controls whose template supplies a part named InnerControl. Once the
 * template is applied, it passes layout and colours to that inner control, hooks its focus and key
 * events, runs the version-permit and user-limit checks, then calls Initialize and marks itself
 * initialized. Key presses go first to KeyDown subscribers; unhandled Enter and Tab then run
 * DoEnterPress and move focus, either through the containing Form or through the in-place owner.
 * Visibility keeps the caller's last request separate from the shown state, so
 * VersionPermitManager can recompute it when VersionTag or ModuleTag changes. Events are stored in
 * private delegate fields updated by lock-free compare-and-swap loops.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Galbenia.Windows.Controls
{

    /// <summary>
    /// 表示自定义控件的基类
    /// </summary>
    public abstract class Control : System.Windows.Controls.Control, IControl, IControlEx, ILabeledControl, IFormInject, IControlDispose, IFocusable, IVersionPermitControl, IVersionPermitControlInit, ILabeledControlLabelClick, Common.IUserLimitControl
    {

        #region 变量和常量

        /// <summary>
        /// Template part name looked up in OnApplyTemplate; when the template has no such part,
        /// innerElement and innerControl stay null, RefreshStyle does nothing, CanFocus is false
        /// and Focus returns false.
        /// </summary>
        internal const string InnerControl = "InnerControl";

        /// <summary>
        /// Cached containing Form, filled by IFormInject.SetForm or by the UIUtils helpers that
        /// receive it by reference.
        /// </summary>
        private Form form;
        private bool showLabel = true;
        private bool isTabOnEnter = true;
        protected FrameworkElement innerElement;
        protected System.Windows.Controls.Control innerControl;
        private bool isInitialized;
        private string label;
        private string labelTextColor;
        private int labelAlignLength;
        private EventHandler gotFocus;
        private EventHandler lostFocus;
        private EventHandler<KeyEventArgs> keyDown;
        private string hint;
        private string textColor;
        private string backColor;
        /// <summary>
        /// Background the inner control had before any BackColor was applied, captured once so that
        /// clearing BackColor can restore it.
        /// </summary>
        private System.Windows.Media.Brush defaultBackground;
        /// <summary>
        /// Set once visibility has been computed against version permits, either through the ref in
        /// CheckInitVersionPermit or by the IsVisible setter; until then tag changes do not
        /// re-evaluate visibility.
        /// </summary>
        private bool versionPermitInited;
        /// <summary>
        /// Visibility last asked for through IsVisible, before permits adjust it; tag changes
        /// recompute from this value rather than from what is currently shown.
        /// </summary>
        private bool lastSetVisible = true;
        private string versionTag;
        private string moduleTag;
        private EventHandler labelClick;
        private bool inPlace;
        private IInPlaceOwner inPlaceOwner;
        /// <summary>
        /// True between the inner control's GotFocus and LostFocus, maintained by DoGotFocus and
        /// DoLostFocus.
        /// </summary>
        private bool containsFocus;
        private ulong limitID = 0;

        private bool transparentBackgroud;
        #endregion

        #region 构造函数

        static Control()
        {
            // Runs once, before the first use of the type, so the assembly is registered with
            // Platform before any instance exists.
            Galbenia.Common.Platform.ControlsAssembly = typeof(Control).Assembly;
        }

        #endregion

        #region 生成和初始化

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The as-casts give null rather than throw, so a part that is not a Control leaves
            // innerControl null and only the permit checks and Initialize run.
            innerElement = GetTemplateChild(InnerControl) as FrameworkElement;
            innerControl = innerElement as System.Windows.Controls.Control;
            if (innerControl != null)
            {
                // In in-place mode the outer control's border, background, alignments and padding
                // are copied onto the inner control; this happens only here, so later changes to
                // the outer values are not forwarded.
                if (IsInPlace)
                {
                    innerControl.BorderThickness = BorderThickness;
                    innerControl.Background = Background;
                    innerControl.HorizontalAlignment = HorizontalAlignment;
                    innerControl.VerticalAlignment = VerticalAlignment;
                    innerControl.Padding = Padding;
                }

                AttachKeyDown();

                innerControl.GotFocus += new RoutedEventHandler(this.InnerControl_GotFocus);
                innerControl.LostFocus += new RoutedEventHandler(this.InnerControl_LostFocus);
                // Example: in place with Stretch gives NaN; otherwise an explicit Width of 120 is
                // copied as 120, and an unset Width (NaN) fails the > 0 test, leaving the inner
                // width untouched.
                if (IsInPlace && HorizontalAlignment == HorizontalAlignment.Stretch)
                {
                    innerControl.Width = double.NaN; //auto stretch
                }
                else if (this.Width > 0)
                {
                    innerControl.Width = this.Width;
                }

                if (IsInPlace && VerticalAlignment == VerticalAlignment.Stretch)
                {
                    innerControl.Height = double.NaN; //auto stretch
                }
                else if (this.Height > 0)
                {
                    innerControl.Height = this.Height;
                }

                // Applies TextColor and BackColor that were set before the template existed,
                // because RefreshStyle returned early while innerControl was null.
                RefreshStyle();
            }

            // The flag is passed by reference so the manager can read and record whether the
            // permit check has already run.
            VersionPermitManager.CheckInitVersionPermit(ref versionPermitInited, this);

            Common.LoginUser.CheckInitUserLimit(this);

            // 生成控件对象
            Initialize();

            isInitialized = true;
        }

        /// <summary>
        /// Lets outside code trigger the permit check through the interface, sharing the same flag
        /// as OnApplyTemplate so the two calls see one state.
        /// </summary>
        void IVersionPermitControlInit.CheckInitVersionPermit()
        {
            VersionPermitManager.CheckInitVersionPermit(ref versionPermitInited, this);
        }

        #endregion

        /// <summary>
        /// Virtual so subclasses can take key input from another element; the default sends every
        /// inner KeyDown to DoKeyDown.
        /// </summary>
        protected virtual void AttachKeyDown()
        {
            innerControl.KeyDown += new System.Windows.Input.KeyEventHandler((object sender, KeyEventArgs e) => this.DoKeyDown(e));
        }

        #region Initialize

        /// <summary>
        /// 生成控件对象
        /// </summary>
        protected virtual void Initialize()
        {
        }

        #endregion

        #region 属性

        /// <summary>
        /// 获取包含此控件的 Form 控件。
        /// </summary>
        public Form Form
        {
            get
            {
                // Passes the cached field by reference so the helper can use it or fill it.
                return Common.UIUtils.GetForm(this, ref form);
            }
        }

        /// <summary>
        /// Same cache as the Form property, but resolved through UIUtils.FindForm.
        /// </summary>
        Form IControlEx.FindForm()
        {
            return Common.UIUtils.FindForm(this, ref form);
        }

        void IFormInject.SetForm(Form form)
        {
            // Injected value lands in the same field the lookup helpers read and fill.
            this.form = form;
        }

        protected internal Form FormInternal
        {
            get
            {
                // Returns the cached field with no lookup, so it can be null until Form, FindForm
                // or SetForm has filled it.
                return form;
            }
        }

        public Point Position
        {
            get
            {
                return Common.UIUtils.GetPosition(this);
            }
        }

        /// <summary>
        /// 获取控件是否已初始化
        /// </summary>
        protected bool IsInitialized
        {
            get { return isInitialized; }
        }

        /// <summary>
        /// 是否在按回车键时，焦点流向到下一个控件。
        /// </summary>
        public bool IsTabOnEnter
        {
            get { return isTabOnEnter; }
            // Read in DoKeyDown: Enter moves focus only while this is true, whereas Tab moves
            // focus whatever its value.
            set { isTabOnEnter = value; }
        }

        /// <summary>
        /// 获取或设置控件的标签文本
        /// </summary>
        public string Label
        {
            get
            {
                return label;
            }
            set
            {
                // Before initialization the value is only stored; the UI update happens only for
                // sets made after OnApplyTemplate.
                label = value;
                if (IsInitialized)
                {
                    Common.UIUtils.SetLabelText(this, value);
                }
            }
        }

        /// <summary>
        /// 获取或设置控件的标签文字是否显示
        /// </summary>
        public bool ShowLabel
        {
            get
            {
                return showLabel;
            }
            set
            {
                // Only stored here; no UI call is made from this setter.
                showLabel = value;
            }
        }

        /// <summary>
        /// 获取或设置控件的标签文本字颜色资源Key
        /// </summary>
        public string LabelTextColor
        {
            get
            {
                return labelTextColor;
            }
            set
            {
                labelTextColor = value;
                if (IsInitialized)
                {
                    Common.UIUtils.SetLabelTextColor(this, value);
                }
            }
        }

        /// <summary>
        /// 获取或设置控件的标签文本的对齐长度
        /// </summary>
        public int LabelAlignLength
        {
            get
            {
                return labelAlignLength;
            }
            set
            {
                labelAlignLength = value;
                if (IsInitialized)
                {
                    Common.UIUtils.SetLabelAlignLength(this, value);
                }
            }
        }

        /// <summary>
        /// Add and remove read the current delegate, build the new one, and swap it in only if the
        /// field is unchanged, retrying otherwise; GotFocus, LostFocus and KeyDown below use the
        /// same loop.
        /// </summary>
        public event EventHandler LabelClick
        {
            add
            {
                EventHandler handler;
                EventHandler h = labelClick;
                do
                {
                    handler = h;
                    h = System.Threading.Interlocked.CompareExchange(ref labelClick, (EventHandler)Delegate.Combine(handler, value), handler);
                }
                while (h != handler);
            }
            remove
            {
                EventHandler handler;
                EventHandler h = labelClick;
                do
                {
                    handler = h;
                    h = System.Threading.Interlocked.CompareExchange(ref labelClick, (EventHandler)Delegate.Remove(handler, value), handler);
                }
                while (h != handler);
            }
        }

        public bool CanFocus
        {
            get
            {
                return GetCanFocus();
            }
        }

        /// <summary>
        /// Overridable focus test: false with no inner control or while disabled.
        /// </summary>
        protected virtual bool GetCanFocus()
        {
            return innerControl != null && IsEnabled;
        }

        /// <summary>
        /// Changes Focus, key handling and FocusNext so that navigation goes to InPlaceOwner
        /// instead of the Form.
        /// </summary>
        internal bool IsInPlace { get => inPlace; set => inPlace = value; }

        internal IInPlaceOwner InPlaceOwner { get => inPlaceOwner; set => inPlaceOwner = value; }

        public bool IsVisible
        {
            get
            {
                return Common.UIUtils.GetVisible(this);
            }
            set
            {
                // Example: caller sets true, the manager returns false because of a tag;
                // lastSetVisible stays true, so a later permitted tag change can show the control
                // again.
                lastSetVisible = value;
                value = VersionPermitManager.GetVisible(this, value);
                DoSetVisible(value);
                versionPermitInited = true;
            }
        }

        /// <summary>
        /// Applies a visibility chosen by the permit manager without overwriting lastSetVisible or
        /// checking permits again.
        /// </summary>
        void IVersionPermitControl.SetVisibleInternal(bool value)
        {
            DoSetVisible(value);
        }

        private void DoSetVisible(bool value)
        {
            Common.UIUtils.SetVisibleEx(this, value);
        }

        public string VersionTag
        {
            get { return versionTag; }
            set
            {
                // Assigning the same tag again skips the visibility recomputation.
                if (versionTag != value)
                {
                    versionTag = value;
                    // 当非初始化时设置版本标记， 先检查版本标记是否允许显示
                    if (versionPermitInited)
                    {
                        // Recomputes from the caller's last request, not the current state, so a
                        // control hidden only by the old tag can reappear.
                        bool newVisible = VersionPermitManager.GetVisible(this, lastSetVisible);
                        DoSetVisible(newVisible);
                    }
                }
            }
        }

        public string ModuleTag
        {
            get { return moduleTag; }
            set
            {
                if (moduleTag != value)
                {
                    moduleTag = value;
                    // Same recomputation as VersionTag, applied once permits have been
                    // initialized.
                    if (versionPermitInited)
                    {
                        bool newVisible = VersionPermitManager.GetVisible(this, lastSetVisible);
                        DoSetVisible(newVisible);
                    }
                }
            }
        }

        public ulong LimitID { get => limitID; set => limitID = value; }

        public string Hint
        {
            get
            {
                return hint;
            }
            set
            {
                hint = value;
                // Unlike Label, the hint is pushed to the UI on every set, initialized or not.
                Common.UIUtils.SetHint(this, value);
            }
        }

        /// <summary>
        /// Alias of HorizontalAlignment, which OnApplyTemplate also reads to decide in-place
        /// stretching.
        /// </summary>
        public HorizontalAlignment HAlign
        {
            get
            {
                return this.HorizontalAlignment;
            }
            set
            {
                this.HorizontalAlignment = value;
            }
        }

        public VerticalAlignment VAlign
        {
            get
            {
                return this.VerticalAlignment;
            }
            set
            {
                this.VerticalAlignment = value;
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// Outside in-place mode, PageManager gets the first chance; when it returns true the call
        /// reports success without focusing the inner control. DoFocus then runs after every inner
        /// focus attempt, and the form is notified only when that attempt succeeds.
        /// </summary>
        public bool Focus()
        {
            if (!IsInPlace)
            {
                if (PageManager.SetActiveModalFormRestoreFocus(this.Form, this)) return true;
            }

            if (innerControl != null)
            {
                bool result = innerControl.Focus();
                DoFocus();

                if (result)
                {
                    NotifyFormFocusedControl();
                }

                return result;
            }
            else return false;
        }

        void IFocusable.Focus()
        {
            Focus();
        }

        /// <summary>
        /// BeginInvoke queues Focus on the dispatcher so it runs after the current work; the
        /// asynchronous result is discarded.
        /// </summary>
        public void Focus(bool asyncFocus)
        {
            if (asyncFocus)
            {
                this.Dispatcher.BeginInvoke(() => this.Focus());
            }
            else
            {
                Focus();
            }
        }

        /// <summary>
        /// Hook run after each inner focus attempt, whether it succeeded or not.
        /// </summary>
        protected internal virtual void DoFocus()
        {

        }

        /// <summary>
        /// Subscribers to KeyDown run first, and setting Handled stops the built-in navigation.
        /// </summary>
        protected virtual void DoKeyDown(KeyEventArgs e)
        {
            EventHandler<KeyEventArgs> keyDown = this.keyDown;
            if (keyDown != null)
            {
                keyDown(this, e);
                if (e.Handled)
                {
                    return;
                }
            }

            // Example: Shift+Tab sets shift, skips DoEnterPress, leaves Cancel false and, outside
            // in-place mode, moves focus backward; plain Enter on a temporarily disabled form is
            // swallowed.
            if (e.Key == Key.Enter || e.Key == Key.Tab)
            {
                bool shift = Common.KeyboardUtils.IsShiftKeyDown;

                EnterPressEventArgs ee = new EnterPressEventArgs(e);
                if (!shift && e.Key == Key.Enter)
                {
                    if (this.Form.IsTemporaryDisabled)
                    {
                        e.Handled = true;
                        return;
                    }
                    this.DoEnterPress(ee);
                }

                // A cancelled Enter is marked handled and focus stays put.
                if (ee.Cancel)
                {
                    e.Handled = true;
                }
                else if (this.IsInPlace)
                {
                    // In place, the key stays unhandled so it keeps routing to the host.
                    e.Handled = false;
                }
                else
                {
                    if (IsTabOnEnter || e.Key == Key.Tab)
                    {
                        e.Handled = true;
                        FocusNextForThisControl(shift, true);
                    }
                }
            }
            else if (!IsInPlace)
            {
                if (e.Key == Key.Left && GetCanShiftTabOnLeft())
                {
                    e.Handled = true;
                    FocusNextForThisControl(true, null);
                }
                else if (e.Key == Key.Right && GetCanTabOnRight())
                {
                    e.Handled = true;
                    FocusNextForThisControl(false, null);
                }
            }
        }

        /// <summary>
        /// Default false, leaving Left and Right to the inner control.
        /// </summary>
        protected internal virtual bool GetCanShiftTabOnLeft()
        {
            return false;
        }

        protected internal virtual bool GetCanTabOnRight()
        {
            return false;
        }

        /// <summary>
        /// A child control navigates from its owner's position, falling back to itself when the
        /// owner is null.
        /// </summary>
        private void FocusNextForThisControl(bool shift, bool? isTabStop)
        {
            IControl ss = this;
            if (ss is IChildControl)
            {
                IControl owner = ((IChildControl)ss).Owner;
                if (owner != null)
                {
                    ss = owner;
                }
            }
            FocusNext(ss, shift, isTabStop);
        }

        protected virtual void DoEnterPress(EnterPressEventArgs e)
        {
        }

        public void FocusNext()
        {
            FocusNext(this, false, true);
        }

        /// <summary>
        /// In place, the owner picks the next control and thisControl and isTabStop are ignored;
        /// otherwise the Form moves forward when shift is false.
        /// </summary>
        private void FocusNext(IControl thisControl, bool shift, bool? isTabStop)
        {
            if (this.IsInPlace)
            {
                this.InPlaceOwner.FocusNext(shift);
            }
            else
            {
                Galbenia.Windows.Controls.Form.FocusNextControl(thisControl, !shift, isTabStop);
            }
        }

        private void InnerControl_GotFocus(object sender, RoutedEventArgs e)
        {
            DoGotFocus(e);
        }

        private void InnerControl_LostFocus(object sender, RoutedEventArgs e)
        {
            DoLostFocus(e);
        }

        /// <summary>
        /// Removes the two focus handlers with new delegates that compare equal to those added in
        /// OnApplyTemplate, then calls the virtual Dispose.
        /// </summary>
        void IControlDispose.Dispose()
        {
            if (innerControl != null)
            {
                innerControl.GotFocus -= new RoutedEventHandler(this.InnerControl_GotFocus);
                innerControl.LostFocus -= new RoutedEventHandler(this.InnerControl_LostFocus);
            }

            Dispose();
        }

        protected virtual void Dispose()
        {
        }

        protected bool ContainsFocus { get => containsFocus; private set => containsFocus = value; }

        /// <summary>
        /// Sets the flag and updates the form before raising GotFocus, so subscribers see the new
        /// state.
        /// </summary>
        protected virtual void DoGotFocus(RoutedEventArgs e)
        {
            this.ContainsFocus = true;
            this.NotifyFormFocusedControl();
            var handler = this.gotFocus;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Child controls skip this, so FocusedControl is only set to controls that do not
        /// implement IChildControl.
        /// </summary>
        private void NotifyFormFocusedControl()
        {
            if (!(this is IChildControl))
            {
                this.Form.FocusedControl = this;
            }
        }

        /// <summary>
        /// Clears the form's FocusedControl for non-child controls before raising LostFocus.
        /// </summary>
        protected virtual void DoLostFocus(RoutedEventArgs e)
        {
            this.ContainsFocus = false;
            if (!(this is IChildControl))
            {
                this.Form.FocusedControl = null;
            }
            EventHandler lostFocus = this.lostFocus;
            if (lostFocus != null)
            {
                lostFocus(this, EventArgs.Empty);
            }
        }

        public string TextColor
        {
            get
            {
                return textColor;
            }
            set
            {
                textColor = value;
                RefreshStyle();
            }
        }

        public string BackColor
        {
            get
            {
                return backColor;
            }
            set
            {
                backColor = value;
                RefreshStyle();
            }
        }

        /// <summary>
        /// Takes effect only while BackColor is non-null, at the next RefreshStyle.
        /// </summary>
        internal bool TransparentBackgroud { get => transparentBackgroud; set => transparentBackgroud = value; }

        /// <summary>
        /// A null TextColor leaves the foreground as it is. A non-null BackColor first captures the
        /// original background, and TransparentBackgroud takes priority over the colour; setting
        /// BackColor back to null restores the captured brush.
        /// </summary>
        protected virtual void RefreshStyle()
        {
            if (innerControl == null) return;

            if (TextColor != null)
            {
                innerControl.Foreground = Galbenia.Windows.Common.ColorUtils.CreateSolidColorBrush(TextColor);
            }

            if (BackColor != null)
            {
                if (defaultBackground == null)
                {
                    defaultBackground = innerControl.Background;
                }
                innerControl.Background = TransparentBackgroud ? new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent) : Galbenia.Windows.Common.ColorUtils.CreateSolidColorBrush(BackColor);
            }
            else if (defaultBackground != null)
            {
                innerControl.Background = defaultBackground;
            }
        }

        #endregion

        #region ILabeledControlLabelClick 成员

        /// <summary>
        /// Lets label code check whether anyone subscribed before treating the label as clickable.
        /// </summary>
        bool ILabeledControlLabelClick.HasLabelClickEvent
        {
            get { return this.labelClick != null; }
        }

        void ILabeledControlLabelClick.RaiseLabelClick()
        {
            // Copying to a local first means a concurrent removal cannot null the field between
            // the check and the call.
            EventHandler labelClick = this.labelClick;
            if (labelClick != null)
            {
                labelClick(this, EventArgs.Empty);
            }
        }

        #endregion

        #region for test

        /// <summary>
        /// Uses the same path as Focus and discards the result.
        /// </summary>
        public void FocusForTest()
        {
            Focus();
        }

        #endregion;

        #region IControl 成员

        /// <summary>
        /// Explicit IControl members forward to the inherited WPF properties.
        /// </summary>
        string IControl.Name
        {
            get => base.Name;
            set => base.Name = value;
        }

        bool IControl.IsEnabled
        {
            get => base.IsEnabled;
            set => base.IsEnabled = value;
        }

        bool IControl.IsTabStop
        {
            get => this.IsTabStop;
            set => this.IsTabStop = value;
        }

        double IControl.Width
        {
            get => this.Width;
            set => this.Width = value;
        }

        double IControl.Height
        {
            get => this.Height;
            set => this.Height = value;
        }
        #endregion

        #region IUserLimitControl 成员

        /// <summary>
        /// User limits enable or disable through base IsEnabled, which also feeds GetCanFocus.
        /// </summary>
        bool Common.IUserLimitControl.IsEnabled
        {
            get => base.IsEnabled;
            set => base.IsEnabled = value;
        }

        #endregion


        #region events

        /// <summary>
        /// Raised by DoGotFocus with EventArgs.Empty when the inner control gains focus, not with
        /// WPF routed arguments.
        /// </summary>
        public event EventHandler GotFocus
        {
            add
            {
                EventHandler handler;
                EventHandler h = gotFocus;
                do
                {
                    handler = h;
                    h = System.Threading.Interlocked.CompareExchange(ref gotFocus, (EventHandler)Delegate.Combine(handler, value), handler);
                }
                while (h != handler);
            }
            remove
            {
                EventHandler handler;
                EventHandler h = gotFocus;
                do
                {
                    handler = h;
                    h = System.Threading.Interlocked.CompareExchange(ref gotFocus, (EventHandler)Delegate.Remove(handler, value), handler);
                }
                while (h != handler);
            }
        }

        public event EventHandler LostFocus
        {
            add
            {
                EventHandler handler;
                EventHandler h = lostFocus;
                do
                {
                    handler = h;
                    h = System.Threading.Interlocked.CompareExchange(ref lostFocus, (EventHandler)Delegate.Combine(handler, value), handler);
                }
                while (h != handler);
            }
            remove
            {
                EventHandler handler;
                EventHandler h = lostFocus;
                do
                {
                    handler = h;
                    h = System.Threading.Interlocked.CompareExchange(ref lostFocus, (EventHandler)Delegate.Remove(handler, value), handler);
                }
                while (h != handler);
            }
        }

        /// <summary>
        /// Subscribers get the inner control's KeyEventArgs before Enter and Tab navigation and can
        /// stop it by setting Handled.
        /// </summary>
        public event EventHandler<KeyEventArgs> KeyDown
        {
            add
            {
                EventHandler<KeyEventArgs> handler;
                EventHandler<KeyEventArgs> h = keyDown;
                do
                {
                    handler = h;
                    h = System.Threading.Interlocked.CompareExchange(ref keyDown, (EventHandler<KeyEventArgs>)Delegate.Combine(handler, value), handler);
                }
                while (h != handler);
            }
            remove
            {
                EventHandler<KeyEventArgs> handler;
                EventHandler<KeyEventArgs> h = keyDown;
                do
                {
                    handler = h;
                    h = System.Threading.Interlocked.CompareExchange(ref keyDown, (EventHandler<KeyEventArgs>)Delegate.Remove(handler, value), handler);
                }
                while (h != handler);
            }
        }
        #endregion
    }
}
