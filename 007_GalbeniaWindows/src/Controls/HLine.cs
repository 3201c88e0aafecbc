/*
 * A line control with no behaviour of its own; its look comes from the default style keyed to
 * HLine.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Galbenia.Collections;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls
{
    public class HLine : Control
    {
        public HLine()
        {
            DefaultStyleKey = typeof(HLine);
        }
    }
}
