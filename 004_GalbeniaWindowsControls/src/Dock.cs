/*
 * Docking sides, plus an ImageTop value beyond the four edges.
 */
namespace Galbenia.Windows.Controls
{
    public enum Dock
    {
        Left,
        Top,
        Right,
        Bottom,
        ImageTop
    }
}
