using System;

namespace Galbenia.Windows.Gaml {
		// Expression. Some piece of code that can be evaluated. An expression is not a statement, but it may occur
		// in all places that expect an expression value, such as target of a property assignment.
		internal abstract class Expression : IExpression {
				public abstract string ExpressionText { get; }
				public abstract object Evaluate(GamlContext context);
				/// <summary>
				/// 把表达式用到的上下文变量的名称加入 names（已有的不再加入）。
				/// </summary>
				internal virtual void CollectVariableNames(System.Collections.Generic.IList<string> names) {
				}
				public virtual string EvaluateAsString(GamlContext context) {
						object v = this.EvaluateRecurse(context);
						return v == null ? null : v.ToString();
				}
				/// <summary>
				/// Keeps evaluating while the result is itself an expression, so the caller always
				/// gets a plain value. A chain that leads back to itself recurses without end.
				/// </summary>
				public object EvaluateRecurse(GamlContext context) {
						object v = this.Evaluate(context);
						if(v is IExpression) {
								IExpression e = (IExpression)v;
								return e.EvaluateRecurse(context);
						}
						else {
								return v;
						}
				}
				/// <summary>
				/// Only a bool or one of the strings "true", "1", "yes" or "on" (any case) yields
				/// true. Null, numbers and any other object yield false.
				/// </summary>
				public bool EvaluateAsBool(GamlContext context) {
						object v = this.EvaluateRecurse(context);
						if(v is bool) {
								return (bool)v;
						}
						if(v is string) {
								string s = (string)v;
								return s.Equals("true", StringComparison.OrdinalIgnoreCase)
				|| s.Equals("1", StringComparison.OrdinalIgnoreCase)
				|| s.Equals("yes", StringComparison.OrdinalIgnoreCase)
				|| s.Equals("on", StringComparison.OrdinalIgnoreCase);
						}
						return false;
				}
		}
}
