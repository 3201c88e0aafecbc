/*
 * Parses an expression string by recursive descent into an AST, with precedence rising from or, to
 * and, to not, to one comparison, to addition and subtraction, to multiplication and division, and
 * then to factors. Consume moves the shared current and peek tokens that every level reads, and
 * Parse primes them before the descent starts. Every binary level goes through
 * GetLeftCombineExpression, which builds left-nested nodes by reflection from a table that maps
 * tokens to types. Identifiers with no parenthesis after them are collected as fields, and syntax
 * errors raise ExpressionParserException.
 */
namespace Galbenia.Windows.Common.Expression
{
    using System.Collections.Generic;
    using Galbenia.Windows.Common.Expression.AST;
    using System;
    using System.Reflection;

    internal class ExpressionParser
    {
        private ExpressionLexer lexer;
        private Galbenia.Windows.Common.Expression.AST.Expression expression = null;

        private Token current;

        /// <summary>
        /// Shared by every instance, this maps token kinds to the names used in the "expected"
        /// message of Consume(TokenKind).
        /// </summary>
        private static IDictionary<TokenKind, string> kindNames;

        static ExpressionParser()
        {
            kindNames = new Dictionary<TokenKind, string>();
            _InitKindNames(kindNames);
        }

        /// <summary>
        /// Returns on null and clears the dictionary first, so a second call refills it instead of
        /// failing on duplicate keys in Add.
        /// </summary>
        private static void _InitKindNames(IDictionary<TokenKind, string> kindNames)
        {
            if (kindNames == null)
                return;
            kindNames.Clear();
            kindNames.Add(TokenKind.EOF, "结束标记");
            kindNames.Add(TokenKind.Numberic, "数字");
            kindNames.Add(TokenKind.Double, "浮点数");
            kindNames.Add(TokenKind.Integer, "整数");
            kindNames.Add(TokenKind.Function, "函数");
            kindNames.Add(TokenKind.Identity, "标识符");
            kindNames.Add(TokenKind.Plus, "“+”号");
            kindNames.Add(TokenKind.Sub, "“-”号");
            kindNames.Add(TokenKind.Multi, "“*”号");
            kindNames.Add(TokenKind.Division, "“/”号");
            kindNames.Add(TokenKind.Power, "“^”号");
            kindNames.Add(TokenKind.Mod, "“%”号");
            kindNames.Add(TokenKind.LParen, "“(”号");
            kindNames.Add(TokenKind.RParen, "“)”号");
            kindNames.Add(TokenKind.Comma, "“,”号");
            kindNames.Add(TokenKind.Quotation, "“\"”号");
            kindNames.Add(TokenKind.String, "字符串");
            kindNames.Add(TokenKind.StringStart, "字符串开始标记");
            kindNames.Add(TokenKind.StringEnd, "字符串结束标记");
            kindNames.Add(TokenKind.StringText, "字符串结束标记");
        }

        /// <summary>
        /// Chains to the string constructor with empty input, so fields is initialised here too.
        /// </summary>
        private ExpressionParser()
            : this(string.Empty)
        {
            
        }

        public ExpressionParser(string data)
            : this(new ExpressionLexer(data))
        {
            // Only this constructor sets fields, so a parser built directly from a lexer has null
            // Fields until Parse runs.
            this.fields = new List<string>();
        }

        /// <summary>
        /// This is the one-token lookahead past Current, and every Consume refreshes it.
        /// </summary>
        private Token peek = null;
        /**
         * 构造分析器
         */

        public ExpressionParser(ExpressionLexer lexer)
        {
            this.lexer = lexer;
        }


        private IList<string> fields;//在解析过程中收集到的字段列表

        public IList<string> Fields { get { return this.fields; } }

        public Token Current
        {
            get { return this.current; }
            set { this.current = value; }
        }

        public Token Peek { get { return this.peek; } }

        /// <summary>
        /// Succeeds only if the top-level expression ends exactly at EOF; in 1 &lt; 2 &lt; 3 the
        /// second &lt; matches no level and reaches the throw below.
        /// </summary>
        public Galbenia.Windows.Common.Expression.AST.Expression Parse()
        {
            // Reset on each call, so Fields holds only the identifiers from the latest parse.
            this.fields = new List<string>();
            // Current is null before this call, so this Consume loads the first token and its null
            // return is discarded.
            this.Consume();
            this.expression = this.GetExpression();
            if (this.Current.TokenKind != TokenKind.EOF)
                throw new ExpressionParserException("表达式错误。", this.Current);
            return this.expression;
        }

