/*
 * Expression-tree nodes evaluate against an EvaluateContext, yielding either a bool or a double.
 */
namespace Galbenia.Windows.Common.Expression.AST
{
    public interface ICondition
    {
        bool Evaluate(EvaluateContext context);
    }

    public interface INumber
    {
        double Evaluate(EvaluateContext context);
    }
}
