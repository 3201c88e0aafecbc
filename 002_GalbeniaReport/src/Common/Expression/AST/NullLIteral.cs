/*
 * A null literal node in the expression tree: Value always returns null, and Calc returns the node
 * itself, so evaluation leaves it unchanged whatever variables or parameter are passed.
 */
using Galbenia.Report.Common.Expression;
namespace Galbenia.Report.Common.Expression.AST
{
    using System.Reflection.Emit;

    /// <summary>
    /// null 值
    /// </summary>
    public class NullLIteral : Expression
    {
        // Methods
        public NullLIteral(int line, int col)
            : base(line, col)
        {
        }

        // Properties
        /// <summary>
        /// 值
        /// </summary>
        public object Value
        {
            get
            {
                return null;
            }
        }

        public override IExpression Calc(IVariableHolder variableHolder, SExpressionParameter sep)
        {
            return this;
        }
    }
}
