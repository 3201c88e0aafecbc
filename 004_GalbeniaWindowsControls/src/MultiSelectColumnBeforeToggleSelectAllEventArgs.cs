/*
 * Event data carrying one boolean, set once in the constructor and exposed read-only.
 */
using System;
using System.Windows.Controls;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// Arguments for the MultiSelectColumn's BeforeToggleSelectAll event.
    /// </summary>
    public class MultiSelectColumnBeforeToggleSelectAllEventArgs : EventArgs
    {
        private bool isSelectAll;

        public MultiSelectColumnBeforeToggleSelectAllEventArgs(bool isSelectAll)
        {
            this.isSelectAll = isSelectAll;
        }

        /// <summary>
        /// Getter only, so handlers can read the flag but never change it.
        /// </summary>
        public bool IsSelectAll
        {
            get { return isSelectAll; }
        }
    }
}
