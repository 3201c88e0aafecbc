namespace Galbenia.Common
{
    /// <summary>
    ///     数值转中文大写的方式。
    /// </summary>
    public enum NumberUpperCaseKind
    {
        /// <summary>
        ///     不转大写
        /// </summary>
        None,

        /// <summary>
        ///     数字大写，如“壹佰贰拾叁点肆伍”
        /// </summary>
        Write,

        /// <summary>
        ///     金额大写，如“壹佰贰拾叁元肆角伍分”
        /// </summary>
        Money
    }
}
