/*
 * Suppresses property-changed handling during a write by keeping a per-object nesting count in one
 * shared dictionary: SetValueNoCallback raises the count around SetValue, and change handlers call
 * AreHandlersSuspended to learn whether the write came from it.
 */
using System.Collections.Generic;
using System.Windows;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 不引发属性改变处理的赋值：改变处理方法用 AreHandlersSuspended 判断值是否由 SetValueNoCallback 写入。
    /// </summary>
    internal static class DependencyObjectExtensions
    {
        private static readonly Dictionary<DependencyObject, int> suspendedHandlers = new Dictionary<DependencyObject, int>();

        /// <summary>
        /// 当前是否正在 <see cref="SetValueNoCallback"/> 中为该对象赋值。
        /// </summary>
        public static bool AreHandlersSuspended(this DependencyObject obj)
        {
            return suspendedHandlers.ContainsKey(obj);
        }

        /// <summary>
        /// 设置属性值，期间该对象的属性改变处理方法不做处理。
        /// </summary>
        public static void SetValueNoCallback(this DependencyObject obj, DependencyProperty property, object value)
        {
            int count;
            suspendedHandlers.TryGetValue(obj, out count);
            // Nested calls on the same object stack up: the outer call stores 1, an inner one 2,
            // and each call restores the count it found.
            suspendedHandlers[obj] = count + 1;
            try
            {
                obj.SetValue(property, value);
            }
            finally
            {
                // The entry is removed instead of storing 0 because AreHandlersSuspended tests
                // only whether the key is present.
                if (count == 0)
                {
                    suspendedHandlers.Remove(obj);
                }
                else
                {
                    suspendedHandlers[obj] = count;
                }
            }
        }
    }
}
