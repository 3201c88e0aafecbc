/*
 * Describes one calculated field: its field name, table name, expression text and return type.
 * Instances can be filled by constructor, by setters or by copying from another field. Two fields
 * count as the same when their field and table names match ignoring case.
 */
using System;

namespace Galbenia.Report.Common.Expression
{
    public class ExpressionField
    {
        private string fieldName;
        private string tableName;
        private string expressionText;
        private EReturnType returnType;

        public ExpressionField()
        { }

        /// <summary>
        /// The three-argument form defaults the return type to EReturnType.Numberic.
        /// </summary>
        public ExpressionField(string fieldName, string tableName, string expressionText):this(fieldName, tableName, expressionText, EReturnType.Numberic)
        {}

        public ExpressionField(string fieldName, string tableName, string expressionText, EReturnType returnType)
        {
            this.fieldName = fieldName;
            this.tableName = tableName;
            this.expressionText = expressionText;
            this.returnType = returnType;
        }

        public string FieldName
        {
            get { return this.fieldName; }
            set { this.fieldName = value; }
        }

        public string TableName
        {
            get { return this.tableName; }
            set { this.tableName = value; }
        }

        public string ExpressionText
        {
            get { return this.expressionText; }
            set { this.expressionText = value; }
        }

        public EReturnType ReturnType
        {
            get { return this.returnType; }
            set { this.returnType = value; }
        }

        /// <summary>
        /// Overwrites all four values of this instance with those of field, which must not be null.
        /// </summary>
        public void CloneFrom(ExpressionField field)
        {
            this.fieldName = field.fieldName;
            this.tableName = field.tableName;
            this.expressionText = field.ExpressionText;
            this.returnType = field.ReturnType;
        }

        /// <summary>
        /// Identity is field name plus table name, compared case-insensitively via ToLower;
        /// expression text and return type are ignored. Both names must be non-null on both
        /// objects, which the parameterless constructor does not ensure.
        /// </summary>
        public bool Sames(ExpressionField field)
        {
            if (!this.FieldName.ToLower().Equals(field.FieldName.ToLower())) return false;
            if (!this.tableName.ToLower().Equals(field.TableName.ToLower())) return false;
            return true;
        }
    }
}
