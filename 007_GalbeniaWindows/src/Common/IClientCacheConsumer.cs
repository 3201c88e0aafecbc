/*
 * Contract for receiving a cached value, passed untyped as object, through SetData.
 */
namespace Galbenia.Windows.Common {
    /// <summary>
    /// 使用客户端缓存数据的对象
    /// </summary>
    public interface IClientCacheConsumer {
        void SetData(object value);
    }
}
