/*
 * Asks for a table column width and accepts it only within a minimum to maximum range given by the
 * caller. A value out of range shows a message and keeps the form open.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Common;

namespace Galbenia.Report.UI
{
    /// <summary>
    /// 表格列宽的设置
    /// </summary>
    public partial class SetColumnWidth : Form
    {
        //界面上最小列宽
        double minHeight;

        //界面上最大列宽
        double maxHeight;

        public SetColumnWidth()
        {
            this.InitializeComponent();

        }

        public SetColumnWidth(double rowHeight, double minHeight, double maxHeight)
        {
            this.InitializeComponent();


            this.columnWidth.Value = Math.Round( rowHeight, 2);
            this.minHeight = minHeight;
            // The upper limit is raised to the starting width when that is larger, so the initial
            // value never fails the upper check.
            this.maxHeight = Math.Max( rowHeight, maxHeight );
        }


        private void BtnSureClick(object sender, EventArgs e)
        {
            //判断界面中的值是否在允许的列宽范围内
            if ( Convert.ToDouble( this.columnWidth.Value ) < Math.Round( this.minHeight, 2) || Convert.ToDouble( this.columnWidth.Value ) > Math.Round( maxHeight, 2) )
            {
                // Both limits are rounded to two decimals before the comparison and in the
                // message. With limits 5 and 100, entering 120 shows the range 5mm-100mm, and DoOk
                // is not called.
                Galbenia.Windows.Common.MessageBox.Show( string.Format("设置的列宽已超出范围{0}mm-{1}mm,请修改！",Math.Round(minHeight,2),Math.Round(maxHeight,2)) );
            }
            else
                this.DoOk();
        }
    }
}
