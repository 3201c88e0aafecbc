using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Galbenia.Common
{
    /// <summary>
    ///     反射辅助方法。
    /// </summary>
    public static class ReflectionUtils
    {
        /// <summary>
        ///     是否为可以直接用一个值表示的类型：基元类型、decimal、string、DateTime、Guid，及它们的 Nullable。
        /// </summary>
        public static bool IsPrimitiveType(Type type)
        {
            Type underlyingType;
            return IsPrimitiveType(type, out underlyingType);
        }

        /// <summary>
        ///     同 IsPrimitiveType(Type)；underlyingType 为去掉 Nullable 后的类型。
        /// </summary>
        public static bool IsPrimitiveType(Type type, out Type underlyingType)
        {
            if (type == null) { throw new ArgumentNullException("type"); }

            underlyingType = Nullable.GetUnderlyingType(type) ?? type;
            return underlyingType.IsPrimitive ||
                underlyingType == typeof(decimal) ||
                underlyingType == typeof(string) ||
                underlyingType == typeof(DateTime) ||
                underlyingType == typeof(Guid);
        }
    

        /// <summary>
        ///     装配件的简单名称，例如 "Galbenia.Report"。
        /// </summary>
        public static string GetAssemblyName(Assembly assembly)
        {
            string fullName = assembly.FullName;
            int i = fullName.IndexOf(',');
            return i < 0 ? fullName : fullName.Substring(0, i);
        }

        /// <summary>
        ///     新建元素类型为 itemType 的空列表 List&lt;itemType&gt;。
        /// </summary>
        public static IList CreateGenericList(Type itemType)
        {
            return (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
        }
    }
}
