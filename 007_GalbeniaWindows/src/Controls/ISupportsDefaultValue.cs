/*
 * Returns the value, with a flag choosing whether the default value applies.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 有默认值的控件
    /// </summary>
    public interface ISupportsDefaultValue {
        object GetValue(bool useDefaultValue);
    }
}
