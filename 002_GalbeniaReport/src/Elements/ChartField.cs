/*
 * Keeps chart fields as a list of objects that each wrap one field name, and can flatten that list
 * into plain names in list order.
 */
using System.Collections.Generic;

namespace Galbenia.Report.Elements
{
    public class ChartFieldCollection : List<ChartField>
    {
        /// <summary>
        /// Builds a new list on each call, so changing the result leaves the collection alone; null
        /// and duplicate names are copied as they are.
        /// </summary>
        public List<string> ToListArray()
        {
            List<string> list = new List<string>();
            foreach (var item in this)
            {
                list.Add(item.FieldName);  
            }
            return list;
        }
    }
    public class ChartField
    {
        public ChartField(){}
        internal ChartField(string fieldName) 
        {
            FieldName = fieldName;
        }
        string fieldName;
        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }
    }
}
