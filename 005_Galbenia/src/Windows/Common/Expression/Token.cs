namespace Galbenia.Windows.Common.Expression
{
    /// <summary>
    /// 标记类：词法分析器扫描出的一个单词，记有类型、文本和所在的行列。
    /// </summary>
    public class Token
    {
        private TokenKind tokenKind;
        private string data;
        private int line;
        private int col;

        /// <summary>
        /// 实例化标记类
        /// </summary>
        /// <param name="kind">单词的类型</param>
        /// <param name="data">单词的值</param>
        /// <param name="line">行</param>
        /// <param name="col">列</param>
        public Token(TokenKind kind, string data, int line, int col)
        {
            this.tokenKind = kind;
            this.data = data;
            this.line = line;
            this.col = col;
        }

        /// <summary>
        /// 标记类型
        /// </summary>
        public TokenKind TokenKind
        {
            get { return this.tokenKind; }
        }

        /// <summary>
        /// 数据
        /// </summary>
        public string Data
        {
            get { return this.data; }
        }

        /// <summary>
        /// 行
        /// </summary>
        public int Line
        {
            get { return this.line; }
        }

        /// <summary>
        /// 列
        /// </summary>
        public int Col
        {
            get { return this.col; }
        }
    }
}
