/*
 * Defines a text-based grid column that filters with a Like comparison and edits values through a
 * DateCustomEdit. The editor's allowed range is copied from the column's MinValue and MaxValue.
 */
using System;
using Galbenia.Windows.Controls;
using System.ComponentModel;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    ///  表示 TextColumn 列类。
    /// </summary>
    public class GraspMouthDateColumn : TextColumnBase
    {
        /// <summary>
        /// 初始化 <see cref="GraspMouthDateColumn"/> 类的新实例。
        /// </summary>
        public GraspMouthDateColumn()
        {
            FilterType = Windows.Controls.Primitives.DataFilterType.Like;
        }

        /// <summary>
        /// 创建用于编辑的 EditBase 的实例。
        /// </summary>
        protected override EditBase CreateEditingControl()
        {
            // The bounds are read each time CreateEditingControl runs, so changing MinValue or
            // MaxValue later affects only editors created afterwards.
            DateCustomEdit de = new DateCustomEdit()
            {
                MinValue = this.MinValue,
                MaxValue = this.MaxValue,
            };
            return de;
        }

        ValueType valueType = default(ValueType);
        public ValueType ValueType
        {
            get { return valueType; }
            set { valueType = value; }
        }

        DateTime? mValue;

        DateTime? mValue1;

        /// <summary>
        /// NullableDateTimeConverter lets the bound be set from text; a null bound is passed on to
        /// the editor as is.
        /// </summary>
        [TypeConverter(typeof(NullableDateTimeConverter))]
        public DateTime? MinValue
        {
            get { return mValue; }
            set { mValue = value; }
        }

        [TypeConverter(typeof(NullableDateTimeConverter))]
        public DateTime? MaxValue
        {
            get { return mValue1; }
            set { mValue1 = value; }
        }
    }
}
