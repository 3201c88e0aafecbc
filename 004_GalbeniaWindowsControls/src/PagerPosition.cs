/*
 * Pager placement: no pager, or a pager at the bottom.
 */
namespace Galbenia.Windows.Controls
{
    public enum PagerPosition
    {
        None,
        Bottom
    }
}
