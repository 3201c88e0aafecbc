using System.IO;
using System.IO.IsolatedStorage;
using System.Text;
using Galbenia.Collections;
using Galbenia.Serialization.Json;

namespace Galbenia.Common
{
    /// <summary>
    ///     本机保存的配置。
    /// </summary>
    public static class ConfigManager
    {
        private static UserConfig userConfig;

        /// <summary>
        ///     当前用户的配置，第一次取时从用户的独立存储读出；修改后调用 Save 保存。
        /// </summary>
        public static UserConfig UserConfig
        {
            get
            {
                if (userConfig == null)
                {
                    userConfig = UserConfig.Load();
                }
                return userConfig;
            }
        }
    }

    /// <summary>
    ///     当前用户的配置：键值保存在用户的独立存储中的一个 JSON 文件里。
    /// </summary>
    public sealed class UserConfig : HashObject
    {
        private const string cFileName = "Galbenia.UserConfig.json";

        private UserConfig()
        {
        }

        /// <summary>
        ///     没有保存过时得到空的配置。
        /// </summary>
        internal static UserConfig Load()
        {
            var config = new UserConfig();
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                if (store.FileExists(cFileName))
                {
                    string json;
                    using (var reader = new StreamReader(store.OpenFile(cFileName, FileMode.Open, FileAccess.Read), Encoding.UTF8))
                    {
                        json = reader.ReadToEnd();
                    }
                    IHashObject values = new JavaScriptSerializer().Deserialize<IHashObject>(json);
                    if (values != null)
                    {
                        values.CopyTo(config);
                    }
                }
            }
            return config;
        }

        public void Save()
        {
            string json = new JavaScriptSerializer().Serialize(this);
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
            using (var writer = new StreamWriter(store.OpenFile(cFileName, FileMode.Create, FileAccess.Write), Encoding.UTF8))
            {
                writer.Write(json);
            }
        }
    }
}
