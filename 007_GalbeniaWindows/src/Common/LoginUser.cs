/*
 * Holds the current user's permission list and disables a control or menu item whose nonzero
 * LimitID is missing from it.
 */
using System.Collections.Generic;
using Galbenia.Windows.Controls;

namespace Galbenia.Windows.Common {
    /// <summary>
    /// 当前登录用户的权限。控件或菜单项的 LimitID 不为 0 时，用户须拥有该权限，否则它不可用。
    /// </summary>
    public static class LoginUser {
        private static IList<ulong> limitIDs = new List<ulong>();

        /// <summary>
        /// 当前用户拥有的权限编号，登录后由应用设置；未设置时用户没有任何权限。
        /// </summary>
        public static IList<ulong> LimitIDs {
            get { return limitIDs; }
            // Null is replaced by an empty list, so the Contains check below never meets null.
            set { limitIDs = value ?? new List<ulong>(); }
        }

        internal static void CheckInitUserLimit(Control control) {
            CheckInitUserLimit(control, control.LimitID);
        }

        internal static void CheckInitUserLimit(MenuItem menuItem) {
            CheckInitUserLimit(menuItem, menuItem.LimitID);
        }

        /// <summary>
        /// 没有权限时禁用控件；有权限时不改变控件原来的可用性。
        /// </summary>
        private static void CheckInitUserLimit(IUserLimitControl control, ulong limitID) {
            // Example: with LimitIDs {7}, LimitID 7 keeps its state, 9 is disabled, and 0 is
            // always skipped.
            if (limitID != 0 && !limitIDs.Contains(limitID)) {
                control.IsEnabled = false;
            }
        }
    }
}
