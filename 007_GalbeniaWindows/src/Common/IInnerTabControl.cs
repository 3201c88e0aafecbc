/*
 * Read-only size contract: a width, a height and a vertical spacing, all as doubles.
 */
namespace Galbenia.Windows.Common {
    /// <summary>
    /// 页签内容区，自动尺寸计算以它为容器
    /// </summary>
    public interface IInnerTabControl {
        double Width { get; }

        double Height { get; }

        double VSpace { get; }
    }
}
