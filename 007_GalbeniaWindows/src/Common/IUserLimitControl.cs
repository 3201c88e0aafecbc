/*
 * Single writable IsEnabled flag; LoginUser clears it when a permission is missing.
 */
namespace Galbenia.Windows.Common {
    /// <summary>
    /// 受用户权限限制是否可用的控件
    /// </summary>
    public interface IUserLimitControl {
        bool IsEnabled { get; set; }
    }
}
