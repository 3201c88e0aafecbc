/*
 * Collects validation failures, each a message tied to a control, in a list that is valid only
 * when it is empty. Failures for one control can be removed as a group, with the abort flag
 * choosing which group.
 */
using System.Collections.Generic;
using Galbenia.Windows.Controls;

namespace Galbenia.Windows.Validation
{
    /// <summary>
    /// One failure: its message, the control it belongs to, and whether it is an abort result.
    /// </summary>
    internal class ValidationResult
    {
        private string message;

        private IControl control;

        private bool isAbort;
        /// <summary>
        /// Remove(control) clears only results where this is false; abort results need
        /// Remove(control, true).
        /// </summary>
        internal bool IsAbort
        {
            get
            {
                return this.isAbort;
            }
            set
            {
                this.isAbort = value;
            }
        }
        internal ValidationResult(string message, IControl control)
        {
            this.message = message;
            this.control = control;
        }

        public string Message
        {
            get
            {
                return this.message;
            }
            set
            {
                this.message = value;
            }
        }

        public IControl Control
        {
            get
            {
                return this.control;
            }
        }
    }

    internal class ValidationResults : List<ValidationResult>
    {
        public bool IsValid
        {
            get
            {
                return this.Count == 0;
            }
        }

        public void Remove(IControl control)
        {
            Remove(control, false);
        }
        public void Remove(IControl control, bool isAbort)
        {
            // Walks backwards so RemoveAt does not shift entries not yet visited; every match is
            // removed, with the control compared by reference.
            for (int i = Count - 1; i >= 0; i--)
            {
                var item = this[i];
                if (item.Control == control && item.IsAbort == isAbort)
                {
                    RemoveAt(i);
                }
            }
        }
    }
}
