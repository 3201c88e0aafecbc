/*
 * Loads one application-wide skin by reading XAML resource dictionaries from assembly resources
 * and copying their entries into Application.Current.Resources. ThemeManager records custom skins
 * by name, and registration must happen before Theme.Load. Load then builds the single Theme,
 * whose constructor uses the registered assembly and file or falls back to Skins/{name}.xaml in
 * Galbenia.Windows.Controls, then adds Common.xaml. Brushes and other resources are read back from
 * the application resources by key.
 */
using Galbenia.Silverlight.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 表示主题名字管理器
    /// </summary>
    public static class ThemeManager {
        internal class ThemeInfo {
            public string AssemblyName;
            public string XamlName;
        }

        /// <summary>
        /// Created on the first registration; FindTheme treats a null map as having no
        /// registrations.
        /// </summary>
        private static IDictionary<string, ThemeInfo> themes;
        /// <summary>
        /// 注册主题
        /// </summary>
        /// <param name="skinName">皮肤名字</param>
        /// <param name="assembly">主题所在的程序集</param>
        /// <param name="xamlName">主题文件的名字</param>
        public static void RegisterTheme(string skinName, System.Reflection.Assembly assembly, string xamlName) {
            // Registration after a skin has loaded would have no effect, because DoLoad consults
            // the map only once.
            if (Theme.HasLoaded)
                throw new InvalidOperationException("请在皮肤加载前注册");
            if (string.IsNullOrEmpty(skinName))
                throw new ArgumentNullException("skinName");
            if (null == assembly)
                throw new ArgumentNullException("assembly");
            if (string.IsNullOrEmpty(xamlName))
                throw new ArgumentNullException("url");
            if (null == themes)
                themes = new Dictionary<string, ThemeInfo>();
            string assemblyName = Galbenia.Common.ReflectionUtils.GetAssemblyName(assembly);
            ThemeInfo info;
            // Each skin name may be registered only once; a second registration throws instead of
            // replacing the first.
            if (themes.TryGetValue(skinName, out info)) {
                throw new InvalidOperationException(string.Format("皮肤“{0}”已经被注册为“{1}”中的“{2}”",
                    skinName, assemblyName, xamlName));
            }
            themes[skinName] = new ThemeInfo() { AssemblyName = assemblyName, XamlName = xamlName };
        }

        internal static bool FindTheme(string skinName, out ThemeInfo info) {
            info = null;
            if (null == themes)
                return false;
            return themes.TryGetValue(skinName, out info);
        }
    }

    /// <summary>
    /// 表示主题
    /// </summary>
    public class Theme {
        private static Theme current;
        private string skinName;
        private string skinXaml;

        /// <summary>
        /// 取得当前的主题
        /// </summary>
        public static Theme Current {
            get {
                CheckLoadInDesignTool();
                if (current == null) {
                    throw new InvalidOperationException("皮肤还没有加载");
                }
                return current;
            }
        }

        internal static bool HasLoaded {
            get { return null != current; }
        }

        internal static void CheckLoadInDesignTool() {
            // Only inside a design tool does reading Current load the default skin on demand. At
            // run time, Current throws until Load has been called.
            if (current == null && System.ComponentModel.DesignerProperties.IsInDesignTool) {
                Load(Galbenia.Windows.Common.ClientSettings.DefaultSkinName);
            }
        }

        private Theme(string skinName) {
            this.skinName = skinName;
            this.skinXaml = skinName + ".xaml";
            DoLoad();
        }

        /// <summary>
        /// 取得皮肤名字
        /// </summary>
        public string SkinName {
            get {
                return this.skinName;
            }
        }

        internal static void Load(string skinName) {
            if (current != null) {
                throw new InvalidOperationException("皮肤已加载");
            }
            if (string.IsNullOrEmpty(skinName)) {
                throw new ArgumentNullException("skinName");
            }
            // current is assigned only after the constructor's DoLoad finishes, so HasLoaded stays
            // false while resources are being merged.
            current = new Theme(skinName);
        }

        private void DoLoad() {
            ThemeManager.ThemeInfo info;
            if (!ThemeManager.FindTheme(this.skinName, out info)) {
                // An unregistered skin "Blue" resolves to Themes/Skins/Blue.xaml in
                // Galbenia.Windows.Controls. A registered skin uses its own assembly and XamlName
                // instead of the name plus ".xaml".
                LoadGalbeniaResourceDictionary("Skins/" + skinXaml);
            }
            else {
                this.skinXaml = info.XamlName;
                LoadResourceDictionary(info.AssemblyName, skinXaml);
            }
            // Common.xaml is merged after the skin, into the same application dictionary.
            LoadGalbeniaResourceDictionary("Common.xaml");
        }

        private object FindResource(string key) {
            ResourceDictionary res = Application.Current.Resources;
            if (!res.Contains(key)) {
                return null;
            }
            else
                return res[key];
        }

        private object GetResource(string key) {
            object answer = FindResource(key);
            if (null == answer) {
                throw new InvalidOperationException("找不到资源 " + key);
            }

            return answer;
        }

        /// <summary>
        /// Returns null for a missing key, while GetResource&lt;T&gt; throws. Both throw when the
        /// key exists but holds another type.
        /// </summary>
        internal T FindResource<T>(string key) {
            object answer = FindResource(key);
            if (null != answer) {
                CheckResourceType<T>(key, answer);
            }
            return (T)answer;
        }

        internal T GetResource<T>(string key) {
            object answer = GetResource(key);
            CheckResourceType<T>(key, answer);
            return (T)answer;
        }

        private static void CheckResourceType<T>(string key, object answer) {
            if (!(answer is T)) {
                throw new InvalidOperationException(string.Format(
                    "资源“{0}”的类型 {1} 不是要求的 {2}",
                    key, answer.GetType().Name, typeof(T).Name));
            }
        }

        /// <summary>
        /// 获取主题指定的笔刷
        /// </summary>
        /// <param name="key">笔刷名字</param>
        /// <returns>返回笔刷</returns>
        public Brush GetBrush(string key) {
            return GetResource<Brush>(key);
        }

        /// <summary>
        /// 查找主题指定的笔刷
        /// </summary>
        /// <param name="key">笔刷名字</param>
        /// <returns>返回笔刷</returns>
        public Brush FindBrush(string key) {
            return FindResource<Brush>(key);
        }


        private void SetResource(string key, object value) {
            if (null == value)
                throw new ArgumentNullException("value");
            ResourceDictionary res = Application.Current.Resources;
            // Removing first turns this into a replace, since Add alone does not overwrite an
            // existing key.
            res.Remove(key);
            res.Add(key, value);
        }

        private static void LoadGalbeniaResourceDictionary(string xamlName) {
            LoadResourceDictionary("Galbenia.Windows.Controls", xamlName);
        }

        private static void LoadResourceDictionary(string assemblyName, string xamlName) {
            ResourceDictionary res = GetResourceDictionary(assemblyName, xamlName);
            // Each entry is removed from the freshly parsed dictionary and then added to the
            // application dictionary with Add. Unlike SetResource, this does not remove an
            // existing application key first.
            foreach (object key in res.Keys) {
                object value = res[key];
                res.Remove(key);
                Application.Current.Resources.Add(key, value);
            }
        }

        private static ResourceDictionary GetResourceDictionary(string assemblyName, string xamlName) {
            // For assembly Galbenia.Windows.Controls and Common.xaml, the URI is
            // /Galbenia.Windows.Controls;Component/Themes/Common.xaml. The root element must be a
            // ResourceDictionary, or the cast throws.
            string xaml = GetXaml("/" + assemblyName + ";Component/Themes/" + xamlName);
            return (ResourceDictionary)XamlReader.Load(xaml);

        }

        private static string GetXaml(string url) {
            System.Windows.Resources.StreamResourceInfo info = Application.GetResourceStream(new Uri(url, UriKind.Relative));
            // Application.GetResourceStream returns null for a resource it cannot find, and that
            // case is reported here with its URI.
            if (null == info)
                throw new InvalidOperationException("找不到 " + url);
            using (StreamReader reader = new StreamReader(info.Stream)) {
                return reader.ReadToEnd();
            }
        }
    }
}
