/*
 * Carries a key-down event to DoKeyPress handlers together with the character it maps to. Handled
 * reads and writes the wrapped KeyEventArgs, so setting it also marks the original event handled.
 */
using System;
using System.Windows.Input;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls.Primitives
{
    public sealed class KeyPressEventArgs
    {
        private KeyEventArgs e;
        private char ch;

        internal KeyPressEventArgs(KeyEventArgs e, char ch)
        {
            this.e = e;
            this.ch = ch;
        }

        public char Char
        {
            get
            {
                return ch;
            }
        }

        public bool Handled
        {
            get
            {
                return e.Handled;
            }
            set
            {
                e.Handled = value;
            }
        }
    }
}
