/*
 * Splits an expression string into tokens on demand: each Next call marks the token start with
 * StartRead, dispatches on the current character through LA, consumes characters with Consume, and
 * builds a Token whose text and position come from that marked start. Whitespace and line breaks
 * are skipped, while line and column counters track positions for error reports. Numbers allow one
 * decimal point, identifiers may begin with a letter, a CJK ideograph or '_', and the words
 * and/or/not map to the same token kinds as &, | and !. Peek runs the same scan and then restores
 * the position.
 */
using System;

namespace Galbenia.Windows.Common.Expression
{
    /// <summary>
    /// 数学表达式解析器
    /// </summary>
    public class ExpressionLexer
    {
        private const char EOF = '\0';
        /// <summary>
        /// pos is a 0-based index into data, while line and col start at 1 and are only used for
        /// reporting token and error positions.
        /// </summary>
        private string data;

        /// <summary>
        /// 当前行
        /// </summary>
        private int line;

        /// <summary>
        /// 当前列
        /// </summary>
        private int col;

        /// <summary>
        /// 当前位置
        /// </summary>
        private int pos;


        /// <summary>
        /// Start of the token being scanned, set by StartRead; CreateToken(kind) takes the token
        /// text from savePos up to pos and reports its position as saveLine/saveCol.
        /// </summary>
        private int saveLine;
        private int saveCol;
        private int savePos;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="data"></param>
        public ExpressionLexer(string data)
        {
            this.data = data;
            this.line = 1; this.col = 1; this.pos = 0;
        }

        /// <summary>
        /// 从保存的位置到当前位置，期间扫描过的字符串
        /// </summary>
        private string CurrentData
        {
            get
            {
                // Used only after StartRead in the same scan, so pos is at or past savePos; e.g.
                // savePos 3 and pos 7 give the four characters at indexes 3 to 6.
                return this.data.Substring(this.savePos, this.pos - this.savePos);
            }
        }

        /// <summary>
        /// 获得下一个单词的表达式
        /// </summary>
        /// <returns>下个单词表示的表达式</returns>
        public Token Next()
        {
            return this.NextExpression();
        }

        /// <summary>
        /// 预读一个单词，不移除
        /// </summary>
        /// <returns></returns>
        public Token Peek()
        {
            // Only line, col and pos are restored; the save fields keep the peeked token's start,
            // which does not matter because the next scan begins with StartRead.
            var saveCol = this.col;
            var saveLine = this.line;
            var savePos = this.pos;

            var next = this.NextExpression();

            this.col = saveCol;
            this.line = saveLine;
            this.pos = savePos;

            return next;
        }

        #region protected
        /// <summary>
        /// 预读几个字符
        /// </summary>
        /// <param name="count">预读字符数</param>
        /// <returns>当count等于1，返回当前正在扫描的字符。当预读到文尾时，返回EOF</returns>
        protected char LA(int count)
        {
            // LA(0) is the character at pos and LA(1) the one after it; any offset at or past the
            // end yields '\0' instead of throwing, which is what ends every scanning loop.
            if ((this.pos + count) >= this.data.Length) return EOF;
            return this.data[this.pos + count];
        }

        /// <summary>
        /// 预读几个字符
        /// </summary>
        /// <param name="count">预读个数</param>
        /// <returns>预读字符组成的字符串</returns>
        protected string LAs(int count)
        {
            // Concatenates LA(0) through LA(count-1); offsets past the end contribute '\0'
            // characters, and a count of 0 gives an empty string.
            string s = string.Empty;
            for (int i = 0; i < count; i++)
            {
                s += this.LA(i);
            }
            return s;
        }

        /// <summary>
        /// 消耗掉当前位置的一个字符，扫描指针移动一个字符
        /// </summary>
        /// <returns>被消耗掉的字符</returns>
        protected char Consume()
        {
            // Indexing past the end throws here, so callers consume only after LA has shown a
            // character; only col moves, and line changes go through NewLine.
            char c = this.data[this.pos]; this.pos++;
            this.col++;
            return c;
        }

        /// <summary>
        /// 连续消耗字符直到消耗指定数量的字符
        /// </summary>
        /// <param name="count">被消耗字符数量</param>
        /// <returns>最后被消耗掉的字符</returns>
        protected char Consume(int count)
        {
            // count must be at least 1, with zero rejected as well; the return value is the last
            // character consumed, e.g. Consume(2) at the start of "ab" returns 'b'.
            if (count <= 0)
                throw new ArgumentOutOfRangeException("count", "要销毁的字符数量不能为负。");
            char c = ' ';
            while (count > 0)
            {
                c = this.Consume();
                count--;
            }
            return c;
        }

