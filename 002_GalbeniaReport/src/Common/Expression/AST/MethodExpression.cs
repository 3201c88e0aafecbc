/*
 * Represents a function call inside a report expression and evaluates it against a fixed table of
 * built-in functions. The static constructor fills a case-insensitive map from function name to a
 * table of delegates keyed by argument count, so a call resolves by name plus arity. Construction
 * checks the call against that table and throws a parser exception for an unknown name or arity.
 * Calc evaluates every argument first, passes the results to the matching delegate, and turns a
 * failed lookup or any exception into a null literal. The function bodies convert their arguments
 * through ExpressionUtils and return a null literal when a conversion fails.
 */
using System;
using System.Collections.Generic;

namespace Galbenia.Report.Common.Expression.AST
{
    public class MethodExpression : Identity
    {
        /// <summary>
        /// Groups one function name with its overloads keyed by argument count; the table is held
        /// by reference, so copying an SMethod into the static map shares the same overload table
        /// rather than duplicating it.
        /// </summary>
        private struct SMethod
        {
            public SMethod(string methodName)
            {
                this.methodName = methodName;
                // Starts with an empty overload table that the caller fills through MethodDict.
                methodDict = new Dictionary<int, MethodExpressionDelegate>();
            }

            public SMethod(string methodName, IDictionary<int, MethodExpressionDelegate> methodDict)
            {
                this.methodName = methodName;
                this.methodDict = methodDict;
            }


            private string methodName;
            public string MethodName
            {
                get { return methodName; }
            }

            private IDictionary<int, MethodExpressionDelegate> methodDict;
            public IDictionary<int, MethodExpressionDelegate> MethodDict
            {
                get { return methodDict; }
            }
        }

        #region 静态的方法集合
        static MethodExpression()
        {
            _InitMethodDict();
        }


        /// <summary>
        /// Keyed case-insensitively under the current culture, so "round" and "ROUND" find the same
        /// entry; built once by the static constructor and only read afterwards.
        /// </summary>
        private static IDictionary<string, SMethod> methodDict;

        #endregion

        public MethodExpression(int line, int col, string id, IList<Expression> args)
            : base(line, col, id)
        {            
            // Validation runs before the arguments are stored, so a call with an unregistered name
            // or arity fails at parse time with its line and column.
            _CheckMethod(id, args);
            _Args = args;
        }


        private IList<Expression> _Args;
        /// <summary>
        /// 获取参数列表
        /// </summary>
        public IList<Expression> Args
        {
            get { return _Args; }
        }

        /// <summary>
        /// 检查方法名称和参数是否存在
        /// </summary>
        /// <param name="id"></param>
        /// <param name="args"></param>
        private void _CheckMethod(string id, IList<Expression> args)
        {
            SMethod sm;
            // Both lookups must succeed: the name selects the entry, then args.Count selects the
            // overload, e.g. Trunc with three arguments passes the first check and fails the
            // second.
            if (!methodDict.TryGetValue(ID, out sm))
            {
                throw new ExpressionParserException(string.Format("函数{0}不存在，请确认表达式正确。", id),
                    Line, Col);
            }

            MethodExpressionDelegate method;
            if (!sm.MethodDict.TryGetValue(args.Count, out method))
            {
                throw new ExpressionParserException(
                    string.Format("函数名为“{0}”，参数个数为“{1}”的函数不存在", ID, args.Count), 
                    Line, Col);
            }
        }

        /// <summary>
        /// 尝试获取函数
        /// </summary>
        /// <param name="id"></param>
        /// <param name="args"></param>
        /// <param name="method"></param>
        /// <returns></returns>
        private static bool TryGetMethod(string id, IList<Expression> args, out MethodExpressionDelegate method)
        {
            // Uses the same two-step lookup as _CheckMethod but reports failure instead of
            // throwing, and sets method to null on failure so the out parameter is always
            // assigned.
            SMethod sm;
            if (methodDict.TryGetValue(id, out sm) &&
                sm.MethodDict.TryGetValue(args.Count, out method))
                return true;
            method = null;
            return false;
        }

