/*
 * Reads an upper-cased copy of the text one character at a time and returns '\0' once the position
 * passes the end, so callers can stop on that character.
 */
using System;
using System.Globalization;

namespace Galbenia.Data.SqlStatementEvaluator
{
    class CharacterProvider
    {
        private string _text;
        private int _lengh;
        private int _position;

        public CharacterProvider(string text)
        {
            _text = text.ToUpper(CultureInfo.InvariantCulture);
            _lengh = _text.Length;
        }

        public char Character
        {
            get
            {
                if (_position >= _lengh)
                {
                    return '\0';
                }

                return _text[_position];
            }
        }

        public void MoveNext()
        {
            _position++;
        }
    }
}
