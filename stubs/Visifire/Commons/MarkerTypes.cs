// Stand-in for Visifire (SLVisifire.Charts): the marker shapes of line series.
namespace Visifire.Commons
{
    public enum MarkerTypes
    {
        Circle,
        Square,
        Triangle,
        Cross,
        Diamond,
        Line
    }
}
