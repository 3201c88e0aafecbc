/*
 * Takes a grid name and a list of columns; when attached, it looks up that DataGrid in the owner
 * form and places each column after the column whose name Attach.GetAfter returns for it, or
 * appends it at the end.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Galbenia.Windows.Controls
{
  public class ColumnAttachCollection : List<Column>
  {
    public ColumnAttachCollection() : base() {}
  }

  [ContentProperty("Columns")]
  public class DataGridAttach : DependencyObject, IControlAttach
  {
    private string grid;
    private ColumnAttachCollection columns = new ColumnAttachCollection();

    public ColumnAttachCollection Columns
    {
      get { return this.columns; }
    }

    public string Grid
    {
      get { return this.grid; }
      set { this.grid = value; }
    }

    #region IControlAttach Members

    void IControlAttach.AttachTo(Form ownerForm)
    {
      // Grid must be set before attaching; a null or empty value fails here, before any lookup.
      if (string.IsNullOrEmpty(Grid)) throw new MissingPropertyException("Grid");

      DataGrid dataGridCtl = ownerForm.GetControl<DataGrid>(this.Grid);


      foreach (var item in this.Columns)
      {
        AttachColumnTo(item, dataGridCtl);        
      }
    }

    #endregion
    void AttachColumnTo(Column attachColumn, DataGrid grid)
    {
      string columnName = Attach.GetAfter(attachColumn);
      Column column = null;
      if (!string.IsNullOrEmpty(columnName))
      {
        column = grid.FindColumn(columnName);        
      }
      // With 3 columns, a match at index 1 inserts at index 2; a match at the last index (2), or
      // no match, appends instead.
      if (column != null && column.Index + 1 <= grid.Columns.Count - 1)
      {
        grid.Columns.Insert(column.Index + 1, attachColumn);
      }
      else
      {
        grid.Columns.Add(attachColumn);
      }
    }
  }
}
