namespace Galbenia.Windows.Common.Internal {
    /// <summary>
    /// 桌面浏览器外壳中热键按下时执行的方法
    /// </summary>
    public delegate void HotKeyMethod();
}