        /// <summary>
        /// 创建一个单词。单词位置定位到当前扫描位置
        /// </summary>
        /// <param name="kind">单词的类型</param>
        /// <param name="value">单词的值</param>
        /// <returns>单词</returns>
        protected Token CreateToken(TokenKind kind, string value)
        {
            // Position is the current scan position, just past the consumed text, unlike
            // CreateToken(kind), which uses the saved start.
            return new Token(kind, value, this.line, this.col);
        }

        /// <summary>
        /// 创建一个单词，单词的值取当前扫描剩余字符串表示的值。单词的位置定位到保存的位置。
        /// </summary>
        /// <param name="kind">单词的类型</param>
        /// <returns>单词</returns>
        protected Token CreateToken(TokenKind kind)
        {
            var value = this.CurrentData;
            // A String token's scanned text still carries its quotes: doubled quotes collapse to
            // one and then the outer pair is cut, e.g. "a""b" with its enclosing quotes becomes
            // a"b.
            if (kind == TokenKind.String)
            {
                value = value.Replace("\"\"", "\"");
                value = value.Substring(1, value.Length - 2);
            }
            // The saved start makes a token report where it begins, not where scanning stopped.
            return new Token(kind, value, this.saveLine, this.saveCol);
        }

        /// <summary>
        /// 读取空格
        /// </summary>
        protected void ReadWhitespace()
        {
            while (true)
            {
                // Stops without consuming at the first character that is not a tab, space or line
                // break, including the EOF marker.
                switch (this.LA(0))
                {
                    case '\t':
                    case ' ':
                        this.Consume(); break;
                    case '\n':
                        this.Consume();
                        this.NewLine();
                        break;
                    case '\r':
                        this.Consume();
                        if (this.LA(0) == '\n') this.Consume();
                        this.NewLine(); break;
                    default:
                        return;
                }
            }
        }

        /// <summary>
        /// 读取数字
        /// </summary>
        /// <returns>数字单词</returns>
        protected Token ReadNumber()
        {
            // Resets the token start; when called from NextExpression nothing has been consumed
            // since its own StartRead, so the start stays the same.
            this.StartRead();
            //消耗掉很确定的数字
            this.Consume();

            // Char.IsNumber accepts any Unicode numeric character, not only 0-9, and the token
            // carries the raw text, e.g. "12.5" for the input 12.5+x, stopping at '+'.
            bool havDecimal = false;
            while (true)
            {
                char c = this.LA(0);
                if (Char.IsNumber(c))
                {
                    this.Consume();
                }
                else if (c == '.')
                {
                    // A second point throws, e.g. 1.2.3 fails at the second '.'; a point not
                    // followed by a numeric character, as in 1. or 1.x, also throws, with line and
                    // col at the point.
                    if (havDecimal)
                    {
                        throw new ExpressionParserException("扫描表达式时发生错误，数字中出现两个小数点。", this.line, this.col);
                    }
                    if (!Char.IsNumber(this.LA(1)))
                    {
                        throw new ExpressionParserException("扫描表达式时发生错误，小数点后边必须跟数字。", this.line, this.col);
                    }
                    this.Consume();
                    havDecimal = true;
                }
                else
                {
                    // Letters right after digits are not part of the number: 12ab yields a
                    // Numberic token 12, then ab on the next call.
                    break;
                }
            }

            return this.CreateToken(TokenKind.Numberic);
        }

        /// <summary>
        /// 读取标识
        /// </summary>
        /// <returns></returns>
        protected Token ReadIdentity()
        {
            //消耗掉第一个字符
            this.Consume();
            //读取剩余标识
            while (true)
            {
                // The first character was already checked by NextExpression (letter, CJK ideograph
                // or '_'); later ones may be any Char.IsLetterOrDigit character or '_'.
                char ch = this.LA(0);

                if (Char.IsLetterOrDigit(ch) || ch == '_' || Char.IsNumber(ch))
                {
                    this.Consume();
                }
                else
                    break;
            } 
            //判断是否关键字

            if (this.IgnoreCaseCompare(this.CurrentData, "and"))
            {
                return this.CreateToken(TokenKind.And);
            }
            else if (this.IgnoreCaseCompare(this.CurrentData, "or"))
            {
                return this.CreateToken(TokenKind.Or);
            }
            else if (this.IgnoreCaseCompare(this.CurrentData, "not"))
            {
                return this.CreateToken(TokenKind.Not);
            }
            else
                return this.CreateToken(TokenKind.Identity);
        }

