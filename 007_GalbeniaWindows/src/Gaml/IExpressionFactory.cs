/*
 * Declares one method that turns expression text into an IExpression.
 */
namespace Galbenia.Windows.Gaml {
    /// <summary>
    /// 由表达式文本创建表达式
    /// </summary>
    public interface IExpressionFactory {
        IExpression CreateExpression(string text);
    }
}
