namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 以页面上的 HTML 元素显示的控件，位置改变时重新定位该元素
    /// </summary>
    public interface IHtmlControl
    {
        void ResetPosition(double x, double y);
    }
}
