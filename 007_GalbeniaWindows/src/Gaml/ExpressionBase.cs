/*
 * Parses the text of one expression once, in the constructor, into either a ready-made literal or
 * a dotted path, and evaluates it later against a GamlContext. Strings, decimals, booleans and
 * null are stored as values and returned unchanged. A path starts with a context variable and is
 * walked member by member, through IHashObject keys or public instance properties. Syntax errors
 * surface as FormatException when the object is built, not when it is evaluated.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using Galbenia.Collections;

namespace Galbenia.Windows.Gaml
{
    /// <summary>
    /// The text inside one ${...}: a string in single or double quotes (backslash escapes the next
    /// character), a number, true, false, null, or a variable of the context followed by members,
    /// such as "date.DayOfWeek". A member of an IHashObject is its key; of any other object its
    /// public property.
    /// </summary>
    internal class ExpressionBase
    {
        /// <summary>
        /// Kept untrimmed, so Text returns the text exactly as given.
        /// </summary>
        private readonly string text;
        /// <summary>
        /// At most one of literal and path carries the parse: path is null for every literal, and
        /// both stay null for the text null.
        /// </summary>
        private readonly object literal;
        private readonly string[] path;

        public ExpressionBase(string text)
        {
            if (text == null) throw new ArgumentNullException("text");
            this.text = text;
            // Trimming first means "  'a'  " parses as the string a; blank text throws
            // FormatException and null text throws ArgumentNullException.
            string s = text.Trim();
            if (s.Length == 0)
            {
                throw new FormatException("表达式为空");
            }
            char first = s[0];
            if (first == '"' || first == '\'')
            {
                literal = ParseString(s);
            }
            else if (char.IsDigit(first) || first == '-')
            {
                // Any text starting with a digit or '-' is read as a decimal in the invariant
                // culture, so "1,000.5" gives 1000.5 and "-x" fails with decimal.Parse's
                // FormatException.
                literal = decimal.Parse(s, NumberStyles.Number, CultureInfo.InvariantCulture);
            }
            else if (s == "true" || s == "false")
            {
                // Only lowercase true and false are booleans; "True" falls through to the path
                // branch and is read as a variable name.
                literal = s == "true";
            }
            else if (s != "null")
            {
                // Reached for anything but the text null; splitting on '.' yields empty names for
                // "a..b" or "a.", which IsIdentifier rejects.
                path = s.Split('.');
                foreach (string name in path)
                {
                    if (!IsIdentifier(name))
                    {
                        throw new FormatException("不正确的名称“" + name + "”");
                    }
                }
            }
        }

        public string Text
        {
            get { return text; }
        }

        /// <summary>
        /// 表达式读取的上下文变量的名称；字面值为 null。
        /// </summary>
        public string VariableName
        {
            get { return path == null ? null : path[0]; }
        }

        public object Evaluate(GamlContext context)
        {
            // Literals never touch the context.
            if (path == null)
            {
                return literal;
            }
            object value = context[path[0]];
            // The walk stops at the first null, so "order.Customer.Name" gives null when Customer
            // is null instead of throwing.
            for (int i = 1; i < path.Length && value != null; i++)
            {
                value = GetMember(value, path[i]);
            }
            return value;
        }

        private static object GetMember(object target, string name)
        {
            IHashObject hashObject = target as IHashObject;
            if (hashObject != null)
            {
                return hashObject[name];
            }
            PropertyInfo property = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            // Fields, static members and unknown names all end here with InvalidOperationException
            // naming the type.
            if (property == null)
            {
                throw new InvalidOperationException(string.Format("{0} 没有属性 {1}", target.GetType().Name, name));
            }
            return property.GetValue(target, null);
        }

        private static string ParseString(string s)
        {
            char quote = s[0];
            StringBuilder sb = new StringBuilder();
            int i = 1;
            for (; i < s.Length; i++)
            {
                char c = s[i];
                // A backslash copies the next character whatever it is, so 'a\'b' yields a'b; a
                // backslash as the last character is appended and the end check below then fails.
                if (c == '\\' && i + 1 < s.Length)
                {
                    sb.Append(s[++i]);
                }
                else if (c == quote)
                {
                    break;
                }
                else
                {
                    sb.Append(c);
                }
            }
            // i must stop on the closing quote and that quote must be last: "'ab" leaves i at 3
            // (length 3), "'a'b" stops at 2 of length 4, and both throw.
            if (i != s.Length - 1)
            {
                throw new FormatException("字符串没有结束或结束后还有文字");
            }
            return sb.ToString();
        }

        private static bool IsIdentifier(string name)
        {
            // A name starts with a letter or underscore and continues with letters, digits or
            // underscores; char.IsLetter also accepts non-Latin letters such as Chinese
            // characters.
            if (name.Length == 0 || !(char.IsLetter(name[0]) || name[0] == '_')) return false;
            foreach (char c in name)
            {
                if (!(char.IsLetterOrDigit(c) || c == '_')) return false;
            }
            return true;
        }
    }
}
