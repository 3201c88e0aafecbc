using System;
using System.Linq;

namespace Galbenia.Windows.Common.Expression
{
    /// <summary>
    /// Represents the base class type for exception in the expression framework.
    /// </summary>
    public abstract class ExpressionBaseException : Exception
    {
        /// <summary>
        /// Line and Col stay 0 unless a constructor taking a position or a token sets them, so 0
        /// means "no position known" to any caller reading them.
        /// </summary>
        private int _Line = 0;
        private int _Col = 0;
        /// <summary>
        /// Initializes a new instance of the <see cref="ExpressionBaseException"/> class.
        /// </summary>
        public ExpressionBaseException()
            : base()
        {

        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ExpressionBaseException"/> class
        /// with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public ExpressionBaseException(String message)
            : base(message)
        {

        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ExpressionBaseException"/> class
        /// with a specified error message and a reference to the inner exception that
        /// is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception</param>
        /// <param name="innerException">The exception that is the cause of the current exception,
        /// or a null reference (Nothing in Visual Basic) if no inner exception is specified.</param>
        public ExpressionBaseException(String message, Exception innerException)
            : base(message, innerException)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExpressionBaseException"/> class
        /// with a specified error message and a position info(line and col).
        /// </summary>
        /// <param name="msg">A specified error message.</param>
        /// <param name="line">The line info.</param>
        /// <param name="col">The col info.</param>
        public ExpressionBaseException(String msg, int line, int col)
            : base(msg)
        {
            // Position values are stored as given; no range check is made, so negative or zero
            // values pass through unchanged.
            _Line = line;
            _Col = col;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExpressionBaseException"/> class
        /// with a specified error message and a position info(line and col).
        /// </summary>
        /// <param name="msg">A specified error message.</param>
        /// <param name="token">A token info.</param>
        public ExpressionBaseException(String msg, Token token)
            : base(msg)
        {
            // Copies the position once at construction; later changes to the token do not move the
            // reported position.
            _Line = token.Line;
            _Col = token.Col;
        }

        /// <summary>
        /// Gets a value column corresponding with the position info.
        /// </summary>
        public int Col { get { return _Col; } }
        /// <summary>
        /// Gets a value line corresponding with the position info.
        /// </summary>
        public int Line { get { return _Line; } }

    }

    /// <summary>
    /// An exception thrown from the evaluation context.
    /// </summary>
    public class ExpressionRuntimeException : ExpressionBaseException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExpressionRuntimeException"/> class.
        /// </summary>
        /// <param name="msg">A specified error message.</param>
        public ExpressionRuntimeException(String msg)
            : base(msg)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExpressionRuntimeException"/> class
        /// with a specified error message and a position info(line and col).
        /// </summary>
        /// <param name="msg">A specified error message.</param>
        /// <param name="line">The line info.</param>
        /// <param name="col">The col info.</param>
        public ExpressionRuntimeException(String msg, int line, int col)
            : base(msg, line, col)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExpressionRuntimeException"/> class
        /// with a specified error message and a reference to the inner exception that
        /// is the cause of this exception.
        /// </summary>
        /// <param name="msg">The error message that explains the reason for the exception</param>
        /// <param name="innerException">The exception that is the cause of the current exception,
        /// or a null reference (Nothing in Visual Basic) if no inner exception is specified.</param>
        /// <param name="line">The line info.</param>
        /// <param name="col">The col info.</param>
        public ExpressionRuntimeException(String msg, Exception innerException, int line, int col)
            : base(msg, innerException)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExpressionRuntimeException"/> class
        /// with a specified error message and a position info(line and col).
        /// </summary>
        /// <param name="msg">A specified error message.</param>
        /// <param name="token">The token info.</param>
        public ExpressionRuntimeException(String msg, Token token)
            : base(msg, token)
        {

        }
    }
}
