/*
 * Expression node for an identifier used as a number. Evaluation looks the identifier up in the
 * context and returns its value.
 */
using Galbenia.Collections;

namespace Galbenia.Windows.Common.Expression.AST
{
    public class IdentityNumberExpression : IdentityExpression, INumber
    {
        public IdentityNumberExpression( Token token )
            : base(token)
        {
        }

        #region IExpression Members

        public double Evaluate( EvaluateContext context )
        {
            return context.GetValue(Identity);
        }

        #endregion
    }
}
