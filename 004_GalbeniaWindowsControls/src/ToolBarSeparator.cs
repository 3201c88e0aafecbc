/*
 * A plain control with its own default style, left out of Tab navigation.
 */
using System.Windows.Controls;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 工具条上分隔两组项目的竖线
    /// </summary>
    public class ToolBarSeparator : System.Windows.Controls.Control
    {
        public ToolBarSeparator()
        {
            this.DefaultStyleKey = typeof(ToolBarSeparator);
            this.IsTabStop = false;
        }
    }
}
