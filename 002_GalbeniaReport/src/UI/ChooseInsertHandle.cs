/*
 * Dialog for choosing where to insert a row or column in the given table control. Confirming calls
 * the matching TableControl insert method and then DoOk; Cancel closes without inserting anything.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Galbenia.Windows.Controls;
using Galbenia.Report.Controls;

namespace Galbenia.Report.UI
{
    public partial class ChooseInsertHandle : Galbenia.Windows.Controls.Form
    {
        TableControl tableControl;
        public ChooseInsertHandle(TableControl tableControl)
        {
            InitializeComponent();
            this.tableControl = tableControl;
        }

        private delegate void InsertCelldelegate();

        private void Sure_Click(object sender, EventArgs e)
        {

            // The options are tested in the order above, below, left, right, and only the first
            // checked one acts. The bool passed is false for above or left and true for below or
            // right. If none is checked, nothing is inserted but DoOk still runs.
            if (AboveInsertRow.IsChecked.Value)
            {
                this.tableControl.InsertRowInTable(false); //上方插入
            }

            else if (BlowInsertRow.IsChecked.Value)
            {
                this.tableControl.InsertRowInTable(true);  //下方插入
            }

            else if (LeftInsertColumn.IsChecked.Value)
            {
                this.tableControl.InsertColumnInTable(false); //左侧插入
            }

            else if (RightInsertColumn.IsChecked.Value)
            {
                this.tableControl.InsertColumnInTable(true); //右侧插入              
            }

            DoOk();
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
