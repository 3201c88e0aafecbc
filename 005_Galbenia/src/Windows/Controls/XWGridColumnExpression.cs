/*
 * Wraps a parsed formula for the grid's computed columns and evaluates it against one row. Field
 * names resolve through RowVariableHolder: first as keys of the row data, otherwise as the name of
 * a grid column whose DataField is then read from the row. With a grid, the formula is built with
 * the grid's business statistics data; without one, from the text alone. Static helpers list a
 * formula's fields, check that it parses to a numeric root, and substitute row values into the
 * text without evaluating it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Galbenia.Collections;
using Galbenia.Windows.Common;
using Galbenia.Windows.Common.Expression;
using Galbenia.Windows.Common.Expression.AST;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// XWGrid运算列的公式：按行求值，字段的值取自该行，业务函数(Sum、Count...)取自表格的数据统计
    /// </summary>
    internal class XWGridColumnExpression
    {
        private StrongExpression expression;
        private XWGrid xwGrid;

        /// <summary>
        /// 分析公式，公式有错误时引发异常
        /// </summary>
        public XWGridColumnExpression(string exprText)
            : this(null, null, -1, exprText)
        {
        }

        /// <param name="column">公式文本列，运算列时为空</param>
        /// <param name="xwGrid">公式所在的表格</param>
        /// <param name="rowIndex">求值的行</param>
        /// <param name="exprText">公式</param>
        public XWGridColumnExpression(XWExpressionTextColumn column, XWGrid xwGrid, int rowIndex, string exprText)
        {
            this.xwGrid = xwGrid;
            // The single-argument constructor passes a null grid, so that path builds the
            // expression from the text alone.
            this.expression = xwGrid == null ? new StrongExpression(exprText) : new StrongExpression(exprText, xwGrid.BusinessStatData);
        }

        /// <summary>
        /// 按行的数据求值：数值，有保密的值时为“****”，不能计算(例如除以零)时为空
        /// </summary>
        public object Evaluate(IHashObject data)
        {
            // A new holder for each call binds the formula's variables to this row; the stored
            // grid is used only to resolve column names.
            return this.expression.Evaluate(new RowVariableHolder(this.xwGrid, data));
        }

        /// <summary>
        /// 公式中的字段
        /// </summary>
        public static IList<string> GetFields(string exprText)
        {
            return new StrongExpression(exprText).Fields;
        }

        /// <summary>
        /// 检查公式：必须能够分析，结果必须是数值
        /// </summary>
        public static void CheckExpression(XWGrid xwGrid, string exprText)
        {
            Common.Expression.AST.Expression expression;
            try
            {
                // A null text is parsed as the empty string instead of being handed to the parser
                // as null.
                expression = new ExpressionParser(exprText ?? string.Empty).Parse();
            }
            catch (ExpressionBaseException ex)
            {
                // Both parse failure types are rethrown as InvalidExpressionException with the
                // original kept as the inner exception, so callers need to catch only one type.
                throw new InvalidExpressionException("公式错误：" + ex.Message, ex);
            }
            catch (InvalidOperationException ex)
            {
                throw new InvalidExpressionException("公式错误：" + ex.Message, ex);
            }
            // The check is on the type of the parsed root node: a formula that parses but whose
            // root does not implement INumber is rejected.
            if (!(expression is INumber))
            {
                throw new InvalidExpressionException("公式错误：公式的结果必须为数值，请确认。");
            }
        }

        /// <summary>
        /// 把公式中的字段替换为行中的值，不计算。例如 "Name-Code" 替换为 "张三-001"
        /// </summary>
        public static object ReplaceExpressionVariable(XWGrid xwGrid, string exprText, IHashObject data)
        {
            if (string.IsNullOrEmpty(exprText)) return exprText;
            RowVariableHolder holder = new RowVariableHolder(xwGrid, data);
            StringBuilder result = new StringBuilder();
            int i = 0;
            // Example: "Qty*2+_x" with row {Qty: 5} gives "5*2+_x". "Qty" is read as one
            // identifier and replaced, "*", "2" and "+" are copied one character at a time, and
            // "_x" stays as written when neither the row nor the grid knows it.
            while (i < exprText.Length)
            {
                // 字段名与公式分析时的标识符相同：以字母或下划线开头，由字母、数字和下划线组成
                if (char.IsLetter(exprText[i]) || exprText[i] == '_')
                {
                    int start = i;
                    while (i < exprText.Length && (char.IsLetterOrDigit(exprText[i]) || exprText[i] == '_')) i++;
                    string name = exprText.Substring(start, i - start);
                    if (holder.Exists(name))
                    {
                        object value = holder.GetVariable(name);
                        // A field that exists but holds null contributes nothing, so only the
                        // surrounding text remains.
                        result.Append(value == null ? string.Empty : value.ToString());
                    }
                    else
                        result.Append(name);
                }
                else
                {
                    result.Append(exprText[i]);
                    i++;
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// 公式字段的值取自行：表格有该列而行中没有值时为空
        /// </summary>
        private class RowVariableHolder : IVariableHolder
        {
            private XWGrid xwGrid;
            private IHashObject data;

            public RowVariableHolder(XWGrid xwGrid, IHashObject data)
            {
                this.xwGrid = xwGrid;
                // A null row becomes an empty HashObject, so lookups fall through to the grid's
                // columns and do not fail on missing data.
                this.data = data ?? new HashObject();
            }

            public bool Exists(string name)
            {
                // A name counts as existing when it is a row key or, if there is a grid, the name
                // of one of its columns, even when the row has no value for that column.
                return this.data.ContainsKey(name) || (this.xwGrid != null && this.xwGrid.FindColumn(name) != null);
            }

            public object GetVariable(string name)
            {
                if (this.data.ContainsKey(name)) return this.data[name];
                // 按列名引用的字段取该列的 DataField
                string dataField = this.xwGrid.FindColumn(name).DataField;
                // A column whose DataField is null or not present in the row yields null.
                return dataField != null && this.data.ContainsKey(dataField) ? this.data[dataField] : null;
            }
        }
    }
}
