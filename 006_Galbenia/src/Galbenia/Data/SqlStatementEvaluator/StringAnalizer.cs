using System.Collections.Generic;

namespace Galbenia.Data.SqlStatementEvaluator
{
	/// <summary>
	/// Splits a where or order-by text into string parts, feeding one character at a time to the
	/// current part until it is ready. Text a finished part hands back (NextPartText) starts the
	/// next part.
	/// </summary>
	internal class StringAnalizer
	{
		#region Data

		string _text;
		SqlStatementPartEnum _sqlStatementPart;

		#endregion

		#region Constructors

		public StringAnalizer(string text, SqlStatementPartEnum sqlStatementPart)
		{
			_text = text ?? string.Empty;
			_sqlStatementPart = sqlStatementPart;
		}

		#endregion

		#region Methods

		public List<StringPart> Analize()
		{
			List<StringPart> parts = new List<StringPart>();
			StringPart part = new StringPart(_sqlStatementPart);
			bool empty = true;
			CharacterProvider provider = new CharacterProvider(_text);
			while (provider.Character != '\0')
			{
				empty &= char.IsWhiteSpace(provider.Character);
				part.Character = provider.Character;
				provider.MoveNext();
				while (part.Ready)
				{
					parts.Add(part);
					part.AddedToCollection = true;
					string nextPartText = part.NextPartText;
					part = new StringPart(_sqlStatementPart);
					empty = true;
					if (nextPartText != null)
					{
						foreach (char c in nextPartText)
						{
							empty = false;
							part.Character = c;
						}
					}
				}
			}

			// The last part ends with the text.
			if (!empty)
			{
				part.Ready = true;
				parts.Add(part);
				part.AddedToCollection = true;
			}
			return parts;
		}

		#endregion
	}
}
