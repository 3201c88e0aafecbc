using System;
using Galbenia.Collections;
using System.Collections.Generic;

namespace Galbenia.Windows
{
    /// <summary>
    /// A named store of variables for expressions. The indexer throws when a key is missing;
    /// VariableExists checks without throwing.
    /// </summary>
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
                // Unlike a plain dictionary lookup, the error message includes the context name,
                // e.g. "服务器变量 x 不存在".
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
            // The name is used only to prefix the missing-variable error message.
            this.contextName = "服务器";
        }
    }
}
