/*
 * Event data carrying a dragged area line and a vertical position, both set at construction and
 * exposed read-only.
 */
using System;
using System.Windows.Shapes;
namespace Galbenia.Report.Controls.CustomEvent
{
    public class DragAreaLineChangeBandsEventArgs : EventArgs
    {
       private  Line areaLine;
       public DragAreaLineChangeBandsEventArgs(Line line,double y)
        {
            areaLine = line;
            this.y = y;
        }

       public Line Arealine
       {
           get { return areaLine; }
       }

       private double y;
       public double Y
       {
           get { return y; }
       }
    }
}
