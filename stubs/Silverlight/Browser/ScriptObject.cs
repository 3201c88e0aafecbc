// Stand-in for Silverlight's System.Windows.Browser.ScriptObject (the browser host is not
// available here): it wraps a managed object and dispatches script calls to it by member name.
using System.Globalization;
using System.Reflection;

namespace System.Windows.Browser
{
    public class ScriptObject
    {
        private readonly object managedObject;

        protected internal ScriptObject(object managedObject)
        {
            this.managedObject = managedObject;
        }

        /// <summary>The object that script calls are dispatched to.</summary>
        public object ManagedObject
        {
            get { return this.managedObject; }
        }

        /// <summary>Calls the public method of that name whose parameter count matches the arguments.</summary>
        public virtual object Invoke(string name, params object[] args)
        {
            args = args ?? new object[0];
            foreach (MethodInfo method in this.managedObject.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                ParameterInfo[] parameters = method.GetParameters();
                if (method.Name != name || parameters.Length != args.Length)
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
                    return method.Invoke(this.managedObject, values);
                }
                catch (TargetInvocationException ex)
                {
                    throw new InvalidOperationException(ex.InnerException.Message, ex.InnerException);
                }
            }

            throw new InvalidOperationException("Failed to Invoke: " + name);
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
