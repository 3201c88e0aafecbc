/*
 * Declares an expression's text and two ways to evaluate it against a GamlContext.
 */
namespace Galbenia.Windows.Gaml {
    /// <summary>
    /// Gaml 中的表达式
    /// </summary>
    public interface IExpression {
        string ExpressionText { get; }

        object EvaluateRecurse(GamlContext context);

        string EvaluateAsString(GamlContext context);
    }
}
