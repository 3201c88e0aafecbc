/*
 * A list of expression fields searched by field name and table name. TryGetField holds the
 * matching rule, and both ContainsField overloads only report its result. GetFieldNames and
 * GetExpressionFields filter on table name alone.
 */
namespace Galbenia.Report.Common.Expression
{
    using System;
    using System.Collections.Generic;

    public class ExpressionFieldCollection : List<ExpressionField>
    {
        // Methods
        public bool ContainsField(string fieldName, string tableName)
        {
            ExpressionField field = null;
            if (this.TryGetField(fieldName, tableName, out field))
            {
                return true;
            }
            return false;
        }

        public bool ContainsField(ExpressionField field)
        {
            ExpressionField field2 = null;
            if (this.TryGetField(field.FieldName, field.TableName, out field2))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the first field whose name matches ignoring case and whose table name is equal
        /// by ==, so a duplicate after it is never found. For example, "Amount" matches "amount" in
        /// table "T" but not in table "t". A null fieldName throws on ToLower.
        /// </summary>
        public bool TryGetField(string fieldName, string tableName, out ExpressionField field)
        {
            field = null;
            foreach (ExpressionField field2 in this)
            {
                if (field2.FieldName.ToLower().Equals(fieldName.ToLower()) && (field2.TableName == tableName))
                {
                    field = field2;
                    return true;
                }
            }
            return false;
        }

        public IList<string> GetFieldNames(string tableName)
        {
            IList<string> list = new List<string>();
            foreach (ExpressionField field in this)
            {
                if (field.TableName == tableName)
                {
                    list.Add(field.FieldName);
                }
            }
            return list;
        }

        public ExpressionFieldCollection GetExpressionFields(string tableName)
        {
            ExpressionFieldCollection fields = new ExpressionFieldCollection();
            using (IEnumerator<ExpressionField> enumerator = this.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var item = enumerator.Current;
                    // Equals is called on each item's TableName, so an item with a null table name
                    // throws here. GetFieldNames compares with == instead and treats null as a
                    // table name.
                    if (item.TableName.Equals(tableName))
                    {
                        fields.Add(item);
                    }
                }
            }
            return fields;
        }
    }
}
