/*
 * Negates the result of its single child expression for the given row.
 */
namespace Galbenia.Data.SqlStatementEvaluator
{
    class NotNode : UnaryOperationNode
    {
        public override bool Evaluate(DataRow dataRow)
        {
            bool expression = Child.Evaluate(dataRow);
            return !expression;
        }
    }
}
