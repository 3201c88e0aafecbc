/*
 * Returns a bool and may write text back through the ref message argument.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 可验证的控件
    /// </summary>
    public interface IValidation {
        bool Validate(ref string message);
    }
}
