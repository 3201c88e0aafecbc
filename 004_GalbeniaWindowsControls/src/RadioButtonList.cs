/*
 * Shows one radio button per bound item and exposes a single selection by index, value or text.
 * Each instance uses a fresh GUID as the group name, so its buttons exclude one another without
 * affecting other lists. Until the buttons exist, the choice is held in selectedIndex.
 * DoInitElements resolves any stored value to an index, defaults to the first item, and applies
 * the result through DoValueChanged. After that, SelectedIndex is read from the buttons' checked
 * state, and focusing a button checks it and clicks it.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 表示选择框列表控件,列表控件一般用于和数据源进行绑定
    /// </summary>
    [ContentProperty("Items")]
    public class RadioButtonList : ToggleButtonList
    {
        private object value;
        private int selectedIndex = -1;
        /// <summary>
        /// A new GUID for each instance, so the group name is unique to this list.
        /// </summary>
        private string groupName = Guid.NewGuid().ToString();

        /// <summary>
        /// 初始化RadioButtonList控件.
        /// </summary>
        public RadioButtonList()
        {
            DefaultStyleKey = typeof(RadioButtonList);
        }

        /// <summary>
        /// 创建绑定的单元格
        /// </summary>
        protected override ToggleButton CreateElement()
        {
            return new System.Windows.Controls.RadioButton() { GroupName = groupName };
        }

        /// <summary>
        /// 从数据源初始化元素并进行逻辑运算
        /// </summary>
        protected override void DoInitElements()
        {
            base.DoInitElements();
            if (value != null)
            {
                // A stored value takes precedence over an index set earlier. If no match is found,
                // the check below falls back to the first item.
                selectedIndex = IndexOfValue(this, value);
            }
            if (Items.Count > 0 && selectedIndex < 0)
            {
                // A list with items therefore always starts with one button checked.
                selectedIndex = 0;
            }
            // Focus starts on the selected button, which is -1 when the list is empty.
            this.focusIndex = selectedIndex;
            DoValueChanged();
        }

        /// <summary>
        /// 把焦点移到控件上
        /// </summary>
        protected internal override void DoFocus()
        {
            base.DoFocus();
            // The range check covers an index that the SelectedIndex setter left out of range.
            if (IsInitialized && selectedIndex >= 0 && selectedIndex < buttons.Length)
            {
                buttons[selectedIndex].Focus();
            }
        }

        #region IListControl 成员

        /// <summary>
        /// 获取或设置控件的值。
        /// </summary>
        public override object Value
        {
            get
            {
                // A stored value is returned before initialization. Otherwise GetValue uses
                // SelectedIndex, which before initialization is the stored index.
                if (!IsInitialized && value != null)
                    return value;
                return GetValue(this, SelectedIndex);
            }
            set
            {
                this.value = value;
                // Once initialized, the value is mapped to an index and applied through the
                // SelectedIndex setter.
                if (IsInitialized)
                    SelectedIndex = IndexOfValue(this, value);
            }
        }

        /// <summary>
        /// 获取或设置控件的文本
        /// </summary>
        public override string Text
        {
            get
            {
                return GetText(this, SelectedIndex);
            }
            set
            {
                // Throws without a message before initialization, because the text can only be
                // mapped to an index once the items exist.
                if (!IsInitialized)
                    throw new InvalidOperationException();
                SelectedIndex = IndexOfText(this, value);
            }
        }

        #endregion

        private void DoValueChanged()
        {
            // A negative or out-of-range index clears the check from every button.
            if (selectedIndex >= 0 && selectedIndex < buttons.Length)
            {
                // Only checks the chosen button; the shared GroupName unchecks the others.
                buttons[selectedIndex].IsChecked = true;
            }
            else
            {
                for (int i = 0; i < buttons.Length; i++)
                {
                    buttons[i].IsChecked = false;
                }
            }
        }

        protected override void DoFocusButton(ToggleButton button)
        {
            base.DoFocusButton(button);
            // Focusing a button selects it, and ClickButton is then invoked as for a click.
            button.IsChecked = true;
            ClickButton(button);
        }

        /// <summary>
        /// 获取或设置当前选中项的 index
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                if (IsInitialized)
                {
                    // Returns the index of the first checked button, or -1 when none is checked.
                    for (int i = 0; i < buttons.Length; i++)
                    {
                        bool? isChecked = buttons[i].IsChecked;
                        if (isChecked == true)
                        {
                            return i;
                        }
                    }
                    return -1;
                }
                else
                {
                    // Before initialization, returns the index last stored by the setter or by
                    // DoInitElements.
                    return selectedIndex;
                }
            }
            set
            {
                // Stored as given, so an out-of-range value clears every button but is still
                // kept.
                selectedIndex = value;
                if (IsInitialized)
                    DoValueChanged();
            }
        }
    }
}