        #region IExpression 成员

        public override IExpression Calc(IVariableHolder variableHolder,  SExpressionParameter sep)
        {
            // Everything sits inside the try, so an exception from evaluating an argument or from
            // a function body, including the ExpressionRuntimeException the functions throw,
            // yields a NullLIteral at this call's position instead of propagating.
            try
            {
                MethodExpressionDelegate method;
                if (!TryGetMethod(ID, Args, out method))
                {
                    return new NullLIteral(Line, Col);
                }

                // Arguments are evaluated into a fresh list, leaving the stored Args unevaluated;
                // each result is cast with as, so a result that is not an Expression is added as
                // null.
                IList<Expression> args = new List<Expression>();
                foreach (Expression el in Args)
                {
                    args.Add(el.Calc(variableHolder, sep) as Expression);
                }

                return method(args);
            } catch {
                return new NullLIteral(Line, Col);
            }
        }

        #endregion

        #region 初始化方法字典的方法
        private static void _InitMethodDict()
        {
            // Dictionary.Add throws on a duplicate key, so each name below and each arity within a
            // name must be registered only once.
            methodDict = new Dictionary<string, SMethod>(StringComparer.CurrentCultureIgnoreCase);

            SMethod sm1 = new SMethod("Copy");
            sm1.MethodDict.Add(3, Copy);
            methodDict.Add(sm1.MethodName, sm1);

            SMethod sm2 = new SMethod("Trunc");
            sm2.MethodDict.Add(1, Trunc1);
            sm2.MethodDict.Add(2, Trunc2);
            methodDict.Add(sm2.MethodName, sm2);

            SMethod sm3 = new SMethod("Round");
            // Both arities share one delegate; Round reads the optional second argument itself by
            // checking args.Count.
            sm3.MethodDict.Add(1, Round);
            sm3.MethodDict.Add(2, Round);
            methodDict.Add(sm3.MethodName, sm3);

            SMethod sm4 = new SMethod("Abs");
            sm4.MethodDict.Add(1, Abs);
            methodDict.Add(sm4.MethodName, sm4);

            SMethod sm5 = new SMethod("IncDay");
            sm5.MethodDict.Add(2, IncDay);
            methodDict.Add(sm5.MethodName, sm5);

            SMethod sm6 = new SMethod("IncMinute");
            sm6.MethodDict.Add(2, IncMinute);
            methodDict.Add(sm6.MethodName, sm6);

            SMethod sm7 = new SMethod("DaysInterval");
            sm7.MethodDict.Add(2, DaysInterval);
            methodDict.Add(sm7.MethodName, sm7);

            SMethod sm8 = new SMethod("MinutesInterval");
            sm8.MethodDict.Add(2, MinutesInterval);
            methodDict.Add(sm8.MethodName, sm8);
        }
        #endregion

        #region 函数的实现

        /// <summary>
        /// 从字符串中截取
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private static Expression Copy(IList<Expression> args)
        {
            if (args.Count != 3)
                throw new ExpressionRuntimeException("计算时发生错误，Copy函数的参数应该为三个");

            Expression exp = args[0];
            string str = string.Empty;
            int index = 0, length = 0;

            // A null first argument passes straight through; a string literal is used by value and
            // any other type is turned into text by GetExpressionString.
            if (exp is NullLIteral)
            {
                return exp;
            }
            if (args[0] is StringLiteral)
            {
                str = (args[0] as StringLiteral).Value;
            }
            else
            {
                str = ExpressionUtils.GetExpressionString(exp);
            }

            // Either position argument failing integer conversion makes the whole result a
            // NullLIteral rather than a partial copy.
            if (!ExpressionUtils.TryGetIntValue(args[1], out index)) {
                return new NullLIteral(exp.Line, exp.Col);
            }
            if (!ExpressionUtils.TryGetIntValue(args[2], out length)) {
                return new NullLIteral(exp.Line, exp.Col);
            }

            return new StringLiteral(exp.Line, exp.Col, _DelphiCopy(str, index, length));
        }

