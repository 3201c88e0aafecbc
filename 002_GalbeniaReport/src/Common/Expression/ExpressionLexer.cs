/*
 * Splits formula text into tokens for numbers, double-quoted strings, field names, the operators +
 * - * / ^ %, parentheses and commas. Next and Peek both go through NextExpression, which records
 * the token start, dispatches on the first character and skips whitespace by calling itself again.
 * Peek then restores the read position, so the following Next returns the same token. Line and
 * column are tracked for tokens and errors, and the end of the text yields an EOF token without
 * consuming anything.
 */
using System;


namespace Galbenia.Report.Common.Expression
{
    /// <summary>
    /// 公式解析器，
    /// 行列的实现，作用不大，保留下
    /// </summary>
    public class ExpressionLexer
    {
        /// <summary>
        /// Sentinel that LA returns past the end of the text; a literal NUL character in the text
        /// reads the same way and also ends scanning.
        /// </summary>
        private const char _EOF = '\0';

        private string _Data;

        private int _Line;

        private int _Col;

        /// <summary>
        /// Index of the next unread character, with _Line and _Col giving its 1-based position.
        /// </summary>
        private int _Pos;

        /// <summary>
        /// _SaveLine, _SaveCol and _SavePos hold where the current token began; StartRead sets them
        /// and CreateToken(kind) reads them.
        /// </summary>
        private int _SaveLine;

        private int _SaveCol;

        private int _SavePos;

        public ExpressionLexer(string data)
        {
            _Data = data;
            _Line = 1;
            _Col = 1;
            _Pos = 0;
        }

        public Token Next()
        {
            Token tk = NextExpression();

            return tk;
        }

        /// <summary>
        /// Only the current position is restored. The _Save fields it leaves changed do no harm,
        /// because the next NextExpression calls StartRead before using them.
        /// </summary>
        public Token Peek()
        {
            int savecol = _Col;
            int saveLine = _Line;
            int savePos = _Pos;

            Token t = NextExpression();

            //回滚，如果已经解析过了，重新赋值_saveXXX中断解析又重新进入在读这部分是无效的，所以直接赋值
            _Col = savecol;
            _Line = saveLine;
            _Pos = savePos;

            return t;
        }

        /// <summary>
        /// Looks ahead from _Pos without advancing; any index at or past the end gives _EOF instead
        /// of throwing.
        /// </summary>
        protected char LA(int count)
        {
            if (_Pos + count < _Data.Length)
                return _Data[_Pos + count];
            else return _EOF;
        }

        /// <summary>
        /// Joins the next count lookahead characters, padding with _EOF characters past the end.
        /// </summary>
        protected string LAs(int count)
        {
            string tmp = string.Empty;
            for (var i = 0; i < count; i++)
                tmp += LA(i);

            return tmp;
        }

        /// <summary>
        /// There is no bounds check, so callers consume only after LA has shown a real character.
        /// The column advances here, but line breaks are counted only by ReadWhitespace through
        /// NewLine.
        /// </summary>
        protected char Consume()
        {
            char ch = _Data[_Pos];
            _Pos++;
            _Col++;
            return ch;
        }

        /// <summary>
        /// Consumes count characters and returns the last one; a count of zero or less throws.
        /// </summary>
        protected char Consume(int count)
        {
            if (count <= 0)
                throw new ArgumentOutOfRangeException("count", "要销毁的字符数量不能为负。");

            char ch = ' ';
            while (count > 0)
            {
                ch = Consume();
                count--;
            }
            return ch;
        }

        /// <summary>
        /// Uses the current position, just after the consumed text, not the token start.
        /// </summary>
        protected Token CreateToken(TokenKind kind, string value)
        {
            return new Token(kind, value, _Line, _Col);
        }

        /// <summary>
        /// Token text is the slice from the saved start up to _Pos. For strings, doubled quotes
        /// collapse before the outer quotes are cut, so the source "a""b" becomes a"b.
        /// </summary>
        protected Token CreateToken(TokenKind kind)
        {
            string save = _Data.Substring(_SavePos, (_Pos - _SavePos));

            if (kind == TokenKind.String)
            {
                save = save.Replace("\"\"", "\"");
                save = save.Substring(1, save.Length - 2);
            }

            return new Token(kind, save, _SaveLine, _SaveCol);
        }

        /// <summary>
        /// 读取空白字符
        /// </summary>
        protected void ReadWhitespace() //\r一定要处理
        {
            while (true)
            {
                switch (LA(0))
                {
                    case ' ':
                    case '\t':
                        {
                            Consume();
                            break;
                        }
                    case '\n':
                        {
                            Consume();
                            NewLine();
                            break;
                        }
                    case '\r':
                        {
                            Consume();

                            if (LA(0) == '\n')
                                Consume();

                            NewLine();
                            break;
                        }
                    default:
                        return;
                }
            }
        }

        /// <summary>
        /// 读取数字
        /// </summary>
        protected Token ReadNumber()
        {
            StartRead();

            //跳过开始的数字  
            Consume();

            bool isDecimal = false;

            for (; ; )
            {
                char ch = LA(0);

                // char.IsNumber accepts any Unicode numeric character, not just ASCII 0-9, and all
                // such characters end up in the token text.
                if (char.IsNumber(ch))
                {
                    //数字，继续读
                    Consume();
                }
                else
                {
                    //小数
                    if (ch == '.')
                    {
                        // A point is taken only when a digit follows, so 12.5 becomes a Decimal
                        // token while 12. and 1.2.3 both throw.
                        if (isDecimal)
                        {
                            //已经出现“.”
                            throw new ExpressionParserException("扫描表达式时发生错误，数字中出现两个小数点。", _Line, _Col);

                        }
                        else if (char.IsNumber(LA(1)))
                        {
                            //下一个为数字
                            Consume();
                            isDecimal = true;
                        }
                        else
                        {
                            throw new ExpressionParserException("扫描表达式时发生错误，小数点后边必须跟数字。", _Line, _Col);
                        }
                    }
                    else
                    {
                        //非数字，不读了
                        break;
                    }
                }
            }

            return CreateToken(isDecimal ? TokenKind.Decimal : TokenKind.Int);
        }

