/*
 * Single method that receives the client width and resets width from it.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 随客户区宽度调整宽度的控件
    /// </summary>
    public interface IControlAutoWidth {
        void ResetWidth(double clientWidth);
    }
}
