namespace Galbenia.IxveRix.Script.Proxy
{
    #region NumberFormat

    /// <summary>
    /// 数字格式
    /// </summary>
    public enum XWNumberFormat
    {       
        /// <summary>
        /// 正常格式
        /// </summary>
        Normal,
        /// <summary>
        /// 会计格式
        /// </summary>
        Account,
        /// <summary>
        /// 数字格式
        /// </summary>
        ZeroPostfix,
        /// <summary>
        /// 中文大写
        /// </summary>
        UpperCase,
        /// <summary>
        /// 分号
        /// </summary>
        Semicolon
    }
    #endregion
}
