namespace Galbenia.Windows.Common.Expression.AST
{
    /// <summary>
    /// 这个表达式元素基类型。
    /// </summary>
    public class Element
    {
        private int line;
        private int col;

        /// <summary>
        /// 构造一个<see cref="Element"/>实例。
        /// </summary>
        public Element(int line, int col)
        {
            // Position is fixed at construction and read-only afterwards, so every element reports
            // where it was parsed.
            this.line = line;
            this.col = col;
        }
        /// <summary>
        /// 得到语句列数。
        /// </summary>
        public int Col
        {
            get { return col; }
        }
        /// <summary>
        /// 得到语句行数。
        /// </summary>
        public int Line
        {
            get { return line; }
        }
    }
}
