/*
 * Paints a vertical two-color gradient onto any object with a settable Background property, set
 * through reflection so callers can pass any element type. Color strings are converted by
 * ColorUtils.StrToColor.
 */
using System;
using System.Windows.Media;
using System.Windows;
using System.Reflection;

namespace Galbenia.Windows.Common
{
    public static class MediaUtils
    {
        public static void SetLinearGradientBackground(object element, string startColor, string endColor)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            LinearGradientBrush back = new LinearGradientBrush();
            // Relative points (0.5,0) to (0.5,1) run the gradient from top to bottom.
            back.StartPoint = new Point(0.5, 0.0);
            back.EndPoint = new Point(0.5, 1.0);
            back.GradientStops.Add(CreateGradientStop(startColor, 0.0));
            back.GradientStops.Add(CreateGradientStop(endColor, 1.0));
            // Throws at runtime if the element has no public Background property that accepts a
            // brush.
            element.GetType().InvokeMember("Background", BindingFlags.SetProperty, null, element, new object[] { back });
        }

        private static GradientStop CreateGradientStop(string color, double offset)
        {
            return new GradientStop { Color = ColorUtils.StrToColor(color), Offset = offset };
        }
    }
}
