/*
 * Single parameterless method that runs the initial version permit check early.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 可提前执行版本许可检查的控件
    /// </summary>
    public interface IVersionPermitControlInit {
        void CheckInitVersionPermit();
    }
}
