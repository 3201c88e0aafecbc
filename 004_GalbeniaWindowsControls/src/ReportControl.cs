/*
 * Report options: what data a report covers, which action runs it, and cell field kind, alignment
 * and format.
 */
using System.Windows;
using Galbenia.Common;
using System.Windows.Controls;
using System.Windows.Browser;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls
{
    public enum ReportMode
    {
        Default,
        CurrentPage,
        FullData
    }

    #region ExecuteAction
    public enum ReportExecuteAction
    {
        None,
        PrintDirectly,
        Execute,
        Print,
        ExportData,
        Preview,
        Design
    }
    #endregion

    #region ReportFieldKind
    internal enum ReportFieldKind
    {
        None,
        System,
        Master,
        Detail,
        /// <summary>
        /// Total is pinned to 7, leaving 4 to 6 unnamed; any integer conversion must keep that
        /// value.
        /// </summary>
        Total = 7
    }
    #endregion

    #region ReportHAlign
    internal enum ReportHAlign
    {
        Left,
        Center,
        Right
    }
    #endregion

    #region ReportFieldFormat
    internal enum ReportFieldFormat
    {
        NotChange,
        NumToUpper,
        MoneyToUpper,
        DateToChn,
        AccountFormat,
        RetainDotPosition,
        DisplayThousandSeperator
    }
    #endregion
}
