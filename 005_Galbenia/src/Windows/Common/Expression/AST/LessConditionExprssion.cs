/*
 * Compares two numeric sub-expressions held by the base class: Evaluate evaluates the left, then
 * the right, in the same context and returns true only if left is strictly smaller.
 */
namespace Galbenia.Windows.Common.Expression.AST
{
    public class LessConditionExprssion : CompareConditionExprssion, ICondition
    {
        public LessConditionExprssion(Expression left, Expression right)
            : base(left, right)
        {

        }

        public bool Evaluate(EvaluateContext context)
        {
            return this.LeftNumber.Evaluate(context) < RightNumber.Evaluate(context);
        }
    }
}
