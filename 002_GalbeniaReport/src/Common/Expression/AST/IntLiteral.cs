/*
 * Holds an integer constant node in the expression tree. Calculating it returns the same node, so
 * its value and source position pass through evaluation unchanged.
 */
namespace Galbenia.Report.Common.Expression.AST
{
    /// <summary>
    /// int字面量
    /// </summary>
    public class IntLiteral : Expression
    {
        private int _Value;
        public IntLiteral(int line, int col, int value)
            : base(line, col)
        {
            _Value = value;
        }

        public int Value
        {
            get { return _Value; }
        }

        public override IExpression Calc(IVariableHolder variableHolder, SExpressionParameter sep)
        {
            return this;
        }

        public override string ToString()
        {
            // Prints the plain integer, with no suffix or type marker.
            return Value.ToString();
        }
    }
}
