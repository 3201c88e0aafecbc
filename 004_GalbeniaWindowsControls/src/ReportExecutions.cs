/*
 * Named list types for report fields and field groups, plus master and detail subclasses of
 * ReportFields that add no members.
 */
using System.Collections.Generic;

namespace Galbenia.Windows.Controls
{
    public sealed class ReportFieldCollection : List<ReportField>
    {

    }

    public sealed class ReportFieldsCollection : List<ReportFields>
    {

    }

    /// <summary>
    /// 报表中的主表字段对应关系

    /// </summary>
    public class MasterFields : ReportFields
    {

    }

    /// <summary>
    /// 报表中的从表字段对应关系

    /// </summary>
    public class DetailFields : ReportFields
    {

    }
}
