// In Silverlight the grid's row, cell and header types share their names with nothing in
// System.Windows.Controls(.Primitives); in WPF those namespaces have DataGridRow, DataGridCell,
// DataGridColumnHeader, DataGridRowsPresenter and DataGridCellsPresenter too, so every file that
// imports both them and Galbenia.Windows.Controls.Primitives would be ambiguous. These aliases bind
// the names to the grid's own types throughout the assembly.
global using DataGridRow = Galbenia.Windows.Controls.Primitives.DataGridRow;
global using DataGridCell = Galbenia.Windows.Controls.Primitives.DataGridCell;
global using DataGridColumnHeader = Galbenia.Windows.Controls.Primitives.DataGridColumnHeader;
global using DataGridRowsPresenter = Galbenia.Windows.Controls.Primitives.DataGridRowsPresenter;
global using DataGridCellsPresenter = Galbenia.Windows.Controls.Primitives.DataGridCellsPresenter;
