using Galbenia.Report.Kernel;

namespace Galbenia.Report.Elements
{
    /// <summary>
    /// 渲染前用当前分组的数据准备内容的元素
    /// </summary>
    internal interface IPrepareRenderGroupData
    {
        /// <summary>
        /// 用生产上下文中的当前分组准备内容
        /// </summary>
        void PrepareGroupData(ProducerContext context);
    }
}
