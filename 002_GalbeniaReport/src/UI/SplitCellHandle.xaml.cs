/*
 * Asks for row and column counts to split the table's current cell. The table's split is called
 * only after both counts parse as positive integers and the row count divides the cell's row span;
 * the dialog closes only when the split reports success.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Common;

using Galbenia.Report.Controls;
using Galbenia.Report.Elements;


namespace Galbenia.Report.UI
{
	public partial class SplitCellHandle : Form
    {
        private TableControl tableControl = null;
		
		public SplitCellHandle(TableControl tableControl)
		{
			this.InitializeComponent();
            this.tableControl = tableControl;
		}

        private void Sure_Click(object sender, EventArgs e)
        {
            int columnCount = 0, rowCount = 0;

            // && stops at the first invalid value, so the user sees one message at a time.
            if (JudgeInt(ColumnCount.Value, ref columnCount) && JudgeInt(RowCount.Value, ref rowCount))
            {
                int currentRowSpan = ((TableElement)tableControl.ReportElement).Rows[tableControl.TableCurrentRowIndex].Cells[tableControl.TableCurrentColumnIndex].RowSpan;
                // A span of 4 with 3 rows gives a remainder of 1 and is refused, while 2 rows is
                // accepted. A span of 1 skips this check.
                if (currentRowSpan != 1 && currentRowSpan % rowCount != 0)
                {
                    Galbenia.Windows.Common.MessageBox.Show(string.Format("请输入{0}的约数", currentRowSpan));
                }
                else
                {
                    if (tableControl.SplitCell(rowCount, columnCount)) DoOk();
                }
            }
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// A parse failure and a value of zero or less both end in the catch, show a message and
        /// return false. In that case amount may already hold the rejected number.
        /// </summary>
        private bool JudgeInt(object value, ref int amount)
        {
            try
            {
                amount = int.Parse(value.ToString());
                if (amount <= 0) throw new Exception();
            }
            catch
            {
                System.Windows.MessageBox.Show("请输入非0正整数");
                return false;
            }
            return true;
        }

	}
}
