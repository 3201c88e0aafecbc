// Stand-in for Visifire (SLVisifire.Charts): how a series is drawn, and which Y axis it uses.
namespace Visifire.Charts
{
    public enum RenderAs
    {
        Column,
        Line,
        Pie,
        Bar,
        Doughnut,
        Pyramid,
        SectionFunnel,
        Radar
    }

    /// <summary>
    /// Primary is the left Y axis, Secondary the right one (values as the Chart control's YAxisAlign).
    /// </summary>
    public enum AxisTypes
    {
        Primary,
        Secondary
    }
}
