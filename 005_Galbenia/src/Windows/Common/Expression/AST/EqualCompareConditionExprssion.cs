/*
 * Condition node that is true when its left and right operands, each evaluated against the same
 * context, compare equal with ==.
 */
namespace Galbenia.Windows.Common.Expression.AST
{
    public class EqualCompareConditionExprssion : CompareConditionExprssion, ICondition
    {
        public EqualCompareConditionExprssion(Expression left, Expression right) : base(left,right)
        {
        }

        public bool Evaluate(EvaluateContext context)
        {
            return this.LeftNumber.Evaluate(context) == this.RightNumber.Evaluate(context);
        }
    }
}
