/*
 * A settings dialog that lists the columns of a DataGrid so the user can show or hide them, rename
 * their captions, reorder them and restore defaults. RefreshData builds one hash-object row per
 * column and hands the list to the dialog's own grid. Each row keeps the Column object under
 * "column", and the event handlers read it back through GetColumn. Every edit is applied to
 * configGrid at once and sets the modified flag. When the form closes, SaveConfig runs only if
 * that flag is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Galbenia.Windows.Common;
using Galbenia.Collections;

namespace Galbenia.Windows.Controls.UI {
	public partial class GridConfig : Form {
		/// <summary>
		/// Grid being configured; visibility, caption and order changes are written to it directly
		/// rather than on close.
		/// </summary>
		private DataGrid configGrid;
		/// <summary>
		/// When true, columns whose AllowConfig is false get no row in the list.
		/// </summary>
		private Boolean hideNotAllowConfigColumns;
		/// <summary>
		/// Set by SetModified after each edit; Initialize clears it so merely opening and closing
		/// the dialog does not trigger SaveConfig.
		/// </summary>
		private Boolean modified = false;
		/// <summary>
		/// Rows shown in the dialog grid, replaced by RefreshData and scanned by DoToggleVisible to
		/// count visible columns.
		/// </summary>
		private IHashObjectList columnList;

		public GridConfig(DataGrid configGrid, Boolean hideNotAllowConfigColumns) {
			if (configGrid == null) {
				throw new ArgumentNullException("configGrid");
			}

			this.configGrid = configGrid;
			this.hideNotAllowConfigColumns = hideNotAllowConfigColumns;

			InitializeComponent();
		}

		public override void Initialize() {
			base.Initialize();

			this.RefreshData();

			this.modified = false;
		}

		private void Form_Closed(object sender, EventArgs e) {
			if (this.modified) {
				this.configGrid.SaveConfig();
			}
		}

		private void RefreshData() {
			this.columnList = new HashObjectList();

			// The "caption" and "visible" entries are copies for display, while "column" holds the
			// Column itself for the handlers.
			foreach (Column column in this.configGrid.Columns) {
				if (this.hideNotAllowConfigColumns && !column.AllowConfig) {
					continue;
				}

				IHashObject o = new HashObject();
				o["designCaption"] = column.DesignCaption;
				o["caption"] = column.Caption;
				o["visible"] = column.IsVisible;
				o["column"] = column;

				this.columnList.Add(o);
			}

			this.grid.Refresh(this.columnList);
		}

		private void SetModified() {
			this.modified = true;

			this.grid.Focus();
		}

		private static Column GetColumn(Object rowData) {
			IHashObject row = (IHashObject)rowData;

			return (Column)row["column"];
		}

		/// <summary>
		/// Returns the parent column, or null for a top-level column, so two top-level rows compare
		/// equal (null == null) in DoSelectionChanged.
		/// </summary>
		private static Column GetBand(Object rowData) {
			Column column = (Column)((IHashObject)rowData)["column"];

			return column.Parent;
		}

		private void DoRowMouseEnter(Object sender, DataGridRowMouseEnterEventArgs e) {
			Column column = GetColumn(e.RowData);

			if (!column.AllowConfig) {
				e.Hint = "本列不允许配置";
			}
		}

		/// <summary>
		/// Background colors for rows inside a band, cycled by the band's index in
		/// configGrid.Bands.
		/// </summary>
		private static String[] cRowColors = new String[] {
			"#EFFFE5",
			"#FFF6E5",
			"#FFF4FB",
			"#F0FFFB",
			"#FDFFF7" // 浅黄
		};
		private void DoRowRendering(Object sender, DataGridRowRenderingEventArgs e) {
			Column column = GetColumn(e.RowData);

			if (!column.AllowConfig) {
				e.TextColor = "#ACA899";
				e.BackColor = "#E5F5FD";
			} else if (column.Parent != null) {
				// For example, a column whose parent is band 7 gets cRowColors[2]; a parent
				// missing from Bands keeps the default color.
				Int32 bound = this.configGrid.Bands.IndexOf(column.Parent);

				if (bound >= 0) {
					e.BackColor = cRowColors[bound % 5];
				}
			}
		}

		private void DoSelectionChanged(Object sender, EventArgs e) {
			IHashObject rowData = this.grid.SelectedRowData;

			Column column = GetColumn(rowData);
			Boolean columnAllowConfig = column.AllowConfig;

			this.btnVisible.IsEnabled = columnAllowConfig;
			this.btnCaption.IsEnabled = columnAllowConfig;

			Int32 index = this.grid.SelectedRowIndex;

			// A row can move only next to a neighbour with the same parent, so moves never cross
			// band boundaries; the first row cannot move up and the last cannot move down.
			Boolean canMoveUp = index > 0;

			if (canMoveUp) {
				IHashObject row = this.grid.GetRowData(index);
				IHashObject preRow = this.grid.GetRowData(index - 1);
				canMoveUp = GetBand(row) == GetBand(preRow);
			}

			this.btnMoveUp.IsEnabled = canMoveUp;

			Boolean canMoveDown = index < this.grid.RecordCount - 1;

			if (canMoveDown) {
				IHashObject row = this.grid.GetRowData(index);
				IHashObject nextRow = this.grid.GetRowData(index + 1);
				canMoveDown = GetBand(row) == GetBand(nextRow);
			}

			this.btnMoveDown.IsEnabled = canMoveDown;
		}

		private void DoRowDoubleClick(Object sender, EventArgs e) {
			this.DoToggleVisible(sender, e);
		}

		private void DoToggleVisible(Object sender, EventArgs e) {
			IHashObject rowData = this.grid.SelectedRowData;

			Column column = GetColumn(rowData);

			if (!column.AllowConfig) return;

			Boolean columnVisible = !column.IsVisible;

			// Hiding is refused when only two listed columns are visible, or when the column's
			// band has one visible column left; showing is never blocked.
			if (!columnVisible) {
				Int32 visibleColumnCount = 0;
				foreach (IHashObject row in this.columnList) {
					if (GetColumn(row).IsVisible) {
						visibleColumnCount++;
					}
				}

				if (visibleColumnCount <= 2) {
					Common.MessageBox.Show("表格至少应显示两列！");

					return;
				}

				if (column.Parent != null && column.Parent.VisibleColumnCount <= 1) {
					Common.MessageBox.Show("表格中多表头每组至少应显示一列！");

					return;
				}
			}

			// The list row is updated before configGrid so the dialog and the grid agree.
			rowData["visible"] = columnVisible;
			this.grid.ModifySelectedRowData(rowData);

			this.configGrid.ConfigColumnVisible(column, columnVisible);

			this.SetModified();
		}

		private void DoModifyCaption(Object sender, EventArgs e) {
			IHashObject selectedColumnData = this.grid.SelectedRowData;
			Column selectedColumn = GetColumn(selectedColumnData);

			if (!selectedColumn.AllowConfig) return;

			String oldValue = selectedColumn.Caption;

			// The callback runs when the prompt closes; a cancel or unchanged text leaves
			// everything as it was.
			new PromptDialog().ShowDialog(oldValue, delegate(Boolean result, String newValue) {
				if (result && newValue != oldValue) {
					selectedColumnData["caption"] = newValue;
					this.grid.ModifySelectedRowData(selectedColumnData);

					this.configGrid.ConfigColumnCaption(selectedColumn, newValue);

					this.SetModified();
				}
			});
		}

		private void DoMoveUp(Object sender, EventArgs e) {
			this.DoMove(-1);
		}

		private void DoMoveDown(Object sender, EventArgs e) {
			this.DoMove(1);
		}

		private void DoMove(Int32 inc) {
			Int32 curIndex = this.grid.SelectedRowIndex;
			Int32 index = curIndex + inc;

			// A move past either end of the list is ignored.
			if (index < 0 || index >= this.grid.RecordCount) return;

			IHashObject fromRow = this.grid.GetRowData(curIndex);
			IHashObject toRow = this.grid.GetRowData(index);

			// Swaps the two list rows, then selects the moved row at its new index.
			this.grid.ModifyRowData(curIndex, toRow, true);
			this.grid.ModifyRowData(index, fromRow, true);

			this.grid.SelectedRowIndex = index;


			Column fromColumn = GetColumn(fromRow);
			Column toColumn = GetColumn(toRow);

			toColumn.DisplayIndex = fromColumn.DisplayIndex;

			this.SetModified();
		}

		private void DoReset(Object sender, EventArgs e) {
			Common.MessageBox.Confirm("您确定要还原默认设置吗？", delegate(Boolean result) {
				if (!result) return;

				// Restores configGrid's defaults and rebuilds the list from its columns; the
				// change is marked modified so closing saves the reset.
				this.configGrid.ResetConfig();
				this.RefreshData();

				this.SetModified();
			});
		}
	}
}
