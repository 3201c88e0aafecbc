/*
 * Recursive-descent parser that turns the token stream from ExpressionLexer into an AST.Expression
 * tree. Parse resets the per-run lists and loads the first token into Current. It then descends
 * through the precedence levels: addition and subtraction, then multiplication and division, then
 * power and modulo, and finally factors (parenthesised groups, strings, identifiers and numbers).
 * Each binary level goes through GetLeftCombineExpression, which builds left-associative nodes by
 * reflection from a table that maps tokens to node types. Each distinct bare identifier is
 * recorded once, so after Parse callers can read Fields and VariableLiterals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galbenia.Report.Common.Expression.AST;
using System.Reflection;

namespace Galbenia.Report.Common.Expression
{
	class ExpressionParser
	{
		#region Fields

		private ExpressionLexer _Lexer;
		IList<Galbenia.Report.Common.Expression.AST.Expression> _Expressions;
		AST.Expression expression;
		IList<string> fields;
		/// <summary>
		/// This list is only created in Parse, so VariableLiterals returns null before the first
		/// Parse call.
		/// </summary>
		IList<VariableLiteral> variableLiterals;
		#endregion

		#region Properties

		private Token _Current;

		public Token Current
		{
			get { return _Current; }
			set { _Current = value; }
		}

		public IList<string> Fields
		{
			get
			{
				return fields;
			}
		}

		public IList<VariableLiteral> VariableLiterals
		{
			get
			{
				return variableLiterals;
			}
		}
		#endregion

		#region Ctors

		private ExpressionParser()
			: this("")
		{
		}

		public ExpressionParser(string data)
			: this(new ExpressionLexer(data))
		{
			fields = new List<string>();
		}

		/// <summary>
		/// This constructor does not set fields or variableLiterals; both stay null until Parse
		/// creates them.
		/// </summary>
		public ExpressionParser(ExpressionLexer lexer)
		{
			_Lexer = lexer;
			_Expressions = new List<AST.Expression>();
		}
		#endregion


		#region CIL

		public AST.Expression Parse()
		{
			fields = new List<string>();
			variableLiterals = new List<VariableLiteral>();
			_Expressions.Clear();
			// Loads the first token into Current; every read method assumes Current is the next
			// token that has not been consumed yet.
			_Consume();

			expression = _ReadExpression();

			return expression;
		}

		#endregion

		#region Obligate Method
		//以当前token为参照，移向下一个token
		Token _Consume()
		{
			Token tmp = _Current;
			_Current = _Lexer.Next();
			return tmp;
		}
		//以当前token为参照，移向一个期盼的token（在这个过程中要进行当前token和期盼token的匹配过程）
		Token _Consume(TokenKind kind)
		{
			Token tk = _Current;
			// Current is advanced before the kind check, so the line and column in the error come
			// from the token after the mismatched one.
			_Current = _Lexer.Next();
			if (tk.TokenKind != kind)
			{
				throw new ExpressionParserException(string.Format("解析表达式时在{0}行{1}列发现错误：需要{2}。", _Current.Line, _Current.Col, _GetKindName(kind), _GetKindName(_Current.TokenKind)), _Current.Line, _Current.Col);
			}

			return tk;
		}


		/// <summary>
		/// Filled once by the static constructor and used only to word error messages.
		/// </summary>
		static IDictionary<TokenKind, string> kindNames;

		static ExpressionParser()
		{
			kindNames = new Dictionary<TokenKind, string>();
			_InitKindNames(kindNames);
		}

		static void _InitKindNames(IDictionary<TokenKind, string> kindNames)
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

		string _GetKindName(TokenKind kind)
		{
			// An unknown kind yields an empty string rather than an exception.
			string result = string.Empty;
			if (kindNames.TryGetValue(kind, out result))
			{
				return result;
			}
			else
				return string.Empty;
		}

		#endregion

		#region Main Expression

		AST.Expression _ReadExpression()
		{
			AST.Expression exp = _ReadAddSubExpression();
			return exp;
		}

		AST.Expression GetLeftCombineExpression(IDictionary<TokenKind, Type> dict, Func<AST.Expression> func)
		{
			AST.Expression exp = func();

			// For "a - b - c": func reads a, Sub is found and consumed, SubExpression(a, b) is
			// built, then the loop sees Sub again and wraps it as SubExpression(SubExpression(a,
			// b), c), grouping left to right.
			while (dict.ContainsKey(Current.TokenKind))
			{
				Type type;
				// This cannot fail after ContainsKey; the throw only flags an inconsistent table,
				// not bad input.
				if (!dict.TryGetValue(Current.TokenKind, out type))
				{
					throw new InvalidProgramException();
				}

				_Consume();
				// Every mapped node type needs a public constructor taking (left, right)
				// expressions, or InvalidProgramException is thrown.
				ConstructorInfo ci = type.GetConstructor(new Type[] { typeof(AST.Expression), typeof(AST.Expression) });
				if (ci == null)
					throw new InvalidProgramException();

				try
				{
					// The right operand is parsed at the next tighter level, so operators that
					// bind more tightly are grouped inside it.
					exp = ci.Invoke(new object[] { exp, func() }) as AST.Expression;
				}
				catch (TargetInvocationException ex)
				{
					// Rethrows the constructor's own exception instead of reflection's wrapper, so
					// callers see the real parse or validation error.
					throw ex.InnerException;
				}
			}

			return exp;
		}

		/// <summary>
		/// 加减运算
		/// </summary>
		AST.Expression _ReadAddSubExpression()
		{
			// The table is rebuilt on every call at this level.
			IDictionary<TokenKind, Type> dict = new Dictionary<TokenKind, Type>();
			dict.Add(TokenKind.Plus, typeof(PlusExpression));
			dict.Add(TokenKind.Sub, typeof(SubExpression));

			return GetLeftCombineExpression(dict, _ReadMultiDivExpression);
		}
		/// <summary>
		/// 乘法运算
		/// </summary>
		AST.Expression _ReadMultiDivExpression()
		{
			IDictionary<TokenKind, Type> dict = new Dictionary<TokenKind, Type>();
			dict.Add(TokenKind.Multi, typeof(MultiExpression));
			dict.Add(TokenKind.Division, typeof(DivisionExpression));

			return GetLeftCombineExpression(dict, _ReadPowerModExpression);
		}

		AST.Expression _ReadPowerModExpression()
		{
			IDictionary<TokenKind, Type> dict = new Dictionary<TokenKind, Type>();
			// Power and modulo share one level and group left to right, so "2^3^2" parses as
			// (2^3)^2.
			dict.Add(TokenKind.Power, typeof(PowerExpression));
			dict.Add(TokenKind.Mod, typeof(ModExpression));

			return GetLeftCombineExpression(dict, _ReadFactorExpression);
		}

		AST.Expression _ReadFactorExpression()
		{
			if (Current.TokenKind == TokenKind.LParen)
			{
				// A parenthesised group restarts at the lowest precedence, and the matching ')' is
				// required afterwards.
				_Consume();
				Galbenia.Report.Common.Expression.AST.Expression exp = _ReadExpression();
				_Consume(TokenKind.RParen);

				return exp;
			}
			else if (Current.TokenKind == TokenKind.String)
			{
				Token token = this._Consume();

				return new StringLiteral(token.Line, token.Col, token.Data);
			}
			else if (Current.TokenKind == TokenKind.Identity)
			{
				return _ReadIdentity();
			}
			else
			{
				// Every other token, including '-', is handled as a number, so a unary minus is
				// only accepted at the start of a factor.
				return _ReadNumber();
			}
		}

		AST.Expression _ReadIdentity()
		{
			Token tName = this._Consume();
			// An identifier followed by '(' is a function call; otherwise it is treated as a
			// column reference.
			if (Current.TokenKind == TokenKind.LParen)
			{
				_Consume();
				IList<AST.Expression> args = _ReadArguments();
				_Consume(TokenKind.RParen);
				return new MethodExpression(tName.Line, tName.Col, tName.Data, args);
			}
			else//这里是标识符代表的是列
			{
				VariableLiteral tmp = new VariableLiteral(tName.Line, tName.Col, tName.Data);
				// For "a + a", both tree nodes are separate objects, but only the first is added
				// to VariableLiterals and "a" appears once in fields.
				if (!fields.Contains(tName.Data))//列集合
				{
					VariableLiterals.Add(tmp);
					fields.Add(tName.Data);
				}
				return tmp;
			}
		}

		AST.Expression _ReadNumber()
		{
			Token token = Current;
			// Rejects a number that the lexer's Peek reports as followed straight away by an
			// identifier, such as a field name that starts with a digit.
			if (_Lexer.Peek().TokenKind == TokenKind.Identity)
			{
				throw new ExpressionParserException(string.Format("解析表达式时在{0}行{1}列错误：数字后边只能跟运算符或括号，不能是其它字符。如果想输入一个字段，请注意字段名不能以数字打头。", Current.Line, Current.Col), Current.Line, Current.Col);
			}

			// "-5" becomes IntLiteral(-5) and "-1.5" becomes DecimalLiteral(-1.5); a minus
			// followed by anything that is not a number literal throws.
			if (Current.TokenKind == TokenKind.Sub)//负数
			{
				_Consume();
				if (Current.TokenKind == TokenKind.Double)
				{
					token = _Consume();
					// InvariantCulture makes '.' the decimal separator whatever the machine's
					// locale is.
					return new DecimalLiteral(token.Line, token.Col, 0 - decimal.Parse(token.Data, System.Globalization.CultureInfo.InvariantCulture));
				}
				else if (Current.TokenKind == TokenKind.Integer)
				{
					token = _Consume();
					// int.Parse throws for digits outside the Int32 range.
					return new IntLiteral(token.Line, token.Col, -int.Parse(token.Data));
				}
				else
					throw new ExpressionParserException("表达式语法错误：出现负号但是后边的操作数不是数字。", Current);
			}
			else if (Current.TokenKind == TokenKind.Double)
			{
				token = _Consume();
				return new DecimalLiteral(token.Line, token.Col, decimal.Parse(token.Data, System.Globalization.CultureInfo.InvariantCulture));
			}
			else if (Current.TokenKind == TokenKind.Integer)
			{
				token = _Consume();
				return new IntLiteral(token.Line, token.Col, int.Parse(token.Data));
			}
			else
			{
				throw new ExpressionParserException(string.Format("表达式语法错误：在{0}行{1}列读取操作数时出现不可预期的字符。", Current.Line, Current.Col), token);
			}
		}

		/// <summary>
		/// 读取参数
		/// </summary>
		IList<AST.Expression> _ReadArguments()
		{
			// At least one argument is always read, so "f()" tries to parse ')' as an operand and
			// fails in _ReadNumber.
			IList<AST.Expression> args = new List<AST.Expression>();
			while (true)
			{
				Galbenia.Report.Common.Expression.AST.Expression tmp = _ReadExpression();
				args.Add(tmp);

				if (Current.TokenKind == TokenKind.Comma)
					_Consume(TokenKind.Comma);
				else
					break;
			}

			return args;
		}
		#endregion

		#region Throw Exception

		void _ThrowNewException(Token token, string msg)
		{
			// msg is a format string where {0} receives the token's line and {1} its column.
			string tmp = string.Format(msg, token.Line, token.Col);
			throw new ExpressionParserException(tmp, Current.Line, Current.Col);
		}
		#endregion

	}
}
