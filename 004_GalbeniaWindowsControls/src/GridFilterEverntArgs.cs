/*
 * Event data that carries the filter arguments as an IHashObject, set once in the constructor and
 * read-only to subscribers afterwards.
 */
using System;
using System.Windows;
using Galbenia.Collections;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// FilterChanged 的事件参数。
    /// </summary>
    public sealed class GridFilterEverntArgs : EventArgs
    {
        public GridFilterEverntArgs(IHashObject filterArgs)
        {
            FilterArgs = filterArgs;
        }

        /// <summary>
        /// 过滤参数。
        /// </summary>
        public IHashObject FilterArgs { get; private set; }
    }

}
