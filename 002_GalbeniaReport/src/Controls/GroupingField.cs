/*
 * A settable holder that describes one grouping field: the field name, its GroupingFieldType, a
 * sort direction and two integers, Left and Right. FieldName starts as an empty string rather than
 * null, and OrderType starts as ascending. The remaining fields keep the default values of their
 * types.
 */
using Galbenia.Data;
namespace Galbenia.Report.Controls
{
    public class GroupingField
    {
        string fieldName = string.Empty;
        GroupingFieldType groupingFieldType;
        OrderType orderType = OrderType.Asc;
        int left;
        int right;


        public GroupingField()
        { 
        }

        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        public GroupingFieldType GroupingFieldType
        {
            get { return groupingFieldType; }
            set { groupingFieldType = value; }
        }

        public int Left
        {
            get { return left; }
            set { left = value; }
        }

        public int Right
        {
            get { return right; }
            set { right = value; }
        }

        public OrderType OrderType
        {
            get { return orderType; }
            set { orderType = value; }
        }
    }
}
