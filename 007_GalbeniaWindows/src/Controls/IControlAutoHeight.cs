/*
 * Single method that receives the client height and resets height from it.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 随客户区高度调整高度的控件
    /// </summary>
    public interface IControlAutoHeight {
        void ResetHeight(double clientHeight);
    }
}
