/*
 * Report band element that adds a BandKind setting to the shared ReportElement layout and font
 * properties. It gives subclasses helpers that read a named field from a data row, either as an
 * object or as text. It has no clone or control of its own, and its Render step draws nothing.
 */
using System;
using System.Windows;
using Galbenia.Report.Controls;
using Galbenia.Report.Devices;
using Galbenia.Data;
using Galbenia.Report.Common;
using Galbenia.Serialization.Xml;

namespace Galbenia.Report.Elements
{
    /// <summary>
    /// <para>报表区域类。 </para>
    /// </summary>
    public class BandElement : ReportElement
    {
        private BandKind bankKind = BandKind.AutoDetect;
        public BandElement()
        {
        }

        /// <summary>
        /// Copy constructor: the base copies the shared layout fields, then the band kind is taken
        /// over from the source.
        /// </summary>
        internal BandElement(BandElement bandElement)
            : base(bandElement)
        {
            BandKind = bandElement.BandKind;
        }

        /// <summary>
        /// Bands are not cloned or given a control through these overrides; any call raises
        /// NotSupportedException.
        /// </summary>
        internal override ReportElement Clone()
        {
            throw new NotSupportedException();
        }

        internal override ReportControl CreateControl()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Scans the row's columns in order and returns the value of the first whose name matches
        /// ignoring case, so "amount" finds column "Amount". A null row, an empty name or no match
        /// gives null.
        /// </summary>
        protected virtual object FieldValueByName(DataRow row, string name)
        {
            if (row == null)
            {
                return null;
            }
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            for (int i = 0; i < row.Table.Columns.Count; i++)
            {
                if (string.Compare(row.Table.Columns[i].ColumnName, name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return row[i];
                }
            }
            return null;
        }

        /// <summary>
        /// A missing field becomes an empty string, a byte array goes through
        /// ConvertUtils.BytesToString, and every other value goes through ToString.
        /// </summary>
        protected virtual string FieldTextByName(DataRow row, string name)
        {
            object Value = FieldValueByName(row, name);
            if (Value == null)
            {
                return "";
            }
            if (Value.GetType() == typeof(byte[]))
            {
                return ConvertUtils.BytesToString((byte[])(Value as byte[]));
            }
            else
            {
                return Value.ToString();
            }
        }

        internal override void Render(Device device)
        {
        }

        [DefaultValue(BandKind.AutoDetect)]
        public BandKind BandKind
        {
            get => bankKind;
            set => bankKind = value;
        }
    }
}
