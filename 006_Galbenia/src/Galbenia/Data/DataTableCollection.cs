/*
 * Keeps tables in insertion order, looks them up by name without regard to case, and names unnamed
 * tables when they are added.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;

namespace Galbenia.Data
{
    public class DataTableCollection : Collection<DataTable>
    {
        internal DataTableCollection()
        {
        }

        public DataTable this[string name]
        {
            get
            {
                if (string.IsNullOrEmpty(name))
                {
                    throw new ArgumentNullException("name");
                }

                // Both sides are upper-cased with the invariant culture, so orders finds Orders;
                // the first match in list order wins and null means none.
                string upperName = name.ToUpper(CultureInfo.InvariantCulture);
                foreach (DataTable dataTable in this)
                {
                    if (dataTable.TableName.ToUpper(CultureInfo.InvariantCulture).Equals(upperName))
                    {
                        return dataTable;
                    }
                }

                return null;
            }
        }

        public DataTable Add(DataTable dataTable)
        {
            if (dataTable == null)
            {
                throw new ArgumentNullException("dataTable");
            }

            if (string.IsNullOrEmpty(dataTable.TableName))
            {
                // The number is the count after adding, so an unnamed table added to a collection
                // of two becomes Table3.
                dataTable.TableName = "Table" + (Count + 1);
            }

            base.Add(dataTable);
            return dataTable;
        }

        public void Remove(DataTable dataTable)
        {
            if (dataTable == null)
            {
                throw new ArgumentNullException("dataTable");
            }

            base.Remove(dataTable);
        }
    }
}
