/*
 * Maps function names to node types and builds function-call nodes by reflection. A static table,
 * filled once, links each name to a class. CreateFunction looks up the token's text, finds that
 * class's (Token, IList<Expression>) constructor and invokes it, so each subclass checks its own
 * parameters inside its constructor. Errors thrown by that constructor are unwrapped and rethrown.
 */
using System;
using System.Collections.Generic;

namespace Galbenia.Windows.Common.Expression.AST
{
    /// <summary>
    /// 定义函数表达式的类型。
    /// </summary>
    public abstract class FunctionExpression : Expression, IFunction
    {
        /// <summary>
        /// 此表达式所使用的全部函数集。
        /// </summary>
        private static IDictionary<String, Type> functions;
        private String functionName;

        /// <summary>
        /// 创建函数集合。
        /// </summary>
        static FunctionExpression()
        {
            // Lookup uses ordinal case-insensitive comparison, so "sum", "SUM" and "Sum" find the
            // same entry, and adding a second name that differs only by case would throw during
            // type initialization.
            functions = new Dictionary<String, Type>(StringComparer.OrdinalIgnoreCase);
            functions.Add("If", typeof(IFFunctionExpression));
            functions.Add("Trunc", typeof(TruncFunctionExpression));
            functions.Add("Round", typeof(RoundFunctionExpression));
            functions.Add("Abs", typeof(AbsFunctionExpression));
            functions.Add("Frac", typeof(FracFunctionExpression));
            functions.Add("Sqrt", typeof(SqrtFunctionExpression));
            functions.Add("Power", typeof(PowerFunctionExpression));

            // These five names share one class; which of them was used stays available through
            // FunctionName, read from the token.
            functions.Add("Sum", typeof(BusinessFunctionExpression));
            functions.Add("Min", typeof(BusinessFunctionExpression));
            functions.Add("Max", typeof(BusinessFunctionExpression));
            functions.Add("Count", typeof(BusinessFunctionExpression));
            functions.Add("Average", typeof(BusinessFunctionExpression));
        }

        /// <summary>
        /// 创建此表达式的实例。
        /// </summary>
        protected FunctionExpression(Token token, IList<Expression> parameters)
            : base(token)
        {
            functionName = token.Data;
        }

        /// <summary>
        /// 得到函数名称。
        /// </summary>
        public String FunctionName
        {
            get { return functionName; }
        }

        /// <summary>
        /// 创建一个表达式。
        /// </summary>
        /// <param name="parameters">函数的使用的参数。</param>
        public static FunctionExpression CreateFunction(Token token, IList<Expression> parameters)
        {
            Type type;
            if (!functions.TryGetValue(token.Data, out type))
            {
                throw new ExpressionParserException("没有找到函数名为“" + token.Data + "”的函数", token);
            }

            System.Reflection.ConstructorInfo ctor = type.GetConstructor(new Type[] { typeof(Token), typeof(IList<Expression>) });
            if (ctor == null)
            {
                throw new NotImplementedException("这个值不正常");
            }
            try
            {
                return ctor.Invoke(new Object[] { token, parameters }) as FunctionExpression;
            }
            catch (System.Reflection.TargetInvocationException ex)
            {
                // Invoke wraps any exception from the constructor, such as an
                // ExpressionParserException from a parameter check, in TargetInvocationException;
                // rethrowing the inner one lets callers catch the original type.
                throw ex.InnerException;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