        /// <summary>
        /// Returns the token being left behind, not the new Current, so a caller keeps the operator
        /// or identifier it just passed.
        /// </summary>
        private Token Consume()
        {
            Token ret = this.current;
            this.current = this.lexer.Next();
            this.peek = this.lexer.Peek();
            return ret;
        }

        /// <summary>
        /// Checks the token it consumes, so the caller expects kind at Current; a mismatch reports
        /// the line and column of the following token.
        /// </summary>
        private Token Consume(TokenKind kind)
        {
            Token ret = Consume();
            if (ret.TokenKind != kind)
                throw new ExpressionParserException(string.Format("解析表达式时在{0}行{1}列发现错误：需要{2}。", this.current.Line, this.current.Col, GetKindName(kind), GetKindName(this.current.TokenKind)), this.current.Line, this.current.Col);
            return ret;
        }

        /// <summary>
        /// Kinds with no entry give an empty string.
        /// </summary>
        private string GetKindName(TokenKind kind)
        {
            string result = string.Empty;
            if (kindNames.TryGetValue(kind, out result))
                return result;
            return string.Empty;
        }



        private Galbenia.Windows.Common.Expression.AST.Expression GetExpression()
        {
            return GetConditionExpression();
        }

        private Galbenia.Windows.Common.Expression.AST.Expression GetConditionExpression()
        {
            return this.GetOrConditionExpression();
        }

        private Galbenia.Windows.Common.Expression.AST.Expression GetOrConditionExpression()
        {
            // The table is rebuilt on every call, and and-expressions are the operands of the Or
            // level.
            IDictionary<TokenKind, Type> dict = new Dictionary<TokenKind, System.Type>();
            dict.Add(TokenKind.Or, typeof(Galbenia.Windows.Common.Expression.AST.OrConditionExpression));
            return GetLeftCombineExpression(dict, this.GetAndConditionExpression);
        }

        private Galbenia.Windows.Common.Expression.AST.Expression GetAndConditionExpression()
        {
            IDictionary<TokenKind, Type> dict = new Dictionary<TokenKind, Type>();
            dict.Add(TokenKind.And, typeof(Galbenia.Windows.Common.Expression.AST.AndConditionExpression));
            return GetLeftCombineExpression(dict, this.GetNotConditionExpression);
        }

        private Galbenia.Windows.Common.Expression.AST.Expression GetNotConditionExpression()
        {
            // not requires parentheses: not(a > 1) parses, while not a > 1 fails in
            // Consume(TokenKind.LParen).
            if (this.Current.TokenKind == TokenKind.Not)
            {
                Token op = this.Consume();
                this.Consume(TokenKind.LParen);
                // Restarts at the full condition level, so or and and are allowed inside.
                Galbenia.Windows.Common.Expression.AST.Expression internalEx = this.GetConditionExpression();
                internalEx.HasParentheses = true;
                this.Consume(TokenKind.RParen);
                return new NotExpression(op, internalEx);
            }
            else
                return GetCompareExpression();
        }

        private Galbenia.Windows.Common.Expression.AST.Expression GetCompareExpression()
        {
            //在这里不用加括号判定，因为表达式会以括号开始，
            //这样会进入到加法级别的表达式中，这个级别的表达式如果发现表达式以左
            //小括号开始的话，会直接进入因子级别的表达式解析
            Galbenia.Windows.Common.Expression.AST.Expression exLeft = this.GetNumberExpression();
            // Takes at most one comparison, and its right side is plain arithmetic, so comparisons
            // never chain.
            if (this.Current.TokenKind == TokenKind.Greater)
            {
                this.Consume();
                return new GreaterConditionExprssion(exLeft, this.GetNumberExpression());
            }
            else if (this.Current.TokenKind == TokenKind.Less)
            {
                this.Consume();
                return new LessConditionExprssion(exLeft, this.GetNumberExpression());
            }
            else if (this.Current.TokenKind == TokenKind.Equal)
            {
                this.Consume();
                return new EqualCompareConditionExprssion(exLeft, this.GetNumberExpression());
            }
            else
                return exLeft;
        }

