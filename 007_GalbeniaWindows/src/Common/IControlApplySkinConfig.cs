/*
 * Implemented by elements that UISkin.ApplySkinConfig hands the converted skin settings to.
 */
namespace Galbenia.Windows.Common {
    /// <summary>
    /// 应用皮肤配置的控件
    /// </summary>
    public interface IControlApplySkinConfig {
        void ApplySkinConfig(InternalSkinConfigData skinConfig);
    }
}
