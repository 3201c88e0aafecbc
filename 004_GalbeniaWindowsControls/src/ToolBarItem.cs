/*
 * Base for toolbar items that keeps them out of Tab order and reports that they cannot take focus.
 */
namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 工具条项目的基类；工具条项目不获得焦点
    /// </summary>
    public abstract class ToolBarItem : Control
    {
        public ToolBarItem()
        {
            this.IsTabStop = false;
        }

        protected override bool GetCanFocus()
        {
            return false;
        }
    }
}
