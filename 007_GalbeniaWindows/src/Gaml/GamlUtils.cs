/*
 * Applies GAML attribute values to control properties. ConvertPropValue coerces a raw value to the
 * property's type, and SetControlProp assigns it by reflection and then notifies the control. A
 * non-string target is converted through the TypeConverter named by its type's
 * TypeConverterAttribute when there is one, and otherwise by enum or Convert.ChangeType rules.
 * Converter lookups are cached per type in one static dictionary shared by all callers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Galbenia.Windows.Gaml
{
    /// <summary>
    /// GAML 模块公用类的内部使用方法。
    /// </summary>
    internal static class GamlUtils
    {
        #region fields
        /// <summary>
        /// A null entry is cached too, so a type without a TypeConverterAttribute is searched by
        /// reflection only once.
        /// </summary>
        private static IDictionary<Type, TypeConverter> cachedTypeConverterForType = new Dictionary<Type, TypeConverter>();
        #endregion

        #region methods
        /// <summary>
        /// 设置控件属性。
        /// </summary>
        /// <param name="control">控件。</param>
        /// <param name="propertyInfo">属性。</param>
        /// <param name="propName">属性名，以驼峰型命名法书写。</param>
        /// <param name="value">转换后的要赋与控件的属性值。</param>
        internal static void SetControlProp(object control, PropertyInfo propertyInfo, string propName, object value)
        {
            try
            {
                // The null index argument means the property is not an indexer.
                propertyInfo.SetValue(control, value, null);
                // 属性赋值完成后进行通知
                INofifyPropertyEvaluated notify = control as INofifyPropertyEvaluated;
                // Notification follows only a successful assignment and passes the GAML-style
                // propName, not propertyInfo.Name.
                if (notify != null)
                    notify.DoPropertyEvaluated(propName);
            }
            catch (Exception exception)
            {
                // Reflection wraps setter exceptions in TargetInvocationException; unwrapping it
                // lets the message and inner exception carry the setter's real error.
                exception = exception is TargetInvocationException ? exception.InnerException : exception;
                throw new InvalidOperationException(
                    string.Format("设置 {0}.{1}=“{2}”出错，{3}", control.GetType().Name, propertyInfo.Name, value, exception.Message),
                    exception);
            }
        }

        /// <summary>
        /// 根据属性值类型及属性名将GAML文件中的属性值转换为指定类型
        /// </summary>
        /// <param name="value">属性值</param>
        /// <param name="propName">属性名</param>
        /// <param name="type">属性类型</param>
        /// <returns></returns>
        internal static object ConvertPropValue(object value, string propName, Type type)
        {
            // A string for a non-string property: enums are parsed by member name,
            // case-sensitively, as with "Collapsed" for a Visibility property; all other types go
            // through ChangeType.
            if (value is string && type != typeof(string))
            {
                //如果传进来的值是string类型，而属性又不是string类型
                if (type.IsSubclassOf(typeof(Enum))) // 属性是枚举
                {
                    value = Enum.Parse(type, (string)value, false);
                }
                else
                {
                    value = ChangeType(value, type); // 属性不是枚举则直接根据类型转换
                }
            }
            else if (type == typeof(string)) // 属性类型为字符串
            {
                // Every string-typed target ends up in this branch, string input included: a
                // non-null object is turned into text with ToString, and the result passes through
                // Gaml.TranslatePropValue keyed by property name; null reaches it as null.
                if (value != null && !(value is string))
                    value = value.ToString();
                value = Gaml.TranslatePropValue(propName, (string)value);
            }
            else if (value != null && !type.IsAssignableFrom(value.GetType()))
            {
                // Reached only for a non-null value of another type that the property type cannot
                // accept directly; null, or a value that is already assignable, is returned
                // unchanged.
                value = ChangeType(value, type);
            }
            return value;
        }

        /// <summary>
        /// 将GAML文件中的属性值转换为指定类型的实例。
        /// </summary>
        /// <param name="value">GAML文件中的属性值。</param>
        /// <param name="propertyType">指定的类型。</param>
        /// <returns>属性值的指定类型的实例。</returns>
        private static object ChangeType(object value, Type propertyType)
        {
            // A converter declared on the target type takes precedence over the fallbacks below.
            TypeConverter typeConverter = GetTypeConverterForType(propertyType);
            if (typeConverter != null)
            {
                return typeConverter.ConvertFrom(value);
            }
            // A non-enum value such as the integer 2 becomes the enum value 2 of the target type.
            if ((value != null) && propertyType.IsEnum && !value.GetType().IsEnum)
            {
                return Enum.ToObject(propertyType, value);
            }
            // For a Nullable such as int?, conversion targets the underlying int, because
            // Convert.ChangeType does not accept Nullable target types.
            if (propertyType.IsValueType && propertyType.IsGenericType)
            {
                propertyType = Nullable.GetUnderlyingType(propertyType);
            }
            return Convert.ChangeType(value, propertyType, null);
        }

        /// <summary>
        /// 获取类型转换器。
        /// </summary>
        /// <param name="propertyType">类型。</param>
        /// <returns>类型对应的类型转换器。</returns>
        private static TypeConverter GetTypeConverterForType(Type propertyType)
        {
            TypeConverter converter;
            if (!cachedTypeConverterForType.TryGetValue(propertyType, out converter))
            {
                // Attributes are searched with inherit set to true, and only the first
                // TypeConverterAttribute found is used.
                object[] attributes = propertyType.GetCustomAttributes(typeof(TypeConverterAttribute), true);
                if ((attributes == null) || (attributes.Length <= 0))
                {
                    converter = null;
                }
                else
                {
                    converter = GetTypeConverterByName(((TypeConverterAttribute)attributes[0]).ConverterTypeName);
                }
                cachedTypeConverterForType[propertyType] = converter;
            }
            return converter;
        }

        /// <summary>
        /// 按类型名称获取类型转换器。
        /// </summary>
        /// <param name="converterTypeName">待获取转换器类型名称。</param>
        /// <returns>名称对应的类型转换器。</returns>
        private static TypeConverter GetTypeConverterByName(string converterTypeName)
        {
            // The converter type is resolved from its name with Type.GetType and built with its
            // parameterless constructor; a type that is not a TypeConverter gives null.
            return Activator.CreateInstance(Type.GetType(converterTypeName)) as TypeConverter;
        }
        #endregion
    }
}
