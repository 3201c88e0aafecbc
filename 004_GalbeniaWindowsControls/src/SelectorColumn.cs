/*
 * Defines a grid column whose cells are edited with a selector that picks values from a separate
 * page. The column stores the display field, page, page action type, select-only flag and length
 * limit. Each time an editing control is needed, it builds a new SelectorEdit and copies those
 * settings onto it.
 */
using System;
using Galbenia.Collections;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 选择列：单元格显示 <see cref="DisplayField"/> 的值，用 <see cref="SelectorEdit"/> 从选择页面选取。
    /// </summary>
    public class SelectorColumn : TextEditColumnBase, ISelectorColumn
    {
        /// <summary>
        /// 显示文本的字段。
        /// </summary>
        public string DisplayField { get; set; }

        /// <summary>
        /// 选择页面。
        /// </summary>
        public string SelectorPage { get; set; }

        /// <summary>
        /// 选择页面的动作类型。
        /// </summary>
        public Type SelectorPageActionType { get; set; }

        /// <summary>
        /// 只能从选择页面选取，不能输入。
        /// </summary>
        public bool IsSelectOnly { get; set; }

        protected override EditBase CreateEditingControl()
        {
            SelectorEdit edit = new SelectorEdit();
            // Subclasses that override InitSelectorEdit can add more settings, so the edit
            // returned is fully configured.
            this.InitSelectorEdit(edit);
            return edit;
        }

        /// <summary>
        /// 按列的设置初始化编辑控件。
        /// </summary>
        protected virtual void InitSelectorEdit(SelectorEdit edit)
        {
            edit.DisplayField = this.DisplayField;
            edit.SelectorPage = this.SelectorPage;
            edit.SelectorPageActionType = this.SelectorPageActionType;
            edit.IsSelectOnly = this.IsSelectOnly;
            edit.MaxLength = this.MaxLength;
        }
    }
}
