namespace Galbenia.Windows.Common {
    /// <summary>
    /// 皮肤颜色的种类
    /// </summary>
    public enum ColorKind {
        Solid,
        LinearGradient
    }
}
