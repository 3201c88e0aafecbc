/*
 * Shows one check box per bound item and exposes the checked items' values as an array. A value
 * set before the buttons exist is kept in a field, and Initialize applies it through
 * DoValueChanged. After that, the setter applies it at once, and the Value and Text getters read
 * each button's IsChecked state instead of the field. The SelectedItem members refer to the last
 * clicked or focused button, not to the checked set, and throw until there is one.
 */
using System.Collections;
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
    public class CheckBoxList : ToggleButtonList
    {
        /// <summary>
        /// Holds the assigned value. DoValueChanged reads it to set check states, and the Value and
        /// Text getters return it while buttons is still null.
        /// </summary>
        private object value;
        /// <summary>
        /// Last clicked button, or the first button after DoFocus. The SelectedItem members read it
        /// through SelectedButton.
        /// </summary>
        private ToggleButton selectedButton;

        /// <summary>
        /// 初始化CheckBoxList控件.
        /// </summary>
        public CheckBoxList()
        {
            DefaultStyleKey = typeof(CheckBoxList);
        }

        /// <summary>
        /// 创建绑定的单元格
        /// </summary>
        protected override ToggleButton CreateElement()
        {
            return new System.Windows.Controls.CheckBox();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            // Applies a value that was set before initialization, once the base has built the
            // buttons.
            if (value != null)
                DoValueChanged();
        }

        /// <summary>
        /// 响应单元格的单击事件
        /// </summary>
        /// <param name="button">被单击的单元格</param>
        protected override void DoButtonClick(ToggleButton button)
        {
            // Records the button so that SelectedItemIndex, SelectedItemData and
            // SelectedItemChecked refer to it.
            selectedButton = button;
        }

        private ToggleButton SelectedButton
        {
            get
            {
                // Throws until a button has been clicked or DoFocus has picked the first one.
                if (selectedButton == null)
                    throw new InvalidOperationException("当前没有选中项");

                return selectedButton;
            }
        }

        /// <summary>
        /// 选中项的数据
        /// </summary>
        public object SelectedItemData
        {
            get
            {
                if (DataSource == null)
                    throw new InvalidOperationException("没有数据源");
                if (!(DataSource is IList))
                    throw new InvalidOperationException("数据源不是 IList");

                IList list = (IList)DataSource;
                // The index comes from the button's Tag, so it must match the item's position in
                // the data source list.
                return list[SelectedItemIndex];
            }
        }

        /// <summary>
        /// 选中项的索引
        /// </summary>
        public int SelectedItemIndex
        {
            get
            {
                // Unboxing cast, so a Tag that is not a boxed int throws InvalidCastException.
                return (int)SelectedButton.Tag;
            }
        }

        /// <summary>
        /// 选中项是否被勾选中
        /// </summary>
        public bool SelectedItemChecked
        {
            get
            {
                var isCheck = SelectedButton.IsChecked;
                // IsChecked is a nullable bool, so null reads as false.
                return isCheck == true;
            }
            set
            {
                SelectedButton.IsChecked = value;
            }
        }

        /// <summary>
        /// 选中项的数据集
        /// </summary>
        public IList SelectedItems
        {
            get
            {
                // Value returns an object[] once the buttons exist, which casts to IList. Before
                // that it returns the stored value, which must itself be an IList or this cast
                // throws.
                return (IList)Value;
            }
            set
            {
                Value = value;
            }
        }

        /// <summary>
        /// 把焦点移到控件上
        /// </summary>
        protected internal override void DoFocus()
        {
            base.DoFocus();
            // Makes the first button the selected one, so the SelectedItem members stop throwing
            // after focus.
            if (IsInitialized && buttons.Length > 0)
            {
                selectedButton = buttons[0];
                selectedButton.Focus();
            }
        }

        /// <summary>
        /// 值改变时更改选中状态
        /// </summary>
        private void DoValueChanged()
        {
            // An empty list, used when value is null, unchecks every button.
            IList list = new Collections.ArrayList();
            if (value != null)
            {
                // A non-IList value throws without a message.
                if (!(value is IList))
                    throw new InvalidOperationException();
                list = (IList)value;
            }
            for (int i = 0; i < buttons.Length; i++)
            {
                object v = GetValue(this, i);
                // IndexOf compares with Equals. For example, a value of {2, 5} with item values 1,
                // 2 and 3 checks only the second button.
                bool isHasValue = list.IndexOf(v) >= 0;
                buttons[i].IsChecked = isHasValue;
                // Keeps the item's IsSelected in step with its button.
                this.Items[i].IsSelected = isHasValue;
            }
        }

        /// <summary>
        /// 获取或设置控件的值。
        /// </summary>
        public override object Value
        {
            get
            {
                // Before the buttons exist, returns the stored value, or an empty array if there
                // is none.
                if (buttons == null)
                    return value ?? new object[] { };
                Collections.ArrayList list = new Collections.ArrayList();
                for (int i = 0; i < buttons.Length; i++)
                {
                    var isChecked = buttons[i].IsChecked;
                    if (isChecked == true)
                        list.Add(GetValue(this, i));
                }
                // Result is in button order. For example, with buttons 0 and 2 checked and item
                // values "a", "b" and "c", the result is {"a", "c"}.
                object[] values = new object[list.Count];
                list.CopyTo(values, 0);
                return values;
            }
            set
            {
                // Stored even after initialization, but later reads go through the buttons rather
                // than this field.
                this.value = value;
                if (IsInitialized)
                    DoValueChanged();
            }
        }

        /// <summary>
        /// 获取或设置控件的文本
        /// </summary>
        public override string Text
        {
            get
            {
                System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
                if (buttons == null)
                {
                    if (value != null)
                    {
                        // Before initialization, uses the value-based GetText for each stored
                        // element; the stored value must be an IList.
                        foreach (var v in (IList)value)
                        {
                            list.Add(GetText(this, v));
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < buttons.Length; i++)
                    {
                        var isChecked = buttons[i].IsChecked;
                        if (isChecked == true)
                        {
                            // After initialization, uses the index-based GetText for each checked
                            // button.
                            list.Add(GetText(this, i));
                        }
                    }
                }
                // Gives a comma-joined string such as "a,c", or an empty string when nothing is
                // checked.
                return string.Join(",", list.ToArray());
            }
            set
            {
                // Text is read-only here; setting it always throws.
                throw new InvalidOperationException();
            }
        }
    }
}
