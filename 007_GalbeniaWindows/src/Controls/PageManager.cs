/*
 * Tracks which form is active and opens new forms. It keeps the navigated main form, the current
 * MDI form and a list of popups in opening order, so the last entry is on top. The active form is
 * the topmost modal popup, then the MDI form, then the main form. Forms are created from a url:
 * ".gaml" urls load through GamlReader from an assembly chosen by the url's first segment, and
 * other urls go to Form.Create. The popup list is also used to route hotkeys, to send activation
 * notices and to find the FormFocusRestorer that should receive a focus request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Galbenia.Common;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Gaml;

namespace Galbenia.Windows.Controls {
	/// <summary>
	/// 管理页面跳转和弹出窗口等功能
	/// </summary>
	public static class PageManager {
		
		/// <summary>
		/// Set by a form while it loads its server context.
		/// </summary>
		internal static bool HasFormIsLoading { get; set; }

		/// <summary>
		/// A url ending with this suffix is loaded by GamlReader instead of Form.Create.
		/// </summary>
		internal const string cGaml = ".gaml";
		internal const string cXaml = ".xaml";

		
		/// <summary>
		/// Null means the current page has no MDI panel, and every MDIPanelInstance user then
		/// throws.
		/// </summary>
		private static IMDIPanel mdiPanel;

		public static System.Reflection.Assembly DefaultAssembly {
			get { return Form.DefaultAssembly; }
			set { Form.DefaultAssembly = value; }
		}

		/// <summary>
		/// Maps a url's first path segment to the assembly that holds its gaml forms; registering
		/// the same key again replaces the assembly.
		/// </summary>
		static System.Collections.Generic.IDictionary<string, System.Reflection.Assembly> pathMap;

		public static void RegisterPathMap(string path, System.Reflection.Assembly assembly) {
			if (pathMap == null) {
				pathMap = new System.Collections.Generic.Dictionary<string, System.Reflection.Assembly>();
			}
			pathMap[path] = assembly;
		}

		/// <summary>
		/// Empty urls are rejected like null ones. Example: "~/sales/Order.gaml" becomes
		/// "sales/Order.gaml"; if "sales" is registered, "Order.gaml" is loaded from that assembly.
		/// </summary>
		internal static Form CreateForm(string url) {
			if (String.IsNullOrEmpty(url)) {
				throw new System.ArgumentNullException("url");
			}
			if (url.StartsWith("~/")) {
				url = url.Substring(2);
			}
			if (url.EndsWith(cGaml)) {
				return GamlReader.LoadForm(GetFormAssembly(ref url), url, true);
			}
			return Form.Create(url);
		}

		/// <summary>
		/// Only text before the first '/' is tried, and i &gt; 0 skips a leading slash. The url is
		/// shortened only on a match, so an unregistered prefix stays in the url passed to the
		/// default assembly.
		/// </summary>
		private static System.Reflection.Assembly GetFormAssembly(ref string url) {
			if (pathMap != null) {
				int i = url.IndexOf('/');
				if (i > 0) {
					string flag = url.Substring(0, i);
					System.Reflection.Assembly assembly;
					if (pathMap.TryGetValue(flag, out assembly)) {
						url = url.Substring(i + 1);
						return assembly;
					}
				}
			}
			return Form.DefaultAssembly;
		}

		/// <summary>
		/// Reverse lookup of RegisterPathMap; if one assembly has several keys, the first key the
		/// dictionary enumerates wins.
		/// </summary>
		internal static bool GetFormAssemblyPath(System.Reflection.Assembly assembly, out string path) {
			path = null;
			if (pathMap == null) return false;
			foreach (var kvp in pathMap) {
				if (kvp.Value == assembly) {
					path = kvp.Key;
					return true;
				}
			}
			return false;
		}

		internal static Form CreateForm(string url, Collections.IHashObject pageParams, Collections.IHashObject formParams) {
			Form form = CreateForm(url);
			form.PageParams = pageParams;
			form.FormParams = formParams;
			return form;
		}

		/// <summary>
		/// 跳转到另一个页面，与ShowPage不一样的是不会多出来一个历史页
		/// </summary>
		/// <param name="url">页面路径</param>
		public static void Navigate(string url) {
			Navigate(url, null);
		}
		/// <summary>
		/// 跳转到另一个页面，与ShowPage不一样的是不会多出来一个历史页
		/// </summary>
		/// <param name="url">页面路径</param>
		/// <param name="pageParams">页面参数</param>
		public static void Navigate(string url, Collections.IHashObject pageParams) {
			// The bookmark is cleared only when an MDI panel exists.
			if (HasMDIPanel) {
				//Clear browser bookmark.
				BrowserUtils.SetCurrentBookmark(null);
			}
			Form form = CreateForm(url, pageParams, null);
			Navigate(form);
		}
		
		/// <summary>
		/// 在MDI窗口中打开一个页面<para/>
		/// 带MDIPanel的页面中使用
		/// </summary>
		/// <param name="url">页面路径</param>
		/// <returns>返回建立的页面</returns>
		public static Form ShowPage(string url) {
			return ShowPage(url, null, null, MDITarget.Default);
		}

		/// <summary>
		/// 在MDI窗口中打开一个页面<para/>
		/// 带MDIPanel的页面中使用
		/// </summary>
		/// <param name="url">页面路径</param>
		/// <param name="pageParams">页面参数</param>
		/// <returns>返回建立的页面</returns>
		public static Form ShowPage(string url, Collections.IHashObject pageParams) {
			return ShowPage(url, pageParams, null, MDITarget.Default);
		}

		/// <summary>
		/// 在MDI窗口中打开一个页面<para/>
		/// 带MDIPanel的页面中使用
		/// </summary>
		/// <param name="url">页面路径</param>
		/// <param name="pageParams">页面参数</param>
		/// <param name="formParams">路由传递的窗体参数</param>
		/// <returns>返回建立的页面</returns>
		public static Form ShowPage(string url, Collections.IHashObject pageParams, Collections.IHashObject formParams) {
			return ShowPage(url, pageParams, formParams, MDITarget.Default);
		}

		/// <summary>
		/// 在MDI窗口中打开一个页面<para/>
		/// 带MDIPanel的页面中使用
		/// </summary>
		/// <param name="url">页面路径</param>
		/// <param name="target">目标框架</param>
		/// <returns>返回建立的页面</returns>
		public static Form ShowPage(string url, MDITarget target) {
			return ShowPage(url, null, null, target);
		}

		/// <summary>
		/// 在MDI窗口中打开一个页面<para/>
		/// 带MDIPanel的页面中使用
		/// </summary>
		/// <param name="url">页面路径</param>
		/// <param name="pageParams">页面参数</param>
		/// <param name="target">目标框架</param>
		/// <returns>返回建立的页面</returns>
		public static Form ShowPage(string url, Collections.IHashObject pageParams, MDITarget target) {
			return ShowPage(url, pageParams, null, target);
		}

		/// <summary>
		/// 在MDI窗口中打开一个页面<para/>
		/// 带MDIPanel的页面中使用
		/// </summary>
		/// <param name="url">页面路径</param>
		/// <param name="pageParams">页面参数</param>
		/// <param name="formParams">路由传递的窗体参数</param>
		/// <param name="target">目标框架</param>
		/// <returns>返回建立的页面</returns>
		public static Form ShowPage(string url, Collections.IHashObject pageParams, Collections.IHashObject formParams, MDITarget target) {
			// Every ShowPage overload ends here, so all of them throw InvalidOperationException on
			// a page without an MDI panel.
			return MDIPanelInstance.InternalShowPage(url, pageParams, formParams, target);
		}

		/// <summary>
		/// 刷新一个打开的MDI窗口
		/// </summary>
		public static void RefreshPage(string url) {
			MDIPanelInstance.InternalRefreshPage(url, null);
		}

		public static void RefreshForm(Form oldForm) {
			// Reloads using the old form's own url and page parameters.
			MDIPanelInstance.RefreshForm(oldForm, oldForm.Url, oldForm.PageParams);
		}
		/// <summary>
		/// 在弹出窗体中打开一个页面
		/// </summary>
		/// <param name="url">页面路径</param>
		/// <returns>返回建立的页面</returns>
		public static Form ShowModal(string url) {
			return ShowModal(url, null);
		}

		/// <summary>
		/// 在弹出窗体中打开一个页面
		/// </summary>
		/// <param name="url">页面路径</param>
		/// <param name="pageParams">页面参数</param>
		/// <returns>返回建立的页面</returns>
		public static Form ShowModal(string url, Collections.IHashObject pageParams) {
			return ShowModal(url, pageParams, null, null, null);
		}

		/// <summary>
		/// 在弹出窗体中打开一个页面
		/// </summary>
		/// <param name="url">页面路径</param>
		/// <param name="pageParams">页面参数</param>
		/// <param name="width">页面宽度</param>
		/// <param name="height">页面高度</param>
		/// <returns>返回建立的页面</returns>
		public static Form ShowModal(string url, Collections.IHashObject pageParams, double? width, double? height) {
			return ShowModal(url, pageParams, null, width, height);
		}

		/// <summary>
		/// 在弹出窗体中打开一个页面
		/// </summary>
		/// <param name="url">页面路径</param>
		/// <param name="pageParams">页面参数</param>
		/// <param name="formParams">路由传递的窗体参数</param>
		/// <param name="width">页面宽度</param>
		/// <param name="height">页面高度</param>
		/// <returns>返回建立的页面</returns>
		public static Form ShowModal(string url, Collections.IHashObject pageParams, Collections.IHashObject formParams, double? width, double? height) {
			Form form = CreateForm(url, pageParams, formParams);
			// Width and height are set only when given; otherwise the form keeps its own size.
			if (width != null) {
				form.Width = width.Value;
			}
			if (height != null) {
				form.Height = height.Value;
			}
			form.ShowModal();
			return form;
		}

		/// <summary>
		/// 在弹出窗体中打开一个页面
		/// </summary>
		/// <param name="url">页面路径</param>
		/// <returns>返回建立的页面</returns>
		public static Form ShowModaless(string url) {
			return ShowModaless(url, null, null);
		}

		/// <summary>
		/// 在弹出窗体中打开一个页面
		/// </summary>
		/// <param name="url">页面路径</param>
		/// <param name="pageParams">页面参数</param>
		/// <returns>返回建立的页面</returns>
		public static Form ShowModaless(string url, Collections.IHashObject pageParams) {
			return ShowModaless(url, pageParams, null);
		}

		/// <summary>
		/// 在弹出窗体中打开一个页面
		/// </summary>
		/// <param name="url">页面路径</param>
		/// <param name="pageParams">页面参数</param>
		/// <param name="formParams">路由传递的窗体参数</param>
		/// <returns>返回建立的页面</returns>
		public static Form ShowModaless(string url, Collections.IHashObject pageParams, Collections.IHashObject formParams) {
			Form form = CreateForm(url, pageParams, formParams);
			form.ShowModaless();
			return form;
		}


		/// <summary>
		/// 在MDI窗体中打开一个窗体(Form)
		/// </summary>
		/// <param name="form">需要打开的窗体</param>
		/// <param name="visualState">视觉状态（例如:内嵌或者新窗口）</param>
		public static void ShowMDIForm(Form form, MDIVisualState visualState) {
			MDIPanelInstance.ShowForm(form, visualState);
		}

		/// <summary>
		/// 在MDI窗体中打开一个窗体(Form)
		/// </summary>
		/// <param name="form">需要打开的窗体</param>
		public static void ShowMDIForm(Form form) {
			// With no visual state given, the form opens in a new (Blank) target.
			ShowMDIForm(form, new MDIVisualState {Target = MDITarget.Blank});
		}

		/// <summary>
		/// 激活MDI窗体
		/// </summary>
		/// <param name="url">页面路径</param>
		/// <returns>若果存在具有该路径的窗体，则激活窗体，否则返回false。</returns>
		public static bool ActivateMDIForm(string url) {
			return ActivateMDIForm(url, null);
		}

		/// <summary>
		/// 激活MDI窗体
		/// </summary>
		/// <param name="url">页面路径</param>
		/// <param name="pageParams">页面参数</param>
		/// <returns>若果存在具有该路径和参数的窗体，则激活窗体，否则返回false。</returns>
		public static bool ActivateMDIForm(string url, Collections.IHashObject pageParams) {
			return MDIPanelInstance.ActivateForm(url, pageParams);
		}

		/// <summary>
		/// 激活MDI窗体
		/// </summary>
		/// <param name="form">窗体对象</param>
		/// <returns>若果窗体存在，则激活窗体，否则返回false。</returns>
		public static bool ActivateMDIForm(Form form) {
			// Matches on url and page parameters, not on this instance, so an equal form with the
			// same url and parameters is activated.
			return ActivateMDIForm(form.Url, form.PageParams);
		}

		/// <summary>
		/// 读取显示在 MDI 窗口中的页面的数量。
		/// </summary>
		public static int MDIPageCount {
			get {
				return MDIPanelInstance.PageCount;
			}
		}

		public static Form[] PopupForms {
			// A copy, so callers cannot change the popup list through it.
			get { return popupForms.ToArray(); }
		}

		//存储当前窗体中打开的所有MDIform,以便操作,如关闭当前窗体中打开的MDI窗体
		public static Form[] MDIForms {
			get {
				return MDIPanelInstance.Forms;
			}
		}

		/// <summary>
		/// Reading throws when no panel is set; the setter accepts null, which makes HasMDIPanel
		/// false.
		/// </summary>
		internal static IMDIPanel MDIPanelInstance {
			get {
				if (mdiPanel == null) {
					throw new InvalidOperationException("没有 MDIPanel 的页面不能用 ShowPage");
				}
				return mdiPanel;
			}
			set { mdiPanel = value; }
		}

		public static bool HasMDIPanel {
			get {
				return mdiPanel != null;
			}
		}

		static Form currentMainForm;

		static Form currentMDIForm;
		/// <summary>
		/// Popups are appended as they open, so index Count - 1 is the topmost and index 0 the
		/// oldest.
		/// </summary>
		static IList<Form> popupForms = new List<Form>();

		/// <summary>
		/// 切换页面上下文<para/>
		/// 注意：该方法在主线程之外是不安全的
		/// </summary>
		/// <param name="form">new form</param>
		public static void Navigate(Form form) {
			// The old main form is told to exit before any reference to it is dropped.
			if (currentMainForm != null) {
				UIUtils.SetRootVisualBackColor(null);
				currentMainForm.NotifyFormExit();
			}
			// With the MDI form and popups reset, GetActiveForm falls through to the new main
			// form.
			currentMDIForm = null;
			popupForms.Clear();
			currentMainForm = form;
			form.RestorePluginFocus = true;

			// The title is shown at once and replaced after initialization only if initialization
			// changed it.
			string oldTitle = form.Title;
			BrowserUtils.DocumentTitle = oldTitle;

			// Initializes the form and makes it the root visual; it runs either as the
			// server-context callback or directly below.
			var ri = new Net.WebServiceSucceedEventHandler(delegate() {
				form.InternalInitialize();
				if (form.Title != oldTitle) {
					BrowserUtils.DocumentTitle = form.Title;
				}
				UIUtils.SetRootVisual(form);
			});

			UIUtils.CheckInitRootVisualIfRunningOutOfBrowser();
			// A false return means no server request was started, so initialization runs
			// synchronously here.
			if (!form.CheckGetContextDataFromServer(ri)) {
				ri();
			}
		}
		
		internal static void ConvertLanguageForXaml(Form form) {
			// Forms with an Action are skipped as well as when the language is Simplified Chinese.
			if (ClientSettings.Language == LanguageKind.SimpleChinese || form.Action != null) {
				//Web端使用.gaml解析，在解析的时候会转换
				return;
			}
			// Only the form's top-level Controls are visited; the recursion reaches deeper only
			// through ItemsControl items.
			foreach (FrameworkElement control in form.Controls) {
				ConvertLanguage(control);
			}
			form.Title = UIUtils.ConvertLanguage(form.Title);
		}

		static string[] propertys = new string[] { "Text", "Caption", "Label", "Title", "Content" };
		/// <summary>
		/// For each name in propertys, reflection reads the public property; string values are
		/// replaced by their converted text. Exceptions from setters such as read-only properties
		/// are swallowed, and values that are not strings are left alone.
		/// </summary>
		private static void ConvertLanguage(DependencyObject element) {
			object langValue;
			string prop;
			System.Reflection.PropertyInfo pi;
			foreach (var cpro in propertys) {
				prop = cpro;
				pi = element.GetType().GetProperty(prop);
				if (pi == null) continue;
				langValue = pi.GetValue(element, null);
				if (langValue is string) {
					try {
						pi.SetValue(element, UIUtils.ConvertLanguage(langValue as string), null);
					}catch {
					}
				}
			}
			if (element is ItemsControl) {
				ItemsControl container = (ItemsControl)element;
				foreach (DependencyObject item in container.Items) {
					ConvertLanguage(item);
				}
			}
		}

		/// <summary>
		/// Includes modals that are already closing.
		/// </summary>
		internal static Form ActiveModalForm {
			get {
				return GetActiveModalForm(true);
			}
		}

		/// <summary>
		/// The oldest open modal popup, found by scanning from the bottom of the list.
		/// </summary>
		static Form FirstModalForm {
			get {
				if (popupForms.Count > 0) {
					for (int i = 0; i < popupForms.Count; i++) {
						Form loopVarForm = popupForms[i];
						if (loopVarForm.IsModal) {
							return loopVarForm;
						}
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Scans from the top. With includeClosing false, closing modals are skipped. With it true
		/// and a closing top modal among two or more popups, the oldest closing popup is returned
		/// instead. Example: [A closing, B closing] gives A, not B.
		/// </summary>
		internal static Form GetActiveModalForm(bool includeClosing) {
			if (popupForms.Count > 0) {
				for (int i = popupForms.Count - 1; i >= 0; i--) {
					Form form = popupForms[i];
					if (form.IsModal && (includeClosing || !form.IsClosing)) {
						if (includeClosing && form.IsClosing && popupForms.Count >= 2) {
							//imp: 在CloseButton.OnClick中onSyncActivated的时候，再弹出MessageBox，此时正在关闭form，会取到MBox，但应该取到它的父窗口。
							form = FindFirstClosingModalForm();
						}
						return form;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// 非活动的模式窗体处理 IsClosing = true 的形态。
		/// </summary>
		static Form FindFirstClosingModalForm() {
			for (int i = 0; i < popupForms.Count; i++) {
				Form loopVarForm = popupForms[i];
				if (loopVarForm.IsClosing) {
					return loopVarForm;
				}
			}
			//可能会有很多form, 暂假定返回第一个
			throw new System.InvalidOperationException();
		}

		/// <summary>
		/// Only the top popup counts: if it is modal, this is null even when modeless popups lie
		/// below.
		/// </summary>
		static Form ActiveModalessForm {
			get {
				if (popupForms.Count > 0) {
					Form form = popupForms[popupForms.Count - 1];
					return form.IsModal ? null : form;
				}
				return null;
			}
		}

		static bool IsActiveModalessForm(Form form) {
			return form == ActiveModalessForm;
		}

		/// <summary>
		/// 取得模式窗体的FormFocusRestorer
		/// </summary>
		/// <param name="thisForm">传入的窗体如果不是模式窗体，返回null</param>
		static FormFocusRestorer GetActiveModalFormFocusRestorer(Form thisForm) {
			// A child form is judged by its parent. The result is null when that form is the top
			// modeless popup, is itself the active modal, or when there is no modal.
			if (thisForm.IsChild) thisForm = thisForm.ParentForm;
			if (IsActiveModalessForm(thisForm)) {
				return null;
			}
			Form activeModalForm = Windows.Controls.PageManager.ActiveModalForm;
			if (activeModalForm != null && activeModalForm != thisForm) {
				return activeModalForm.FormFocusRestorer;
			}
			return null;
		}

		internal static void DisableActiveModalFormRestoreFocus(Form thisForm) {
			FormFocusRestorer fr = GetActiveModalFormFocusRestorer(thisForm);
			if (fr != null) {
				fr.Disable();
			}
		}

		/// <summary>
		/// Returns true when a restorer accepted the target.
		/// </summary>
		internal static bool SetActiveModalFormRestoreFocus(Form thisForm, IFocusable focusTo) {
			FormFocusRestorer fr = GetActiveModalFormFocusRestorer(thisForm);
			if (fr != null) {
				fr.SetFocusTo(focusTo);
				//当我正在关闭模式A，此时又出现MessageBox，结果设和MessageBox的focusRestorer
				//所以这里关闭其它处于IsClosing状态的FormFocusRestorer
				if (fr.FormIsClosing) {
					DisableOtherClosingModalFormRestoreFocus(fr);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Compares restorers by reference, so only the given restorer keeps its pending focus.
		/// </summary>
		private static void DisableOtherClosingModalFormRestoreFocus(FormFocusRestorer thisFormFocusRestorer) {
			for (int i = 0; i < popupForms.Count; i++) {
				Form loopVarForm = popupForms[i];
				FormFocusRestorer loopVarFr = loopVarForm.FormFocusRestorer;
				if (loopVarForm.IsClosing && loopVarFr != thisFormFocusRestorer) {
					loopVarForm.DisableFormFocusRestorer();
				}
			}
		}

		/// <summary>
		/// 设置最后一个模式窗口的焦点。但仅用于处理如打开._添加模式时，在窗口中OnActivated设置焦点时处理
		/// </summary>
		/// <param name="thisForm">最后一个模式窗体正在打开时，实际是可activated的，但此时我们并不想让它的FormFocusRestorer先设。所以这里用实参判断</param>
		internal static bool SetFirstModalFormRestoreFocus(Form thisForm, IFocusable focusTo) {
			// Unlike SetActiveModalFormRestoreFocus, this targets the oldest modal, not the
			// topmost.
			if (IsActiveModalessForm(thisForm)) {
				return false;// 模式窗口中的Modaless窗口
			}
			Form firstModalForm = PageManager.FirstModalForm;
			if (firstModalForm != null && firstModalForm != thisForm) {
				FormFocusRestorer fr = firstModalForm.FormFocusRestorer;
				if (fr != null) {
					fr.SetFocusTo(focusTo);
					return true;
				}
			}
			return false;
		}

		internal static bool HasNoActiveModalForm {
			get {
				return ActiveModalForm == null;
			}
		}

		/// <summary>
		/// Modeless popups get the key from top to bottom, and the first that handles it stops the
		/// search; modal popups are skipped.
		/// </summary>
		internal static bool NonModalFormsProcessHotkey(System.Windows.Input.KeyEventArgs e) {
			for (int i = popupForms.Count - 1; i >= 0; i--) {
				Form loopVarForm = popupForms[i];
				if (!loopVarForm.IsModal) {
					if (loopVarForm.DoProcessHotkey(e)) {
						return true;
					}
				}
			}
			return false;
		}
			
		public static Form FindPopupForm(string url) {
			return FindPopupForm(url, null);
		}

		public static Form[] FindPopupForms(string url) {
			return FindPopupForms(url, null);
		}

		public static Form FindPopupForm(string url, Collections.IHashObject pageParams) {
			Form[] ret = FindPopupForms(url, pageParams);
			return ret.Length > 0 ? ret[0] : null;
		}

		/// <summary>
		/// Searches newest first, so FindPopupForm returns the most recently opened match.
		/// </summary>
		private static Form[] FindPopupForms(string url, Collections.IHashObject pageParams) {
			IList<Form> list = new List<Form>();
			for (int i = popupForms.Count - 1; i >= 0; i--) {
				Form form = popupForms[i];
				// A null pageParams matches any parameters.
				if ((form.Url == url) && ((pageParams == null) || (form.PageParams.Equals(pageParams)))) {
					list.Add(form);
				}
			}
			Form[] arr = new Form[list.Count];
			list.CopyTo(arr, 0);
			return arr;
		}

		internal static Form ActiveForm {
			get {
				return GetActiveForm(true);
			}
		}

		/// <summary>
		/// Order of precedence: topmost modal, then current MDI form, then main form.
		/// </summary>
		internal static Form GetActiveForm(bool includeClosing) {
			Form form = GetActiveModalForm(includeClosing);
			if (form == null) {
				form = currentMDIForm;
			}
			if (form == null) {
				form = currentMainForm;
			}
			return form;
		}

		internal static bool IsActiveForm(Form form) {
			if (form == null) return false;
			// A child form counts as active when its parent is; closing modals are not considered.
			return form.IsChild ? form.ParentForm == GetActiveForm(false) : form == GetActiveForm(false);
		}

		/// <summary>
		/// Throws on a page without an MDI panel.
		/// </summary>
		internal static void SetAcitveForm(Form form) {
			MDIPanelInstance.ActiveForm = form;
		}

		public static Form MainForm {
			get { return currentMainForm; }
		}

		/// <summary>
		/// 每次窗体激活转换前，先通知窗体中相关ControlHost拦截的控件的最后一个激活窗体子孙控件执行OnFormDeactived方法
		/// </summary>
		static void NotifyLastActiveFormDeactivated() {
			// Runs before the active form changes, so the form being left is the one notified.
			Form lastForm = ActiveForm;
			if (lastForm == null) return;
			foreach (IControl control in lastForm.Controls) {
				if (control is INotifyFormDeactivated) {
					(control as INotifyFormDeactivated).DoFormDeactivated();
				}
			}
		}

		/// <summary>
		/// 每次窗体激活转换后，再通知窗体有相关ControlHost拦截控件的最后一个激活窗体子孙控件执行OnFormActived方法
		/// </summary>
		static void NotifyActiveFormAactivated() {
			// Runs after the change, so whatever is now active is notified; this can be a modal
			// popup rather than the new MDI form.
			Form currentForm = ActiveForm;
			if (currentForm == null) return;
			foreach (IControl control in currentForm.Controls) {
				if (control is INotifyFormActivated) {
					(control as INotifyFormActivated).DoFormActivated();
				}
			}
		}

		/// <summary>
		/// The old MDI form hides its validation hint box and is told it is deactivated before the
		/// swap.
		/// </summary>
		internal static void SetCurrentMDIForm(Form form) {
			if (currentMDIForm != null) {
				currentMDIForm.CheckHideValidationHintBox();
			}
			NotifyLastActiveFormDeactivated();
			currentMDIForm = form;
			NotifyActiveFormAactivated();
		}

		internal static void AddPopupForm(Form form) {
			// Notifies before adding, while the previously active form is still the one ActiveForm
			// returns.
			NotifyLastActiveFormDeactivated();
			popupForms.Add(form);
		}

		internal static void RemovePopupForm(Form form) {
			// Removes first, so the form now exposed is the one told it is activated.
			popupForms.Remove(form);
			NotifyActiveFormAactivated();
		}

		/// <summary>
		/// 在IE中调试时，如果按下Ctrl+Shift+Alt,则会在新窗口打开当前页面，在URL上还带上了当前窗体的参数。
		/// </summary>
		/// <param name="form"></param>
		internal static void CheckOpenDebugForm(Form form) {
			// Runs only while debugging inside the browser with Ctrl, Shift and Alt all held.
			if (BrowserUtils.IsDebugging && BrowserUtils.IsRunningInBrowser
				&& KeyboardUtils.IsControlKeyDown && KeyboardUtils.IsShiftKeyDown && KeyboardUtils.IsAltKeyDown) {
				string url = System.Windows.Browser.HtmlPage.Document.DocumentUri.AbsoluteUri;
				// Cuts the page address at its '?' or, failing that, at its '#', then adds the
				// form's url as __Page.
				int hashIndex = url.IndexOf('?');
				if (hashIndex < 0)
					hashIndex = url.IndexOf('#');
				if (hashIndex > 0) {
					url = url.Substring(0, hashIndex);
				}
				url = url + "?__Page=" + form.Url;
				Collections.IHashObject pageParams = form.PageParams;
				// Page parameters go into the fragment as URL-encoded JSON, and are left out when
				// there are none.
				if ((pageParams != null) && (pageParams.Count > 0)) {
					string pp = Serialization.Json.JavaScriptSerializer.SerializeInternal(pageParams);
					url = url + '#' + System.Windows.Browser.HttpUtility.UrlEncode(pp);
				}
				System.Windows.Browser.HtmlPage.Window.Navigate(new Uri(url), "_blank");
			}
		}

		/// <summary>
		/// Counts MDI forms and popups other than exceptForm; a null exceptForm counts all.
		/// Example: 2 MDI forms and 1 popup, excluding that popup, gives 2.
		/// </summary>
		internal static int GetFormCount(Form exceptForm) {
			int count = 0;
			if (HasMDIPanel) {
				foreach (Form formLoopVariable in MDIForms) {
					Form form = formLoopVariable;
					if (form != exceptForm) {
						count++;
					}
				}
			}
			foreach (Form loopVarForm in popupForms) {
				Form form = loopVarForm;
				if (form != exceptForm) {
					count++;
				}
			}
			return count;
		}
	}
}
