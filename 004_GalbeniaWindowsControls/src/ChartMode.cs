/*
 * Chart styles a chart control can draw, from bars to radar.
 */
namespace Galbenia.Windows.Controls
{
    public enum ChartMode
    {
        Bar,
        Pie,
        Curve,
        Pyramid,
        SectionFunnel,
        TransyBar,
        Doughnut,
        Radar
    }
}
