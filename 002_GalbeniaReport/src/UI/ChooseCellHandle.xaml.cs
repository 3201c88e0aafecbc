/*
 * Lets the user pick how a table cell is removed and hands that choice to the table control.
 * Sure_Click maps the checked option to a CellHandle, calls RemoveCellInTable and closes with OK,
 * while Cancel closes without removing anything.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using Galbenia.Report.Controls;
using Galbenia.Report.Elements;
using Galbenia.Windows.Controls;

namespace Galbenia.Report.UI
{
	public partial class ChooseCellHandle : Form
	{
		TableControl tableControl;
		CellHandle choosedCellHandle;

		internal CellHandle ChoosedCellHandle
		{
			get
			{
				return choosedCellHandle;
			}
			set
			{
				choosedCellHandle = value;
			}
		}

		public ChooseCellHandle(TableControl tableControl)
		{
			InitializeComponent();
			this.tableControl = tableControl;
		}

		/// <summary>
		/// The checks run in order, so if more than one is checked the later one wins, with
		/// RemoveColumn last. If none is checked, whatever value choosedCellHandle already held is
		/// passed on.
		/// </summary>
		private void Sure_Click(object sender, EventArgs e)
		{
			if ( this.RightMoveLeft.IsChecked.Value )
			{
				choosedCellHandle = CellHandle.RightMoveLeft;
			}

			if ( this.RemoveRow.IsChecked.Value )
			{
				choosedCellHandle = CellHandle.RemoveRow;
			}
			if ( this.BlowMoveUp.IsChecked.Value )
			{
				choosedCellHandle = CellHandle.BlowMoveUp;
			}

			if ( this.RemoveColumn.IsChecked.Value )
			{
				choosedCellHandle = CellHandle.RemoveColumn;
			}


			tableControl.RemoveCellInTable( choosedCellHandle );
			DoOk( );
		}

		private void Cancel_Click(object sender, EventArgs e)
		{
			Close( );
		}
	}
}
