/*
 * Side of the chart on which the Y axis is drawn.
 */
namespace Galbenia.Windows.Controls
{
    public enum YAxisAlign
    {
        Left,
        Right
    }
}
