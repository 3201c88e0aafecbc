using Galbenia.Collections;
using Galbenia.Windows.Controls;

namespace Galbenia.Windows.Common
{
    /// <summary>
    /// A formula column's settings: its field name, the formula, the number type it shows, whether
    /// it is summed in the footer and whether zero shows as empty. Data gives them as an IHashObject,
    /// as kept in the grid's config data, and the IHashObject constructor reads them back.
    /// </summary>
    public class ColumnExpressionInfo
    {
        private const string STR_FieldName = "FieldName";
        private const string STR_Expression = "Expression";
        private const string STR_TypeName = "TypeName";
        private const string STR_AllowSummary = "AllowSummary";
        private const string STR_DisplayEmptyForZero = "DisplayEmptyForZero";

        private string fieldName;
        private string expression;
        private string typeName;
        private bool allowSummary;
        private bool displayEmptyForZero;

        public ColumnExpressionInfo(string fieldName, string expression, string typeName, bool allowSummary, bool displayEmptyForZero)
        {
            this.fieldName = fieldName;
            this.expression = expression;
            this.typeName = typeName;
            this.allowSummary = allowSummary;
            this.displayEmptyForZero = displayEmptyForZero;
        }

        /// <summary>
        /// The settings of a formula column placed on the grid.
        /// </summary>
        public ColumnExpressionInfo(XWExpressionNumberColumn column)
            : this(column.DataField, column.Expression, column.TypeName, column.AllowSummary, column.DisplayEmptyForZero)
        {
        }

        /// <summary>
        /// A null hash leaves the formula and the type empty.
        /// </summary>
        public ColumnExpressionInfo(IHashObject data)
        {
            if (data == null)
                return;
            fieldName = data.GetValue<string>(STR_FieldName);
            expression = data.GetValue<string>(STR_Expression);
            typeName = data.GetValue<string>(STR_TypeName);
            allowSummary = data.GetValue<bool>(STR_AllowSummary, true);
            displayEmptyForZero = data.GetValue<bool>(STR_DisplayEmptyForZero);
        }

        public string Expression
        {
            get { return expression; }
        }

        public string TypeName
        {
            get { return typeName; }
        }

        public IHashObject Data
        {
            get
            {
                IHashObject data = new HashObject();
                data[STR_FieldName] = fieldName;
                data[STR_Expression] = expression;
                data[STR_TypeName] = typeName;
                data[STR_AllowSummary] = allowSummary;
                data[STR_DisplayEmptyForZero] = displayEmptyForZero;
                return data;
            }
        }
    }
}
