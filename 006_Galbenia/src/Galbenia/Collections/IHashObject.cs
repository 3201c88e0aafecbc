using System.Collections.Generic;

namespace Galbenia.Collections
{
    /// <summary>
    ///     以字符串为键的对象，键值对的集合。
    /// </summary>
    public interface IHashObject : IDictionary<string, object>
    {
        /// <summary>
        ///     取值或设置值；键不存在时取值返回 null。
        /// </summary>
        new object this[string key] { get; set; }

        /// <summary>
        ///     取值并转换为指定类型；键不存在或值为 null 时返回 default(T)。
        /// </summary>
        T GetValue<T>(string key);

        /// <summary>
        ///     取值并转换为指定类型；键不存在或值为 null 时返回 defaultValue。
        /// </summary>
        T GetValue<T>(string key, T defaultValue);

        /// <summary>
        ///     浅复制。
        /// </summary>
        IHashObject Clone();

        /// <summary>
        ///     复制；deep 为 true 时同时复制所含的 IHashObject 及列表。
        /// </summary>
        IHashObject Clone(bool deep);

        /// <summary>
        ///     把所有键值复制到 target 中。
        /// </summary>
        void CopyTo(IHashObject target);
    }
}
