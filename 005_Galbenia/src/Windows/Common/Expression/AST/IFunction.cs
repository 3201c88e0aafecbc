namespace Galbenia.Windows.Common.Expression.AST
{
    /// <summary>
    /// 函数表达式的标记接口，FunctionExpression 实现它。
    /// </summary>
    public interface IFunction
    {
    }
}
