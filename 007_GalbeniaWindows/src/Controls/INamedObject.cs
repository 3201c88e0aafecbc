/*
 * A one-member contract exposing a readable and writable string Name.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 有名称的对象
    /// </summary>
    public interface INamedObject {
        string Name { get; set; }
    }
}
