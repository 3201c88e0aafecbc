namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 快捷键。值的低 16 位为键码，高位为修饰键：1 Shift，2 Ctrl，4 Alt（见 KeyboardUtils.ShortcutToHotkey）。
    /// </summary>
    public enum Shortcut {
        None = 0
    }
}
