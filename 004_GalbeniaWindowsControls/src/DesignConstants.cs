/*
 * Caption and sort order of the designer's style property tab.
 */
namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 设计器属性页的标题和顺序
    /// </summary>
    public static class DesignConstants
    {
        public const string StyleTabTitle = "样式";
        public const int StyleTabOrder = 1;
    }
}
