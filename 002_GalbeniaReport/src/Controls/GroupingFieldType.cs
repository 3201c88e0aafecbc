namespace Galbenia.Report.Controls
{
    /// <summary>
    /// 分组字段的类型；分组设置只保存它，代码中未用到任何取值
    /// </summary>
    public enum GroupingFieldType
    {
    }
}
