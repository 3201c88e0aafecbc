/*
 * Maps context-menu item names to the conditions that decide whether each item is shown. An item
 * with no registered condition is always shown.
 */
using System;
using System.Collections.Generic;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 右键菜单项与其显示条件的对照：每个菜单项的名称登记到提供它的条件上
    /// </summary>
    internal class DisplayConditionCollection
    {
        private Dictionary<string, XWGrid.ICondition> conditions = new Dictionary<string, XWGrid.ICondition>();

        /// <summary>
        /// 登记菜单项的显示条件；同一名称只能登记一次
        /// </summary>
        public void RegisterCondition(string name, XWGrid.ICondition condition)
        {
            // Dictionary.Add throws ArgumentException if the name is already registered.
            this.conditions.Add(name, condition);
        }

        /// <summary>
        /// 菜单项是否显示：由登记该名称的条件决定，没有登记的项总是显示
        /// </summary>
        public bool GetResult(string name)
        {
            XWGrid.ICondition condition;
            if (!this.conditions.TryGetValue(name, out condition))
            {
                return true;
            }
            // The condition hands back a delegate for this name, which is called with the
            // condition itself as sender and empty event args.
            return condition.DisplayCondition(name)(condition, EventArgs.Empty);
        }
    }
}
