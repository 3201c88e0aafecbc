/*
 * Wraps a parsed ExpressionBase as an Expression: it rebuilds the ${...} text around the inner
 * text, adds the expression's variable name to the caller's list at most once, and hands
 * evaluation to ExpressionBase.
 */
namespace Galbenia.Windows.Gaml {
		// The expression inside one ${...}, evaluated against the form's context.
		internal class GalbeniaExpression : Expression {
				private readonly ExpressionBase expression;

				public GalbeniaExpression(ExpressionBase expression) {
						this.expression = expression;
				}

				public override string ExpressionText {
						get { return "${" + expression.Text + "}"; }
				}

				internal override void CollectVariableNames(System.Collections.Generic.IList<string> names) {
						string name = expression.VariableName;
						if(name != null && !names.Contains(name)) {
								names.Add(name);
						}
				}

				public override object Evaluate(GamlContext context) {
						return expression.Evaluate(context);
				}
		}
}
