/*
 * Carries, read-only, whether a multi-select column's select-all toggle finished in the
 * all-selected state.
 */
using System;

namespace Galbenia.Windows.Controls{
    public class MultiSelectColumnAfterToggleSelectAllEventArgs : EventArgs {
        private bool isSelectAll;

        public MultiSelectColumnAfterToggleSelectAllEventArgs(bool isSelectAll) {
            this.isSelectAll = isSelectAll;
        }

        public bool IsSelectAll {
            get {
                return this.isSelectAll;
            }
        }
    }
}
