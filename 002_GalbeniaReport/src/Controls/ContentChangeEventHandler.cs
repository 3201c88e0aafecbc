namespace Galbenia.Report.Controls
{
    /// <summary>
    /// 报表编辑内容或选择改变的事件处理程序
    /// </summary>
    public delegate void ContentChangeEventHandler(object sender, ContentChangeEventArgs e);
}
