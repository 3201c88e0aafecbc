/*
 * Static helpers that test which literal node an expression is and convert literals between int,
 * decimal and DateTime forms. Each converter returns its input unchanged when it is already the
 * target kind, parses a StringLiteral's text with the matching TryParse, and otherwise returns a
 * NullLIteral that carries the source line and column. The Try* methods build on the converters
 * and read a NullLIteral result as failure, so a new converter must keep to that convention. The
 * converters read exp.Line in their fallback, so exp must not be null.
 */
using System;

namespace Galbenia.Report.Common.Expression.AST
{
    public static class ExpressionUtils
    {
        public static bool IsIntLiteral(IExpression expression)
        {
            return expression is IntLiteral;
        }

        public static bool IsBothIntLiteral(IExpression exp1, IExpression exp2)
        {
            return IsIntLiteral(exp1) && IsIntLiteral(exp2);
        }

        public static bool IsDoubleLiteral(IExpression expression)
        {
            return expression is DecimalLiteral;
        }

        public static bool IsBothDoubleLiteral(IExpression exp1, IExpression exp2)
        {
            return IsDoubleLiteral(exp1) && IsDoubleLiteral(exp2);
        }

        public static bool IsNumericLiteral(IExpression expression)
        {
            return IsIntLiteral(expression) || IsDoubleLiteral(expression);
        }

        public static bool IsBothNumericLiteral(IExpression exp1, IExpression exp2)
        {
            return IsNumericLiteral(exp1) && IsNumericLiteral(exp2);
        }

        public static bool IsStringLiteral(IExpression expression)
        {
            return expression is StringLiteral;
        }

        public static bool HasStringLiteral(IExpression exp1, IExpression exp2)
        {
            return IsStringLiteral(exp1) || IsStringLiteral(exp2);
        }

        public static bool IsNullLiteral(IExpression expression)
        {
            return expression is NullLIteral;
        }

        public static bool HasNullLiteral(IExpression exp1, IExpression exp2)
        {
            return IsNullLiteral(exp1) || IsNullLiteral(exp2);
        }

        public static Expression ConvertToNumberic(Expression exp)
        {
            // Numeric literals pass through as they are. A string tries int before decimal, so
            // "42" gives an IntLiteral, while "4.2" or "1e3" fails the int parse and is retried as
            // decimal. Any other node kind, such as a DateTimeLiteral, gives a NullLIteral.
            if (exp is IntLiteral || exp is DecimalLiteral) return exp;
            else if (exp is StringLiteral)
            {
                string str = (exp as StringLiteral).Value;
                int intValue;
                if (int.TryParse(str, out intValue)) return new IntLiteral(exp.Line, exp.Col, intValue);
                decimal decimalValue;
                if (decimal.TryParse(str, out decimalValue)) return new DecimalLiteral(exp.Line, exp.Col, decimalValue);
            }

            return new NullLIteral(exp.Line, exp.Col);
        }

        public static Expression ConvertToIntLiteral(Expression exp)
        {
            // A DecimalLiteral is rounded instead of rejected. A string that is not a plain
            // integer falls through to decimal parsing and is then rounded, so "2.5" becomes
            // IntLiteral 2.
            if (exp is IntLiteral) return exp;
            else if (exp is DecimalLiteral) return _DoubleLiteralToIntLiteral(exp as DecimalLiteral);
            else if (exp is StringLiteral)
            {
                string value = (exp as StringLiteral).Value;
                int intValue;
                if (int.TryParse(value, out intValue)) return new IntLiteral(exp.Line, exp.Col, intValue);
                else
                {
                    decimal doubleValue;
                    if (decimal.TryParse(value, out doubleValue)) return _DoubleLiteralToIntLiteral(new DecimalLiteral(exp.Line, exp.Col, doubleValue));
                    else return new NullLIteral(exp.Line, exp.Col);
                }
            }
            else return new NullLIteral(exp.Line, exp.Col);
        }

        public static Expression ConvertToDoubleLiteral(Expression exp)
        {
            // Int to decimal widening is exact, so no value is lost. This method never returns an
            // IntLiteral.
            if (exp is IntLiteral) return new DecimalLiteral(exp.Line, exp.Col, (exp as IntLiteral).Value);
            else if (exp is DecimalLiteral) return exp;
            else if (exp is StringLiteral)
            {
                string value = (exp as StringLiteral).Value;
                decimal doubleValue;
                // decimal.TryParse accepts integer text too, so "42" becomes DecimalLiteral 42.
                if (decimal.TryParse(value, out doubleValue)) return new DecimalLiteral(exp.Line, exp.Col, doubleValue);
                else return new NullLIteral(exp.Line, exp.Col);
            }
            else return new NullLIteral(exp.Line, exp.Col);
        }