        /// <summary>
        /// 读取字符串
        /// </summary>
        protected Token ReadString()
        {
            //跳过开始的"
            Consume();

            // Each pass consumes one character. A quote followed by another quote is an escaped
            // quote and both are consumed; a single quote closes the string.
            while (true)
            {
                char ch = LA(0);
                char nextch = LA(1);

                if (ch == _EOF)
                {
                    throw new ExpressionParserException("字符串缺少结束符号。", _Line, _Col);
                }

                // Line breaks inside a string are consumed here without NewLine, so they advance
                // the column instead of the line.
                Consume();

                // "：可能是字符串的结束符，也可能是字符串中的“
                if (ch == '"')
                {
                    // ""：字符串中间包含“
                    if (nextch == '"')
                    {
                        Consume();
                    }
                    // 字符串结束符，即最后一个"
                    else
                    {
                        break;
                    }
                }

                // Fails as soon as the text ends after a character that was not the closing quote.
                if (nextch == _EOF)
                {
                    throw new ExpressionParserException("字符串缺少结束符号。", _Line, _Col);
                }
            }

            return CreateToken(TokenKind.String);
        }

        /// <summary>
        /// 读取名称，在公式中名称只是字段名称的引用
        /// </summary>
        protected Token ReadIdentity()
        {
            // IsValidNameChar in NextExpression has already accepted the first character, and the
            // token start was recorded there, since this method does not call StartRead. Later
            // characters may be numeric, so a1 and 字段1 are single names.
            Consume();

            while (true)
            {
                char ch = LA(0);

                if (IsValidNameChar(ch) || char.IsNumber(ch))
                {
                    Consume();
                }
                else
                {
                    break;
                }
            }

            return CreateToken(TokenKind.Identity);
        }

        private void NewLine()
        {
            _Line++;
            _Col = 1;
        }

        private void StartRead()
        {
            _SaveLine = _Line;
            _SaveCol = _Col;
            _SavePos = _Pos;
        }

        /// <summary>
        /// Moves back to the token start recorded by StartRead.
        /// </summary>
        private void ReverseRead()
        {
            _Line = _SaveLine;
            _Col = _SaveCol;
            _Pos = _SavePos;
        }

        /// <summary>
        /// Letters, underscore and any character above code 128 count as name characters; digits
        /// are allowed only after the first character.
        /// </summary>
        private bool IsValidNameChar(char ch)
        {
            if (char.IsLetter(ch) || ch == '_')
            {
                return true;
            }
            else if (Convert.ToInt32(ch) > 128)//汉字为双字节
            {
                return true;
            }
            else return false;
        }

        private Token NextExpression()
        {
            //记录开始位置
            StartRead();

            char ch = LA(0);

            Token token;

            // Numbers are checked before names, so 1a lexes as the Int 1 followed by the name a.
            if (Char.IsNumber(ch))
            {
                token = ReadNumber();
            }
            else if (ch == '"')
            {
                token = ReadString();
            }
            else
            {
                switch (ch)
                {
                    case _EOF:
                        {
                            // Nothing is consumed, so the EOF token has empty text and every later
                            // call returns EOF again.
                            token = CreateToken(TokenKind.EOF);
                            break;
                        }
                    case '+':
                        {
                            Consume();
                            token = CreateToken(TokenKind.Plus);
                            break;
                        }
                    case '-':
                        {
                            // A minus is always a Sub token, so -5 lexes as Sub followed by Int 5.
                            Consume();
                            token = CreateToken(TokenKind.Sub);
                            break;
                        }
                    case '*':
                        {
                            Consume();
                            token = CreateToken(TokenKind.Multi);
                            break;
                        }
                    case '/':
                        {
                            Consume();
                            token = CreateToken(TokenKind.Division);
                            break;
                        }
                    case '^':
                        {
                            Consume();
                            token = CreateToken(TokenKind.Power);
                            break;
                        }
                    case '%':
                        {
                            Consume();
                            token = CreateToken(TokenKind.Mod);
                            break;
                        }
                    case '(':
                        {
                            Consume();
                            token = CreateToken(TokenKind.LParen);
                            break;
                        }
                    case ')':
                        {
                            Consume();
                            token = CreateToken(TokenKind.RParen);
                            break;
                        }
                    case ',':
                        {
                            Consume();
                            token = CreateToken(TokenKind.Comma);
                            break;
                        }
                    case '\r':
                    case '\n':
                    case '\t':
                    case ' ':
                        {
                            // The recursive call runs StartRead again after the whitespace, so the
                            // returned token's position is that of its first non-space character.
                            ReadWhitespace();
                            token = NextExpression();
                            break;
                        }
                    default:
                        {
                            if (IsValidNameChar(ch))
                            {
                                token = ReadIdentity();
                            }
                            else
                            {
                                // Any other character, such as ! or ;, stops lexing with an error
                                // carrying the current line and column.
                                throw new ExpressionParserException(string.Format("解析模板时发生错误，出现不可预期的字符{0}。", ch), _Line, _Col);
                            }
                            break;
                        }
                }
            }



            return token;
        }
    }
}
