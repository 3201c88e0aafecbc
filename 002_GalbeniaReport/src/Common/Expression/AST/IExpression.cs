namespace Galbenia.Report.Common.Expression.AST
{
    /// <summary>
    /// 表达式：有位置(行、列)，计算后得到一个字面量表达式
    /// </summary>
    public interface IExpression
    {
        int Line { get; }

        int Col { get; }

        /// <summary>
        /// 计算表达式
        /// </summary>
        /// <param name="variableHolder">变量的容器</param>
        /// <param name="sep">计算参数(期望的返回值类型)</param>
        /// <returns>字面量表达式(IntLiteral、DecimalLiteral、StringLiteral、DateTimeLiteral 或 NullLIteral)</returns>
        IExpression Calc(IVariableHolder variableHolder, SExpressionParameter sep);
    }
}
