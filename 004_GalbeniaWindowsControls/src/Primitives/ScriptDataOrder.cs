namespace Galbenia.Windows.Controls.Primitives
{
    /// <summary>
    /// 排序项：分页器按它向服务器请求排序后的数据。
    /// </summary>
    public class _ScriptDataOrder
    {
        /// <summary>
        /// 排序的字段。
        /// </summary>
        public string dataField;

        /// <summary>
        /// 是否升序。
        /// </summary>
        public bool ascending;

        /// <summary>
        /// 字段是否是运算列（由服务器按表达式计算）。
        /// </summary>
        public bool IsExpression;
    }
}
