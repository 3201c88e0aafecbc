/*
 * Contract receiving a label's right-button-down event with the original sender and mouse
 * arguments.
 */
using System.Windows.Input;

namespace Galbenia.Windows.Common {
    /// <summary>
    /// 处理标签上鼠标右键按下的控件
    /// </summary>
    public interface IHandleLabelRightButtonDown {
        void OnLabelRightButtonDown(object sender, MouseButtonEventArgs e);
    }
}
