/*
 * Collects the data rows met on a page and passes each one to both collections, CurPageSums and
 * ToCurPageSums. The properties expose the same instances the fields hold.
 */
namespace Galbenia.Report.Kernel
{
    using System.Collections.Generic;
    using Galbenia.Data;
    internal class PageVariable
    {
		#region Fields (3) 

        private PageVariableCollection curPageSums = new PageVariableCollection();

        private IList<DataRow> dataRows = new List<DataRow>();

        private PageVariableCollection toCurPageSums = new PageVariableCollection();

		#endregion Fields 

		#region Properties (3) 

        internal PageVariableCollection CurPageSums
        {
            get { return this.curPageSums; }
        }

        internal IList<DataRow> DataRows
        {
            get { return this.dataRows; }
        }

        internal PageVariableCollection ToCurPageSums
        {
            get { return this.toCurPageSums; }
        }

		#endregion Properties 

		#region Methods (1) 

        /// <summary>
        /// For each row: append it to DataRows, then update CurPageSums, then ToCurPageSums.
        /// Nothing here removes rows or resets the collections.
        /// </summary>
        internal void UpdateValues(DataRow dataRow)
        {
            this.dataRows.Add(dataRow);

            this.curPageSums.UpdateDataRow(dataRow);

            this.toCurPageSums.UpdateDataRow(dataRow);

        }

		#endregion Methods 
    }
}
