/*
 * Gathers shared control-layer types: a bool-returning condition delegate, enums for fiscal
 * control kinds, mouse states, scheduler views and column kinds, value and style interfaces, and
 * notify-config delegates.
 */
namespace Galbenia.Windows.Controls
{
    public delegate bool ConditionDelegate(object sender, System.EventArgs e);

    public enum FiscalControlType
    {
        Header,
        TextHeader,
        Cell,
        ForeignCell
    }

    internal interface IApproach
    {
        object GetNewValue();
    }

    public interface IStyle
    {
        /// <summary>
        /// The returned dictionary maps dependency properties to values, with at most one entry per
        /// property because keys are unique.
        /// </summary>
        System.Collections.Generic.Dictionary<System.Windows.DependencyProperty, object> GetStyle();
    }

    internal enum MouseState
    {
        None,
        LeftDown,
        Move,
        Drag,
        Select,
        ChangeSize
    }

    public delegate void NotifyConfig(CustomNotifyConfig custom);

    public delegate void NotifyConfigEventHandler(object sender, NotifyConfigEventArgs e);

    public enum SchedulerMode
    {
        Day,
        Week,
        Month
    }

    public enum XWColumnKind
    {
        Text,
        Number,
        Selector,
        Date
    }
}