        /// <summary>
        /// Convert.ToInt32 rounds half to even, so 2.5 becomes 2 and 3.5 becomes 4. A value outside
        /// the Int32 range gives a NullLIteral.
        /// </summary>
        private static Expression _DoubleLiteralToIntLiteral(DecimalLiteral exp)
        {
            // Math.Round on a decimal gives an integral value with the default midpoint rule. The
            // range test runs before the conversion so that Convert.ToInt32 never sees an
            // out-of-range value: 2147483647.6 rounds to 2147483648, which is above int.MaxValue,
            // so a NullLIteral is returned.
            decimal rounded = Math.Round(exp.Value);
            if (rounded < int.MinValue || rounded > int.MaxValue) return new NullLIteral(exp.Line, exp.Col);
            return new IntLiteral(exp.Line, exp.Col, Convert.ToInt32(rounded));
        }

        public static Expression ConvertToDateTimeLiteral(Expression exp)
        {
            if (exp is DateTimeLiteral) return exp;
            else if (exp is StringLiteral)
            {
                string value = (exp as StringLiteral).Value;
                DateTime dateTime;
                // The parse uses the current culture. The original text is passed along with the
                // parsed value.
                if (DateTime.TryParse(value, out dateTime)) return new DateTimeLiteral(exp.Line, exp.Col, dateTime, value);
                else return new NullLIteral(exp.Line, exp.Col);
            }
            else return new NullLIteral(exp.Line, exp.Col);
        }

        public static string GetDateTimeLiteralString(DateTimeLiteral exp)
        {
            DateTime time = exp.Value;
            // Only hours, minutes and seconds are tested, so a value with non-zero milliseconds at
            // midnight still prints as a short date. Both branches format with the current
            // culture.
            if (time.Hour == 0 && time.Minute == 0 && time.Second == 0) 
            {
                return time.ToShortDateString();
            }
            else
            {
                return time.ToString();
            }
        }

        public static string GetExpressionString(Expression exp)
        {
            return exp.ToString();
        }

        /// <summary>
        /// On success, value holds an int taken directly or after parsing or rounding. On failure
        /// it is 0, so callers must check the return value rather than the number.
        /// </summary>
        public static bool TryGetIntValue(Expression exp, out int value)
        {
            if (exp is IntLiteral)
            {
                value = (exp as IntLiteral).Value;
                return true;
            }
            else
            {
                Expression newExp = ConvertToIntLiteral(exp);
                if (!(newExp is NullLIteral))
                {
                    // ConvertToIntLiteral returns only an IntLiteral or a NullLIteral, so once
                    // NullLIteral is ruled out this cast cannot yield null.
                    value = (newExp as IntLiteral).Value;
                    return true;
                }
                else
                {
                    value = 0;
                    return false;
                }
            }
        }

        public static bool TryGetDoubleValue(Expression exp, out decimal value)
        {
            if (exp is DecimalLiteral)
            {
                value = (exp as DecimalLiteral).Value;
                return true;
            }
            else
            {
                Expression newExp = ConvertToDoubleLiteral(exp);
                if (!(newExp is NullLIteral))
                {
                    // ConvertToDoubleLiteral returns only a DecimalLiteral or a NullLIteral, so
                    // this cast is non-null here.
                    value = (newExp as DecimalLiteral).Value;
                    return true;
                }
                else
                {
                    value = 0;
                    return false;
                }
            }
        }

        public static bool TryGetDateTimeValue(Expression exp, out DateTime value)
        {
            if (exp is DateTimeLiteral)
            {
                value = (exp as DateTimeLiteral).Value;
                return true;
            }
            else
            {
                Expression newExp = ConvertToDateTimeLiteral(exp);
                if (!(newExp is NullLIteral))
                {
                    value = (newExp as DateTimeLiteral).Value;
                    return true;
                }
                else
                {
                    // On failure the out value is the current time, not a default, so only the
                    // return value tells success from failure.
                    value = DateTime.Now;
                    return false;
                }
            }
        }

        /// <summary>
        /// Unlike the DateTime overload, this one yields the node itself, which keeps its line,
        /// column and source text, and gives null on failure.
        /// </summary>
        public static bool TryGetDateTimeValue(Expression exp, out DateTimeLiteral value)
        {
            if (exp is DateTimeLiteral)
            {
                value = exp as DateTimeLiteral;
                return true;
            }
            else
            {
                Expression newExp = ConvertToDateTimeLiteral(exp);
                if (!(newExp is NullLIteral))
                {
                    value = newExp as DateTimeLiteral;
                    return true;
                }
                else
                {
                    value = null;
                    return false;
                }
            }
        }
    }
}
