/*
 * Reports whether a label click handler exists, and raises a label click.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 标签可以点击的控件
    /// </summary>
    public interface ILabeledControlLabelClick {
        bool HasLabelClickEvent { get; }

        void RaiseLabelClick();
    }
}
