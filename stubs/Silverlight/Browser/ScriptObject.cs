// Stand-in for Silverlight's System.Windows.Browser.ScriptObject (the browser host is not
// available here): it wraps a managed object and dispatches script calls to it by member name
// (without regard to case, as an ActiveX object answers). A
// page object without a managed object (window, document, element) keeps its properties in a bag;
// an <object> element whose ActiveX control the page created dispatches to that control.
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace System.Windows.Browser
{
    public class ScriptObject
    {
        private object managedObject;
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        protected internal ScriptObject(object managedObject)
        {
            this.managedObject = managedObject;
        }

        /// <summary>The object that script calls are dispatched to.</summary>
        public object ManagedObject
        {
            get { return this.managedObject; }
            internal set { this.managedObject = value; }
        }

        /// <summary>Calls the public method of that name whose parameter count matches the arguments.</summary>
        public virtual object Invoke(string name, params object[] args)
        {
            args = args ?? new object[0];
            if (this.managedObject == null)
            {
                throw new InvalidOperationException("Failed to Invoke: " + name);
            }
            foreach (MethodInfo method in this.managedObject.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                ParameterInfo[] parameters = method.GetParameters();
                if (!string.Equals(method.Name, name, StringComparison.OrdinalIgnoreCase) || parameters.Length != args.Length)
                {
                    continue;
                }

                object[] values = new object[args.Length];
                for (int i = 0; i < args.Length; i++)
                {
                    values[i] = ConvertArgument(args[i], parameters[i].ParameterType);
                }

                try
                {
                    return ToScriptValue(method.Invoke(this.managedObject, values));
                }
                catch (TargetInvocationException ex)
                {
                    throw new InvalidOperationException(ex.InnerException.Message, ex.InnerException);
                }
            }

            throw new InvalidOperationException("Failed to Invoke: " + name);
        }

        /// <summary>A property of the managed object, or of the page object's bag; null when missing.</summary>
        public object GetProperty(string name)
        {
            if (this.managedObject != null)
            {
                PropertyInfo property = this.managedObject.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                return property == null ? null : ToScriptValue(property.GetValue(this.managedObject, null));
            }
            object value;
            return this.properties.TryGetValue(name, out value) ? value : null;
        }

        public void SetProperty(string name, object value)
        {
            if (this.managedObject != null)
            {
                PropertyInfo property = this.managedObject.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property == null)
                {
                    throw new InvalidOperationException("Failed to set property: " + name);
                }
                property.SetValue(this.managedObject, ConvertArgument(value, property.PropertyType), null);
                return;
            }
            this.properties[name] = value;
        }

        /// <summary>
        /// As a browser hands script values to managed code: numbers, strings, booleans and dates
        /// as they are, any other object wrapped as a ScriptObject.
        /// </summary>
        private static object ToScriptValue(object value)
        {
            if (value == null || value is string || value is ScriptObject || value is DateTime || value.GetType().IsPrimitive || value is decimal)
            {
                return value;
            }
            return new ScriptObject(value);
        }

        private static object ConvertArgument(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value) || !(value is IConvertible))
            {
                return value;
            }

            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
