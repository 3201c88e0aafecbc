/*
 * Declares label text, a show-label flag, text color as a string, and an integer alignment length.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 带标签的控件
    /// </summary>
    public interface ILabeledControl {
        string Label { get; set; }

        bool ShowLabel { get; set; }

        string LabelTextColor { get; set; }

        int LabelAlignLength { get; set; }
    }
}
