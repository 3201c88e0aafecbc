using System;
using Galbenia.Windows.Common.Expression.AST;

namespace Galbenia.Windows.Common.Expression.AST
{
    /// <summary>
    /// 数字表达式
    /// </summary>
    public class NumberExpression : Expression, INumber
    {
        /// <summary>
        /// 数字
        /// </summary>
        private double number;

        /// <summary>
        /// 初始化NumberExpression类的新实例
        /// </summary>
        /// <param name="token">词法标记</param>
        public NumberExpression(Token token)
            : this(token, false)
        {
        }

        /// <summary>
        /// 初始化NumberExpression类的新实例
        /// </summary>
        /// <param name="token">词法标记</param>
        /// <param name="isNagitive">是否为负数</param>
        public NumberExpression(Token token, bool isNagitive)
            : this(token.Line, token.Col, token.Data, isNagitive)
        {
        }

        /// <summary>
        /// 初始化NumberExpression类的新实例
        /// </summary>
        /// <param name="line">行号</param>
        /// <param name="col">列号</param>
        /// <param name="data">数据</param>
        public NumberExpression(int line, int col, string data)
            : this(line, col, data, false)
        {
        }

        /// <summary>
        /// 初始化NumberExpression类的新实例
        /// </summary>
        /// <param name="line">行号</param>
        /// <param name="col">列号</param>
        /// <param name="data">数据</param>
        /// <param name="isNagitive">是否为负数</param>
        public NumberExpression(int line, int col, string data, bool isNagitive)
            : this(line, col, GetDoubleValue(data), isNagitive)
        {
        }

        /// <summary>
        /// 初始化NumberExpression类的新实例
        /// </summary>
        /// <param name="line">行号</param>
        /// <param name="col">列号</param>
        /// <param name="number">数字</param>
        public NumberExpression(int line, int col, double number)
            : base(line, col)
        {
            this.number = number;
        }

        /// <summary>
        /// 初始化NumberExpression类的新实例
        /// </summary>
        /// <param name="line">行号</param>
        /// <param name="col">列号</param>
        /// <param name="number">数字</param>
        /// <param name="isNagitive">是否为负数</param>
        public NumberExpression(int line, int col, double number, bool isNagitive)
            : base(line, col)
        {
            // The sign flag is applied after parsing, so data should hold only the magnitude. "5"
            // with isNagitive true gives -5.
            if (isNagitive)
            {
                number *= -1;
            }
            this.number = number;
        }

        /// <summary>
        /// 数字表达式是否为负数
        /// </summary>
        public bool IsNegative
        {
            get
            {
                // Zero has sign 0, so it is never reported as negative. This holds even for -0.0.
                return Math.Sign(this.number) == -1;
            }
            set
            {
                // Only the sign changes and the magnitude is kept. Setting true on 7 gives -7.
                // Setting true on 0 still reads back as not negative.
                this.number = (value ? -1 : 1) * Math.Abs(this.number);
            }
        }

        /// <summary>
        /// 获得数字
        /// </summary>
        public double Number
        {
            get
            {
                return this.number;
            }
        }

        /// <summary>
        /// 计算表达式
        /// </summary>
        /// <param name="context">上下文</param>
        /// <returns>表达式的结果值</returns>
        public double Evaluate(EvaluateContext context)
        {
            return this.number;
        }

        /// <summary>
        /// 获得数字
        /// </summary>
        /// <param name="data">数据</param>
        /// <returns>数字</returns>
        public static double GetDoubleValue(string data)
        {
            // The length counts every character, including a decimal point or sign.
            // "1234567890.1234" is 15 characters and is rejected even though it has only 14
            // digits.
            if (data.Length >= 15)
            {
                throw new ExpressionParserException("数字的长度不能超过14位有效数字。", 0, 0);
            }
            return Convert.ToDouble(data, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
