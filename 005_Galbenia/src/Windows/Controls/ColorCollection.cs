/*
 * Keeps colors and points in two parallel lists that AppendColor fills together, and
 * GetColorCollection pairs them by index, in insertion order.
 */
using System.Collections.Generic;

namespace Galbenia.Windows.Controls
{
    public class ColorCollection
    {
        private List<string> colors;
        private List<double> points;
        public ColorCollection()
        {
            colors = new List<string>();
            points = new List<double>();
        }

        public void AppendColor(string color, double point)
        {
            colors.Add(color);
            points.Add(point);
        }

        public string[] GetColorCollection()
        {
            string[] arr = new string[colors.Count];
            for (int i = 0; i < colors.Count; i++)
            {
                // Formats with the current culture, so red and 0.5 give "red,0.5", or "red,0,5"
                // where the comma is the decimal separator.
                arr[i] = string.Format("{0},{1}", colors[i], points[i]);
            }
            return arr;
        }

    }
}
