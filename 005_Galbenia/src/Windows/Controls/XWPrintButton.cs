using System;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// Print button of a report action (its Action): as the action's drop-down button it takes
    /// the text the action refreshes after a choice in the print menu, and lets AfterClick handlers
    /// change that text before it is shown.
    /// </summary>
    public class XWPrintButton : Button, IDropDownButton
    {
        /// <summary>
        /// 打印菜单选择后、显示新文字前发生
        /// </summary>
        public event EventHandler<PrintButtonEventArgs> AfterClick;

        public void RefreshText(string text)
        {
            PrintButtonEventArgs e = new PrintButtonEventArgs(text);
            EventHandler<PrintButtonEventArgs> handler = this.AfterClick;
            if (handler != null)
            {
                handler(this, e);
            }
            this.Text = e.Text;
        }
    }
}
