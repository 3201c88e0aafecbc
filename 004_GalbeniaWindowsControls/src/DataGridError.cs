/*
 * Builds, without throwing, the exceptions the grid raises, taking message text from
 * DataGridResource. Callers throw the returned objects.
 */
using System;
using System.Globalization;
using Galbenia.Windows.Resources;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 表格抛出的异常，文本取自 <see cref="DataGridResource"/>。
    /// </summary>
    internal static class DataGridError
    {
        /// <summary>
        /// Inside this nested class, the name DataGrid refers to the class itself rather than the
        /// control.
        /// </summary>
        public static class DataGrid
        {
            public static ArgumentException ValueIsNotAnInstanceOf(string paramName, Type type)
            {
                // The message is formatted with the current culture from the parameter name and
                // the type's full name, and the parameter name is also set on the exception.
                return new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, DataGridResource.DataGrid_ValueIsNotAnInstanceOf, paramName, type.FullName),
                    paramName);
            }

            public static InvalidOperationException ColumnNotInThisDataGrid()
            {
                // The resource text is used unformatted.
                return new InvalidOperationException(DataGridResource.DataGrid_ColumnNotInThisDataGrid);
            }

            public static InvalidOperationException ColumnCannotBeReassignedToDifferentDataGrid()
            {
                return new InvalidOperationException(DataGridResource.DataGrid_ColumnCannotBeReassignedToDifferentDataGrid);
            }
        }
    }
}
