/*
 * Gives handlers of the Enter key in a text column the TextEdit involved, and they can set Cancel.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls {
    public sealed class TextColumnEnterPressEventArgs : CancelEventArgs {
        internal TextColumnEnterPressEventArgs(TextEdit edit) : base() {
            this.edit = edit;
        }
        private TextEdit edit;
        public TextEdit Edit {
            get { return this.edit; }
        }
    }
}
