/*
 * Turns bound objects into IHashObject entities of a requested interface type, and resolves type
 * names for a form. GetEntity hands a non-null IHashObject to CheckCreateEntity. CheckCreateEntity
 * returns the source as is when no type is given or the source already implements it; otherwise it
 * creates an entity through HashEntity.Create and copies the source into it. GetType qualifies a
 * short name with the namespace of the form's Action and looks it up in that Action's assembly,
 * caching the result.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Galbenia.Collections;
using Galbenia.Windows;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls {
    internal static class TypeManager {
        internal static IHashObject GetEntity(Type intfType, object instance, bool allowNull) {
            if (instance == null) {
                if (allowNull) {
                    return null;
                }
                // With nulls not allowed, an empty entity of the requested type is created, or a
                // plain HashObject when no type is given.
                IHashObject hashObject = TypeManager.CheckCreateEntity(intfType, null);
                return hashObject ?? new HashObject();
            }
            else {
                if (!(instance is IHashObject)) {
                    throw new InvalidOperationException(instance.GetType().FullName + " 不是 IHashObject 类型");
                }
                IHashObject src = (IHashObject)instance;
                return TypeManager.CheckCreateEntity(intfType, src);
            }
        }

        private static IHashObject CheckCreateEntity(Type intfType, IHashObject src) {
            if (intfType == null) {
                return src;
            }
            if (src != null && intfType.IsAssignableFrom(src.GetType())) {
                return src;
            }
            IHashObject hashObject = (IHashObject)HashEntity.Create(intfType);
            if (src != null) {
                src.CopyTo(hashObject);
            }
            return hashObject;
        }

        internal static Type GetType(Form form, string typeName) {
            if (string.IsNullOrEmpty(typeName)) {
                return null;
            }
            Type type = form.Action.GetType();
            // A name without a dot is qualified with the Action's namespace. For example, "Order"
            // with an Action in App.Views becomes "App.Views.Order".
            if (typeName.IndexOf('.') < 0) {
                typeName = type.Namespace + '.' + typeName;
            }
            Type type2;
            // The cache is static and keyed by full name alone, so the first assembly that
            // resolves a name supplies it for every later form. A failed lookup throws before the
            // cache is written.
            if (!TypeManager.typeCache.TryGetValue(typeName, out type2)) {
                type2 = TypeManager.GetType(type.Assembly, typeName);
                TypeManager.typeCache[typeName] = type2;
            }
            return type2;
        }

        private static Type GetType(Assembly assembly, string typeFullName) {
            Type type = assembly.GetType(typeFullName, false);
            if (type == null) {
                throw new InvalidOperationException("找不到类 " + typeFullName);
            }
            return type;
        }

        private static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
    }
}
