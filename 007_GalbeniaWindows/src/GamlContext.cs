/*
 * Holds the named variables that GAML expressions are evaluated against, stored in a HashObject
 * and looked up as a string-keyed dictionary. The indexer rejects an unknown name with an
 * ArgumentException whose message starts with the context's name, so VariableExists is the way to
 * probe without throwing. ServerContext fills the store in two steps. SetPageParams copies page
 * parameters in and reports which required entries are still missing. Load then asks the page
 * service's GetContextData for values and merges the reply before calling back.
 */
using System;
using Galbenia.Collections;
using System.Collections.Generic;
using Galbenia.Net;
using Galbenia.Windows.Data;

namespace Galbenia.Windows
{
    public abstract class GamlContext
    {
        // 上下文名称。
        protected string contextName;

        /// <summary>
        /// 用于存储数据。
        /// </summary>
        internal IHashObject Data
        {
            get { return this.data; }
            set { this.data = value; }
        }
        /// <summary>
        /// 通过指定的键来获取相应数据。
        /// </summary>
        /// <param name="key">作为存储时索引的键。</param>
        /// <returns>存储在此实例的键处的数据。</returns>
        public object this[string key]
        {
            get
            {
                // ServerContext sets contextName, so its missing-variable message begins with that
                // name.
                if (!((IDictionary<string, object>)this.data).ContainsKey(key))
                    throw new ArgumentException(contextName + "变量 " + key + " 不存在");
                return ((IDictionary<string, object>)this.data)[key];
            }
        }

        /// <summary>
        /// 检查此实例是否含有指定键。
        /// </summary>
        /// <param name="name">要检查的键。</param>
        /// <returns>如果此实例包含具有指定键的元素，则为 true；否则为 false。</returns>
        public bool VariableExists(string name)
        {
            return ((IDictionary<string, object>)this.data).ContainsKey(name);
        }

        /// <summary>
        /// 默认初始化GAML的上下文。
        /// </summary>
        protected GamlContext()
        {
        }

        /// <summary>
        /// Initialised inline, so every context starts with an empty store of its own.
        /// </summary>
        private IHashObject data = new HashObject();
    }

    /// <summary>
    /// 表示GAML 中的服务器端上下文。
    /// </summary>
    public sealed class ServerContext : GamlContext
    {
        /// <summary>
        /// 初始化 ServerContext 类的新实例。
        /// </summary>
        internal ServerContext()
        {
            // Becomes the prefix of the indexer's missing-variable message.
            this.contextName = "服务器";
        }

        /// <summary>
        /// 页面参数先成为上下文的值；返回 infos 中还要向服务器取的那些（名称不在上下文中的）。
        /// </summary>
        internal IList<_RequiredServerContextInfo> SetPageParams(IHashObject pageParams, IEnumerable<_RequiredServerContextInfo> infos)
        {
            // Page parameters overwrite any value with the same key before the check below, so a
            // name supplied as a page parameter is never requested from the server.
            foreach (KeyValuePair<string, object> pair in pageParams)
            {
                this.Data[pair.Key] = pair.Value;
            }
            List<_RequiredServerContextInfo> required = new List<_RequiredServerContextInfo>();
            // Only Name is compared; two infos with the same missing name are both returned.
            foreach (_RequiredServerContextInfo info in infos)
            {
                if (!this.VariableExists(info.Name))
                    required.Add(info);
            }
            return required;
        }

        /// <summary>
        /// 向页面服务取上下文：GetContextData 收到所需的名称（各带控件的参数 Param）和页面参数，
        /// 返回以名称为键的值，存入上下文后交给 onLoaded。
        /// </summary>
        internal void Load(WebServiceProxy service, IList<_RequiredServerContextInfo> required, IHashObject pageParams,
            WebServiceSucceedEventHandler<IHashObject> onLoaded, WebServiceFailedEventHandler onFailed)
        {
            // The service receives two named parameters, requiredInfos and pageParams.
            HashObject parameters = new HashObject("requiredInfos", required);
            parameters["pageParams"] = pageParams;
            service.Invoke<IHashObject>("GetContextData", parameters, delegate(IHashObject result)
            {
                // Returned values overwrite entries with the same name; a null result adds
                // nothing, but onLoaded is still called and receives null.
                if (result != null)
                {
                    foreach (KeyValuePair<string, object> pair in result)
                    {
                        this.Data[pair.Key] = pair.Value;
                    }
                }
                onLoaded(result);
            }, onFailed);
        }
    }
}
