using System;
using System.Windows;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls {
    public class Hotkey : FrameworkElement, IControl, IFormInject {
        private Form form;

        private bool autoFocusNext;

        public Hotkey() {
            autoFocusNext = true;
            // The shortcut is registered on Loaded, when the form can be found; a Shortcut of None
            // registers nothing, and changing Shortcut after load has no effect here.
            this.Loaded += (sender, e) => {
                if (this.Shortcut == Shortcut.None) {
                    return;
                }
                this.Form.AddShortcut(this, this.Shortcut, delegate() { RaiseExecute(); });
            };
        }

        public Form Form {
            get {
                return UIUtils.GetForm(this, ref form);
            }
        }

        bool IControl.CanFocus {
            get {
                return false;
            }
        }

        /// <summary>
        /// These members are never expected to be called on a non-visual hotkey; CanFocus is false
        /// and the visible, enabled and tab-stop getters return fixed values.
        /// </summary>
        bool IControl.Focus() {
            throw new NotImplementedException();
        }

        bool IControl.IsVisible {
            get {
                return true;
            }
            set {
                throw new NotImplementedException();
            }
        }

        bool IControl.IsEnabled {
            get {
                return true;
            }
            set {
                throw new NotImplementedException();
            }
        }

        bool IControl.IsTabStop {
            get {
                return false;
            }
            set {
                throw new NotImplementedException();
            }
        }

        void IFormInject.SetForm(Form form) {
            this.form = form;
        }

        /// <summary>
        /// With AutoFocusNext, focus moves on first so the focused editor leaves edit mode, and the
        /// handler runs on a later dispatcher pass; focus goes back to the control only if it is
        /// still in place.
        /// </summary>
        private void RaiseExecute() {
            var control = this.Form.FocusedControl as Control;
            if (control == null || !AutoFocusNext) {
                DoRaiseExecute();
            } else {
                control.FocusNext();
                Dispatcher.BeginInvoke(() => {
                    if (control.IsInPlace) {
                        Form.FocusedControl = control;
                    }
                    DoRaiseExecute();
                });
            }
        }

        /// <summary>
        /// Set whether focus automatically move to next control when the execute event is raised, 
        /// you should set it false when you want to set focus to another control manually.
        /// For example, if you want to move focus to next editable control, just set this property true.
        /// You have another option: use Form's FocusedControl property.
        /// default is true
        /// </summary>
        public bool AutoFocusNext {
            get {
                return autoFocusNext;
            }
            set {
                autoFocusNext = value;
            }
        }

        private void DoRaiseExecute() {
            if (Execute != null) {
                Execute(this, EventArgs.Empty);
            }
        }

        public event EventHandler Execute;

        #region 暴露快捷键属性到UI
        /// <summary>
        /// 快捷键
        /// </summary>
        public Shortcut  Shortcut {
            get;
            set;
        }
        #endregion
    }
}
