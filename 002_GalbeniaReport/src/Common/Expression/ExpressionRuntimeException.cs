/*
 * Concrete exception for failures while an expression is being evaluated, as opposed to while it
 * is parsed. Each constructor only forwards to the matching base constructor.
 */
using System;

namespace Galbenia.Report.Common.Expression
{
    public class ExpressionRuntimeException : ExpressionBaseException
    {
        public ExpressionRuntimeException(string msg)
            : base(msg)
        {

        }

        public ExpressionRuntimeException(string msg, int line, int col)
            : base(msg, line, col)
        {

        }

        public ExpressionRuntimeException(string msg, System.Exception innerException, int line, int col)
            : base(msg, innerException)
        {

        }

        /// <summary>
        /// Takes its position from the token, as the base constructor does.
        /// </summary>
        public ExpressionRuntimeException(string msg, Token token)
            : base(msg, token)
        {

        }
    }
}
