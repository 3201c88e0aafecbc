using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Galbenia.Report.Elements;
using Galbenia.Report.Kernel;
using Galbenia.Report.UI;
using Galbenia.Windows.Controls;
using Control = System.Windows.Controls.Control;

namespace Galbenia.Report.Controls
{
    /// <summary>
    /// Designer toolbar with one button per report control the current report kind allows.
    /// A click puts the editor in add mode for that control; the button stays checked until the
    /// control is placed or add mode ends.
    /// </summary>
    public class ControlToolbar : Control
    {
        private Panel controlPanel;
        private List<ToolBarButton> controlButtons = new List<ToolBarButton>();

        private Design design;
        private ReportEditor reportEdit;

        public Design Design
        {
            get { return design; }
            set { design = value; }
        }

        public ReportEditor ReportEdit
        {
            get { return reportEdit; }
            set { reportEdit = value; }
        }

        public ControlToolbar()
        {
            DefaultStyleKey = typeof(ControlToolbar);
        }

        /// <summary>
        /// Also called by the design form after the report kind may have changed: the buttons are
        /// built again from the creators allowed for the current template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            controlPanel = GetTemplateChild("ControlPanel") as Panel;
            if (controlPanel == null) return;
            controlPanel.Children.Clear();
            controlButtons.Clear();
            foreach (ReportControlCreator creator in ReportControltFactory.Instance.EnableControlList)
            {
                ToolBarButton button = new ToolBarButton();
                button.Text = creator.Name;
                ReportControlCreator controlCreator = creator;
                button.Click += (sender, e) => AddControl(button, controlCreator);
                controlPanel.Children.Add(button);
                controlButtons.Add(button);
            }
        }

        /// <summary>
        /// A table asks for its rows and columns and is added on OK, so its button does not stay
        /// checked; other controls wait for a click on the editor.
        /// </summary>
        private void AddControl(ToolBarButton button, ReportControlCreator creator)
        {
            if (reportEdit.IsFormatPaint) reportEdit.FinishFormatPaint();
            if (reportEdit.IsAddControl) reportEdit.FinishAddControl();
            ReportControl reportControl = creator.CreateControl();
            if (reportControl == null) return;
            if (reportControl.ReportElement is TableElement)
            {
                AddTable((TableElement)reportControl.ReportElement);
                return;
            }
            reportEdit.AppendReportElement(reportControl.ReportElement);
            button.IsChecked = reportEdit.IsAddControl;
        }

        /// <summary>
        /// The editor holds one table only: with a table already there the new rows are appended
        /// to it, split into equal columns across its width; otherwise they make a new table
        /// across the page between the margins.
        /// </summary>
        private void AddTable(TableElement tableElement)
        {
            TableRowColumn tableRowColumn = new TableRowColumn();
            tableRowColumn.Ok += (sender, e) =>
            {
                PageSettings pageSettings = Engine.Instance.Template.PageSettings;
                TableControl table = reportEdit.TableControl;
                double width = table != null ? table.ReportElement.Width : pageSettings.RealPageWidth - pageSettings.MarginLeft - pageSettings.MarginRight;
                int rows = Convert.ToInt32(tableRowColumn.txtTableRows.Text);
                int columns = Convert.ToInt32(tableRowColumn.txtTableColumns.Text);
                for (int i = 0; i < rows; i++)
                {
                    Row row = new Row();
                    for (int j = 0; j < columns; j++)
                    {
                        row.Cells.Add(new Cell() { OrigWidth = width / columns });
                    }
                    tableElement.Rows.Add(row);
                }
                if (table != null) reportEdit.AddTableRows(tableElement);
                else reportEdit.AppendReportElement(tableElement);
            };
            tableRowColumn.ShowModal();
        }

        /// <summary>
        /// 添加控件结束后取消按钮的选中
        /// </summary>
        public void AfterAddControl()
        {
            foreach (ToolBarButton button in controlButtons)
            {
                button.IsChecked = false;
            }
        }
    }
}
