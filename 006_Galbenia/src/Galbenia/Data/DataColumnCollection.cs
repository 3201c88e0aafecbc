/*
 * Keeps a table's columns in order, with each column's Index equal to its position, and finds them
 * by name regardless of case through a dictionary built on first lookup. Adds, removes and change
 * events forwarded from the columns all go through OnSchemaChanged. OnSchemaChanged clears that
 * dictionary and raises SchemaChanged for the owning table.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Galbenia.Data
{
  public class DataColumnCollection: Collection<DataColumn>
  {
    private IDictionary<string, DataColumn> cache;

    public DataColumn this[string columnName]
    {
      get
      {
        DataColumn dataColumn = this.Find(columnName);
        if (dataColumn != null)
        {
          return dataColumn;
        }
        throw new ArgumentOutOfRangeException("columnName");
      }
    }

    public DataColumn Find(string columnName)
    {
      if (string.IsNullOrEmpty(columnName)) { throw new ArgumentNullException("columnName"); }

      DataColumn datacolumn;

      if (this.cache == null)
      {
        this.cache = new Dictionary<string, DataColumn>();
        foreach (DataColumn dataColumn in this)
        {
          // Names that are equal except for case share one key, so the later column wins.
          this.cache[dataColumn.ColumnName.ToLower(System.Globalization.CultureInfo.InvariantCulture)] = dataColumn;
        }
      }
      string key = columnName.ToLower(System.Globalization.CultureInfo.InvariantCulture);
      if (this.cache.TryGetValue(key, out datacolumn))
      {
        return datacolumn;
      }
      return null;
    }

    public bool Contains(string columnName)
    {
      return (Find(columnName) != null);
    }

    public DataColumn Add(DataColumn dataColumn)
    {
      if (dataColumn == null) { throw new ArgumentNullException("dataColumn"); }
      if (string.IsNullOrEmpty(dataColumn.ColumnName))
      {
        // The name comes from the count before adding, e.g. two existing columns give Column3.
        dataColumn.ColumnName = "Column" + (this.Count + 1);
      }
      // Set before adding so Index equals the new position.
      dataColumn.Index = base.Count;
      dataColumn.SchemaChanged += new EventHandler<DataSetEventArgs>(DataColumn_SchemaChanged);
      base.Add(dataColumn);

      DataSetEventArgs e = new DataSetEventArgs();
      e.Command = "Add";
      e.Column = dataColumn;
      OnSchemaChanged(e);

      return dataColumn;
    }

    void OnSchemaChanged(DataSetEventArgs dataSetEventArgs)
    {
      this.cache = null;
      if (SchemaChanged != null)
      {
        SchemaChanged(this, dataSetEventArgs);
      }
    }

    public void Remove(DataColumn dataColumn)
    {
      DataSetEventArgs e = new DataSetEventArgs();
      e.Command = "Remove";
      e.Column = dataColumn;
      // Raised before removal so row handlers drop the slot at the column's old Index; later
      // columns are then renumbered, e.g. removing index 1 of four shifts indexes 2 and 3 down to
      // 1 and 2.
      OnSchemaChanged(e);

      int dataColumnIndex = dataColumn.Index;
      base.Remove(dataColumn);
      for (int i = dataColumnIndex; i < this.Count; i++)
      {
        base[i].Index = i;
      }
    }

    public void RemoveAt(int index)
    {
      this.Remove(base[index]);
    }

    private void DataColumn_SchemaChanged(object sender, DataSetEventArgs e)
    {
      OnSchemaChanged(e);
    }

    internal event EventHandler<DataSetEventArgs> SchemaChanged;
  }
}
