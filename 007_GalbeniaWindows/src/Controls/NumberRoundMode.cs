namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 小数的舍入方式
    /// </summary>
    public enum NumberRoundMode {
        /// <summary>
        /// 四舍五入
        /// </summary>
        Normal,

        /// <summary>
        /// 四舍六入五成双
        /// </summary>
        RoundToNearest
    }
}
