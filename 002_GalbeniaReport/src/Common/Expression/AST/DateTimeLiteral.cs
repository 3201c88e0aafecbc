/*
 * Holds a date/time constant node in an expression tree and turns it back into text that matches
 * what the source string contained. The four-argument constructor scans that string for separators
 * to note whether it had a time part, a date part or both. ToString uses those flags to choose
 * full, time-only or date-only formatting, and otherwise hands the node to ExpressionUtils. Calc
 * returns the node unchanged, and AddDays/AddMinutes shift the stored value in place.
 */
using System;

namespace Galbenia.Report.Common.Expression.AST
{
    /// <summary>
    ///<remarks>
    ///为了解决根据设计报表中日期型参数为空导致整个0的问题，增加该类
    ///</remarks>
    ///</summary>
    public class DateTimeLiteral : Galbenia.Report.Common.Expression.AST.Expression
    {
        private DateTime _Value;
        public DateTimeLiteral(int line, int col, DateTime dt)
            : base(line, col)
        {
            this._Value = dt;
        }

        #region 增加根据输入的日期中只包含日期或者时间来支持：“只有时分”、“只有日期”、“两者都有”，由于默认的DateTime的ToString()会有默认值，所以增加一个成员变量保存通过解析参数得到的字符串

        private string _strTime;

        /// <summary>
        /// Both flags stay false when the three-argument constructor is used, so ToString then
        /// takes its final fallback branch.
        /// </summary>
        private bool hasTime, hasDate;
        public DateTimeLiteral(int line, int col, DateTime dt, string strTime)
            : base(line, col)
        {
            this._Value = dt;
            this._strTime = strTime;

            //暂只支持字符串带分隔符的输入
            if (strTime.IndexOf(':') > 0)
            {
                hasTime = true;
            }
            // A '-' only counts when it is past the first character, so a leading minus sign does
            // not mark a date part.
            if (strTime.IndexOf('-') > 0)
            {
                hasDate = true;
            }
        }

        private bool IsDataTime
        {
            get { return (hasDate && hasTime); }
        }
        #endregion

        public DateTime Value
        {
            get
            {
                return _Value;
            }
        }

        public override IExpression Calc(IVariableHolder variableHolder, SExpressionParameter sep)
        {
            return this;
        }

        public override string ToString()
        {
            if (IsDataTime)
                return _Value.ToString();
            else if (hasTime)
            {
                return _Value.ToLongTimeString();
            }
            else if (hasDate)
            {
                return _Value.ToShortDateString();
            }
            else
                return ExpressionUtils.GetDateTimeLiteralString(this);
        }

        public void AddDays(int day)
        {
            this._Value = this._Value.AddDays(day);
            // ToString runs after the value has changed, so the stored text shows the shifted
            // value in the format the flags select.
            this._strTime = this.ToString();
        }

        public void AddMinutes(int minutes)
        {
            this._Value = this._Value.AddMinutes(minutes);
            this._strTime = this.ToString();
        }
    }
}
