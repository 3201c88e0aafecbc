/*
 * Base for lists shown as toggle buttons, one per item; subclasses supply the button type and what
 * a click does. Initialize finds the panel and builds the buttons. DoInitElements rebuilds them
 * from Items when the data source changes after initialization, first unhooking the old buttons.
 * Each button's Tag holds its item index, which the click, focus and arrow-key handlers read to
 * track focusIndex and move between buttons. A click goes to DoButtonClick and then DoChange.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Galbenia.Windows.Controls.Primitives;
using ToggleButton = System.Windows.Controls.Primitives.ToggleButton;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 选择按钮列表的基类：Items 中的每一项显示为一个选择按钮，放在模板的 "InnerControl" 面板中
    /// </summary>
    [TemplatePart(Name = "InnerControl", Type = typeof(Panel))]
    public abstract class ToggleButtonList : SelectableListBase
    {
        /// <summary>
        /// 按 Items 顺序生成的按钮；初始化之前为 null
        /// </summary>
        protected ToggleButton[] buttons;

        /// <summary>
        /// 键盘焦点所在按钮的序号
        /// </summary>
        protected int focusIndex = -1;

        private Panel panel;

        /// <summary>
        /// 创建绑定的单元格
        /// </summary>
        protected abstract ToggleButton CreateElement();

        protected override void Initialize()
        {
            base.Initialize();
            // Without a Panel in the template, the buttons are still built and hooked but not
            // shown.
            panel = innerElement as Panel;
            DoInitElements();
        }

        protected override void Dispose()
        {
            DetachButtons();
            base.Dispose();
        }

        /// <summary>
        /// 按 Items 重新生成按钮；按钮的 Tag 是它在 Items 中的序号
        /// </summary>
        protected override void DoInitElements()
        {
            // Old buttons are unhooked first so they no longer report clicks or keys to this list.
            DetachButtons();
            if (panel != null)
            {
                panel.Children.Clear();
            }
            buttons = new ToggleButton[Items.Count];
            for (int i = 0; i < Items.Count; i++)
            {
                ToggleButton button = CreateElement();
                button.Content = Items[i].Text;
                // The handlers cast this index back to int to find the item.
                button.Tag = i;
                button.IsChecked = Items[i].IsSelected;
                button.Click += Button_Click;
                button.GotFocus += Button_GotFocus;
                button.KeyDown += Button_KeyDown;
                buttons[i] = button;
                if (panel != null)
                {
                    panel.Children.Add(button);
                }
            }
            // Focus is reset because the buttons it pointed to were replaced.
            focusIndex = -1;
        }

        /// <summary>
        /// 数据源改变后重建 Items；已初始化时同时重建按钮
        /// </summary>
        protected override void DoDataSourceChanged()
        {
            ListControl.FillItems(Items, DataSource, DataTextField, DataValueField);
            // Before initialization, only Items are refilled; Initialize builds the buttons later.
            if (IsInitialized)
            {
                DoInitElements();
            }
        }

        private void DetachButtons()
        {
            if (buttons == null)
                return;
            foreach (ToggleButton button in buttons)
            {
                button.Click -= Button_Click;
                button.GotFocus -= Button_GotFocus;
                button.KeyDown -= Button_KeyDown;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ClickButton((ToggleButton)sender);
        }

        private void Button_GotFocus(object sender, RoutedEventArgs e)
        {
            // Keeps focusIndex in step when focus arrives by mouse or the Tab key, as well as by
            // arrow keys.
            focusIndex = (int)((ToggleButton)sender).Tag;
        }

        /// <summary>
        /// 按钮被单击：先交给子类，再触发 Change
        /// </summary>
        protected void ClickButton(ToggleButton button)
        {
            // The subclass updates the selection before DoChange reports it.
            DoButtonClick(button);
            DoChange();
        }

        /// <summary>
        /// 响应单元格的单击事件
        /// </summary>
        protected virtual void DoButtonClick(ToggleButton button)
        {
        }

        /// <summary>
        /// 方向键把焦点移到按钮上
        /// </summary>
        protected virtual void DoFocusButton(ToggleButton button)
        {
            focusIndex = (int)button.Tag;
            button.Focus();
        }

        /// <summary>
        /// 方向键在按钮之间移动焦点：左、上到前一个，右、下到后一个
        /// </summary>
        private void Button_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys already handled elsewhere are left alone.
            if (!e.Handled)
            {
                focusIndex = (int)((ToggleButton)sender).Tag;
                int index = -1;
                if (e.Key == Key.Left || e.Key == Key.Up)
                {
                    index = focusIndex > 0 ? focusIndex - 1 : -1;
                }
                else if (e.Key == Key.Right || e.Key == Key.Down)
                {
                    index = focusIndex < buttons.Length - 1 ? focusIndex + 1 : -1;
                }
                // At either end, index stays -1 and the key is not handled. For example, with
                // three buttons and focus on 2, Right gives -1 while Left gives 1.
                if (index >= 0)
                {
                    // Marking the key handled keeps later handlers from processing it.
                    e.Handled = true;
                    DoFocusButton(buttons[index]);
                }
            }
        }

        #region 列表项读取

        protected static object GetValue(SelectableListBase list, int index)
        {
            return ListControl.GetValue(list, index);
        }

        protected static string GetText(SelectableListBase list, int index)
        {
            return ListControl.GetText(list, index);
        }

        /// <summary>
        /// 值对应项目的文本；没有该值时为空串
        /// </summary>
        protected static string GetText(SelectableListBase list, object value)
        {
            return ListControl.GetText(list, ListControl.IndexOfValue(list, value));
        }

        protected static int IndexOfValue(SelectableListBase list, object value)
        {
            return ListControl.IndexOfValue(list, value);
        }

        protected static int IndexOfText(SelectableListBase list, string text)
        {
            return ListControl.IndexOfText(list, text);
        }

        #endregion
    }
}
