using System.Windows;
using System.Windows.Controls;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 网格块：子元素按 Grid.Row、Grid.Column 放在自定义的行和列中。
    /// Like the other blocks it starts left/top aligned instead of stretching.
    /// </summary>
    public class GridBlock : Grid
    {
        public GridBlock()
        {
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Top;
        }
    }
}
