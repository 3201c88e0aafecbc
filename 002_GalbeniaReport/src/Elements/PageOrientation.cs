/*
 * Two paper orientations; Portrait is also the value of any unset field.
 */
namespace Galbenia.Report.Elements
{
    /// <summary>
    /// 纸张方向：0表示纵向，1表示横向
    /// </summary>
    public enum PageOrientation
    {
        Portrait = 0,
        Landscape = 1
    }
}
