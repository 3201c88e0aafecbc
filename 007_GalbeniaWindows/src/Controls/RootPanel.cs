/*
 * Declares RootPanel, a VBlock subclass that adds no behavior of its own.
 */
namespace Galbenia.Windows.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using Galbenia.Windows.Controls.Primitives;

    public class RootPanel : VBlock
    {
        public RootPanel()
        { }
    }
}
