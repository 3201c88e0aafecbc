/*
 * Single method attaching the implementer to a given owner Form instance.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 附加到窗体的对象
    /// </summary>
    public interface IControlAttach {
        void AttachTo(Form ownerForm);
    }
}
