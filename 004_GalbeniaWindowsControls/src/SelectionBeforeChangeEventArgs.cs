/*
 * Carries the current and proposed values of a selection before it changes. The values are also
 * public fields, so they can be written even though the properties only read.
 */
namespace Galbenia.Windows.Controls
{
    using System;

    public class SelectionBeforeChangeEventArgs : EventArgs
    {
        public object currentValue;

        public object newValue;

        public SelectionBeforeChangeEventArgs(object currentValue, object newValue)
        {
            this.currentValue = currentValue;
            this.newValue = newValue;
        }

        public object CurrentValue
        {
            get { return this.currentValue; }
        }

        public object NewValue
        {
            get { return this.newValue; }
        }
    }
}
