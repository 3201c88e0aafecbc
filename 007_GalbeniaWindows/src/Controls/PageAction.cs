/*
 * Base for actions that show a form. It holds the form, the action's name and its execution
 * parameter, and passes through the form's parameters and server context. IAction.Execute picks
 * how the form is shown from ExecuteKind, which starts at the client's default. SetForm or
 * AdjustForm must run before anything reads Form, because that property throws until a form is
 * set.
 */
using System;
using Galbenia.Collections;
using Galbenia.Net;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls {

    /// <summary>
    /// 页面动作
    /// </summary>
    public abstract class PageAction
        : IPageAction {

        /// <summary>
        /// 初始化动作
        /// </summary>
        public virtual void Initialize() {
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public virtual void Dispose() {
        }

        #region SetForm

        /// <summary>
        /// 设置资源
        /// </summary>
        /// <param name="form"></param>
        protected internal virtual void SetForm( Form form ) {
            // The link goes both ways: the form's Action points back to this action.
            this.form = form;
            form.Action = this;
        }

        #endregion

        #region AdjustForm

        /// <summary>
        /// 调整资源
        /// </summary>
        /// <param name="form"></param>
        protected internal virtual void AdjustForm( Form form ) {
            // Unlike SetForm, this only replaces the stored form and leaves the form's Action as
            // it is.
            this.form = form;
        }

        #endregion;

        private Form form;

        /// <summary>
        /// 标记
        /// </summary>
        internal HashObject Tag {
            get;
            set;
        }

        /// <summary>
        /// 页面资源
        /// </summary>
        public Form Form {
            get {
                // Throws until a form is set, so FormParams, PageParams, ServerContext and every
                // Execute method throw InvalidOperationException in that state too.
                if ( form == null ) {
                    throw new InvalidOperationException( "表单还没有初始化" );
                }

                return form;
            }
        }

        /// <summary>
        /// 获取或设置窗体参数
        /// </summary>
        public IHashObject FormParams {
            get {
                return Form.FormParams;
            }
            set {
                Form.FormParams = value;
            }
        }

        /// <summary>
        /// 获取或设置页面参数
        /// </summary>
        public IHashObject PageParams {
            get {
                return Form.PageParams;
            }
            set {
                Form.PageParams = value;
            }
        }

        private string actionName;

        /// <summary>
        /// 动作名称
        /// </summary>
        public string ActionName {
            get {
                return actionName;
            }
            set {
                actionName = value;
            }
        }

        private ActionExecuteParam executeParam;

        /// <summary>
        /// 执行参数
        /// </summary>
        public ActionExecuteParam ExecuteParam {
            get {
                return executeParam;
            }
            set {
                executeParam = value;
            }
        }

        /// <summary>
        /// 服务器环境
        /// </summary>
        public ServerContext ServerContext {
            get {
                return Form.ServerContext;
            }
        }

        /// <summary>
        /// 模态方式执行
        /// </summary>
        public void ExecuteModal() {
            Form.ShowModal();
        }

        /// <summary>
        /// 指定父Form，模态方式执行
        /// </summary>
        /// <param name="parentForm"></param>
        public void ExecuteModal( Form parentForm ) {
            // The parent is assigned before the form is shown.
            Form.ParentForm = parentForm;
            ExecuteModal();
        }

        /// <summary>
        /// 非模态方式执行
        /// </summary>
        public void ExecuteModaless() {
            Form.ShowModaless();
        }

        /// <summary>
        /// MDI方式执行
        /// </summary>
        public void ExecuteMDI() {
            // Without arguments, the form opens with the Blank target, which the next overload
            // wraps in a new MDIVisualState.
            ExecuteMDI( MDITarget.Blank );
        }

        /// <summary>
        /// MDI方式执行
        /// </summary>
        /// <param name="mdiTarget"></param>
        public void ExecuteMDI( MDITarget mdiTarget ) {
            ExecuteMDI( new MDIVisualState { Target = mdiTarget } );
        }

        /// <summary>
        /// MDI方式执行
        /// </summary>
        /// <param name="visualState"></param>
        public void ExecuteMDI( MDIVisualState visualState ) {
            PageManager.ShowMDIForm( Form, visualState );
        }

        /// <summary>
        /// Read from ClientSettings when the action is constructed, so changing that setting later
        /// affects only actions created afterwards.
        /// </summary>
        private PageActionExecuteKind executeKind = ClientSettings.DefaultPageActionExecuteKind;

        /// <summary>
        /// 执行方式
        /// </summary>
        public PageActionExecuteKind ExecuteKind {
            get {
                return executeKind;
            }
            set {
                executeKind = value;
            }
        }

        #region IAction 成员

        void IAction.Execute() {
            // The modal and modeless kinds first take the currently active form as parent.
            // ExecuteMDI uses the Blank target, and ExecuteMDITargetDefault uses the Default
            // target.
            switch ( ExecuteKind ) {
                case PageActionExecuteKind.ExecuteMDI:
                    ExecuteMDI();
                    break;
                case PageActionExecuteKind.ExecuteMDITargetDefault:
                    ExecuteMDI( MDITarget.Default );
                    break;
                case PageActionExecuteKind.ExecuteModal:
                    Form.ParentForm = PageManager.ActiveForm;
                    ExecuteModal();
                    break;
                case PageActionExecuteKind.ExecuteModaless:
                    Form.ParentForm = PageManager.ActiveForm;
                    ExecuteModaless();
                    break;
                default:
                    // Any other ExecuteKind value throws InvalidOperationException.
                    throw new InvalidOperationException();
            }
        }

        #endregion
    }
}
