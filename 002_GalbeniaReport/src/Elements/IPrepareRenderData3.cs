namespace Galbenia.Report.Elements
{
    /// <summary>
    /// 渲染前用虚页(页号、页合计等)准备内容的元素
    /// </summary>
    internal interface IPrepareRenderData3
    {
        /// <summary>
        /// 用虚页准备渲染数据
        /// </summary>
        /// <param name="page">虚页</param>
        void PrepareData3(VirtualPage page);
    }
}