        /// <summary>
        /// Selects characters by a running width where a char below 128 counts 1 and any other char
        /// counts 2, keeping each char whose cumulative width after adding it lies in [index, index
        /// + length). For "ab中c" with index 2 and length 3, widths accumulate 1, 2, 4, 5, so b and
        /// 中 are kept and the result is "b中". A length of zero or less, or an empty string, gives
        /// an empty result.
        /// </summary>
        private static string _DelphiCopy(string str, int index, int length) {
            string result = string.Empty;

            int charCount = 0;
            for (int i = 0; i < str.Length; i++) {
                char c = str[i];
                int charLength = c < 128 ? 1 : 2;
                charCount += charLength;
                if (charCount >= index && charCount < index + length) {
                    result += c;
                }
            }
            return result;
        }

        /// <summary>
        /// 去掉某位后面的数
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private static Expression Trunc1(IList<Expression> args)
        {
            if (args.Count != 1)
                throw new ExpressionRuntimeException("计算时发生错误，Trunc函数的参数应该为两个");

            Expression exp = args[0];
            // An IntLiteral has no fraction and is returned as is; other values are read as
            // decimal and truncated to zero places, e.g. -3.7 becomes -3.
            if (exp is IntLiteral)
                return exp;

            decimal d;
            if (!ExpressionUtils.TryGetDoubleValue(exp, out d)) {
                return new NullLIteral(exp.Line, exp.Col);
            }

            return new DecimalLiteral(exp.Line, exp.Col, Trunc(d, 0));
        }

        /// <summary>
        /// 去掉某位后面的数
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private static Expression Trunc2(IList<Expression> args)
        {
            if (args.Count != 2)
                throw new ExpressionRuntimeException("计算时发生错误，Trunc函数的参数应该为两个");

            Expression exprVal = args[0];
            Expression exprDecimals = args[1];

            // Integer input is returned unchanged, whatever the decimals argument is.
            if (exprVal is IntLiteral)
                return exprVal;

            decimal dVal;
            if (!ExpressionUtils.TryGetDoubleValue(exprVal, out dVal)) {
                return new NullLIteral(exprVal.Line, exprVal.Col);
            }
            int dDecimals;
            if (!ExpressionUtils.TryGetIntValue(exprDecimals, out dDecimals)) {
                return new NullLIteral(exprVal.Line, exprVal.Col);
            }
            // Negative digit counts are turned away here, before Trunc converts the count to a
            // byte.
            if (dDecimals < 0) {
                return new NullLIteral(exprVal.Line, exprVal.Col);
            }

            return new DecimalLiteral(exprVal.Line, exprVal.Col, Trunc(dVal, dDecimals));
        }

        /// <summary>
        /// 去掉某位后面的数
        /// </summary>
        /// <param name="dValue"></param>
        /// <param name="decimals"></param>
        /// <returns></returns>
        private static decimal Trunc(decimal dValue, int decimals)
        {
            // Convert.ToByte throws OverflowException outside 0 to 255, and the decimal
            // constructor in the byte overload rejects scales above 28, so only 0 to 28 decimals
            // can give a value; Calc catches either exception.
            return Trunc(dValue, Convert.ToByte(decimals));
        }

        /// <summary>
        /// Truncates toward zero by flooring the magnitude scaled by 10^decimals, then rebuilding
        /// the decimal with that scale and the original sign. For example, 3.789 with 2 decimals
        /// floors 378.9 to 378, which is read back with scale 2 as 3.78. The scaled magnitude
        /// must fit in a decimal.
        /// </summary>
        private static decimal Trunc(decimal dValue, byte decimals)
        {
            int isign = Math.Sign(dValue);
            dValue = Math.Abs(dValue);
            // Math.Pow works in double, and its result is converted to decimal before the
            // multiply.
            decimal d = Math.Floor(dValue * Convert.ToDecimal(Math.Pow(10, decimals)));
            int[] a = decimal.GetBits(d);
            decimal DecValue = new decimal(a[0], a[1], a[2], isign > 0 ? false : true, decimals);
            return DecValue;
        }

