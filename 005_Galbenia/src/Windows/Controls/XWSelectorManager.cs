/*
 * A static registry maps selector type names to XWSelector subclasses, plus a second map holding
 * display name, kind and base-info type name. The plain RegisterSelector refuses duplicates, while
 * the extended overload replaces an earlier entry. CreateSelector builds a fresh instance of the
 * registered type, and UnregisterSelectors removes names from both maps by prefix.
 * RemoveSelectorConfig deletes a saved selector config keyed by type name and page URL.
 */
using System;
using System.Collections.Generic;

namespace Galbenia.Windows.Controls
{
    public static class XWSelectorManager
    {
        private static IDictionary<string, Type> selectors;
        private static IDictionary<string, XWSelectorProperty> selectorsEx;

        static XWSelectorManager()
        {
            selectors = new Dictionary<string, Type>();
            selectorsEx = new Dictionary<string, XWSelectorProperty>();
            Common.XWClientSettings.UseDefaultFilterPanel = Common.XWClientSettings.UseDefaultFilterPanel;
        }

        internal static IDictionary<string, XWSelectorProperty> SelectorsEx
        {
            get { return selectorsEx; }
        }

        /// <summary>
        /// Throws ArgumentNullException for an empty name or a null type. Throws
        /// InvalidOperationException when the type does not derive from XWSelector or the name is
        /// already taken.
        /// </summary>
        public static void RegisterSelector(string typeName, Type selectorType)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                throw new ArgumentNullException("typeName");
            }
            if (selectorType == null)
            {
                throw new ArgumentNullException("selector");
            }
            if (!typeof(XWSelector).IsAssignableFrom(selectorType))
            {
                throw new InvalidOperationException(string.Format("{0} 没有从 XWSelector 继承", selectorType.FullName));
            }
            Type s;
            if (selectors.TryGetValue(typeName, out s))
            {
                throw new InvalidOperationException(string.Format("选择器 {0} 已经被注册为 {1}", typeName, s.FullName));
            }
            selectors[typeName] = selectorType;
        }

        public static void RegisterSelector(string typeName, Type selectorType, string displayName, XWSelectorKind selectorKind, string baseInfoTypeName)
        {
            XWSelectorProperty sProperty = new XWSelectorProperty();
            sProperty.SelectorType = selectorType;
            sProperty.DisplayName = displayName;
            sProperty.SelectorKind = selectorKind;
            sProperty.BaseInfoTypeName = baseInfoTypeName;
            // The extended entry is written unconditionally, and any existing plain entry is
            // removed so the call below replaces it instead of throwing on a duplicate.
            selectorsEx[typeName] = sProperty;

            if (selectors.ContainsKey(typeName))
                selectors.Remove(typeName);

            RegisterSelector(typeName, selectorType);
        }

        /// <summary>
        /// A key matches when its first typeNameStart.Length characters equal the prefix. For
        /// example, "Base." matches "Base.Goods" and "Base.", but never a shorter key like "Bas".
        /// </summary>
        public static void UnregisterSelectors(string typeNameStart)
        {
            IList<string> keys = new List<string>();
            foreach (KeyValuePair<string, XWSelectorProperty> pair in selectorsEx)
            {
                string key = pair.Key;
                if (pair.Key.Length > typeNameStart.Length)
                    key = pair.Key.Substring(0, typeNameStart.Length);

                if (key.Equals(typeNameStart))
                    keys.Add(pair.Key);
            }

            foreach (KeyValuePair<string, Type> pair in selectors)
            {
                string key = pair.Key;
                if (pair.Key.Length > typeNameStart.Length)
                    key = pair.Key.Substring(0, typeNameStart.Length);

                if (key.Equals(typeNameStart))
                    keys.Add(pair.Key);
            }

            // Keys are collected first and removed afterwards, because changing a Dictionary while
            // enumerating it throws. A key found in both maps is listed twice, and the ContainsKey
            // checks make the second removal a no-op.
            foreach (string key in keys)
            {
                if (selectorsEx.ContainsKey(key))
                    selectorsEx.Remove(key);
                if (selectors.ContainsKey(key))
                    selectors.Remove(key);
            }

        }
        internal static XWSelector CreateSelector(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                throw new InvalidOperationException("XWSelectorEdit 必须设置“TypeName”属性");
            }
            Type s;
            if (!selectors.TryGetValue(typeName, out s))
            {
                throw new InvalidOperationException(string.Format("选择器 {0} 没有注册", typeName));
            }
            // Each call gives a new instance through Activator, which needs a parameterless
            // constructor. XWSelectorEdit caches the result.
            return (XWSelector)Activator.CreateInstance(s);
        }

        #region selector设置表
        public static void RemoveSelectorConfig(PageAction action, string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                throw new InvalidOperationException("XWSelectorEdit 必须设置“TypeName”属性");
            }
            if (!selectors.ContainsKey(typeName))
            {
                throw new InvalidOperationException(string.Format("选择器 {0} 没有注册", typeName));
            }
            Galbenia.Web.Script.Proxy.DataServiceProxy p = new Galbenia.Web.Script.Proxy.DataServiceProxy();
            // Key is the type name plus the URL up to its last dot with slashes as dots. For
            // example, "Goods" with "Base/GoodsSelect.aspx" gives "Goods.Base.GoodsSelect".
            p.RemoveSelectorConfig(string.Format("{0}.{1}", typeName, action.Form.Url.Substring(0, action.Form.Url.LastIndexOf('.')).Replace('/', '.')));
        }
        #endregion
    }
}
