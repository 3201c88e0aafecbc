namespace Galbenia.Windows.Common {
    /// <summary>
    /// 布局方向
    /// </summary>
    public enum LayoutDirection {
        Horz,
        Vert
    }
}