        /// <summary>
        /// 四舍五入函数
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private static Expression Round(IList<Expression> args)
        {
            // The optional second argument sets the number of decimal places and defaults to 0; an
            // IntLiteral first argument is returned unchanged.
            if (args.Count != 1 && args.Count != 2)
                throw new ExpressionRuntimeException("计算时发生错误，Trunc函数的参数应该为一个或者两个");


            Expression exp = args[0];
            if (exp is IntLiteral)
                return exp;

            decimal d;
            if (!ExpressionUtils.TryGetDoubleValue(exp, out d)) {
                return new NullLIteral(exp.Line, exp.Col);
            }

            int numDigits = 0;
            if (args.Count == 2)
            {
                Expression numDigitsExp = args[1];
                // A non-integer digit count makes the result a NullLIteral.
                if (!ExpressionUtils.TryGetIntValue(numDigitsExp, out numDigits)) {
                    return new NullLIteral(exp.Line, exp.Col);
                }
            }

            return new DecimalLiteral(exp.Line, exp.Col, ChineseRound(d, numDigits));
        }

        /// <summary>
        /// Math.Round on decimal rounds midpoints to even by default, so 10^-(5 + digits) is added
        /// to the magnitude first to push exact halves away from zero. 2.5 with 0 digits becomes
        /// 2.50001 and rounds to 3 rather than 2; 2.345 with 2 digits becomes 2.3450001 and rounds
        /// to 2.35. Values just below a half, within that nudge, round up as well. The sign is
        /// restored by multiplying, and the final Trunc sets the result to exactly digits places.
        /// </summary>
        private static decimal ChineseRound(decimal dValue, int digits)
        {
            decimal returnValue = dValue;
            int digit = 5;
            returnValue = Math.Sign(returnValue) * Math.Round(
                Math.Abs(dValue) + Convert.ToDecimal(Math.Pow(10, -digit - digits)), digits);
            return Trunc(returnValue, digits);

        }
        /// <summary>
        /// 求绝对值
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private static Expression Abs(IList<Expression> args)
        {
            // Integers stay IntLiteral; any other value readable as a number becomes a
            // DecimalLiteral holding its magnitude, and anything else becomes a NullLIteral.
            if (args.Count != 1)
                throw new ExpressionRuntimeException("计算时发生错误，Abs函数的参数只能为一个");

            Expression exp = args[0];
            if (exp is IntLiteral)
                return new IntLiteral(exp.Line, exp.Col,
                    Math.Abs((exp as IntLiteral).Value));

            decimal d;
            if (!ExpressionUtils.TryGetDoubleValue(exp, out d)) {
                return new NullLIteral(exp.Line, exp.Col);
            }

            return new DecimalLiteral(exp.Line, exp.Col,
                    Math.Abs(d));
        }

        /// <summary>
        /// 增加天数
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private static Expression IncDay(IList<Expression> args)
        {
            // The first argument must convert to a DateTimeLiteral and the second to an int,
            // otherwise a NullLIteral comes back.
            if (args.Count != 2)
                throw new ExpressionRuntimeException("计算时发生错误，IncDay函数的参数应该为一两个");

            Expression exp0 = args[0];
            Expression exp1 = args[1];
            DateTimeLiteral dt;
            if (!ExpressionUtils.TryGetDateTimeValue(exp0, out dt)) {
                return new NullLIteral(exp0.Line, exp0.Col);
            }
            int days;
            if (!ExpressionUtils.TryGetIntValue(args[1], out days)) {
                return new NullLIteral(exp0.Line, exp0.Col);
            }
            // The literal obtained from the conversion is the one returned, after AddDays is
            // called on it with a day count that may be negative.
            dt.AddDays(days);
            return dt;
        }

