/*
 * Abstract base of the expression tree nodes. It fixes the source line and column at construction
 * and leaves Calc, which reduces a node to a literal, to each subclass.
 */
namespace Galbenia.Report.Common.Expression.AST
{
    /// <summary>
    /// 表达式的基类
    /// </summary>
    public abstract class Expression : IExpression
    {
        private int _Line;
        private int _Col;

        public Expression(int line, int col)
        {
            _Line = line;
            _Col = col;
        }

        /// <summary>
        /// 行
        /// </summary>
        public int Line
        {
            get { return _Line; }
        }

        /// <summary>
        /// 列
        /// </summary>
        public int Col
        {
            get { return _Col; }
        }

        /// <summary>
        /// 期望的返回值类型，由计算参数给出
        /// </summary>
        public EReturnType GetReturnType(SExpressionParameter sep)
        {
            // This ignores the node entirely; the expected type comes only from the parameter
            // passed down through Calc.
            return sep.ReturnType;
        }

        #region IExpression 成员

        public abstract IExpression Calc(IVariableHolder variableHolder, SExpressionParameter sep);

        #endregion
    }
}
