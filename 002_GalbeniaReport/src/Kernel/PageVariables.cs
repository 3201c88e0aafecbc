/*
 * Keeps the summary variables of a report run: the names of current-page and to-this-page sums,
 * the running totals, and the data rows fed in. AppendVariableName registers names, and
 * UpdateValues adds each row to the totals and the row list. NewPageVariable builds each page's
 * set, seeding the to-this-page values from the totals. BeginTrans with RollbackTrans undoes rows
 * and totals added since the transaction began. While a transaction is open, no new current-page
 * or to-this-page name may be registered.
 */
using System;
using System.Collections.Generic;
using Galbenia.Data;
using Galbenia.Report.Elements;
using Galbenia.Report.Controls;

namespace Galbenia.Report.Kernel
{
    internal class PageVariables
    {
        private PageVariableCollection totalSums = new PageVariableCollection();
        private List<string> curPageSumVarNames = new List<string>();
        private List<string> toCurPageSumVarNames = new List<string>();
        private IList<DataRow> dataRows = new List<DataRow>();
        private IList<DataRow> dataRowsBackup = new List<DataRow>();
        private bool inTrans = false;

        #region Public Properties

        internal PageVariableCollection TotalSums
        {
            get { return totalSums; }
        }

        internal IList<DataRow> DataRows
        {
            get { return dataRows; }
        }

        #endregion

        #region Public Methods

        internal void BeginTrans()
        {
            inTrans = true;
            totalSums.BeginTrans();
            // A new list with the same row references, so RollbackTrans can drop rows added
            // afterwards.
            dataRowsBackup = new List<DataRow>();
            foreach ( DataRow row in dataRows )
            {
                dataRowsBackup.Add( row );
            }
        }

        internal void RollbackTrans()
        {
            totalSums.RollbackTrans();
            // The backup list becomes the live list, so both fields share it until the next
            // BeginTrans.
            dataRows = dataRowsBackup;
            inTrans = false;
        }

        internal void CommitTrans()
        {
            // Rows and totals added during the transaction stay; only the flag is cleared.
            inTrans = false;
        }

        internal PageVariable NewPageVariable( Page page )
        {
            PageVariable pageVariable = new PageVariable();
            pageVariable.CurPageSums.CheckAddVarNames( curPageSumVarNames );
            pageVariable.ToCurPageSums.CheckAddVarNames( toCurPageSumVarNames );
            // Current-page sums get only their names registered, while each to-this-page sum
            // starts from the running total of the same name.
            for ( int varNameIndex = 0; varNameIndex < toCurPageSumVarNames.Count; varNameIndex ++ )
            {
                pageVariable.ToCurPageSums[toCurPageSumVarNames[varNameIndex]] = totalSums[toCurPageSumVarNames[varNameIndex]];
            }
            return pageVariable;
        }

        #endregion

        #region Internal Functions

        private void CheckAddVarName( List<string> list,  string name )
        {
            if ( list.IndexOf( name ) >= 0 )
            {
                return;
            }
            if ( inTrans )
            {
                throw new Exception( "程序逻辑异常，不能增加页变量！" );
            }
            list.Add( name );
        }

        #endregion

        #region Capsule Functions

        internal void UpdateValues( DataRow dataRow )
        {
            totalSums.UpdateDataRow( dataRow );
            dataRows.Add( dataRow );
        }

        internal void AppendVariableName( string name, FieldKind fieldKind )
        {
            #region //扩展区域内的公式报表字段

            CellExpandInfo cellexpand;
            // For summing kinds in an expanded area, every cell the expansion lists for this name
            // and the current detail table is registered first, recursively and with the same
            // kind.
            if ( Engine.Instance.CellExpand.HasExpand &&
                ( fieldKind == FieldKind.CurPageSum ||
                  fieldKind == FieldKind.ToCurPageSum ||
                  fieldKind == FieldKind.Total ) )
            {
                cellexpand = Engine.Instance.CellExpand.FindExpand( fieldKind, name, Engine.Instance.CurDetailTableIndex );
                if ( cellexpand != null )
                {
                    foreach ( string cell in cellexpand.CellArray )
                    {
                        AppendVariableName( cell, fieldKind ); //递归处理扩展区域的公式字段
                    }
                }
            }
            #endregion

            switch ( fieldKind )
            {
                case FieldKind.CurPageSum:
                    CheckAddVarName( curPageSumVarNames, name );
                    break;
                case FieldKind.ToCurPageSum:

                    //这里不管加入成功与否，都需要跟下面的Total操作一样。
                    CheckAddVarName( toCurPageSumVarNames, name );
                    // Needed because NewPageVariable reads each to-this-page value from totalSums.
                    totalSums.CheckAddVariable( name );

                    break;
                case FieldKind.Total:
                    totalSums.CheckAddVariable( name );
                    break;
            }

        }

        #endregion

    }
}
