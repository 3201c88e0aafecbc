namespace Galbenia.Windows.Gaml {
		// Literal text between the ${...} parts of a composite expression.
		internal class ConstantExpression : Expression {
				private readonly string text;

				public ConstantExpression(string text) {
						this.text = text;
				}

				public override string ExpressionText {
						get { return text; }
				}

				public override object Evaluate(GamlContext context) {
						return text;
				}
		}
}
