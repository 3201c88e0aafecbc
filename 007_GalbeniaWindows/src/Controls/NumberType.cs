namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 数字输入的类型
    /// </summary>
    public enum NumberType {
        Float,
        Int,
        PositiveFloat,
        PositiveInt
    }
}
