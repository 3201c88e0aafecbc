/*
 * Provides a grid column for date values that shows them as text and edits them through a DateEdit
 * control. Display text comes from DoGetDisplayText, which passes values through the shared
 * DateUtils helpers. The editor is built on demand by CreateEditingControl from the column's
 * ValueType, MinValue and MaxValue. Range filtering is switched on for every instance in the
 * constructor.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Resources;
using Galbenia.Windows.Common;
using System.Windows.Controls.Primitives;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls
{
	public class DateColumn : TextColumnBase
    {
        /// <summary>
        /// Starts as ValueType.Date until a caller sets ValueType.
        /// </summary>
        private ValueType valueType = ValueType.Date;
        public DateColumn()
        {            
            FilterType = DataFilterType.Range;
        }

        protected override string DoGetDisplayText(object value)
        {
            // A read-only column shows string values as they are. An editable column parses them
            // with StrToDate and formats them again with DateToStr, so the text matches the
            // editor's format. Non-string values, null among them, go straight to DateToStr.
            if (value != null && value.GetType() == typeof(string))
            {
                if (ActualIsReadOnly)
                {
                    return (string)value;
                }
                else
                {
                    value = Galbenia.Common.DateUtils.StrToDate((string)value);
                    return Galbenia.Common.DateUtils.DateToStr(value);
                }
            }
            else return Galbenia.Common.DateUtils.DateToStr(value);
        }
        protected override EditBase CreateEditingControl()
        {
            // The settings are copied when the editor is created, so a later change to this
            // column's ValueType or range does not reach an editor that already exists.
            var result = new DateEdit { ValueType = ValueType, MinValue = MinValue, MaxValue = MaxValue};
            return result;
        }
  
        public ValueType ValueType
        {
            get
            {
                return valueType;
            }
            set
            {
                valueType = value;
            }
        }

        DateTime? minValue;
        /// <summary>
        /// Lets the bound can be set as text in markup and left empty as null.
        /// </summary>
        [TypeConverter(typeof(NullableDateTimeConverter))]
        public DateTime? MinValue
        {
            get { return minValue; } 
            set
            {
                minValue = value;
               }
        }


        DateTime? maxValue;
        [TypeConverter(typeof(NullableDateTimeConverter))]
        public DateTime? MaxValue
        {
           get { return maxValue; }
           set
           {
               maxValue = value;
              }            
        }
 


    }
}
