/*
 * Event data carrying one mouse wheel delta, a read-only double set once through the constructor.
 */
using System;
using System.Windows;

namespace Galbenia.Windows.Common
{
    internal class MouseWheelArgs : EventArgs
    {
        private readonly double delta;

        public MouseWheelArgs(double delta)
        {
            this.delta = delta;
        }

        public double Delta
        {
            get { return delta; }
        }
    }
}
