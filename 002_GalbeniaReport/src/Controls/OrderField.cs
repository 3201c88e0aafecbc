/*
 * A plain holder that pairs a field name with a sort direction, set either by constructor or by
 * property. The parameterless constructor leaves the name null and OrderType at its default value.
 */
namespace Galbenia.Report.Controls
{
    public class OrderField
    {
        string fieldName;
        OrderType orderType;

        public OrderField()
        {
        }

        public OrderField(string fieldName, OrderType orderType)
        {
            this.fieldName = fieldName;
            this.orderType = orderType;
        }

        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        public OrderType OrderType
        {
            get { return orderType; }
            set { orderType = value; }
        }
    }
}
