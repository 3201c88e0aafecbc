/*
 * Defines a grid column whose cells show the row's value as text in a label, followed by a "..."
 * button, and passes button clicks to whatever handler is assigned to buttonClick. The display
 * path and the editing path build the same horizontal panel, with the label added first. The
 * refresh override and the edit-initialisation override only rewrite that first item's text from
 * the row. PrepareCellForEdit returns false in every case.
 */
using System;
using Galbenia.Windows.Controls;
using System.Windows;
using Galbenia.Windows.Controls.Primitives;
using Galbenia.Windows.Common;
using System.Windows.Controls;

namespace Galbenia.Windows.Controls
{
    public class ButtonColumn : Column
    {
        /// <summary>
        /// Handler type for the column's button; it receives the clicked button as sender and gets
        /// no event arguments.
        /// </summary>
        public delegate void ButtonClick(object sender); 

        public int busyType;
        public string paramList;
        public System.Windows.HorizontalAlignment LabHAlign = HorizontalAlignment.Left;
        private ButtonClick _buttonClick;
        public ButtonClick buttonClick
        {
            get { return _buttonClick; }
            set { _buttonClick = value; } 
        }
        /// <summary>
        /// 正常显示模式下生成用于显示字符串数据的文本块
        /// </summary>
        protected override FrameworkElement GenerateElement(DataGridRow row, DataGridCell cell, object rowData)
        {
            HPanel buttonPanel = new HPanel(); 

            buttonPanel.HAlign = HorizontalAlignment.Right;

            Label lb = new Label();

            lb.HAlign = LabHAlign;

            // The label must stay the first item, because RefreshCellContent and
            // InitEditingElement cast Items[0] to Label.
            buttonPanel.Items.Add(lb);

            Button btn = new Button();

            btn.Text = "...";
   
            btn.HAlign = HorizontalAlignment.Right;

            // Every generated button shares this one handler, so a handler can tell cells apart
            // only by the sender it is given.
            btn.Click += button_Click; 

            InitLabelValue(lb, rowData);

            buttonPanel.Items.Add(btn);

            return buttonPanel;
        }

        protected internal override void RefreshCellContent(FrameworkElement element, object rowData, DataGridRow row, DataGridCell cell)
        {
            if (element == null) throw new ArgumentNullException("element");

            HPanel hpl = element as HPanel;

            if (hpl != null)
            {
                // The panel keeps its existing button; only the label text is updated for the new
                // row.
                InitLabelValue((Label)hpl.Items[0], rowData); 
            }
        }

        /// <summary>
        /// 编辑状态下生成的文本编辑框
        /// </summary>
        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object rowData)
        {
            HPanel buttonPanel = new HPanel();

            buttonPanel.HAlign = HorizontalAlignment.Right;

            Label lb = new Label();

            lb.HAlign = LabHAlign;

            buttonPanel.Items.Add(lb);

            Button btn = new Button();

            btn.Text = "...";

            btn.HAlign = HorizontalAlignment.Right;

            btn.Click += button_Click; 

            InitLabelValue(lb, rowData);

            buttonPanel.Items.Add(btn);

            return buttonPanel;
        }

        protected override void InitEditingElement(FrameworkElement element, object rowData)
        {
            if (element == null) throw new ArgumentNullException("element");

            // Elements that are not an HPanel are left unchanged.
            HPanel hpl = element as HPanel; 

            if (hpl != null)
            {
                InitLabelValue((Label)hpl.Items[0], rowData); 
            } 
        }

        private void button_Click(object sender,EventArgs e)
        {
            // Clicks are ignored while no handler is assigned, and the EventArgs are not passed
            // on.
            if (buttonClick != null)
                buttonClick(sender);  
        }

        protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            return false;
        }

        private void InitLabelValue(Label lb, object rowData)
        {
            // A null row and a null cell value both give an empty label instead of a null text.
            if (rowData == null)
            {
                lb.Text = "";
            }
            else
            {
                object myValue = DoGetCellValue(rowData);

                lb.Text = myValue == null ? "" : myValue.ToString();
            }
        }
    }
}
