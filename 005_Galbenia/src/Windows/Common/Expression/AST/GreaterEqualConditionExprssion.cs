/*
 * Condition node that is true when the left operand's evaluated number is greater than or equal to
 * the right operand's evaluated number.
 */
namespace Galbenia.Windows.Common.Expression.AST
{
    public class GreaterEqualConditionExprssion : CompareConditionExprssion, ICondition
    {
        public GreaterEqualConditionExprssion(Expression left, Expression right)
            : base(left, right)
        {
        }

        public bool Evaluate(EvaluateContext context)
        {
            return LeftNumber.Evaluate(context) >= RightNumber.Evaluate(context);
        }
    }
}