        private Galbenia.Windows.Common.Expression.AST.Expression GetNumberExpression()
        {
            Galbenia.Windows.Common.Expression.AST.Expression expression = this.GetAddSubExpression();
            return expression;
        }


        /// <summary>
        /// 先判断加、减法
        /// </summary>
        /// <returns></returns>
        private Galbenia.Windows.Common.Expression.AST.Expression GetAddSubExpression()
        {
            // Plus and Sub share one level and group to the left: 8 - 3 - 2 becomes Sub(Sub(8, 3),
            // 2), which is 3.
            Dictionary<TokenKind, Type> dict = new Dictionary<TokenKind, Type>();
            dict.Add(TokenKind.Plus, typeof(Galbenia.Windows.Common.Expression.AST.PlusNumberExpression));
            dict.Add(TokenKind.Sub, typeof(Galbenia.Windows.Common.Expression.AST.SubNumberExpression));
            return this.GetLeftCombineExpression(dict, this.GetMultiDivExpression);
        }

        private Galbenia.Windows.Common.Expression.AST.Expression GetMultiDivExpression()
        {
            Dictionary<TokenKind, Type> dict = new Dictionary<TokenKind, Type>();
            // Binds tighter because these results are the operands of GetAddSubExpression: 1 + 2 *
            // 3 becomes Plus(1, Multi(2, 3)).
            dict.Add(TokenKind.Multi, typeof(Galbenia.Windows.Common.Expression.AST.MultiNumberExpression));
            dict.Add(TokenKind.Division, typeof(Galbenia.Windows.Common.Expression.AST.DivisionNumberExpression));
            return this.GetLeftCombineExpression(dict, this.GetFactorExpression);
        }

        /// <summary>
        /// 获取因子
        /// </summary>
        /// <returns></returns>
        private Galbenia.Windows.Common.Expression.AST.Expression GetFactorExpression()
        {
            //如果因子的表达式是以左小括号开始，说明下一个又是一个完整的表达式
            //注意这里的表达式和下边的不同，因为这里是一个因子，如果以小扩展号开始的话，
            //那么说明这个新的表达式开始计算，从最低的级别开始计算。
            //这群括号的因子的取反操作是由getNotConditionExpression处理的
            if (this.Current.TokenKind == TokenKind.LParen)
            {
                this.Consume();
                // Restarts at GetExpression, so a parenthesised factor may hold a whole condition.
                Galbenia.Windows.Common.Expression.AST.Expression ex = this.GetExpression();
                this.Consume(TokenKind.RParen);
                ex.HasParentheses = true;
                return ex;
            }
            else if (this.Current.TokenKind == TokenKind.String)
            {
                throw new ExpressionParserException("表达式中不支持字符串", this.Current);
            }
            else if (this.Current.TokenKind == TokenKind.Identity)
                //如果一个标识符后边紧跟着一个小括号，那么该标识符会被理解成一个函数
                //否则会和下边输入为数字一起处理，如果后边没有小括号，那么我们就认为它是一个
                //字段名，这种情况下就不存在负数情况了，正负数已经在调用的地方进行了处理
                return this.GetIdentity();
            else
                return this.GetNumber();
        }

        /// <summary>
        /// Consumes the identifier and then decides by the next token: a parenthesis makes a call
        /// built by FunctionExpression.CreateFunction, and anything else makes a field reference.
        /// </summary>
        private Galbenia.Windows.Common.Expression.AST.Expression GetIdentity()
        {
            Token t = this.Consume();
            if (this.Current.TokenKind == TokenKind.LParen)
            {
                //说明是一个函数
                this.Consume();
                IList<Galbenia.Windows.Common.Expression.AST.Expression> args = this.GetArguments();
                this.Consume(TokenKind.RParen);
                return FunctionExpression.CreateFunction(t, args);
            }
            else //说明是一个字段
            {
                // Each field name is added once, in the order first seen, and function names are
                // never recorded.
                if (!this.fields.Contains(t.Data))
                    this.fields.Add(t.Data);
                IdentityNumberExpression ie = new IdentityNumberExpression(t);
                return ie;
            }
        }

