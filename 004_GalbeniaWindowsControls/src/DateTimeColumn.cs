/*
 * Provides a grid column that shows date-and-time values and can only be read. String values are
 * shown unchanged and other values are formatted by DateUtils.DateTimeToStr. Asking for an editor
 * always throws.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Resources;
using Galbenia.Windows.Common;
using System.Windows.Controls.Primitives;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 显示年月日时分秒
    /// </summary>
	public class DateTimeColumn : TextColumnBase
    {
        public DateTimeColumn()
        {            
            FilterType = DataFilterType.Range;
        }

        protected override string DoGetDisplayText(object value)
        {
            if (value != null && value.GetType() == typeof(string))
            {
                return (string)value;
            }
            else return Galbenia.Common.DateUtils.DateTimeToStr(value);
        }
        protected override EditBase CreateEditingControl()
        {
            // Every attempt to edit a cell in this column ends here, so the column has to stay
            // read-only.
            throw  new NotImplementedException("DateTimeColumn 只能是只读的");
        }
    }
}
