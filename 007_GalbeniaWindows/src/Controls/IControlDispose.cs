/*
 * A one-member contract: implementers supply a parameterless Dispose with no result.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 窗体关闭时释放资源的控件
    /// </summary>
    public interface IControlDispose {
        void Dispose();
    }
}
