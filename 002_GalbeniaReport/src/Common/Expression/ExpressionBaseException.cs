/*
 * Abstract base for expression errors that carry the line and column where the problem was found.
 * Constructors given a position or a token record it; the message-only and inner-exception forms
 * leave Line and Col at 0.
 */
using System;

namespace Galbenia.Report.Common.Expression
{
    public abstract class ExpressionBaseException : Exception
    {
        private int _Line;
        private int _Col;

        public ExpressionBaseException()
        {
        }

        public ExpressionBaseException(string message)
            : base(message)
        {
        }

        public ExpressionBaseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public ExpressionBaseException(string msg, int line, int col)
            : base(msg)
        {
            _Line = line;
            _Col = col;
        }

        /// <summary>
        /// Copies the token's position, so the error points at where that token was read.
        /// </summary>
        public ExpressionBaseException(string msg, Token token)
            : base(msg)
        {
            _Line = token.Line;
            _Col = token.Col;
        }

        public int Col
        {
            get { return _Col; }
        }

        public int Line
        {
            get { return _Line; }
        }

    }
}
