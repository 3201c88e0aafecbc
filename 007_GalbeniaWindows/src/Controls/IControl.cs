/*
 * Declares the control surface: name, focus query and request, visibility, enabled and tab-stop
 * flags, width and height.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 控件
    /// </summary>
    public interface IControl {
        string Name { get; set; }

        bool CanFocus { get; }

        bool Focus();

        bool IsVisible { get; set; }

        bool IsEnabled { get; set; }

        bool IsTabStop { get; set; }

        double Width { get; set; }

        double Height { get; set; }
    }
}
