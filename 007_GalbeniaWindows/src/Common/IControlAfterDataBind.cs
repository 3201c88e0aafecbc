/*
 * Single-method callback contract, DoAfterDataBind, taking no arguments and returning nothing.
 */
namespace Galbenia.Windows.Common {
    /// <summary>
    /// 数据绑定后得到通知的控件
    /// </summary>
    public interface IControlAfterDataBind {
        void DoAfterDataBind();
    }
}
