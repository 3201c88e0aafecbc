/*
 * Builds the syntax tree nodes of an expression language, with numeric nodes implementing INumber
 * and condition nodes implementing ICondition. The binary base classes check the kind of both
 * operands in their constructors and keep typed references to them. Each Evaluate method then
 * evaluates its operands recursively with the same EvaluateContext and combines the results. A
 * malformed tree is therefore rejected while it is being built, not when it is evaluated.
 */
using System;

namespace Galbenia.Windows.Common.Expression.AST
{
    /// <summary>
    /// 双目数学表达式
    /// </summary>
    public abstract class BinocularNumberExpression : BinocularExpression
    {
        /// <summary>
        /// Both operands are cast with `as`, so a non-INumber operand becomes null and the
        /// constructor throws InvalidOperationException. Subclasses can therefore use LeftNumber
        /// and RightNumber in Evaluate without null checks.
        /// </summary>
        public BinocularNumberExpression(Expression left, Expression right)
            : base(left, right)
        {
            this.leftNumber = left as INumber;
            this.rightNumber = right as INumber;
            if (this.leftNumber == null || this.rightNumber == null)
            {
                throw new InvalidOperationException("这里有错，抛出一个异常。");
            }
        }

        private INumber leftNumber;
        public INumber LeftNumber
        {
            get { return this.leftNumber; }
        }

        private INumber rightNumber;
        public INumber RightNumber
        {
            get { return this.rightNumber; }
        }
    }

    /// <summary>
    /// 减法表达式
    /// </summary>
    public class SubNumberExpression : BinocularNumberExpression, INumber
    {
        /// <summary>
        /// 初始化一个减法表达式实例
        /// </summary>
        /// <param name="left">左边的表达式</param>
        /// <param name="right">右边的表达式</param>
        public SubNumberExpression(Expression left, Expression right)
            : base(left, right)
        {
        }

        #region INumber 成员

        /// <summary>
        /// The left operand is evaluated before the right. For operands evaluating to 7 and 3 the
        /// result is 7 - 3 = 4.
        /// </summary>
        public double Evaluate(EvaluateContext context)
        {
            return this.LeftNumber.Evaluate(context) - this.RightNumber.Evaluate(context);
        }

        #endregion
    }

    /// <summary>
    /// 加法表达式
    /// </summary>
    public class PlusNumberExpression : BinocularNumberExpression, INumber
    {
        /// <summary>
        /// 初始化一个加法表达式实例
        /// </summary>
        /// <param name="left">左边的表达式</param>
        /// <param name="right">右边的表达式</param>
        public PlusNumberExpression(Expression left, Expression right)
            : base(left, right)
        {
        }

        #region INumber 成员
        /// <summary>
        /// The left operand is evaluated before the right. For operands evaluating to 2.5 and 4 the
        /// result is 6.5.
        /// </summary>
        public double Evaluate(EvaluateContext context)
        {
            return this.LeftNumber.Evaluate(context) + this.RightNumber.Evaluate(context);
        }

        #endregion
    }

    /// <summary>
    /// 条件取反表达式
    /// </summary>
    public class NotExpression : Expression, ICondition
    {
        private ICondition conditionExpression;

        /// <summary>
        /// A non-condition operand is rejected with an ExpressionParserException that carries this
        /// node's token, so the error can be tied to the Not operator.
        /// </summary>
        public NotExpression(Token token, Expression expression)
            : base(token)
        {
            if (!(expression is ICondition))
            {
                throw new ExpressionParserException("条件取反表达式要求操作数为条件表达式。", token);
            }
            this.conditionExpression = expression as ICondition;
        }

        #region ICondition 成员

        public bool Evaluate(EvaluateContext context)
        {
            // Inverts the operand's result, so an operand that evaluates to true yields false.
            return !this.conditionExpression.Evaluate(context);
        }

        #endregion
    }

    /// <summary>
    /// 比较的条件表达式
    /// </summary>
    public class CompareConditionExprssion : BinocularNumberExpression
    {
        /// <summary>
        /// Adds no members and does not implement ICondition. It only gives comparison nodes the
        /// INumber operand check of its base, and each subclass supplies its own Evaluate.
        /// </summary>
        public CompareConditionExprssion(Expression left, Expression right)
            : base(left, right)
        {
        }
    }

    /// <summary>
    /// 大于条件表达式
    /// </summary>
    public class GreaterConditionExprssion : CompareConditionExprssion, ICondition
    {
        public GreaterConditionExprssion(Expression left, Expression right)
            : base(left, right)
        {
        }
        #region ICondition 成员
        /// <summary>
        /// The comparison is strict, so equal operands such as 3 and 3 give false.
        /// </summary>
        public bool Evaluate(EvaluateContext context)
        {
            return this.LeftNumber.Evaluate(context) > this.RightNumber.Evaluate(context);
        }
        #endregion
    }

    /// <summary>
    /// 双目的条件运算符表达式
    /// </summary>
    public class BinocularConditionExprssion : BinocularExpression
    {
        private ICondition leftCondition;
        public ICondition LeftCondition
        {
            get { return this.leftCondition; }
        }

        private ICondition rightCondition;
        public ICondition RightCondition
        {
            get { return this.rightCondition; }
        }

        /// <summary>
        /// Each side is checked separately so the exception carries the offending operand. When
        /// both sides are invalid, only the left one is reported.
        /// </summary>
        public BinocularConditionExprssion(Expression left, Expression right)
            : base(left, right)
        {
            if (!(left is ICondition))
            {
                throw new ExpressionParserException("双目条件运算符要求操作数为条件表达式。", left);
            }
            if (!(right is ICondition))
            {
                throw new ExpressionParserException("双目条件运算符要求操作数为条件表达式。", right);
            }
            this.leftCondition = left as ICondition;
            this.rightCondition = right as ICondition;
        }
    }

    /// <summary>
    /// 与的条件表达式
    /// </summary>
    public class AndConditionExpression : BinocularConditionExprssion, ICondition
    {
        public AndConditionExpression(Expression left, Expression right)
            : base(left, right)
        {
        }

        #region ICondition 成员
        public bool Evaluate(EvaluateContext context)
        {
            // The non-short-circuit `&` always evaluates the right condition, even when the left
            // one is already false.
            return this.LeftCondition.Evaluate(context) & this.RightCondition.Evaluate(context);
        }
        #endregion
    }
}
