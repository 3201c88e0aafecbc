namespace Galbenia.Windows.Controls.Primitives
{
    /// <summary>
    /// 分页器的页码按钮：Tag 为页序号，当前页为选中状态
    /// </summary>
    public class PageButton : System.Windows.Controls.Primitives.ToggleButton
    {
    }
}
