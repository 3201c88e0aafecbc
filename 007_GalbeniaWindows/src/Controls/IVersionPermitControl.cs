/*
 * Declares version and module tag strings plus a method setting visibility directly.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 受版本许可控制可见性的控件
    /// </summary>
    public interface IVersionPermitControl {
        string VersionTag { get; set; }

        string ModuleTag { get; set; }

        void SetVisibleInternal(bool value);
    }
}
