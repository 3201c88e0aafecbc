/*
 * Each shell call goes through InvokeShell as a same-named script function on the page's window,
 * with its result converted here. RegisterHotKeyMethod issues an ID, records the form and method
 * under it and registers the key with the shell; the shell's later DoHotKey(id) looks that pair up
 * and runs the method.
 */
using System;
using System.Collections.Generic;
using System.Windows.Browser;
using Galbenia.Windows.Controls;

namespace Galbenia.Windows.Common.Internal {
    /// <summary>
    /// 桌面浏览器外壳的门面。由 <see cref="GalbeniaBrowser"/> 以 "__GalbeniaFacade" 注册到页面，
    /// 外壳在热键按下时回调 DoHotKey；对外壳的调用经页面 window 上外壳提供的同名脚本方法完成。
    /// 只在外壳中运行时创建。
    /// </summary>
    [ScriptableType]
    public sealed class GalbeniaFacade {
        private readonly IDictionary<int, HotKeyMethodInfo> hotKeyMethods = new Dictionary<int, HotKeyMethodInfo>();
        /// <summary>
        /// Last issued ID; the pre-increment makes the first ID 1.
        /// </summary>
        private int lastHotKeyId;

        /// <summary>
        /// 外壳的版本，如 "1.2.3,..."
        /// </summary>
        internal string Version {
            get { return (string)InvokeShell("GetVersion"); }
        }

        internal void ShowNewMessageHint(int newMessageCount, string clickCommand) {
            InvokeShell("ShowNewMessageHint", newMessageCount, clickCommand);
        }

        /// <summary>
        /// 外壳以 Base64 文字返回截取的图像；没有图像时返回 null。
        /// </summary>
        internal byte[] GetCaptureImage(int mode) {
            string image = (string)InvokeShell("GetCaptureImage", mode);
            // Null and empty both mean no image; malformed Base64 makes Convert throw.
            return string.IsNullOrEmpty(image) ? null : Convert.FromBase64String(image);
        }

        /// <summary>
        /// 向外壳注册系统热键；按下时外壳调用 facade 的 DoHotKey(id)。
        /// </summary>
        internal bool RegisterHotKey(int id, int modifier, int vk, object facade) {
            // Convert.ToBoolean turns the script result into a bool; a null result gives false.
            return Convert.ToBoolean(InvokeShell("RegisterHotKey", id, modifier, vk, facade));
        }

        internal void Close() {
            InvokeShell("Close");
        }

        internal void Refresh() {
            InvokeShell("Refresh");
        }

        /// <summary>
        /// 把窗体的快捷键注册为外壳的热键，按下时在该窗体激活的情况下执行 method。
        /// </summary>
        internal void RegisterHotKeyMethod(Form form, Shortcut shortcut, HotKeyMethod method) {
            HotkeyInfo hotkey = KeyboardUtils.ShortcutToHotkey(shortcut);
            // A shortcut with no hotkey equivalent registers nothing and uses up no ID.
            if (hotkey == null) {
                return;
            }
            int id = ++lastHotKeyId;
            hotKeyMethods[id] = new HotKeyMethodInfo(form, method);
            // Modifiers take the system hotkey values: 1 Alt, 2 Ctrl, 4 Shift.
            int modifier = (hotkey.AltKey ? 1 : 0) | (hotkey.CtrlKey ? 2 : 0) | (hotkey.ShiftKey ? 4 : 0);
            // Example: Ctrl+Shift gives 2 | 4 = 6. The shell's result is not checked, so the table
            // entry stays either way.
            RegisterHotKey(id, modifier, hotkey.KeyCode, this);
        }

        /// <summary>
        /// 外壳在热键按下时调用。
        /// </summary>
        [ScriptableMember]
        public void DoHotKey(int id) {
            HotKeyMethodInfo info;
            // Unknown IDs and inactive forms are ignored, so a hotkey only acts on the form that
            // is active.
            if (hotKeyMethods.TryGetValue(id, out info) && info.Form.IsActive) {
                info.Method();
            }
        }

        private static object InvokeShell(string name, params object[] args) {
            // Returns whatever the script function returns, as an object.
            return HtmlPage.Window.Invoke(name, args);
        }

        private sealed class HotKeyMethodInfo {
            internal readonly Form Form;
            internal readonly HotKeyMethod Method;

            internal HotKeyMethodInfo(Form form, HotKeyMethod method) {
                this.Form = form;
                this.Method = method;
            }
        }
    }
}
