/*
 * Registers a string attached property named After, with the usual static Get/Set accessors, so
 * any DependencyObject can carry it; no metadata is given, so an unset value reads null.
 */
using System.Windows;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 附加项的附加属性：After 是附加到其后的项目名称
    /// </summary>
    public static class Attach
    {
        public static readonly DependencyProperty AfterProperty =
            DependencyProperty.RegisterAttached("After", typeof(string), typeof(Attach), null);

        public static string GetAfter(DependencyObject obj)
        {
            return (string)obj.GetValue(AfterProperty);
        }

        public static void SetAfter(DependencyObject obj, string value)
        {
            obj.SetValue(AfterProperty, value);
        }
    }
}