        private Galbenia.Windows.Common.Expression.AST.Expression GetNumber()
        {
            // This check runs before the sign is examined, so both 2abc and -abc are rejected
            // here.
            if (this.lexer.Peek().TokenKind == TokenKind.Identity)
                //如果输入为数字，但是在它的后边紧跟了一个字符串，那么会引发一个解析错误
                throw new ExpressionParserException("解析表达式时在{0}行{1}列错误：数字后边只能跟运算符或括号，不能是其它字符。如果想输入一个字段，请注意字段名不能以数字打头。", this.Current);
            bool isNegative = false;
            Token t;
            // A leading + or - is allowed only right before a numeric literal: -3 gives
            // NumberExpression(3, true), while -(3) throws.
            if (this.Current.TokenKind == TokenKind.Sub || this.Current.TokenKind == TokenKind.Plus)
            {
                isNegative = this.Consume().TokenKind == TokenKind.Sub;
                if (this.Current.TokenKind == TokenKind.Numberic)
                {
                    t = this.Consume();
                    return new NumberExpression(t, isNegative);
                }
                else
                    throw new ExpressionParserException("表达式语法错误：出现负号但是后边的操作数不是数字。", this.Current);
            }
            else if (this.Current.TokenKind == TokenKind.Numberic)//可以是整数也可以是浮点数
            {
                t = this.Consume();
                return new NumberExpression(t);
            }
            else
                throw new ExpressionParserException("表达式语法错误：在{0}行{1}列读取操作数时出现不可预期的字符。", this.Current);
        }

        /// <summary>
        /// 获取函数参数
        /// </summary>
        /// <returns></returns>
        private IList<Galbenia.Windows.Common.Expression.AST.Expression> GetArguments()
        {
            // An immediate closing parenthesis means zero arguments, and the caller still consumes
            // it.
            if (this.Current.TokenKind == TokenKind.RParen)
                return new List<Galbenia.Windows.Common.Expression.AST.Expression>();
            IList<Galbenia.Windows.Common.Expression.AST.Expression> result = new List<Galbenia.Windows.Common.Expression.AST.Expression>();
            while (true)
            {
                // Each argument is a full expression; f(1,) fails when GetExpression meets the
                // closing parenthesis.
                Galbenia.Windows.Common.Expression.AST.Expression param = this.GetExpression();
                result.Add(param);
                if (this.Current.TokenKind != TokenKind.Comma)
                    break;
                // Current is already known to be a comma here, so this call cannot throw.
                this.Consume(TokenKind.Comma);
            }
            return result;
        }

        /// <summary>
        /// Declared inside the class, so Func here means this delegate, and method groups such as
        /// GetMultiDivExpression convert to it.
        /// </summary>
        private delegate TResult Func<TResult>();

        /// <summary>
        /// 逻辑左组合表达式
        /// </summary>
        /// <param name="dict"></param>
        /// <param name="func"></param>
        private Galbenia.Windows.Common.Expression.AST.Expression GetLeftCombineExpression(IDictionary<TokenKind, Type> dict, Func<Galbenia.Windows.Common.Expression.AST.Expression> func)
        {
            // Parses the first operand, then folds while Current is an operator in dict, and each
            // new node takes the tree so far as its left child.
            Galbenia.Windows.Common.Expression.AST.Expression exLeft = func.Invoke();
            while (dict.ContainsKey(this.Current.TokenKind))
            {
                Type type;
                if (!dict.TryGetValue(this.Current.TokenKind, out type))
                    throw new InvalidProgramException();
                this.Consume();
                // Each mapped type needs a public (Expression, Expression) constructor; if it has
                // none, InvalidProgramException is thrown after the operator has been consumed.
                ConstructorInfo ci = type.GetConstructor(new Type[] { typeof(Galbenia.Windows.Common.Expression.AST.Expression), typeof(Galbenia.Windows.Common.Expression.AST.Expression) });
                if (ci == null)
                    throw new InvalidProgramException();
                try
                {
                    exLeft = ci.Invoke(new object[] { exLeft, func.Invoke() }) as Galbenia.Windows.Common.Expression.AST.Expression;
                }
                catch (TargetInvocationException ex)
                {
                    // Unwraps the reflection wrapper so callers see the exception thrown by the
                    // node constructor.
                    throw ex.InnerException;
                }
            }
            return exLeft;
        }
    }
}
