using Galbenia.Report.Elements;

namespace Galbenia.Report.Controls.CustomEvent
{
    /// <summary>
    /// 继承自：<see cref="ToolBarStyleChangeEventArgs"/> 。
    /// 该类主要用于报表组件使用的自定义事件类。
    /// </summary>
    public class TableClickEventArgs : ToolBarStyleChangeEventArgs
    {
        /// <summary>
        /// 初始化一个<see cref="TableClickEventArgs"/>类的实例。
        /// </summary>
        public TableClickEventArgs()
            : base(null)
        {
        }
    }
}
