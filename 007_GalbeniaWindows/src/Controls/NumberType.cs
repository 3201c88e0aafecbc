namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 数字输入的类型
    /// </summary>
    public enum NumberType {
        Float,
        Int,
        PositiveFloat,
        PositiveInt,

        #region 千分位
        /// <summary>
        /// 带千分位的小数
        /// </summary>
        FloatForGrouping,
        /// <summary>
        /// 不带千分位的小数
        /// </summary>
        FloatNoGrouping,
        /// <summary>
        /// 不带千分位的整数
        /// </summary>
        IntegerNoGrouping,
        #endregion

        #region 表格数字列的类型
        /// <summary>
        /// 双精度小数（表格的公式列）
        /// </summary>
        Double,
        /// <summary>
        /// 整数（表格的用户数字列）
        /// </summary>
        Int32,
        /// <summary>
        /// 小数（表格的用户数字列）
        /// </summary>
        Decimal
        #endregion
    }
}
