using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace Galbenia.Collections
{
    /// <summary>
    ///     按接口类型创建实体：实体是一个 HashObject，并实现该接口，接口的每个属性读写与属性同名的键。
    ///     读取时值按 IHashObject.GetValue 的规则转换为属性的类型，键不存在时为默认值。
    /// </summary>
    public static class HashEntity
    {
        private static readonly Dictionary<Type, Type> entityTypes = new Dictionary<Type, Type>();

        private static readonly MethodInfo getValueMethod = typeof(HashObject).GetMethods()
            .First(m => m.Name == "GetValue" && m.IsGenericMethodDefinition && m.GetParameters().Length == 1);

        private static readonly MethodInfo setItemMethod = typeof(HashObject)
            .GetProperty("Item", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
            .GetSetMethod();

        private static ModuleBuilder moduleBuilder;

        /// <summary>
        ///     创建实现 intfType 的实体。intfType 须为公共接口，且（除 HashObject 已实现的接口外）只含属性。
        /// </summary>
        public static object Create(Type intfType)
        {
            if (intfType == null) { throw new ArgumentNullException("intfType"); }
            if (!intfType.IsInterface)
            {
                throw new ArgumentException(intfType.FullName + " 不是接口", "intfType");
            }

            if (intfType.IsAssignableFrom(typeof(HashObject)))
            {
                return new HashObject();
            }

            Type entityType;
            lock (entityTypes)
            {
                if (!entityTypes.TryGetValue(intfType, out entityType))
                {
                    entityType = CreateEntityType(intfType);
                    entityTypes[intfType] = entityType;
                }
            }
            return Activator.CreateInstance(entityType);
        }

        private static Type CreateEntityType(Type intfType)
        {
            if (moduleBuilder == null)
            {
                AssemblyBuilder assemblyBuilder = AssemblyBuilder.DefineDynamicAssembly(
                    new AssemblyName("Galbenia.Collections.HashEntities"), AssemblyBuilderAccess.Run);
                moduleBuilder = assemblyBuilder.DefineDynamicModule("Galbenia.Collections.HashEntities");
            }

            TypeBuilder typeBuilder = moduleBuilder.DefineType(
                "HashEntity." + intfType.FullName + "." + entityTypes.Count,
                TypeAttributes.Public | TypeAttributes.Sealed | TypeAttributes.Class,
                typeof(HashObject),
                new Type[] { intfType });
            typeBuilder.DefineDefaultConstructor(MethodAttributes.Public);

            var interfaces = new List<Type> { intfType };
            interfaces.AddRange(intfType.GetInterfaces());
            foreach (Type type in interfaces)
            {
                // IHashObject and the dictionary interfaces are already implemented by HashObject.
                if (type.IsAssignableFrom(typeof(HashObject)))
                {
                    continue;
                }
                if (type.GetMethods().Any(m => !m.IsSpecialName) || type.GetEvents().Length > 0)
                {
                    throw new InvalidOperationException(type.FullName + " 只能包含属性");
                }
                foreach (PropertyInfo property in type.GetProperties())
                {
                    DefineProperty(typeBuilder, type, property);
                }
            }

            return typeBuilder.CreateType();
        }

        /// <summary>
        ///     显式实现接口的属性：get 为 GetValue&lt;T&gt;(名字)，set 为 this[名字] = value。
        /// </summary>
        private static void DefineProperty(TypeBuilder typeBuilder, Type intfType, PropertyInfo property)
        {
            if (property.GetIndexParameters().Length > 0)
            {
                throw new InvalidOperationException(intfType.FullName + " 不能包含索引器");
            }

            const MethodAttributes attributes = MethodAttributes.Private | MethodAttributes.HideBySig |
                MethodAttributes.NewSlot | MethodAttributes.Virtual | MethodAttributes.Final | MethodAttributes.SpecialName;
            string name = property.Name;
            string qualifiedName = intfType.FullName + "." + name;
            Type propertyType = property.PropertyType;
            PropertyBuilder propertyBuilder = typeBuilder.DefineProperty(qualifiedName, PropertyAttributes.None, propertyType, Type.EmptyTypes);

            MethodInfo getMethod = property.GetGetMethod();
            if (getMethod != null)
            {
                MethodBuilder getter = typeBuilder.DefineMethod(intfType.FullName + ".get_" + name, attributes, propertyType, Type.EmptyTypes);
                ILGenerator il = getter.GetILGenerator();
                il.Emit(OpCodes.Ldarg_0);
                il.Emit(OpCodes.Ldstr, name);
                il.Emit(OpCodes.Call, getValueMethod.MakeGenericMethod(propertyType));
                il.Emit(OpCodes.Ret);
                typeBuilder.DefineMethodOverride(getter, getMethod);
                propertyBuilder.SetGetMethod(getter);
            }

            MethodInfo setMethod = property.GetSetMethod();
            if (setMethod != null)
            {
                MethodBuilder setter = typeBuilder.DefineMethod(intfType.FullName + ".set_" + name, attributes, typeof(void), new Type[] { propertyType });
                ILGenerator il = setter.GetILGenerator();
                il.Emit(OpCodes.Ldarg_0);
                il.Emit(OpCodes.Ldstr, name);
                il.Emit(OpCodes.Ldarg_1);
                if (propertyType.IsValueType)
                {
                    il.Emit(OpCodes.Box, propertyType);
                }
                il.Emit(OpCodes.Call, setItemMethod);
                il.Emit(OpCodes.Ret);
                typeBuilder.DefineMethodOverride(setter, setMethod);
                propertyBuilder.SetSetMethod(setter);
            }
        }
    }
}
