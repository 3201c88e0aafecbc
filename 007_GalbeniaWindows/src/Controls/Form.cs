/*
 * Hosts one page of the program. Static members build compiled pages from DefaultAssembly and
 * cache forms by url, while each instance holds its controls, server context, data, validation,
 * shortcuts and child forms. ShowPopup fetches any needed server context asynchronously, then
 * calls InternalInitialize, the one-time step that collects controls in logical-tree order,
 * evaluates expressions, binds data, runs Initialize and raises Loaded. The resulting Controls
 * list is what focus moves, validation, SaveData and NotifyFormExit walk. Close raises Closing
 * unless forced, tears down the popup, notifies and disposes controls, raises Closed and restores
 * focus.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Galbenia.Collections;
using Galbenia.Common;
using Galbenia.Net;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;
using Galbenia.Windows.Data;
using Galbenia.Windows.Gaml;
using Galbenia.Windows.Validation;

namespace Galbenia.Windows.Controls {

    /// <summary>
    /// 窗体。由 gaml 或 xaml 载入，作为主页面、MDI 页面、弹出窗体或 Run 中的子页面显示。
    /// </summary>
    public class Form : UserControl, IWebServiceProxyOwningForm {

        #region 静态成员

        private static Assembly defaultAssembly;
        /// <summary>
        /// Shared by every form; the constructor pre-increments it, so the first form created gets
        /// ID "F1", the next "F2".
        /// </summary>
        private static int lastID;
        /// <summary>
        /// Keyed by the url string exactly as passed to GetCachedForm; an entry stays until
        /// RemoveCachedForm is called with the same string.
        /// </summary>
        private static readonly IDictionary<string, Form> cachedForms = new Dictionary<string, Form>();

        /// <summary>
        /// 程序的装配件，gaml 页面和 Action 类默认从这里查找。
        /// </summary>
        public static Assembly DefaultAssembly {
            get { return defaultAssembly; }
            set { defaultAssembly = value; }
        }

        /// <summary>
        /// 程序装配件的名称。
        /// </summary>
        public static string DefaultAssemblyName {
            // Null while DefaultAssembly is unset; Create checks for that before building a type
            // name from it.
            get { return defaultAssembly == null ? null : ReflectionUtils.GetAssemblyName(defaultAssembly); }
        }

        /// <summary>
        /// 创建编译过的 xaml 页面：类名由装配件名和 url 推出，例如 "UI/Design.xaml" 为 "&lt;装配件&gt;.UI.Design"。
        /// </summary>
        public static Form Create(string url) {
            if (string.IsNullOrEmpty(url)) throw new ArgumentNullException("url");
            if (defaultAssembly == null) throw new InvalidOperationException("没有设置 Form.DefaultAssembly");
            string path = url;
            // Only the text before the last dot is kept: "UI/Design.xaml" gives "UI/Design", then
            // "UI.Design" and the type name "<assembly>.UI.Design"; a url with no dot, or whose
            // only dot is its first character, is used whole.
            int dotIndex = path.LastIndexOf('.');
            if (dotIndex > 0) {
                path = path.Substring(0, dotIndex);
            }
            string typeName = DefaultAssemblyName + "." + path.Replace('/', '.');
            Type formType = defaultAssembly.GetType(typeName);
            // A missing type and a type that does not derive from Form both end in the same
            // not-found error.
            if (formType == null || !typeof(Form).IsAssignableFrom(formType)) {
                throw new InvalidOperationException("找不到页面 " + url);
            }
            // Activator.CreateInstance needs a public parameterless constructor on the page type;
            // Url is set only after construction, so the page's constructor cannot see it.
            Form form = (Form)Activator.CreateInstance(formType);
            form.Url = url;
            return form;
        }

        /// <summary>
        /// 取缓存的窗体，没有时创建并缓存；isNew 表示是否新建。
        /// </summary>
        public static Form GetCachedForm(string url, out bool isNew) {
            Form form;
            // isNew is the inverse of the lookup result; a cached form is returned as it is, and
            // the caller uses isNew to decide whether it still needs setting up.
            isNew = !cachedForms.TryGetValue(url, out form);
            if (isNew) {
                form = PageManager.CreateForm(url);
                cachedForms[url] = form;
            }
            return form;
        }

        public static void RemoveCachedForm(string url) {
            cachedForms.Remove(url);
        }

        /// <summary>
        /// 焦点移到 control 之后（forward 为 false 时为之前）的控件。isTabStop 为 true 时只找 IsTabStop 的控件。
        /// </summary>
        internal static void FocusNextControl(IControl control, bool forward, bool? isTabStop) {
            Form form = UIUtils.FindForm(control as DependencyObject);
            if (form == null) return;
            IList<IControl> controls = form.Controls;
            int count = controls.Count;
            // If control is not in the list, IndexOf gives -1, so a forward search starts at index
            // 0 and every control is tried.
            int index = controls.IndexOf(control);
            for (int i = 1; i <= count; i++) {
                int next = forward ? index + i : index - i;
                // Example with 5 controls: forward from index 4, i = 1 gives 5, wrapped to 0;
                // backward from index 0, -1 becomes ((-1 % 5) + 5) % 5 = 4. The double modulo is
                // needed because C# % keeps the sign of a negative left operand.
                next = ((next % count) + count) % count;
                IControl candidate = controls[next];
                // A full turn brings the search back to the starting control, which ends it
                // without moving focus.
                if (candidate == control) break;
                if (!candidate.CanFocus || !candidate.IsVisible || !candidate.IsEnabled) continue;
                // Only true restricts the search to tab stops; null and false both accept any
                // control.
                if (isTabStop == true && !candidate.IsTabStop) continue;
                // A control whose Focus returns false is passed over and the search goes on.
                if (candidate.Focus()) return;
            }
        }

        #endregion

        #region 字段

        private PageAction action;
        private string url;
        private IHashObject pageParams = new HashObject();
        private IHashObject formParams;
        private string title;
        private Form parentForm;
        private readonly List<Form> childForms = new List<Form>();
        /// <summary>
        /// Filled by CollectControls in InternalInitialize and ReinitControls; empty before that,
        /// so anything that walks it earlier sees no controls.
        /// </summary>
        private readonly ControlCollection controls = new ControlCollection();
        private readonly ServerContext serverContext = new ServerContext();
        /// <summary>
        /// A plain HashObject controller by default; DataBind, SaveData and DataSource all go
        /// through whichever controller is set.
        /// </summary>
        private IFormDataController dataController = new HashObjectDataController();
        private readonly ValidationResults validationResults = new ValidationResults();
        private readonly List<ShortcutInfo> shortcuts = new List<ShortcutInfo>();
        private readonly IHashObject controlConfigs = new HashObject();
        private WebServiceProxy service;
        private Type webServiceProxyType;
        private ExpressionList expressionList;
        /// <summary>
        /// Created by ShowPopup; at the end of Close focus is restored through it and the field is
        /// cleared.
        /// </summary>
        private FormFocusRestorer formFocusRestorer;
        private Popup popup;
        private Galbenia.Windows.Controls.Primitives.HintBox validationHintBox;
        private IControl focusedControl;
        private bool isInitialized;
        private bool isModal;
        private bool isClosing;
        private bool isClosed;
        private bool isLoading;
        /// <summary>
        /// The form kept temporarily disabled while server context loads: the waitingForm passed
        /// in, or this form.
        /// </summary>
        private Form loadingWaitingForm;
        private bool showCloseButton = true;
        private readonly string id;

        #endregion

        public Form() {
            this.id = "F" + (++lastID);
        }

        #region 属性

        /// <summary>
        /// 窗体的动作。设置时调用 InitializeAction，以便把控件的事件接到动作上。
        /// </summary>
        public PageAction Action {
            get { return action; }
            internal set {
                // Assigning null leaves whatever InitializeAction wired before, since
                // InitializeAction runs only for a non-null action.
                action = value;
                if (value != null) {
                    InitializeAction();
                }
            }
        }

        public string Url {
            get { return url; }
            set { url = value; }
        }

        /// <summary>
        /// 页面参数，从不为 null：调用者可以直接向其中写入参数。
        /// </summary>
        public IHashObject PageParams {
            get { return pageParams; }
            set { pageParams = value ?? new HashObject(); }
        }

        public IHashObject FormParams {
            get { return formParams; }
            set { formParams = value; }
        }

        public string Title {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// 每个窗体唯一的编号，用于区分不同窗体中同名的控件组。
        /// </summary>
        public string ID {
            get { return id; }
        }

        internal string InternalID {
            get { return id; }
        }

        public Form ParentForm {
            get { return parentForm; }
            set { parentForm = value; }
        }

        /// <summary>
        /// 用 Run 嵌入在本窗体中的子窗体。
        /// </summary>
        public IList<Form> ChildForms {
            get { return childForms; }
        }

        /// <summary>
        /// 窗体中按出现顺序排列的所有控件。
        /// </summary>
        public ControlCollection Controls {
            get { return controls; }
        }

        public ServerContext ServerContext {
            get { return serverContext; }
        }

        public IFormDataController DataController {
            get { return dataController; }
            set { dataController = value; }
        }

        internal Type WebServiceProxyType {
            get { return webServiceProxyType; }
            set { webServiceProxyType = value; }
        }

        public bool HasService {
            get { return webServiceProxyType != null; }
        }

        /// <summary>
        /// 窗体的服务代理，第一次读取时按 WebServiceProxyType 创建，所有者为本窗体。
        /// </summary>
        public WebServiceProxy Service {
            get {
                // Created once, on first read; while WebServiceProxyType is null this returns
                // null, which is why CheckGetContextDataFromServer tests HasService before using
                // it.
                if (service == null && webServiceProxyType != null) {
                    // The proxy type needs a parameterless constructor and must derive from
                    // WebServiceProxy, or the cast fails.
                    service = (WebServiceProxy)Activator.CreateInstance(webServiceProxyType);
                    service.OwningForm = this;
                }
                return service;
            }
        }

        internal ExpressionList ExpressionList {
            get { return expressionList; }
            set { expressionList = value; }
        }

        /// <summary>
        /// 从开始载入到界面生成所用的毫秒数。
        /// </summary>
        public int ClientElapsedUI { get; set; }

        public bool IsModal {
            get { return isModal; }
        }

        public bool IsClosing {
            get { return isClosing; }
        }

        public bool IsClosed {
            get { return isClosed; }
        }

        /// <summary>
        /// 正在从服务器取上下文数据。
        /// </summary>
        public bool IsLoading {
            get { return isLoading; }
        }

        /// <summary>
        /// 嵌在其他窗体中的子窗体。
        /// </summary>
        public bool IsChild {
            // A ParentForm alone is not enough: the parent must also list this form in ChildForms,
            // which AddChild does.
            get { return parentForm != null && parentForm.childForms.Contains(this); }
        }

        public bool IsActive {
            get { return PageManager.IsActiveForm(this); }
        }

        /// <summary>
        /// 窗体正在等待服务器返回时暂时不能操作。
        /// </summary>
        public bool IsTemporaryDisabled { get; set; }

        public bool FullWindow { get; set; }

        public bool DisableAutoFocus { get; set; }

        public bool DisableShowWaitingImmediately { get; set; }

        /// <summary>
        /// 弹出窗体是否显示关闭按钮。
        /// </summary>
        public bool ShowCloseButton {
            get { return showCloseButton; }
            set { showCloseButton = value; }
        }

        /// <summary>
        /// 为窗体显示的消息框（MessageBox.Show 的 targetForm）通知窗体取消紧接着的一次关闭：
        /// 为 true 时下一次 Close 只把它清除，窗体不关闭。
        /// </summary>
        public bool NotifyDisableClose { get; set; }

        internal bool RestorePluginFocus { get; set; }

        internal FormFocusRestorer FormFocusRestorer {
            get { return formFocusRestorer; }
        }

        /// <summary>
        /// 当前拥有焦点的控件。
        /// </summary>
        public IControl FocusedControl {
            get { return focusedControl; }
            set {
                focusedControl = value;
                UIElement element = value as UIElement;
                // Focus is requested only when keyboard focus is not already inside the element; a
                // value that is not a UIElement is stored without moving focus.
                if (element != null && !element.IsKeyboardFocusWithin) {
                    value.Focus();
                }
            }
        }

        /// <summary>
        /// 客户区的大小：设了宽高时为宽高，否则为程序宿主的大小。
        /// </summary>
        public Size ClientSize {
            get {
                Size hostSize = UIUtils.ApplicationHostSize;
                // Example: Width 400, Height unset (NaN) and a host of 1024 by 768 give 400 by
                // 768; FullWindow ignores both set sizes and takes the host size.
                double width = double.IsNaN(Width) || FullWindow ? hostSize.Width : Width;
                double height = double.IsNaN(Height) || FullWindow ? hostSize.Height : Height;
                return new Size(width, height);
            }
        }

        #endregion

        #region 事件

        /// <summary>
        /// 窗体初始化完成并已在界面中（模板已应用）。
        /// </summary>
        public new event EventHandler Loaded;

        /// <summary>
        /// 载入失败。
        /// </summary>
        public event EventHandler Failed;

        /// <summary>
        /// 按下确定，可取消。
        /// </summary>
        public event EventHandler<CancelEventArgs> Ok;

        /// <summary>
        /// 正在关闭，可取消。
        /// </summary>
        public event EventHandler<CancelEventArgs> Closing;

        public event EventHandler Closed;

        /// <summary>
        /// 窗体中绑定了数据的控件值发生变化。
        /// </summary>
        public event EventHandler Change;

        #endregion

        #region 初始化

        /// <summary>
        /// 得到动作后接上控件的事件；由生成的代码重写。
        /// </summary>
        protected virtual void InitializeAction() {
        }

        /// <summary>
        /// 初始化窗体；重写时先调用基类，基类初始化动作。
        /// </summary>
        public virtual void Initialize() {
            if (action != null) {
                action.Initialize();
            }
        }

        /// <summary>
        /// 计算表达式、收集控件、设置过 DataSource 时绑定数据，并调用 Initialize，只执行一次。
        /// </summary>
        internal void InternalInitialize() {
            // isInitialized is set before any work, so a second call, even one made during
            // initialization, returns at once.
            if (isInitialized) return;
            isInitialized = true;
            // The loading flag is cleared directly, without SetLoading, so PageManager and the
            // waiting form are not touched here.
            isLoading = false;
            int startTickCount = Environment.TickCount;
            if (expressionList != null) {
                expressionList.FormInitControl = controls;
            }
            CollectControls(this);
            // Expressions are evaluated only after CollectControls has filled Controls.
            if (expressionList != null) {
                expressionList.Evaluate(this, serverContext);
            }
            if (action == null) {
                PageManager.ConvertLanguageForXaml(this);
            }
            // Loading is raised after controls are collected but before data is bound and
            // Initialize runs, so handlers can still adjust controls before values arrive.
            RaiseLoading();
            // A DataSource set earlier found Controls empty and bound nothing, so hasDataSource
            // makes the binding happen again now that controls exist.
            if (hasDataSource) DataBind();
            Initialize();
            // Added rather than assigned, so time already counted for this load stays in the
            // total.
            ClientElapsedUI += Environment.TickCount - startTickCount;
            // Already in the visual tree: raise Loaded now; otherwise wait for the element's own
            // Loaded event, by which point the template has been applied.
            if (IsLoaded) {
                RaiseLoaded();
            }
            else {
                base.Loaded += Form_ElementLoaded;
            }
        }

        /// <summary>
        /// 窗体放入界面后才触发 Loaded，此时模板已应用。
        /// </summary>
        private void Form_ElementLoaded(object sender, RoutedEventArgs e) {
            // Unhooked on the first call, so the element loading again after being reattached does
            // not repeat RaiseLoaded.
            base.Loaded -= Form_ElementLoaded;
            RaiseLoaded();
        }

        private void RaiseLoaded() {
            EventHandler handler = Loaded;
            if (handler != null) {
                handler(this, EventArgs.Empty);
            }
            // Loaded handlers run before the automatic focus, so one of them can set
            // FocusedControl and FocusForm will pick that control.
            if (!DisableAutoFocus) {
                FocusForm();
            }
        }

        /// <summary>
        /// 按逻辑树顺序收集控件，并告知它们所属的窗体；子窗体的控件不收集。
        /// </summary>
        private void CollectControls(DependencyObject parent) {
            foreach (object child in LogicalTreeHelper.GetChildren(parent)) {
                DependencyObject element = child as DependencyObject;
                // A nested Form is skipped together with its whole subtree, because the continue
                // comes before the recursion; its controls stay with that form.
                if (element == null || element is Form) continue;
                if (element is IFormInject) {
                    ((IFormInject)element).SetForm(this);
                }
                // An element reached more than once is added only once.
                if (element is IControl && !controls.Contains((IControl)element)) {
                    controls.Add((IControl)element);
                }
                if (element is IControlAttach) {
                    ((IControlAttach)element).AttachTo(this);
                }
                // Recursion goes into every element, control or not, so controls inside plain
                // panels are found too; the list ends up in depth-first logical order.
                CollectControls(element);
            }
        }

        /// <summary>
        /// 控件增减后重新收集。
        /// </summary>
        internal void ReinitControls() {
            // SetForm and AttachTo run again for every element on each recollection, not only for
            // newly added ones.
            controls.Clear();
            CollectControls(this);
        }

        /// <summary>
        /// 从数据控制器向所有绑定控件填入数据。
        /// </summary>
        public void DataBind() {
            foreach (IControl control in controls) {
                IDataBoundControl bound = control as IDataBoundControl;
                if (bound != null) {
                    bound.DataBind(dataController);
                }
            }
        }

        /// <summary>
        /// 窗体需要的服务器上下文：视图中 ${名称} 表达式的名称和各控件声明的名称。页面参数先成为上下文的值，
        /// 其余名称连同页面参数向页面服务异步取回后再调用 onLoaded，并返回 true；不需要取时返回 false。
        /// </summary>
        public bool CheckGetContextDataFromServer(WebServiceSucceedEventHandler onLoaded) {
            return CheckGetContextDataFromServer(onLoaded, null, true);
        }

        /// <summary>
        /// 取上下文期间 waitingForm（没有时为本窗体）暂时不能操作；showWaiting 时（除非 DisableShowWaitingImmediately）
        /// 在 waitingForm 上显示等待提示，没有 waitingForm 时盖住整个程序。
        /// </summary>
        public bool CheckGetContextDataFromServer(WebServiceSucceedEventHandler onLoaded, Form waitingForm, bool showWaiting) {
            // Expression variable names go in first; a consumer declaring the same name later
            // replaces that entry with its own info.
            IDictionary<string, IServerContextConsumer> consumers = new Dictionary<string, IServerContextConsumer>();
            IDictionary<string, _RequiredServerContextInfo> infos = new Dictionary<string, _RequiredServerContextInfo>();
            if (expressionList != null) {
                foreach (string name in expressionList.GetVariableNames()) {
                    infos[name] = new _RequiredServerContextInfo { Name = name };
                }
            }
            FindServerContextConsumers(this, consumers, infos);
            // Page parameters become context values first; the returned list holds only the names
            // still to be fetched.
            IList<_RequiredServerContextInfo> required = serverContext.SetPageParams(pageParams, infos.Values);
            // Nothing to fetch, or no service to fetch with: consumers get their values now, and
            // false tells the caller to continue by itself, as ShowPopup does by calling onLoaded
            // directly.
            if (required.Count == 0 || !HasService) {
                SetConsumerValues(consumers);
                return false;
            }
            loadingWaitingForm = waitingForm ?? this;
            SetLoading(true);
            if (showWaiting && !DisableShowWaitingImmediately) {
                // waitingForm goes to ShowWaiting as given, even when null, while
                // loadingWaitingForm falls back to this form.
                Service.ShowWaiting(waitingForm, "正在加载", true, null);
            }
            serverContext.Load(Service, required, pageParams, delegate(IHashObject result) {
                // A request abandoned through AbortGetContextDataFromServer has already cleared
                // isLoading, so its late result is dropped here.
                if (!isLoading) return;
                SetLoading(false);
                SetConsumerValues(consumers);
                onLoaded();
            }, delegate(Exception ex) {
                SetLoading(false);
                // On failure, a form already registered as a popup is taken off the list and the
                // overlay is hidden once no modal form remains; Failed is raised before the
                // exception is handed to UIUtils.
                if (Array.IndexOf(PageManager.PopupForms, this) >= 0) {
                    PageManager.RemovePopupForm(this);
                    if (PageManager.ActiveModalForm == null) {
                        UIUtils.HideOverlay();
                    }
                }
                EventHandler handler = Failed;
                if (handler != null) {
                    handler(this, EventArgs.Empty);
                }
                UIUtils.HandleException(ex);
            });
            return true;
        }

        /// <summary>
        /// 载入上下文期间本窗体在载入、PageManager 有窗体在载入、等待的窗体暂时不能操作。
        /// </summary>
        private void SetLoading(bool value) {
            isLoading = value;
            PageManager.HasFormIsLoading = value;
            if (loadingWaitingForm != null) {
                loadingWaitingForm.IsTemporaryDisabled = value;
            }
        }

        private void SetConsumerValues(IDictionary<string, IServerContextConsumer> consumers) {
            foreach (KeyValuePair<string, IServerContextConsumer> pair in consumers) {
                // Only names present in the server context are pushed; a consumer whose name is
                // missing keeps its current value.
                if (serverContext.VariableExists(pair.Key)) {
                    pair.Value.SetServerContextValue(serverContext[pair.Key]);
                }
            }
        }

        /// <summary>
        /// 控件（如由 "${名称}" 指定数据源的图表、分页的表格）声明所需的服务器上下文和参数，按名称收集。
        /// </summary>
        private static void FindServerContextConsumers(DependencyObject parent, IDictionary<string, IServerContextConsumer> consumers, IDictionary<string, _RequiredServerContextInfo> infos) {
            foreach (object child in LogicalTreeHelper.GetChildren(parent)) {
                IServerContextConsumer consumer = child as IServerContextConsumer;
                if (consumer != null) {
                    _RequiredServerContextInfo info = consumer.GetRequiredServerContextInfo();
                    if (info != null) {
                        // One consumer per name: a later consumer with the same name replaces the
                        // earlier one in both maps.
                        consumers[info.Name] = consumer;
                        infos[info.Name] = info;
                    }
                }
                // Nested forms are not searched.
                if (child is DependencyObject && !(child is Form)) {
                    FindServerContextConsumers((DependencyObject)child, consumers, infos);
                }
            }
        }

        /// <summary>
        /// 放弃尚未返回的上下文数据请求。
        /// </summary>
        public void AbortGetContextDataFromServer() {
            // The flag is cleared before aborting, so the success callback, if it still runs,
            // returns at its isLoading check; the field rather than Service is read, so no proxy
            // is created just to abort.
            if (isLoading) {
                SetLoading(false);
            }
            if (service != null) {
                service.Abort();
            }
        }

        internal void AddChild(Form childForm) {
            if (!childForms.Contains(childForm)) {
                childForms.Add(childForm);
            }
        }

        internal void RemoveChild(Form childForm) {
            // The child is told to exit even if it was not in the list.
            childForms.Remove(childForm);
            childForm.NotifyFormExit();
        }

        #endregion

        #region 控件查找

        /// <summary>
        /// 按名称查找控件，找不到时返回 null。
        /// </summary>
        public object FindControl(string name) {
            if (string.IsNullOrEmpty(name)) return null;
            // The XAML name scope is searched first; the Controls list then catches named controls
            // outside it, matched by IControl.Name.
            object found = FindName(name);
            if (found != null) return found;
            foreach (IControl control in controls) {
                if (control.Name == name) return control;
            }
            return null;
        }

        /// <summary>
        /// 按名称取控件，找不到或类型不符时抛出异常。
        /// </summary>
        public T GetControl<T>(string name) {
            object found = FindControl(name);
            if (found == null) {
                throw new ControlException(string.Format("窗体中找不到控件“{0}”", name));
            }
            // Not found and wrong type give different messages; FindControl<T> returns null in
            // both cases instead.
            if (!(found is T)) {
                throw new ControlException(string.Format("控件“{0}”的类型 {1} 不是 {2}", name, found.GetType().Name, typeof(T).Name));
            }
            return (T)found;
        }

        /// <summary>
        /// 创建属于本窗体的控件：放入窗体可视树中的第一个面板并套用模板（如弹出菜单要用模板中的 Popup）。
        /// </summary>
        public T CreateControl<T>() where T : new() {
            T control = new T();
            if (control is IFormInject) {
                ((IFormInject)(object)control).SetForm(this);
            }
            FrameworkElement element = control as FrameworkElement;
            // Without a host panel, or for a control that is not a FrameworkElement, the control
            // is returned outside the visual tree and without a template.
            Panel host = element != null ? FindControlHost(this) : null;
            if (host != null) {
                host.Children.Add(element);
                // Applying the template right after insertion makes template parts such as a Popup
                // exist before the caller uses the control.
                element.ApplyTemplate();
            }
            return control;
        }

        private static Panel FindControlHost(DependencyObject parent) {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++) {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                Panel panel = child as Panel;
                // The search is depth-first in child order, so the first child's whole subtree is
                // searched before the second child; panels hosting an ItemsControl's items are
                // skipped because their children belong to that control.
                if (panel != null && !panel.IsItemsHost) return panel;
                panel = FindControlHost(child);
                if (panel != null) return panel;
            }
            return null;
        }

        #endregion

        #region 数据与验证

        /// <summary>
        /// 验证所有控件，把控件值写入数据控制器，返回数据；验证不通过时提示并中止。
        /// </summary>
        public IHashObject SaveData() {
            // A validation failure throws AbortException out of this method, so nothing is written
            // and no data is returned.
            SaveData(null, dataController, true, true);
            return dataController.DataSource;
        }

        /// <summary>
        /// 把控件值写入 dataController：validate 为 true 时先验证（sender 除外），commitEdit 为 true 时先提交编辑中的值。
        /// </summary>
        public void SaveData(object sender, IFormDataController dataController, bool validate, bool commitEdit) {
            if (validate) {
                foreach (IControl control in controls) {
                    IValidation validation = control as IValidation;
                    // Hidden controls and the sender are not validated; the first failure throws
                    // from ErrorAbort, so every check happens before any value is written.
                    if (validation != null && control != sender && control.IsVisible) {
                        string message = null;
                        if (!validation.Validate(ref message)) {
                            ErrorAbort(message, control);
                        }
                    }
                }
            }
            foreach (IControl control in controls) {
                IEditControlCommit commit = control as IEditControlCommit;
                // Each control's pending edit is committed just before its own value is saved.
                if (commitEdit && commit != null) {
                    commit.CommitEdit();
                }
                IDataBoundControl bound = control as IDataBoundControl;
                if (bound != null) {
                    bound.SaveData(dataController, !validate);
                }
            }
        }

        /// <summary>
        /// 只验证一个控件，结果显示在控件旁边。
        /// </summary>
        internal bool RevalidateControl(IControl control) {
            // Unlike ErrorAbort, this only records and shows the result; it neither moves focus
            // nor throws.
            IValidation validation = control as IValidation;
            if (validation == null) return true;
            string message = null;
            if (validation.Validate(ref message)) {
                ClearErrors(control);
                return true;
            }
            validationResults.Remove(control);
            validationResults.Add(new Galbenia.Windows.Validation.ValidationResult(message, control));
            ShowValidationHint(message, control);
            return false;
        }

        /// <summary>
        /// 记下错误，在控件旁提示，把焦点移到控件上并中止当前操作。
        /// </summary>
        public void ErrorAbort(string message, IControl control) {
            validationResults.Remove(control, true);
            validationResults.Add(new Galbenia.Windows.Validation.ValidationResult(message, control) { IsAbort = true });
            ShowValidationHint(message, control);
            // Focus moves only when the control can take it, but the exception is thrown either
            // way, so callers up the stack stop.
            if (control != null && control.CanFocus) {
                control.Focus();
            }
            throw new AbortException(message);
        }

        public void ClearErrors(IControl control) {
            validationResults.Remove(control);
            validationResults.Remove(control, true);
            // The hint box is hidden only when validationResults reports IsValid after the
            // removal, so errors on other controls keep it visible.
            if (validationResults.IsValid) {
                CheckHideValidationHintBox();
            }
        }

        private void ShowValidationHint(string message, IControl control) {
            // Created on first use, then reused for every message of this form.
            if (validationHintBox == null) {
                validationHintBox = new Galbenia.Windows.Controls.Primitives.HintBox();
            }
            validationHintBox.Show(message, control as UIElement);
        }

        internal void CheckHideValidationHintBox() {
            if (validationHintBox != null && validationHintBox.IsVisible) {
                validationHintBox.Hide();
            }
        }

        /// <summary>
        /// 通知窗体绑定数据的控件值已改变。
        /// </summary>
        public void RaiseChange() {
            EventHandler handler = Change;
            if (handler != null) {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 保存控件的个人配置，下次打开时由 ApplyConfig 使用：记入窗体的配置（控件名 => 配置），
        /// 再把窗体的配置按窗体的 Url 存到服务器上。
        /// </summary>
        public void SaveControlConfig(string controlName, IHashObject config) {
            // The whole map, holding every control's config saved so far, is sent under the form's
            // url on each save, with no callbacks passed.
            controlConfigs[controlName] = config;
            new Galbenia.Web.Script.Proxy.DataServiceProxy().SaveFormConfig(url, controlConfigs, null, null);
        }

        #endregion

        #region 焦点与快捷键

        /// <summary>
        /// 焦点移到窗体：移到上次的焦点控件，没有时移到第一个可获得焦点的控件。
        /// </summary>
        public void FocusForm() {
            // The remembered control comes first if it can take focus, then the first control in
            // Controls order that is focusable, visible, enabled and a tab stop, and finally the
            // form itself.
            if (focusedControl != null && focusedControl.CanFocus && focusedControl.Focus()) {
                return;
            }
            foreach (IControl control in controls) {
                if (control.CanFocus && control.IsVisible && control.IsEnabled && control.IsTabStop && control.Focus()) {
                    return;
                }
            }
            base.Focus();
        }

        /// <summary>
        /// This hides UIElement.Focus only for calls made through a Form reference; calls through
        /// UIElement or another base type still reach the framework method. It always reports true.
        /// </summary>
        public new bool Focus() {
            FocusForm();
            return true;
        }

        internal void DisableFormFocusRestorer() {
            if (formFocusRestorer != null) {
                formFocusRestorer.Disable();
            }
        }

        /// <summary>
        /// 注册快捷键，按下时在本窗体激活的情况下执行 handler。
        /// </summary>
        internal void AddShortcut(object owner, Shortcut shortcut, Action handler) {
            // The shortcut is kept in the form's list for DoProcessHotkey and also registered with
            // GalbeniaBrowser.RegisterHotKeyMethod, so the handler can be reached by either path.
            shortcuts.Add(new ShortcutInfo { Owner = owner, Shortcut = shortcut, Handler = handler });
            GalbeniaBrowser.RegisterHotKeyMethod(this, shortcut, delegate { handler(); });
        }

        /// <summary>
        /// 执行与按键匹配的快捷键；执行了返回 true。
        /// </summary>
        internal bool DoProcessHotkey(KeyEventArgs e) {
            // Shortcuts are tried in registration order and the first match wins, with Handled set
            // before the handler runs; child forms are tried only when none of this form's
            // shortcuts match.
            foreach (ShortcutInfo info in shortcuts) {
                if (KeyboardUtils.MatchShortcut(info.Shortcut, e)) {
                    e.Handled = true;
                    info.Handler();
                    return true;
                }
            }
            foreach (Form child in childForms) {
                if (child.DoProcessHotkey(e)) return true;
            }
            return false;
        }

        protected override void OnKeyDown(KeyEventArgs e) {
            base.OnKeyDown(e);
            // Keys not taken by a control or a shortcut go on to the non-modal forms, but only
            // from a non-modal form, so a modal form keeps its keys to itself.
            if (!e.Handled && !DoProcessHotkey(e) && !isModal) {
                PageManager.NonModalFormsProcessHotkey(e);
            }
        }

        private class ShortcutInfo {
            internal object Owner;
            internal Shortcut Shortcut;
            internal Action Handler;
        }

        #endregion

        #region 显示与关闭

        /// <summary>
        /// 以模式窗体弹出。
        /// </summary>
        public void ShowModal() {
            // isModal is set before ShowPopup, so OnKeyDown already routes keys by it while the
            // form loads.
            isModal = true;
            ShowPopup();
        }

        /// <summary>
        /// 以非模式窗体弹出。
        /// </summary>
        public void ShowModaless() {
            isModal = false;
            ShowPopup();
        }

        private void ShowPopup() {
            // The focus restorer is created before anything is shown, and Close later restores
            // focus through it.
            formFocusRestorer = new FormFocusRestorer(this);
            PageManager.AddPopupForm(this);
            WebServiceSucceedEventHandler onLoaded = delegate {
                // onLoaded runs either at once, when no server context is needed, or from the
                // server callback; the popup exists only after that, so a Close before then finds
                // popup null.
                InternalInitialize();
                popup = UIUtils.ShowPopupForm(this);
            };
            if (!CheckGetContextDataFromServer(onLoaded)) {
                onLoaded();
            }
        }

        /// <summary>
        /// 确定：触发 Ok，未被取消时关闭窗体；确定后的关闭不再触发 Closing，只触发 Closed。
        /// </summary>
        public void DoOk() {
            CancelEventArgs e = new CancelEventArgs();
            EventHandler<CancelEventArgs> handler = Ok;
            if (handler != null) {
                handler(this, e);
            }
            if (!e.Cancel) {
                // A forced close skips Closing, so Ok handlers are the only veto.
                Close(true);
            }
        }

        /// <summary>
        /// 关闭窗体：触发 Closing，未被取消时关闭并触发 Closed，焦点回到打开它的窗体。
        /// </summary>
        public void Close() {
            // Closing 的处理中再次关闭本窗体时直接返回，强制关闭（Close(true)）除外
            if (isClosed || (isClosing && !isForceClose)) return;
            // Swallows exactly one close request and resets itself, so the next Close goes ahead.
            if (NotifyDisableClose) {
                NotifyDisableClose = false;
                return;
            }
            // wasClosing lets a forced close inside a Closing handler run and then restore the
            // outer flag. Trace: Close sets isClosing; a Closing handler calls Close(true), which
            // passes the guard, closes, sets isClosed and leaves isClosing true; back in the outer
            // call, isClosed makes it return, and its finally resets isClosing to false.
            bool wasClosing = isClosing;
            isClosing = true;
            try {
                CancelEventArgs e = new CancelEventArgs();
                EventHandler<CancelEventArgs> closing = Closing;
                if (closing != null && !isForceClose) {
                    closing(this, e);
                }
                // Closing 的处理中已强制关闭时不再关闭一次
                if (e.Cancel || isClosed) return;

                CheckHideValidationHintBox();
                if (popup != null) {
                    popup.IsOpen = false;
                    popup = null;
                }
                PageManager.RemovePopupForm(this);
                NotifyFormExit();
                // isClosed is set before Closed is raised, so a Closed handler that calls Close
                // returns at the first check.
                isClosed = true;
                EventHandler closed = Closed;
                if (closed != null) {
                    closed(this, EventArgs.Empty);
                }
            }
            finally {
                isClosing = wasClosing;
            }
            // Runs only when the form actually closed, because a return inside the try also skips
            // this code; after a nested close the restorer is already null here.
            if (formFocusRestorer != null) {
                formFocusRestorer.Restore();
                formFocusRestorer = null;
            }
        }

        /// <summary>
        /// 窗体退出：通知控件并释放资源，子窗体一并退出。
        /// </summary>
        internal void NotifyFormExit() {
            // Works on a copy of ChildForms so the list can change while children exit; children
            // exit before this form's own controls are notified.
            foreach (Form child in childForms.ToArray()) {
                child.NotifyFormExit();
            }
            foreach (IControl control in controls) {
                // For each control, DoFormClosed comes before Dispose.
                if (control is INotifyFormClosed) {
                    ((INotifyFormClosed)control).DoFormClosed();
                }
                if (control is IControlDispose) {
                    ((IControlDispose)control).Dispose();
                }
            }
            if (expressionList != null) {
                expressionList.Dispose();
            }
            if (action != null) {
                action.Dispose();
            }
        }

        #endregion

        #region 皮肤

        /// <summary>
        /// 把皮肤配置应用到窗体中已生成的元素（包括其中的子窗体）；不改变当前皮肤。
        /// </summary>
        public void ApplyUserSkinConfig(SkinConfigData configData) {
            UISkin.ApplySkinConfig(this, new InternalSkinConfigData(configData));
        }

        #endregion

        #region 布局配置、焦点与快捷键设置

        /// <summary>
        /// 页面再次显示时（例如切换到它所在的选项卡）重新计算界面生成所用的时间：从此刻到界面重新布局完毕；子窗体一并重新计算。
        /// </summary>
        public void RecalculateElapsedTime() {
            int startTickCount = Environment.TickCount;
            // Queued at Loaded priority, so the difference is taken after the pending layout work;
            // the result replaces ClientElapsedUI instead of adding to it.
            Dispatcher.BeginInvoke(new Action(() => {
                ClientElapsedUI = Environment.TickCount - startTickCount;
            }), System.Windows.Threading.DispatcherPriority.Loaded);
            foreach (Form child in childForms) {
                child.RecalculateElapsedTime();
            }
        }

        /// <summary>
        /// 焦点移到 parent 中：焦点控件已在其中时不变，否则移到其中第一个可获得焦点的控件。
        /// </summary>
        public void CheckFocusControls(DependencyObject parent) {
            // Unlike FocusForm there is no fallback: if nothing inside parent takes focus, focus
            // stays where it is.
            if (parent == null) return;
            if (focusedControl is DependencyObject && IsInside((DependencyObject)focusedControl, parent)
                && focusedControl.CanFocus && focusedControl.Focus()) {
                return;
            }
            foreach (IControl control in controls) {
                if (control is DependencyObject && IsInside((DependencyObject)control, parent)
                    && control.CanFocus && control.IsVisible && control.IsEnabled && control.IsTabStop && control.Focus()) {
                    return;
                }
            }
        }

        private static bool IsInside(DependencyObject element, DependencyObject parent) {
            // The logical parent is preferred; where there is none, a Visual's visual parent is
            // used, so elements inside templates still reach parent. The element itself counts as
            // inside.
            for (DependencyObject d = element; d != null; d = LogicalTreeHelper.GetParent(d) ?? (d is Visual ? VisualTreeHelper.GetParent(d) : null)) {
                if (d == parent) return true;
            }
            return false;
        }

        /// <summary>
        /// 本窗体中 Items 含有 item 的容器；没有时为 null。
        /// </summary>
        public ItemsControl FindItemsOwner(object item) {
            foreach (IControl control in controls) {
                // Only ItemsControls in Controls are checked, and the first one whose Items
                // contains item is returned.
                if (control is ItemsControl && ((ItemsControl)control).Items.Contains(item)) {
                    return (ItemsControl)control;
                }
            }
            return null;
        }

        /// <summary>
        /// 按布局树在 panel 中排列控件：节点的控件移到 panel 中，按节点设置标签和可见性；
        /// applyProperties 时再按节点的 Properties 设置控件的属性。容器节点的子节点排在该容器中。
        /// </summary>
        public void ApplyConfig(ItemsControl panel, System.Collections.IList childNodes, bool applyProperties) {
            if (childNodes == null) return;
            foreach (ControlNode node in childNodes) {
                UIElement element = node.Control as UIElement;
                if (element == null) continue;
                DependencyObject oldParent = LogicalTreeHelper.GetParent(element);
                // An arranged control sits in a layout Panel while still being an item of its
                // container, so after it is removed from the panel, its container is looked up to
                // remove it from Items as well.
                if (oldParent is Panel) {
                    ((Panel)oldParent).Children.Remove(element);
                    // 已排列的控件在布局的 Grid 中，也还是原容器 Items 中的一项
                    oldParent = FindItemsOwner(element);
                }
                if (oldParent is ItemsControl) {
                    ((ItemsControl)oldParent).Items.Remove(element);
                }
                panel.Items.Add(element);
                // Label and visibility change only when the node carries a value; a null Label or
                // an IsVisible without a value leaves the control as it is.
                if (node.Label != null && element is ILabeledControl) {
                    ((ILabeledControl)element).Label = node.Label;
                }
                if (node.IsVisible.HasValue) {
                    node.Control.IsVisible = node.IsVisible.Value;
                }
                if (applyProperties && node.Properties != null) {
                    foreach (string key in node.Properties.Keys) {
                        // Properties are matched by exact public name; unknown or read-only names
                        // are skipped, while a value of the wrong type makes SetValue throw.
                        PropertyInfo property = element.GetType().GetProperty(key);
                        if (property != null && property.CanWrite) {
                            property.SetValue(element, node.Properties[key], null);
                        }
                    }
                }
                // Child nodes go into the container itself, recursively, with the same
                // applyProperties.
                if (node.ControlKind == ControlKind.Container && element is ItemsControl) {
                    ApplyConfig((ItemsControl)element, node.ChildNodes, applyProperties);
                }
            }
            // 已排列的面板按新的 Items 重新布局，移出的控件才又显示
            if (panel is VPanel) {
                ((VPanel)panel).Render();
            }
        }

        /// <summary>
        /// 按系统快捷键设置（ClientSettings.SystemShortcutCollection）设置本窗体控件的快捷键：
        /// 路径从本窗体的 Url 起、以控件名止的设置，赋给该控件的 Shortcut 属性。
        /// </summary>
        public void InitSystemShortcut() {
            SystemShortcutCollection collection = ClientSettings.SystemShortcutCollection;
            if (collection == null) return;
            foreach (SystemShortcut systemShortcut in collection) {
                ControlName path = systemShortcut.ControlName;
                // A path needs at least two parts, and its first part must equal Url exactly; the
                // last part names the control, and any middle parts are not checked.
                if (path == null || path.Count < 2 || path[0] != Url) continue;
                object control = FindControl(path[path.Count - 1]);
                if (control == null) continue;
                PropertyInfo property = control.GetType().GetProperty("Shortcut");
                // Only a writable property named Shortcut of type Shortcut is set; other controls
                // are left alone.
                if (property != null && property.PropertyType == typeof(Shortcut) && property.CanWrite) {
                    property.SetValue(control, systemShortcut.Shortcut, null);
                }
            }
        }

        #endregion

        #region 数据源、取消与强制关闭

        /// <summary>
        /// Set only for the duration of Close(bool); Close reads it to skip Closing and to get past
        /// a close already in progress.
        /// </summary>
        private bool isForceClose;
        private bool hasDataSource;

        /// <summary>
        /// 窗体的数据：设置后立即填入绑定的控件。
        /// </summary>
        public IHashObject DataSource {
            get { return dataController.DataSource; }
            set {
                // The flag makes InternalInitialize bind again later, because a DataSource set
                // before controls are collected binds nothing.
                dataController.DataSource = value;
                hasDataSource = true;
                DataBind();
            }
        }

        /// <summary>
        /// 取消：按下取消按钮时触发，可取消。
        /// </summary>
        public event EventHandler<CancelEventArgs> Cancel;

        /// <summary>
        /// 取消：触发 Cancel，未被取消时关闭窗体。
        /// </summary>
        public void DoCancel() {
            CancelEventArgs e = new CancelEventArgs();
            EventHandler<CancelEventArgs> handler = Cancel;
            if (handler != null) {
                handler(this, e);
            }
            if (!e.Cancel) {
                // A non-forced close, so Closing can still veto after the Cancel handlers have
                // passed.
                Close();
            }
        }

        /// <summary>
        /// 关闭窗体；force 为 true 时不触发 Closing，不能被取消。
        /// </summary>
        public void Close(bool force) {
            // The finally resets the flag even when Close or a handler throws, so later plain
            // Close calls are not forced.
            isForceClose = force;
            try {
                Close();
            }
            finally {
                isForceClose = false;
            }
        }

        #endregion

        #region 载入事件、数据保存与布局树

        /// <summary>
        /// 窗体正在载入：控件已收集，数据尚未填入、动作尚未初始化。
        /// </summary>
        public event EventHandler Loading;

        private void RaiseLoading() {
            EventHandler handler = Loading;
            if (handler != null) {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 把控件值写入数据控制器并返回数据；validate 为 false 时不验证。
        /// </summary>
        public IHashObject SaveData(bool validate) {
            return SaveData(validate, true);
        }

        /// <summary>
        /// 把控件值写入数据控制器并返回数据；validate 为 false 时不验证，commitEdit 为 false 时不提交编辑中的值。
        /// </summary>
        public IHashObject SaveData(bool validate, bool commitEdit) {
            SaveData(null, dataController, validate, commitEdit);
            return dataController.DataSource;
        }

        /// <summary>
        /// 按名称查找控件，找不到或类型不符时返回 null。
        /// </summary>
        public T FindControl<T>(string name) where T : class {
            return FindControl(name) as T;
        }

        /// <summary>
        /// 名为 name 的容器的布局树：根节点是该容器，子节点是其中的控件（子容器再含其控件），
        /// 各节点带控件、名称、标签和可见性。
        /// </summary>
        public ControlNode GetControlTree(string name) {
            // GetControl throws when the name is missing, so callers get an exception rather than
            // a null tree.
            return CreateControlNode(GetControl<IControl>(name));
        }

        private static ControlNode CreateControlNode(IControl control) {
            ControlNode node = new ControlNode();
            node.Control = control;
            node.Name = control.Name;
            node.Label = control is ILabeledControl ? ((ILabeledControl)control).Label : null;
            node.IsVisible = control.IsVisible;
            node.ControlType = control.GetType().Name;
            // Any ItemsControl counts as a container; only items that are IControls become child
            // nodes, and other items are left out of the tree.
            node.ControlKind = control is ItemsControl ? ControlKind.Container : ControlKind.Control;
            if (node.ControlKind == ControlKind.Container) {
                foreach (object item in ((ItemsControl)control).Items) {
                    if (item is IControl) {
                        node.ChildNodes.Add(CreateControlNode((IControl)item));
                    }
                }
            }
            return node;
        }

        /// <summary>
        /// 按布局树重排名为 name 的容器中的控件（连同节点的 Properties），再把布局树存为该容器的个人配置。
        /// </summary>
        public void ApplyThenSaveConfig(string name, ControlNode rootNode) {
            // Only the root's child nodes are applied, not the root node itself; the tree is then
            // serialized and read back as an IHashObject, the form in which SaveControlConfig
            // stores it.
            ApplyConfig(GetControl<ItemsControl>(name), rootNode.ChildNodes, true);
            Galbenia.Serialization.Json.JavaScriptSerializer serializer = Galbenia.Serialization.Json.JavaScriptSerializer.CreateInstance();
            SaveControlConfig(name, serializer.Deserialize<IHashObject>(serializer.Serialize(rootNode)));
        }

        #endregion
    }
}
