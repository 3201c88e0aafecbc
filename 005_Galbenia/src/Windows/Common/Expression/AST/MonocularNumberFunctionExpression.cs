/*
 * Narrows one-argument functions to numeric arguments. After the base class has ensured a single
 * parameter, the constructor requires that parameter to implement INumber and stores it.
 * Subclasses such as FracFunctionExpression can then evaluate Number directly.
 */
using System.Collections.Generic;
namespace Galbenia.Windows.Common.Expression.AST
{
    /// <summary>
    /// 单元数值型函数。
    /// </summary>
    public abstract class MonocularNumberFunctionExpression : MonocularFunctionExpression
    {
        private INumber number;
        /// <summary>
        /// 初始化 <see cref="MonocularNumberFunctionExpression"/> 类的新实例。
        /// </summary>
        /// <param name="token"></param>
        /// <param name="parameters"></param>
        public MonocularNumberFunctionExpression(Token token, IList<Expression> parameters)
            : base(token, parameters)
        {
            Expression ex = parameters[0];
            // A null argument also fails this test, so number is never null after construction.
            // The error message names the function by token.Data.
            if (!(ex is INumber))
            {
                throw new ExpressionParserException(string.Format("函数“{0}”要求参数为数字。", token.Data), token);
            }
            this.number = ex as INumber;
        }

        /// <summary>
        /// 获取数字。
        /// </summary>
        public INumber Number
        {
            get { return number; }
        }

    }
}