        private bool IgnoreCaseCompare(string left, string right)
        {
            // Ordinal comparison, so keyword matching does not depend on the current culture's
            // casing rules.
            return string.Compare(left, right, StringComparison.OrdinalIgnoreCase) == 0;
        }

        #endregion
        /// <summary>
        /// 遇到行结束符
        /// </summary>
        private void NewLine()
        {
            // Called after the break is consumed; col goes back to 1 because Consume had already
            // advanced it past the break character.
            this.line++;
            this.col = 1;
        }

        private void StartRead()
        {
            this.saveLine = this.line; this.saveCol = this.col; this.savePos = this.pos;
        }

        private void ReverseRead()
        {
            // Moves back to the last StartRead mark, dropping everything scanned since then.
            this.line = this.saveLine;
            this.col = this.saveCol;
            this.pos = this.savePos;
        }

        #region 扫描token
        /// <summary>
        /// 扫描一个表达式
        /// </summary>
        /// <returns></returns>
        private Token NextExpression()
        {
            // Each scan begins by marking the start, so a single-character operator gets its own
            // character as its value and its start as its position.
            this.StartRead();
            char ch = this.LA(0);

            Token token;

            // Digits are tested before the switch, so a number is never read as an identifier; a
            // leading '.' falls to default and throws.
            if (Char.IsNumber(ch))
            {
                token = this.ReadNumber();
            }
            else
                switch (ch)
                {
                    case EOF:
                        // Nothing is consumed, so once the input is exhausted every further Next
                        // returns another EOF token.
                        token = this.CreateToken(TokenKind.EOF);
                        break;

                    case '+':
                        this.Consume();
                        token = this.CreateToken(TokenKind.Plus);
                        break;

                    case '-':
                        this.Consume();
                        token = this.CreateToken(TokenKind.Sub);
                        break;

                    case '*':
                        this.Consume();
                        token = this.CreateToken(TokenKind.Multi);
                        break;

                    case '/':
                        this.Consume();
                        token = this.CreateToken(TokenKind.Division);
                        break;

                    case '^':
                        this.Consume();
                        token = this.CreateToken(TokenKind.Power);
                        break;

                    case '%':
                        this.Consume();
                        token = this.CreateToken(TokenKind.Mod);
                        break;

                    case '&':
                        this.Consume();
                        token = this.CreateToken(TokenKind.And);
                        break;

                    case '|':
                        this.Consume();
                        token = this.CreateToken(TokenKind.Or);
                        break;

                    case '(':
                        this.Consume();
                        token = this.CreateToken(TokenKind.LParen);
                        break;

                    case ')':
                        this.Consume();
                        token = this.CreateToken(TokenKind.RParen);
                        break;

                    case ',':
                        this.Consume();
                        token = this.CreateToken(TokenKind.Comma);
                        break;

                    // Each operator is a single character: '-' is always Sub, and pairs such as >=
                    // or <> come out as two tokens because no lookahead joins them.
                    case '>':
                        this.Consume();
                        token = this.CreateToken(TokenKind.Greater);
                        break;

                    case '<':
                        this.Consume();
                        token = this.CreateToken(TokenKind.Less);
                        break;

                    case '=':
                        this.Consume();
                        token = this.CreateToken(TokenKind.Equal);
                        break;

                    case '!':
                        this.Consume();
                        token = this.CreateToken(TokenKind.Not);
                        break;

                    case '\t':
                    case '\n':
                    case '\r':
                    case ' ':
                        // After the blank run is skipped the scan restarts with a fresh StartRead,
                        // so the token's text and position exclude the whitespace; ReadWhitespace
                        // eats the whole run, so this recursion goes only one level deep.
                        this.ReadWhitespace();
                        token = this.NextExpression(); break;

                    default:
                        // Any other character that is neither a letter nor '_' throws with that
                        // character and the current line and col, e.g. for '#' or '.'.
                        if (IsLetter(ch) || ch == '_')
                        {
                            token = this.ReadIdentity();
                        }
                        else
                            throw new ExpressionParserException(
                                string.Format("解析表达式时发生错误，出现不可预期的字符{0}。",
                                ch), this.line, this.col);
                        break;
                }
            return token;
        }

        private static bool IsLetter(char ch)
        {
            if (Char.IsLetter(ch)) return true;
            // 0x4E00 to 0x9FFF is the CJK Unified Ideographs block, accepted explicitly as
            // identifier characters.
            if (ch >= 0x4e00 && ch <= 0x9fff) return true;
            return false;
        }
        #endregion
    }


}
