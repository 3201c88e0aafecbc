/*
 * Less-than-or-equal comparison node. It evaluates both numeric operands against the same context,
 * left first, and is true when left does not exceed right; for example, 3 and 3 give true.
 */
using Galbenia.Collections;

namespace Galbenia.Windows.Common.Expression.AST
{
    public class LessEqualConditionExprssion : CompareConditionExprssion, ICondition
    {
        public LessEqualConditionExprssion( Expression left, Expression right )
            : base(left, right)
        {
        }

        #region ICondition Members

        public bool Evaluate( EvaluateContext context )
        {
            return LeftNumber.Evaluate(context) <= RightNumber.Evaluate(context);
        }

        #endregion
    }
}
