using Galbenia.Data;

namespace Galbenia.Report.Elements
{
    /// <summary>
    /// 渲染前用主表数据准备内容的元素
    /// </summary>
    internal interface IPrepareRenderData
    {
        /// <summary>
        /// 用主表当前行准备内容
        /// </summary>
        /// <param name="dataRow">主表的数据行</param>
        void PrepareMasterData(DataRow dataRow);
    }
}
