using Galbenia.Collections;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls {
  /// <summary>
  /// 报表执行信息
  /// </summary>
  public sealed class ReportExecuteInfo {
    /// <summary>
    /// 预览（打印）次数。
    /// </summary>
    /// <value>The print times.</value>
    /// <remarks>
    ///   <list type="unnumbered">
    ///     <item>
    ///       <description>0：没有预览（打印）过报表</description>
    ///     </item>
    ///     <item>
    ///       <description>1~n：预览（打印）报表 n 次</description>
    ///     </item>
    ///   </list>
    /// </remarks>
    public int PrintTimes { get; internal set; }

    /// <summary>
    /// 导出次数
    /// </summary>
    /// <value>The export times.</value>
    public int ExportTimes { get; internal set; }

    /// <summary>
    /// 重置执行信息
    /// </summary>
    internal void Reset() {
      // Both counters return to zero, meaning the report has not been previewed, printed or
      // exported since the reset.
      this.PrintTimes = 0;
      this.ExportTimes = 0;
    }

    /// <summary>
    /// 获取执行信息
    /// </summary>
    /// <param name="report">报表。</param>
    internal void GetTimes(IReportProvider report) {
      // This copies the provider's counts into this object. Nothing here changes the provider, and
      // later changes to the provider are not seen until this is called again.
      this.PrintTimes = report.PrintTimes;
      this.ExportTimes = report.ExportTimes;
    }
  }
}
