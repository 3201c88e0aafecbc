/*
 * Exception for Gaml processing errors. Its Message appends line and position text. That text
 * comes from an inner XmlException when there is one, otherwise from the numbers stored in this
 * exception.
 */
using System;
using System.Xml;

namespace Galbenia.Windows.Gaml
{
	public class GamlException : Exception
	{
		private int lineNumber;
		private int linePosition;

		internal GamlException(string message) : base(message)
		{
		}

		internal GamlException(string message, int lineNumber, int linePosition) : base(message)
		{
			this.lineNumber = lineNumber;
			this.linePosition = linePosition;
		}

		internal GamlException(Exception innerException) : base(innerException.Message, innerException)
		{
		}

		internal GamlException(string message, Exception innerException) : base(message, innerException)
		{
		}

		public override string Message
		{
			get
			{
				// An inner XmlException's position wins even if lineNumber and linePosition were
				// also set here.
				XmlException innerExceptione = InnerException as XmlException;
				if (innerExceptione != null)
				{
					return base.Message + FormatLineInfo(innerExceptione.LineNumber,
					                                     innerExceptione.LinePosition);
				}
				else
				{
					return base.Message + FormatLineInfo(lineNumber, linePosition);
				}
			}
		}
		

		private static string FormatLineInfo(int lineNumber, int linePosition)
		{
			if (lineNumber > 0)
			{
                return "，在行 " + lineNumber + "，位置 " + linePosition;
			}
			return null;
		}

		public int LineNumber
		{
			get { return lineNumber; }
			internal set { this.lineNumber = value; }
		}

		public int LinePosition
		{
			get { return linePosition; }
			internal set { this.linePosition = value; }
		}
	}
}
