namespace Galbenia.Windows.Controls.IxveRix.UI
{
    /// <summary>
    /// 数据编辑界面类型
    /// </summary>
    public enum SelfDataEditUIType
    {
        /// <summary>
        /// 新增
        /// </summary>
        New,
        /// <summary>
        /// 复制新增
        /// </summary>
        CopyNew,
        /// <summary>
        /// 修改
        /// </summary>
        Modify,
        /// <summary>
        /// 删除
        /// </summary>
        Delete,
        /// <summary>
        /// 分类
        /// </summary>
        Class
    }
}
