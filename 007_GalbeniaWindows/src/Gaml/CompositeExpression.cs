/*
 * Turns a template string that mixes literal text with ${...} placeholders into an ordered
 * sequence of child expressions. Evaluating the template joins the string result of each child.
 * Parse scans the text once. It sends runs of literal text to ConstantExpression through
 * AddTextExpression and hands each placeholder's inner text to the supplied IExpressionFactory. A
 * template that is exactly one placeholder comes back as the factory's own expression, not
 * wrapped. ExpressionText, EvaluateAsString and CollectVariableNames all walk the one child list
 * front to back, so the order in which Parse adds parts is the order in which they render.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace Galbenia.Windows.Gaml
{
    /// <summary>
    /// 组合表达式，如 “${year}年${month}月份${date.DateTime}星期${date.DayOfWeek}”。
    /// </summary>
    internal class CompositeExpression : Expression
    {
        #region fields
        /// <summary>
        /// Parts in source order, with literal text and placeholders interleaved as Parse met them;
        /// the Expressions property hands out this same list, so changes made through it affect
        /// evaluation and ExpressionText.
        /// </summary>
        List<IExpression> expressions;
        #endregion

        #region constructor
        /// <summary>
        /// 默认初始化
        /// </summary>
        public CompositeExpression() { expressions = new List<IExpression>(); }
        #endregion

        #region ToString
        public override string ToString()
        {
            return base.ToString() + "[expressions=" + expressions + "]";
        }
        #endregion

        #region method Parse
        /// <summary>
        /// 解析复合表达式。
        /// </summary>
        /// <param name="text">解析对象字符串</param>
        /// <param name="factory">表达式工厂</param>
        /// <returns>返回 IExpression</returns>
        public static IExpression Parse(string text, IExpressionFactory factory)
        {
            int len = text.Length;
            // Only the first ${ is located here; it decides whether the text holds any placeholder
            // at all and anchors the single-placeholder shortcut below.
            int pos = text.IndexOf("${");

            // Text with no placeholder gives null, not a constant expression, so callers must
            // treat null as meaning there is no expression and use the text as it is.
            if (pos < 0) // 如果没有匹配到 ${ 则表示无表达式
            {
                return null;
            }
            else
            {
                // Looks only for the first } after that first ${; if no } follows it anywhere, the
                // error is raised here before any scanning.
                int endPos = text.IndexOf("}", pos + 2); // 表达式最后一位的位置

                if (endPos < 0)
                {
                    throw new GamlException("表达式没有以“}”结束: " + text);
                }

                // Shortcut for a text that is one placeholder: "${user.Name}" has len 12, pos 0
                // and endPos 11, so Substring(2, 9) gives "user.Name". "${a}${b}" fails the test
                // because its first } is at index 3, not len-1, so it goes through the composite
                // scanner.
                if (pos == 0 && endPos == len - 1) // 去掉 ${ 和 }，只留下大括号里的字符串
                {
                    return factory.CreateExpression(text.Substring(2, endPos - 2));
                }
                else
                {
                    // strBuilder gathers the current run of literal text and expStrBuilder the
                    // body of the current placeholder; i is advanced by the inner loops and again
                    // by the i++ at the bottom of the outer loop.
                    CompositeExpression comp = new CompositeExpression();
                    int i = 0;
                    char ch = '\0';
                    StringBuilder strBuilder = new StringBuilder();
                    StringBuilder expStrBuilder = new StringBuilder();
                    bool expressionEnded;
                    bool quoteClosed;

                    // 循环字符串
                    while (i < len)
                    {
                        ch = text[i];
                        switch (ch)
                        {
                            // 判断是否为表达式一部分
                            case '$':
                                // 判断是否已到字符串尾部
                                if (i + 1 < len)
                                {
                                    // Looks at the character after $ to tell an escape, a
                                    // placeholder start and plain text apart.
                                    i++;
                                    ch = text[i];
                                    switch (ch)
                                    {
                                        // A doubled $$ is the escape for one literal dollar sign,
                                        // so "Cost $$5" yields the text "Cost $5"; i now sits on
                                        // the second $ and the shared i++ below steps past it.
                                        case '$':
                                            strBuilder.Append(ch);
                                            break;
                                        case '{':
                                            // Pending literal text is flushed as its own constant
                                            // before the placeholder, which keeps parts in source
                                            // order; "Hi ${name}!" gives constant "Hi ", then
                                            // expression name, then constant "!".
                                            if (strBuilder.Length > 0)
                                            {
                                                comp.AddTextExpression(strBuilder.ToString());
                                                strBuilder.Remove(0, strBuilder.Length);
                                            }
                                            // 判断是否已到字符串尾部
                                            if (i + 1 < len)
                                            {
                                                i++;
                                                expressionEnded = false;
                                                // Reads the placeholder body up to the first } that
                                                // is outside a quoted string; on that } the index
                                                // stays on the brace and the outer loop's i++ moves
                                                // past it.
                                                while (i < len && !expressionEnded) // 如果进入内部
                                                {
                                                    ch = text[i];
                                                    switch (ch)
                                                    {
                                                        // A double-quoted literal is copied whole, quotes
                                                        // included, so a } inside it, as in ${format("}")},
                                                        // does not end the placeholder.
                                                        case '"':
                                                            expStrBuilder.Append(ch);
                                                            i++;
                                                            quoteClosed = false;
                                                            while (i < len && !quoteClosed) // 若一个完整的字符串，则不需判断其中的 } 是否需要进行截断处理
                                                            {
                                                                ch = text[i];
                                                                switch (ch)
                                                                {
                                                                    case '\\':
                                                                        // The backslash and the escaped character are both
                                                                        // copied here, so \" does not close the string.
                                                                        i++;
                                                                        expStrBuilder.Append(ch);
                                                                        if (i < len)
                                                                        {
                                                                            expStrBuilder.Append(text[i]);
                                                                            i++;
                                                                        }
                                                                        break;
                                                                    case '"':
                                                                        i++;
                                                                        expStrBuilder.Append(ch);
                                                                        quoteClosed = true;
                                                                        break;
                                                                    default:
                                                                        i++;
                                                                        expStrBuilder.Append(ch);
                                                                        break;
                                                                }
                                                            }
                                                            break;
                                                        // Single-quoted literals get the same treatment as
                                                        // double-quoted ones, with each backslash and the
                                                        // character after it copied through verbatim.
                                                        case '\'':
                                                            expStrBuilder.Append(ch);
                                                            i++;
                                                            quoteClosed = false;
                                                            while (i < len && !quoteClosed) // 若一个完整的字符串，则不需判断其中的 } 是否需要进行截断处理
                                                            {
                                                                ch = text[i];
                                                                switch (ch)
                                                                {
                                                                    case '\\':
                                                                        i++;
                                                                        expStrBuilder.Append(ch);
                                                                        if (i < len)
                                                                        {
                                                                            expStrBuilder.Append(text[i]);
                                                                            i++;
                                                                        }
                                                                        break;
                                                                    case '\'':
                                                                        i++;
                                                                        expStrBuilder.Append(ch);
                                                                        quoteClosed = true;
                                                                        break;
                                                                    default:
                                                                        i++;
                                                                        expStrBuilder.Append(ch);
                                                                        break;
                                                                }
                                                            }
                                                            break;
                                                        // 判断是否为表达式尾部
                                                        case '}':
                                                            // The body goes to the factory exactly as written,
                                                            // with no trimming, and the buffer is emptied for
                                                            // the next placeholder.
                                                            comp.AddExpression(factory.CreateExpression(expStrBuilder.ToString()));
                                                            expStrBuilder.Remove(0, expStrBuilder.Length);
                                                            expressionEnded = true;
                                                            break;
                                                        default:
                                                            expStrBuilder.Append(ch);
                                                            i++;
                                                            break;
                                                    }
                                                }
                                            }
                                            break;
                                        default:
                                            strBuilder.Append(ch);
                                            break;
                                    }
                                }
                                else
                                {
                                    // A $ that is the last character of the text is kept as
                                    // literal text.
                                    strBuilder.Append(ch);
                                }
                                break;
                            default:
                                strBuilder.Append(ch);
                                break;
                        }
                        // Shared advance for every branch: it steps past the literal character,
                        // the second character of a $ pair, or the closing } of a placeholder.
                        i++;
                    }
                    // Literal text after the last placeholder becomes the final constant part.
                    if (strBuilder.Length > 0)
                    {
                        comp.AddTextExpression(strBuilder.ToString());
                    }
                    return comp;
                }
            }
        }
        #endregion

        #region method AddExpression
        /// <summary>
        /// 增量表达式。
        /// </summary>
        /// <param name="expression">实现表达式的接口。</param>
        public void AddExpression(IExpression expression)
        {
            // Appends at the end, so code that builds a composite by hand controls render order by
            // the order of its calls.
            expressions.Add(expression);
        }
        #endregion

        #region method AddTextExpression
        /// <summary>
        /// 增加非表达式文字。
        /// </summary>
        /// <param name="text">非表达式文字字符。</param>
        public void AddTextExpression(string text)
        {
            // Literal runs are wrapped as ConstantExpression so every part can be evaluated and
            // rendered through the same IExpression interface.
            AddExpression(new ConstantExpression(text));
        }
        #endregion

        /// <summary>
        /// Only parts that derive from Expression can report variable names; other IExpression
        /// implementations are passed over, and names are appended to the caller's list in part
        /// order.
        /// </summary>
        internal override void CollectVariableNames(IList<string> names)
        {
            foreach (IExpression expr in expressions)
            {
                if (expr is Expression)
                {
                    ((Expression)expr).CollectVariableNames(names);
                }
            }
        }

        #region property ExpressionText
        /// <summary>
        /// Rebuilds the template from each part's own ExpressionText, joined with no separator.
        /// </summary>
        public override string ExpressionText
        {
            get
            {
                StringBuilder buf = new StringBuilder();
                foreach (IExpression expr in expressions)
                {
                    buf.Append(expr.ExpressionText);
                }
                return buf.ToString();
            }
        }
        #endregion

        #region method Evaluate
        public override object Evaluate(GamlContext context)
        {
            // A composite's result is always a string, never the typed value of one placeholder,
            // because this delegates to EvaluateAsString.
            return EvaluateAsString(context);
        }
        #endregion

        #region method EvaluateAsString
        /// <summary>
        /// Evaluates parts in order against the same context and concatenates the results; a part
        /// whose string result is null contributes nothing, so a null placeholder before "x"
        /// renders as just "x".
        /// </summary>
        public override string EvaluateAsString(GamlContext context)
        {
            StringBuilder buf = new StringBuilder();
            string item;
            foreach (IExpression expr in expressions)
            {
                item = expr.EvaluateAsString(context);
                if (item != null)
                    buf.Append(item);
            }
            return buf.ToString();
        }
        #endregion

        #region property Expressions
        public List<IExpression> Expressions { get { return expressions; } }
        #endregion
    }
}
