/*
 * Wraps a literal true/false token as a condition: the constructor parses the token text once with
 * bool.TryParse and throws if it fails, and Evaluate returns that fixed value for any context.
 */
using System;

namespace Galbenia.Windows.Common.Expression.AST
{
    public class ConditionExpression : Expression,ICondition
    {
        private bool condition ;

        public ConditionExpression(Token token):base(token)
        {
            bool tmp ;
            if (!bool.TryParse(token.Data,out tmp))
            {
                throw new System.NotImplementedException("异常");
            }
            this.condition = tmp;
        }


        public bool Evaluate(EvaluateContext context)
        {
            return this.condition;
        }
    }
}
