/*
 * Stores and reads an EColumnType marker in a DataColumn's Tag. A null column, a null Tag or a Tag
 * of any other type reads back as Normal.
 */
using Galbenia.Data;

namespace Galbenia.Report.Common.Expression
{
	internal static class ExpressionColumnUtils
	{
		internal static EColumnType GetColumnType(DataColumn column)
		{
			if (column == null || column.Tag == null || !(column.Tag is EColumnType))
			{
				return EColumnType.Normal;
			}

			return (EColumnType)column.Tag;
		}

		internal static void SetColumnType(DataColumn column, EColumnType type)
		{
			if (column == null)
				return;

			// Overwrites whatever the Tag held before.
			column.Tag = type;
		}
	}
}
