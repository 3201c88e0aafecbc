/*
 * Lists what the print component is asked to do: nothing, preview, design or print.
 */
namespace Galbenia.Report.Elements
{
    /// <summary>
    /// 打印组件要执行的命令
    /// </summary>
    public enum ExecuteCommand
    {
        None,
        Preview,
        Design,
        Print
    }
}
