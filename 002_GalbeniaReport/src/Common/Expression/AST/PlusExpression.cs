/*
 * Evaluates an addition node, which either joins text or adds numbers. When the node's return type
 * for sep is String and at least one operand is a string literal, the two texts are concatenated,
 * with a null operand treated as empty text. Otherwise two integers sum to an integer, and two
 * numeric literals sum to a decimal. Every other pair is converted through TryGetDoubleValue and
 * summed as a decimal. Unlike multiplication, a null operand does not short-circuit to a null
 * result.
 */
using Galbenia.Report.Common.Expression;

namespace Galbenia.Report.Common.Expression.AST
{

    /**
     * 加法表达式
     */
    public class PlusExpression : BinocularExprssion
    {
       public PlusExpression(Expression left, Expression right) : base(left, right) { }

       public override IExpression Calc(IVariableHolder variableHolder, SExpressionParameter sep)
       {
           // 计算左右表达式
           IExpression left = this.LeftExpression.Calc(variableHolder, sep);
           IExpression right = this.RightExpression.Calc(variableHolder, sep);

           // The return type comes from the node and sep, not from the evaluated operands, so a
           // String type alone does not force concatenation.
           EReturnType type = this.GetReturnType(sep);
           if (EReturnType.String == type)
           {
               // A null operand becomes empty text, so "a" + null yields "a".
               string l = ExpressionUtils.IsNullLiteral(left) ? string.Empty : left.ToString();
               string r = ExpressionUtils.IsNullLiteral(right) ? string.Empty : right.ToString();

               // 如果有一个字符串常量
               if (ExpressionUtils.HasStringLiteral(left, right))
               {
                   // If the type is String but neither operand is a string literal, control falls
                   // through to the numeric branches below.
                   return new StringLiteral(left.Line, left.Col, l + r);
               }
           }

           // 如果两个都是整数
           if (ExpressionUtils.IsBothIntLiteral(left, right))
           {
               return new IntLiteral(left.Line, left.Col, (left as IntLiteral).Value + (right as IntLiteral).Value);
           }
           else  // 如果两个都是数字
               if (ExpressionUtils.IsBothNumericLiteral(left, right))
           {
               decimal r1 = GetDoubleValue(left);
               decimal r2 = GetDoubleValue(right);
              
               return new DecimalLiteral(left.Line, left.Col, r1 + r2);
           }
           else
           {
               // This is the catch-all for mixed or non-numeric pairs: both sides go through
               // TryGetDoubleValue and the sum is always a DecimalLiteral.
               decimal r1 = 0;
               bool b1 = ExpressionUtils.TryGetDoubleValue(left as Expression, out r1);
               decimal r2 = 0;
               bool b2 = ExpressionUtils.TryGetDoubleValue(right as Expression, out r2);
               return new DecimalLiteral(left.Line, left.Col, r1 + r2);
           }
       }
    }
}
