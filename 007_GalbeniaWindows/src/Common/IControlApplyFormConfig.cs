/*
 * Contract taking saved configuration as an untyped object through ApplyFormConfig.
 */
namespace Galbenia.Windows.Common {
    /// <summary>
    /// 应用窗体保存的控件配置的控件
    /// </summary>
    public interface IControlApplyFormConfig {
        void ApplyFormConfig(object data);
    }
}
