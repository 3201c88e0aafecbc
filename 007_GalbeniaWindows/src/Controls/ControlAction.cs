/*
 * Provides the shared lifecycle for view actions. The hosting form is injected through
 * IFormInject.SetForm, and IControlAction.Initialize forwards to the subclass's DoInitialize.
 * IAction.Execute wraps the subclass's DoExecute between the BeforeExecute and AfterExecute
 * events. The action's name lives in the framework Name dependency property rather than a field.
 */
using Galbenia.Windows.Controls;
using System;

namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 为所有操作类提供基础功能
    /// </summary>
    // Name 是视图中的名称：载入视图时登记到窗体，Form.FindControl 按名称可以找到操作。
    [System.Windows.Markup.RuntimeNameProperty("Name")]
    public abstract class ControlAction : System.Windows.DependencyObject, IControlAction, INamedObject, IAction, IFormInject {
        /// <summary>
        /// Null until IFormInject.SetForm runs, so a subclass reading Form before injection gets
        /// null.
        /// </summary>
        private Form form;
        /// <summary>
        /// Backing delegates for the custom event accessors. The Raise methods copy them to a local
        /// before the null check, so an unsubscribe between the check and the call cannot leave a
        /// null delegate.
        /// </summary>
        private EventHandler<System.ComponentModel.CancelEventArgs> beforeExecute;
        private EventHandler afterExecute;
        private IControl owner;

        /// <summary>
        /// 执行初始化工作
        /// </summary>
        protected abstract void DoInitialize();

        /// <summary>
        /// 执行操作
        /// </summary>
        protected abstract void DoExecute();


        /// <summary>
        /// 在执行前发生
        /// </summary>
        public event EventHandler<System.ComponentModel.CancelEventArgs> BeforeExecute {
            add {
                beforeExecute += value;
            }
            remove {
                beforeExecute -= value;
            }
        }

        /// <summary>
        /// 在执行后发生
        /// </summary>
        public event EventHandler AfterExecute {
            add {
                afterExecute += value;
            }
            remove {
                afterExecute -= value;
            }
        }

        /// <summary>
        /// 取得或设置操作的拥有者
        /// </summary>
        public IControl Owner {
            get { return owner; }
            set { owner = value; }
        }

        void IControlAction.Initialize() {
            DoInitialize();
        }

        /// <summary>
        /// The order is fixed: BeforeExecute may cancel, and only then do DoExecute and
        /// AfterExecute run. A cancel skips both of them, and an exception from DoExecute
        /// propagates before AfterExecute is raised.
        /// </summary>
        void IAction.Execute() {
            if (!RaiseBeforeExecute()) {
                return;
            }
            DoExecute();
            RaiseAfterExecute();
        }

        private bool RaiseBeforeExecute() {
            EventHandler<System.ComponentModel.CancelEventArgs> handler = beforeExecute;
            if (null != handler) {
                // One CancelEventArgs is shared by every subscriber of the multicast delegate, so
                // the value left after the last handler decides. A later handler can clear a
                // cancel set by an earlier one.
                System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
                handler(this, e);
                if (e.Cancel) {
                    return false;
                }
            }
            return true;
        }

        private void RaiseAfterExecute() {
            EventHandler handler = afterExecute;
            if (null != handler) {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 获取或设置关联名称
        /// </summary>
        public string Name {
            // Stored in FrameworkElement.NameProperty, the property that the RuntimeNameProperty
            // attribute above points at.
            get { return (string)GetValue(System.Windows.FrameworkElement.NameProperty); }
            set { SetValue(System.Windows.FrameworkElement.NameProperty, value); }
        }

        /// <summary>
        /// 获取关联窗体
        /// </summary>
        public Form Form {
            get {
                return form;
            }
        }

        void IFormInject.SetForm(Form form) {
            this.form = form;
        }

        #region AutoExecute

        /// <summary>
        /// 获取或设置一个值，指示是否可执行
        /// </summary>
        public bool AutoExecute {
            get { return autoExecute; }
            set { autoExecute = value; }
        }
        /// <summary>
        /// Defaults to true for every new action.
        /// </summary>
        private bool autoExecute = true;

        #endregion

    }
}
