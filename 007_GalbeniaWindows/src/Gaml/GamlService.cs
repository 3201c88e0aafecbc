/*
 * Holds named variables for GAML evaluation in a hash object. ServerContext is the server-side
 * variant and sets the context name used in error messages.
 */
using System;
using Galbenia.Web;
using Galbenia.Common;
using Galbenia.Collections;
using System.Windows.Browser;

namespace Galbenia.Windows.Gaml
{
    /// <summary>
    /// GAML服务器端上下文环境
    /// </summary>
    public sealed class ServerContext : GamlContext
    {
        internal ServerContext()
        {
            contextName = "服务器";
        }
    }

    /// <summary>
    /// GAML上下文环境
    /// </summary>
    public abstract class GamlContext
    {
        protected string contextName;

        private IHashObject data = new HashObject();
        internal IHashObject Data
        {
            get { return data; }
            set { data = value; }
        }

        /// <summary>
        /// Reading a missing key throws ArgumentException naming the context and the key;
        /// VariableExists tests for a key without the exception.
        /// </summary>
        public object this[string key]
        {
            get
            {
                if (!data.ContainsKey(key)) throw new ArgumentException(contextName + "变量 " + key + " 不存在");
                return data[key];
            }
        }
        /// <summary>
        /// 是否存在某个变量
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool VariableExists(string name)
        {
            return data.ContainsKey(name);
        }
    }
}
