/*
 * Base for item toolbars whose template may contain a part named TopLine, shown or hidden
 * according to ShowTopLine whenever the template is applied.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls
{
    public abstract class ToolBarBase : ItemsControl
    {
        public bool ShowTopLine { get; set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            UIElement topLine = GetTemplateChild("TopLine") as UIElement;
            UIUtils.SetElementVisible(topLine, ShowTopLine);
        }
    }
}