        /// <summary>
        /// 增加分钟
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private static Expression IncMinute(IList<Expression> args)
        {
            // Same shape as IncDay, with AddMinutes applied to the converted literal instead of
            // AddDays.
            if (args.Count != 2)
                throw new ExpressionRuntimeException("计算时发生错误，IncMinute函数的参数应该为两个");

            Expression exp0 = args[0];
            Expression exp1 = args[1];
            DateTimeLiteral dt;
            if (!ExpressionUtils.TryGetDateTimeValue(exp0, out dt)) {
                return new NullLIteral(exp0.Line, exp0.Col);
            }
            int minute;
            if (!ExpressionUtils.TryGetIntValue(args[1], out minute)) {
                return new NullLIteral(exp0.Line, exp0.Col);
            }
            dt.AddMinutes(minute);
            return dt;
        }

        /// <summary>
        /// 求天数间隔
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private static Expression DaysInterval(IList<Expression> args)
        {
            // ts is the second date minus the first; ts.Days is the whole-day part, truncated
            // toward zero, and Abs drops the sign, so argument order does not matter: a gap of 2
            // days 23 hours gives 2 either way.
            TimeSpan ts;
            if (!TryGetTimeSpan("DaysInterval", args, out ts)) {
                // The null result takes the first argument's position, or 1,1 when there are no
                // arguments.
                return new NullLIteral(args.Count > 0 ? args[0].Line : 1, args.Count > 0 ? args[0].Col : 1);
            }

            return new IntLiteral(  args[0].Line, args[0].Col,
                Math.Abs(ts.Days));
        }

        /// <summary>
        /// 求分钟间隔
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private static Expression MinutesInterval(IList<Expression> args)
        {
            TimeSpan ts;
            if (!TryGetTimeSpan("MinutesInterval", args, out ts)) {
                return new NullLIteral(args.Count > 0 ? args[0].Line : 1, args.Count > 0 ? args[0].Col : 1);
            }


            // The int cast drops fractional minutes toward zero before Abs, so a span of -90.5
            // minutes gives 90.
            return new IntLiteral(  args[0].Line, args[0].Col,
                Math.Abs((int)ts.TotalMinutes));
        }

        /// <summary>
        /// 获得时间间隔
        /// </summary>
        /// <param name="args"></param>
        /// <param name="methodName"></param>
        /// <returns></returns>
        private static TimeSpan _GetTimeSpan(IList<Expression> args, string methodName)
        {
            // Requires exactly two DateTimeLiteral arguments, throwing ExpressionRuntimeException
            // otherwise instead of converting them, and returns the second value minus the first.
            if (args.Count != 2)
                throw new ExpressionRuntimeException("计算时发生错误，" + methodName + "函数的参数应该为两个");

            if (!(args[0] is DateTimeLiteral))
            {
                throw new ExpressionRuntimeException("计算时发生错误，" + methodName + "函数第一个参数应该为日期/时间类型。");
            }

            if (!(args[1] is DateTimeLiteral))
            {
                throw new ExpressionRuntimeException("计算时发生错误，" + methodName + "函数第二个参数应该为日期/时间类型。");
            }

            DateTimeLiteral dt0 = args[0] as DateTimeLiteral;
            DateTimeLiteral dt1 = args[1] as DateTimeLiteral;
            DateTime d0 = dt0.Value;
            return dt1.Value.Subtract(d0);
        }

        /// <summary>
        /// A wrong argument count throws, while an argument that cannot be read as a DateTime
        /// returns false with a zero span; on success ts is negative when the first date is later.
        /// </summary>
        private static bool TryGetTimeSpan(string methodName, IList<Expression> args, out TimeSpan ts) {
            if (args.Count != 2)
                throw new ExpressionRuntimeException("计算时发生错误，" + methodName + "函数的参数应该为两个");

            Expression exp0 = args[0];
            Expression exp1 = args[1];

            DateTime dt0, dt1;
            if (!ExpressionUtils.TryGetDateTimeValue(exp0, out dt0) ||
                !ExpressionUtils.TryGetDateTimeValue(exp1, out  dt1)) 
            {
                ts = new TimeSpan();
                return false;
            }

            ts = dt1.Subtract(dt0);
            return true;
        }
        #endregion
    }
}
