/*
 * Packages the hint settings for one data-grid cell so event handlers can adjust or cancel them.
 * Each instance creates its own HintControl, and ControlList, WaitingTime, Background and
 * BorderBrush read and write straight through to it, while Cancel lives in a separate field. Code
 * inside the assembly then reaches the configured control through the internal CellHintControl.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls
{
    public class DataGridCellHintControlEventArgs : DataGridCellEventArgsBase
    {
        private bool cancel;
        /// <summary>
        /// Created along with the instance, so every event args object starts from its own new
        /// HintControl rather than sharing one.
        /// </summary>
        private HintControl cellHintControl = new HintControl();

        public DataGridCellHintControlEventArgs(object rowData, int rowIndex, Column column)
            : base(rowData, rowIndex, column)
        {
        }

        public IList<FrameworkElement> ControlList
        {
            get
            {
                return this.CellHintControl.ControlList;
            }
        }

        public double WaitingTime
        {
            get { return this.CellHintControl.WaitingTime; }
            set { this.CellHintControl.WaitingTime = value; }
        }

        public bool Cancel // 单元格取消悬浮显示
        {
            get { return this.cancel; }
            set { this.cancel = value; }
        }

        public Brush Background
        {
            get { return this.CellHintControl.Background; }
            set { this.CellHintControl.Background = value; }
        }

        public Brush BorderBrush
        {
            get { return this.CellHintControl.BorderBrush; }
            set { this.CellHintControl.BorderBrush = value; }
        }

        internal HintControl CellHintControl
        {
            get
            {
                return this.cellHintControl;
            }
        }
    }
}
