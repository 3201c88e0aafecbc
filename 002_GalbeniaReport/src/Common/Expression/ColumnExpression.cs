/*
 * Evaluates a formula over the columns of one data row, such as a product of two numeric columns
 * or a conditional label. Each constructor goes through InitExpress, which stores the display text
 * and builds a StrongExpression from the formula text and return type. CheckFields compares the
 * parser's variable names with a list of available columns. Evaluate points the private context at
 * a row and then evaluates the expression, which asks that context for each variable's value. The
 * context is a single shared instance whose DataRow is overwritten on each Evaluate call.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Galbenia.Data;
using Galbenia.Serialization.Xml;
using Galbenia.Report.Kernel;
using Galbenia.Report.Common.Expression.AST;

namespace Galbenia.Report.Common.Expression
{
    /// <summary>
    /// 用于报表列定义的一个表达式.<br></br>
    /// 它可以将当前行的某几个列的值通过一个表达式运算得出结果.<br></br>
    /// 示例以下几种表达式：
    /// 1. "Unit_Price * Qty"
    /// 2. "if ( Unit_Price &gt; 1000, "贵" , "")"
    /// </summary>
    public class ColumnExpression
    {
        /// <summary>
        /// 构造函数.<br></br>创建一个不包含中文表达式的列显示值的表达式，调用这个构造函数创建表达式，则在报表解析过程中，列显示值的表达式中文则会出现表达式的文本本身。
        /// </summary>
        /// <param name="expressionText">表达式字符串</param>
        public ColumnExpression(string expressionText)
        {
            // With only the formula text, the text also serves as the display text used in error
            // messages, and the return type is Numberic.
            this.InitExpress(expressionText, expressionText, EReturnType.Numberic);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="field">报表定义中定义的字段</param>
        public ColumnExpression(ExpressionField field)
        {
            // Both the formula and the display text come from the field's ExpressionText; only the
            // return type is taken from the field.
            this.InitExpress(field.ExpressionText, field.ExpressionText, field.ReturnType);
        }

        /// <summary>
        /// 构造函数.<br></br>创建一个不包含中文表达式的列显示值的表达式，调用这个构造函数创建表达式，则在报表解析过程中，列显示值的表达式中文则会出现表达式的文本本身。
        /// </summary>
        /// <param name="expressionText">表达式字符串</param>
        /// <param name="returnType">表达式返回值类型</param>
        public ColumnExpression(string expressionText, EReturnType returnType)
        {
            this.InitExpress(expressionText, expressionText, returnType);
        }

        /// <summary>
        /// 构造函数.<br></br>创建一个包含有中文表达式的列显示值的表达式，调用这个构造函数创建表达式，则在报表解析过程中，列显示值的表达式中文则会出现表达式的中文值.<br></br>
        /// 如果没有指定返回类型，返回值类型默认为EReturnType.Numberic.
        /// </summary>
        /// <param name="expressionText">表达式字符串</param>
        /// <param name="ExprssionChinese">表达式的中文值</param>
        public ColumnExpression(string expressionText, string ExprssionChinese)
        {
            // The two-string form goes through the overload that supplies Numberic as the return
            // type.
            this.InitExpress(expressionText, ExprssionChinese);
        }

        /// <summary>
        /// 构造函数.<br></br>创建一个包含有中文表达式的列显示值的表达式，调用这个构造函数创建表达式，则在报表解析过程中，列显示值的表达式中文则会出现表达式的中文值.<br></br>
        /// 如果没有指定返回类型，返回值类型默认为EReturnType.Numberic.
        /// </summary>
        /// <param name="expressionText">表达式字符串</param>
        /// <param name="ExprssionChinese">表达式的中文值</param>
        /// <param name="returnType">表达式返回值类型</param>
        public ColumnExpression(string expressionText, string ExprssionChinese, EReturnType returnType)
        {
            this.InitExpress(expressionText, ExprssionChinese, returnType);
        }

        /// <summary>
        /// 根据构造函数中的参数初始化表达式，
        /// 如果没有指定返回类型，返回值类型默认为EReturnType.Numberic.
        /// </summary>
        /// <param name="expressionText">表达式字符串</param>
        /// <param name="exprssionChinese">表达式的中文值</param>
        private void InitExpress(string expressionText, string exprssionChinese)
        {
            this.InitExpress(expressionText, exprssionChinese, EReturnType.Numberic);
        }

        /// <summary>
        /// 根据构造函数中的参数初始化表达式，
        /// </summary>
        /// <param name="expressionText">表达式字符串</param>
        /// <param name="exprssionChinese">表达式的中文值</param>
        /// <param name="returnType">表达式返回值类型</param>
        private void InitExpress(string expressionText, string exprssionChinese, EReturnType returnType)
        {
            // Every constructor assigns all three members here, so a constructed ColumnExpression
            // always has a context and an expression.
            context = new ColumnExpressionContext();
            // Only Evaluate reads the display text, to name the failing expression in its error
            // message.
            this.ExprssionChinese = exprssionChinese;
            expression = new StrongExpression(expressionText, returnType);
        }

        /// <summary>
        /// 检验当前表达式中的字段是否都在可用字段中，如果不正确则抛出异常
        /// </summary>
        /// <param name="fields">可用字段</param>
        public bool CheckFields(IList<string> fields)
        {
            // A null list is accepted only when the parser reports no fields; otherwise the result
            // is false rather than an exception.
            if (fields == null && expression.Parser.Fields.Count > 0)
            {
                return false;
            }
            // Each variable's ID must appear verbatim in the list, so case and spaces count. The
            // first missing ID raises an error carrying that variable's line and column.
            foreach (VariableLiteral literal in expression.Parser.VariableLiterals)
            {
                string field = literal.ID;
                if (!fields.Contains(field))
                {
                    throw new ExpressionParserException(string.Format("在位置第{0}行第{1}列出错，字段“{2}”不存在。", literal.Line, literal.Col, field), literal.Line, literal.Col);
                }
            }
            return true;
        }

        /// <summary>
        /// 检测该表达式是否包含给定的字段
        /// </summary>
        /// <param name="fields">可用字段</param>
        /// <param name="field">字段</param>
        /// <returns>表达式是否包含给定的字段</returns>
        private bool CheckField(IList<string> fields, string field)
        {
            // Unlike CheckFields, this gives no position: the exception is built with line and
            // column 0.
            if (!fields.Contains(field))
            {
                throw new ExpressionParserException(string.Format("字段“{0}”不存在！", field), 0, 0);
            }
            return true;
        }

        /// <summary>
        /// 求当前表达式在给定行的值时使用的环境中变量的容器
        /// </summary>
        private class ColumnExpressionContext : IVariableHolder
        {
            /// <summary>
            /// 当前运算时使用的行
            /// </summary>
            private DataRow dataRow;
            /// <summary>
            /// 当前运算时使用的行
            /// </summary>
            public DataRow DataRow
            {
                get { return dataRow; }
                set { dataRow = value; }
            }
            #region IVariableHolder 成员

            /// <summary>
            /// DataRow must be assigned first, because the table whose columns are searched is
            /// taken from it.
            /// </summary>
            public bool Exists(string name)
            {
                IList<string> fields = Engine.Instance.Dataset.GetTableFields(dataRow.Table, false, true);
                foreach (string scource in fields)
                {
                    // Spaces are stripped from the column names only, so a column "Unit Price"
                    // answers to the variable "UnitPrice"; the comparison is otherwise exact and
                    // case-sensitive.
                    string sourceReplace = scource.Replace(" ", "");
                    if (sourceReplace == name) return true;
                }
                return false;
            }

            public object GetVariable(string name)
            {
                object obj = null;
                // The column list is fetched again on every lookup. The first column whose
                // space-free name equals the variable wins, and it is read by its original name.
                IList<string> fields = Engine.Instance.Dataset.GetTableFields(dataRow.Table, false, true);
                foreach (string scource in fields)
                {
                    string sourceReplace = scource.Replace(" ", "");
                    if (sourceReplace == name)
                    {
                        obj = dataRow[scource];
                        break;
                    }
                }
                // Database nulls and names with no matching column both come back as null.
                return (obj != DBNull.Value ? obj : null);
            }

            #endregion
        }

        /// <summary>
        /// 返回当前行，参数指定的行的值
        /// </summary>
        /// <param name="row">给定的行</param>
        /// <returns>当前行中，参数指定的行的值</returns>
        public object Evaluate(DataRow row)
        {
            // The row must be assigned before evaluation, because the context resolves every
            // variable against it.
            context.DataRow = row;
            try
            {
                return expression.Evaluate(context);
            }
            catch (Exception ex)
            {
                // Any failure is rewrapped with the display text and the inner message, keeping
                // the original exception as inner; the position is reported as 0,0.
                throw new ExpressionRuntimeException(string.Format("表达式“{0}”计算失败，{1}", ExprssionChinese, ex.Message), ex, 0, 0);
            }
        }

        /// <summary>
        /// 返回当前的表达式字符串
        /// </summary>
        public string ExpressionText
        {
            // Returns the formula text held by the StrongExpression, not the display text.
            get { return expression.ExpressionText; }
        }

        /// <summary>
        /// 中文表达式
        /// </summary>
        private string ExprssionChinese = "";

        /// <summary>
        /// Built in InitExpress and not reassigned anywhere else in this class.
        /// </summary>
        private StrongExpression expression;
        private ColumnExpressionContext context;
    }
}
