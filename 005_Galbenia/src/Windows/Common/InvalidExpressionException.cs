/*
 * Exception subclass with the usual empty, message, and message-with-inner-exception constructors,
 * each passing its arguments straight to System.Exception.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows.Browser;

namespace Galbenia.Windows.Common
{
  public class InvalidExpressionException : Exception
  {
    public InvalidExpressionException()
    {
    }

    public InvalidExpressionException(string message)
      : base(message)
    { }

    public InvalidExpressionException(string message, Exception innerException)
      : base(message, innerException)
    { }
  }
}
