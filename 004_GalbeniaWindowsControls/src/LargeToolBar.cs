/*
 * Declares a toolbar that inherits ToolBarBase's behavior and looks up its own default style by
 * its own type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Galbenia.Windows.Controls
{
    public class LargeToolBar : ToolBarBase
    {
        public LargeToolBar()
        {
            DefaultStyleKey = typeof(LargeToolBar);
        }
    }
}
