/*
 * A number column that adds a percent sign to the base class's display and report text. Creating
 * an editor throws NotImplementedException, so the column can only be read-only.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 表示带百分号的列
    /// </summary>
    public class PercentColumn : NumberColumn
    {
        protected override string DoGetDisplayText(object value)
        {
            string answer = base.DoGetDisplayText(value);
            return GetPercentDisplayText(answer);
        }

        private static string GetPercentDisplayText(string answer)
        {
            // Null or empty text is returned as is, so an empty cell gets no lone "%"; for example
            // "12.5" becomes "12.5%".
            return string.IsNullOrEmpty(answer) ? answer : answer + '%';
        }

        protected override string DoGetReportText(object value)
        {
            string answer = base.DoGetReportText(value);
            return GetPercentDisplayText(answer);
        }

        protected override EditBase CreateEditingControl()
        {
            throw new NotImplementedException("PercentColumn 只能是只读的");
        }
    }
}
