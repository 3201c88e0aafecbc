/*
 * Resolves report style names to indices in the wrapped ReportAction, appends a style when no
 * entry matches, and reads or sets the action's current style index.
 */
using System;

namespace Galbenia.Windows.Controls {
    public class ReportInitStyleEventArgs : EventArgs {
        private ReportAction action;

        internal ReportInitStyleEventArgs(ReportAction reportAction) : base() {
            this.action = reportAction;
        }

        /// <summary>
        /// The entry 基本样式 is skipped, and each other entry is compared without its first two
        /// characters. For example, with [基本样式, "A-Red", "B-Blue"], looking up "Blue" gives index 1
        /// for "A-Red" ("Red" does not match), then index 2 for "B-Blue", which matches, so 2 is
        /// returned. A match is always at least 1, so 0 means not found.
        /// </summary>
        public int GetStyleIndex(string styleName) {
            int styleIndex = 0;
            foreach (string item in this.action.StyleNames) {
                if (item.Equals("基本样式")) {
                    continue;
                }
                styleIndex++;
                if (item.Length <= styleName.Length) {
                    continue;
                }
                if (item.Substring(2, item.Length - 2).Equals(styleName)) {
                    return styleIndex;
                }
            }
            return 0;
        }

        /// <summary>
        /// A new style is appended only when GetStyleIndex returns 0; the result is the value of
        /// AppendReportStyle, or -1 if the style already exists or there is no action.
        /// </summary>
        public int AppendStyle(string styleName) {
            if (this.action != null) {
                int styleIndex = this.GetStyleIndex(styleName);
                if (styleIndex == 0) {
                    return this.action.AppendReportStyle(this.action.ReportName, styleName);
                }
            }
            return -1;
        }


        /// <summary>
        /// An unknown name sets the index to 0.
        /// </summary>
        public void SetStyleIndex(string styleName) {
            this.StyleIndex = this.GetStyleIndex(styleName);
        }

        public int StyleIndex {
            get { return action.StyleIndex; }
            set { action.StyleIndex = value; }
        }
    }
}
