/*
 * Abstract base for expressions with two operands: it stores the left and right subexpressions
 * given to its constructor and exposes them read-only, while the node's line and column are copied
 * from the left operand through the base constructor.
 */
namespace Galbenia.Windows.Common.Expression.AST
{
    /// <summary>
    /// 定义二元表达式。
    /// </summary>
    public abstract class BinocularExpression : Expression
    {
        private Expression leftExpression;
        private Expression rightExpression;
        /// <summary>
        /// 创建此二元表达式。
        /// </summary>
        /// <param name="left">左表达式。</param>
        /// <param name="right">右表达式。</param>
        public BinocularExpression(Expression left, Expression right)
            : base(left)
        {
            // The base call has already read left.Line, so a null left throws before these fields
            // are set.
            this.leftExpression = left;
            this.rightExpression = right;
        }

        /// <summary>
        /// 得到左表达式。
        /// </summary>
        public Expression LeftExpression
        {
            get { return leftExpression; }
        }

        /// <summary>
        /// 得到右表达式。
        /// </summary>
        public Expression RightExpression
        {
            get { return rightExpression; }
        }
    }
}
