/*
 * Parameterless notification contract: implementers act in DoRendering, which returns nothing.
 */
namespace Galbenia.Windows.Common {
    /// <summary>
    /// 在布局组呈现时得到通知的控件
    /// </summary>
    public interface IControlRendering {
        void DoRendering();
    }
}
