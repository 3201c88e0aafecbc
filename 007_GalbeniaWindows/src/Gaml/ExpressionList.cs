/*
 * Holds bindings that each pair a control name and property name with an expression, and applies
 * them all to a form. The target of each binding is the form itself when the control name is null.
 * Otherwise the control is looked up by name, cached per list, with FormInitControl searched as a
 * fallback. The property is found by reflection through a static per-type cache. The expression is
 * either assigned as an object or evaluated against the GamlContext and converted before it is
 * set.
 */
using System.Collections.Generic;
using System;
using System.Reflection;
using Galbenia.Windows.Controls;
using Galbenia.Collections;
using Galbenia.Windows.Gaml;

namespace Galbenia.Windows.Gaml
{
	internal class ExpressionInfo
	{
		private string controlName;
		private string propName;
		private IExpression expression;

		public ExpressionInfo(string controlName, string propName, IExpression expression)
		{
			this.controlName=controlName;
			this.propName=propName;
			this.expression=expression;
		}

		public string ControlName
		{
			get
			{
				return controlName;
			}
		}

		public string PropName
		{
			get
			{
				return propName;
			}
		}

		public IExpression Expression
		{
			get
			{
				return expression;
			}
		}
	}

	internal class ExpressionList : List<ExpressionInfo>
	{
		/// <summary>
		/// Per-list cache that maps a control name to the control found for it.
		/// </summary>
		private Hashtable controls = new Hashtable();
		private ControlCollection ar;

		internal ControlCollection FormInitControl
		{
			get { return ar; }
			set { ar = value; }
		}

		/// <summary>
		/// 表达式中用到的上下文变量的名称（如 "${date.DayOfWeek}" 中的 "date"），不重复。
		/// </summary>
		internal IList<string> GetVariableNames()
		{
			List<string> names = new List<string>();
			foreach (ExpressionInfo info in this)
			{
				// Only entries whose expression is a concrete Expression add names; other
				// IExpression implementations are skipped.
				Expression expression = info.Expression as Expression;
				if (expression != null)
				{
					expression.CollectVariableNames(names);
				}
			}
			return names;
		}

		internal void Evaluate(Form form, GamlContext context)
		{
			foreach (ExpressionInfo info in this)
			{
				this.Evaluate(info, form, context);
			}
		}

		private void Evaluate(ExpressionInfo info, Form form, GamlContext context)
		{
			object container=(info.ControlName==null) ? form : GetControl(form, info.ControlName);
			ExpressionList.Evaluate(info.Expression, container, info.PropName, context);
		}

		private static void Evaluate(IExpression expression, object control, string propName, GamlContext context)
		{
			PropertyInfo pInfo=ExpressionList.GetPropertyInfo(control.GetType(), propName);
			Type propType=pInfo.PropertyType;
			object value=null;
			// For example, a property typed IExpression receives the expression object itself. A
			// property typed object or string receives the evaluated result instead, because
			// object is assignable from object and string is not assignable from IExpression.
			if (propType.IsAssignableFrom(typeof(IExpression)) && !propType.IsAssignableFrom(typeof(object)))
			{
				value=expression;
			}
			else
			{
				value=expression.EvaluateRecurse(context);
				// The evaluated value is converted to the property's type before it is assigned.
				value=GamlUtils.ConvertPropValue(value, propName, propType);
			}

			GamlUtils.SetControlProp(control, pInfo, propName, value);
		}

		private object GetControl(Form form, string name)
		{
			object o=this.controls[name];
			if (o==null)
			{
				o=form.FindControl(name);
				this.controls[name]=o;
			}

			//如果没找到控件，则去form的初始化列表中找一下
			if (o==null)
			{
				// Controls not yet reachable through FindControl are looked up in the form's
				// initialization list.
				foreach (IControl control in FormInitControl)
				{
					if (control.Name==name)
					{
						o=control;
						this.controls[name]=o;
						break;
					}
				}
			}

			// A name found in neither place stops evaluation with a GamlException.
			if (o==null) throw new GamlException("找不到控件："+name);

			return o;
		}

		static private PropertyInfo GetPropertyInfo(Type type, string name)
		{
			Hashtable pInfoCache=ExpressionList.GetPropertyCache(type);
			PropertyInfo pInfo=(PropertyInfo)pInfoCache[name];
			if (pInfo==null)
			{
				// Only public instance properties are looked up; each result is stored per type
				// and name.
				BindingFlags flags=BindingFlags.Public|BindingFlags.Instance;

				pInfo=type.GetProperty(name, flags);
				pInfoCache[name]=pInfo;
			}

			return pInfo;
		}

		internal void Dispose()
		{
			// Clears the static type cache shared by all lists; this list's control cache is left
			// as it is.
			ExpressionList.typeCache.Clear();
		}

		/// <summary>
		/// Shared by all instances: each Type maps to a table of property name to PropertyInfo.
		/// </summary>
		static private readonly Hashtable typeCache=new Hashtable();
		static private Hashtable GetPropertyCache(Type type)
		{
			Hashtable cache=(Hashtable)ExpressionList.typeCache[type];
			if (cache==null)
			{
				cache=new Hashtable();
				ExpressionList.typeCache[type]=cache;
			}

			return cache;
		}
	}
}
