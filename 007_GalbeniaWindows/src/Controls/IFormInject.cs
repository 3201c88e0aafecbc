/*
 * Single method through which a Form is handed to the implementer.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 由窗体注入所属窗体的对象
    /// </summary>
    public interface IFormInject {
        void SetForm(Form form);
    }
}
