/*
 * Leaf node holding text. Calc returns the node itself unchanged, and ToString gives the raw
 * value, which StrongExpression.Evaluate returns for string-typed results; a null value gives null
 * from ToString.
 */
namespace Galbenia.Report.Common.Expression.AST
{
    /// <summary>
    /// 字符串字面量
    /// </summary>
    public class StringLiteral : Expression
    {
        private string _Value;

        public StringLiteral(int line, int col, string value)
            : base(line, col)
        {
            _Value = value;
        }

        public string Value
        {
            get { return _Value; }
        }

        public override IExpression Calc(IVariableHolder variableHolder, SExpressionParameter sep)
        {
            return this;
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
