namespace Galbenia.IxveRix.Script.Proxy
{
    /// <summary>
    /// 账务栏的分组状态
    /// </summary>
    public enum GroupingState
    {
        /// <summary>
        /// 无分组
        /// </summary>
        None=0,
        /// <summary>
        /// 展开
        /// </summary>
        Expand=1,
        /// <summary>
        /// 折算
        /// </summary>
        Collapse=2,
        /// <summary>
        /// 只对项目进行筛选
        /// </summary>
        BaseInfoFilter=3
    }
}
