/*
 * Chooses where HintBox places a hint: above its control, or at the host's top-right.
 */
namespace Galbenia.Windows.Controls.Primitives {
    public enum HintPosition {
        None = 0,
        RightTop = 1
    }
}
