/*
 * Resolves a field name through the variable holder at evaluation time and wraps the field's value
 * in the literal node that matches its runtime type.
 */
using System;

namespace Galbenia.Report.Common.Expression.AST
{
    /// <summary>
    /// 变量(字段)引用，计算时从变量容器中取值
    /// </summary>
    public class VariableLiteral : Identity
    {
        public VariableLiteral(int line, int col, string id)
            : base(line, col, id)
        {
        }

        /// <summary>
        /// 取变量的值并转为字面量：空值为 NullLIteral，整数为 IntLiteral，其它数字为
        /// DecimalLiteral，日期为 DateTimeLiteral，其余按文本为 StringLiteral
        /// </summary>
        public override IExpression Calc(IVariableHolder variableHolder, SExpressionParameter sep)
        {
            // A null holder is treated like an unknown field: both throw
            // ExpressionRuntimeException carrying this node's position.
            if (variableHolder == null || !variableHolder.Exists(ID))
            {
                throw new ExpressionRuntimeException(string.Format("字段“{0}”不存在。", ID), Line, Col);
            }

            object value = variableHolder.GetVariable(ID);
            if (value == null || value == DBNull.Value)
            {
                return new NullLIteral(Line, Col);
            }
            // Only short and int become IntLiteral. Byte, ushort, uint and bool match none of the
            // checks and end as StringLiteral, so a byte 5 becomes the text "5".
            if (value is short || value is int)
            {
                return new IntLiteral(Line, Col, Convert.ToInt32(value));
            }
            if (value is long || value is float || value is double || value is decimal)
            {
                return new DecimalLiteral(Line, Col, Convert.ToDecimal(value));
            }
            if (value is DateTime)
            {
                return new DateTimeLiteral(Line, Col, (DateTime)value);
            }
            return new StringLiteral(Line, Col, value.ToString());
        }
    }
}
