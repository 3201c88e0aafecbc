/*
 * Abstract node that adds a fixed name to the position kept by Expression; VariableLiteral looks
 * up its field value by this ID.
 */
namespace Galbenia.Report.Common.Expression.AST
{
    /// <summary>
    /// 标识符：字段名或函数名
    /// </summary>
    public abstract class Identity : Expression
    {
        private string _ID;

        public Identity(int line, int col, string id)
            : base(line, col)
        {
            _ID = id;
        }

        /// <summary>
        /// 标识符名称
        /// </summary>
        public string ID
        {
            get { return _ID; }
        }
    }
}
