/*
 * Tab item operations: change the caption, set background colour or image brushes, and close.
 */
using System.Windows.Media;

namespace Galbenia.Windows.Common {
    /// <summary>
    /// 选项卡项目
    /// </summary>
    public interface ITabItem {
        void SetCaption(string caption);

        void Close();

        void SetBackColor(Brush backColor);

        void SetBackImage(Brush backImage);
    }
}
