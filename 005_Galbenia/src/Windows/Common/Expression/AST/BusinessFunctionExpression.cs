/*
 * A business function node whose single argument must be a field identifier. Evaluation reads a
 * number from the context's business data, keyed by that field name and the function name.
 */
namespace Galbenia.Windows.Common.Expression.AST
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 业务运算表达式
    /// </summary>
    public class BusinessFunctionExpression : MonocularFunctionExpression, INumber
    {
        public BusinessFunctionExpression(Token token, IList<Expression> parameters) : base(token, parameters)
        {
            // Any first argument that is not a plain identifier is rejected, so FieldName is
            // always set once construction succeeds.
            if (!(this.FirstParameters is IdentityExpression))
                throw new InvalidOperationException(string.Format("业务函数{0}要求参数为一个字段，请确认。", this.FunctionName));

            this.fieldName = ((IdentityExpression)this.FirstParameters).Identity;
        }

        private string fieldName;
        public string FieldName { get { return this.fieldName; } }

        public double Evaluate(EvaluateContext context)
        {
            return context.BusData[fieldName, this.FunctionName];
        }
    }
}
