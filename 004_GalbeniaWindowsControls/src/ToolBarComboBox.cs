/*
 * A combo box that only swaps in its own default style for toolbar use.
 */
namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 放在工具条上的下拉列表框，外观按工具条
    /// </summary>
    public class ToolBarComboBox : ComboBox
    {
        public ToolBarComboBox()
        {
            DefaultStyleKey = typeof(ToolBarComboBox);
        }
    }
}
