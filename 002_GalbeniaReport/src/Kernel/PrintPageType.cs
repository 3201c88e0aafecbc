/*
 * Selects printing all pages, only odd pages, or only even pages.
 */
namespace Galbenia.Report.Kernel
{
    /// <summary>
    /// 打印页的奇偶
    /// </summary>
    public enum PrintPageType
    {
        /// <summary>
        /// Values are implicit: All 0, Odd 1, Even 2.
        /// </summary>
        All,
        Odd,
        Even
    }
}
