/*
 * Two interface languages; SimpleChinese is the zero value, so the default.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 界面语言
    /// </summary>
    public enum LanguageKind {
        SimpleChinese,
        TraditionalChinese
    }
}
