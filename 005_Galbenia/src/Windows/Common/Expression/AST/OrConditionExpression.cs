/*
 * Or node of the condition tree: it evaluates the left condition and evaluates the right one only
 * when the left is false.
 */
namespace Galbenia.Windows.Common.Expression.AST
{
    public class OrConditionExpression : BinocularConditionExprssion, ICondition
    {

        public OrConditionExpression( Expression left, Expression right )
            : base( left, right )
        {

        }

        public bool Evaluate( EvaluateContext context )
        {
            return LeftCondition.Evaluate( context ) || RightCondition.Evaluate( context );
        }
    }
}
