/*
 * Sort direction choices: no sorting, ascending or descending.
 */
namespace Galbenia.Report.Controls
{
    /// <summary>
    /// 排序方式
    /// </summary>
    public enum OrderType
    {
        None,
        Asc,
        Desc
    }
}
