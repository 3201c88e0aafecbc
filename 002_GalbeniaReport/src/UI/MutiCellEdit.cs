using Galbenia.Report.Controls;
using Galbenia.Report.Elements;

namespace Galbenia.Report.UI
{
    /// <summary>
    /// 单元格集属性：以第一个选中的单元格为样本打开单元格属性，提交后样本的格式（不含文本）复制到其它选中的单元格。
    /// </summary>
    public class MutiCellEdit : CellEdit
    {
        private TableControl control;
        private ReportEditor reportEditor;
        private bool isCopying;

        internal MutiCellEdit(TableControl control, ReportEditor reportEditor)
            : base(control.SelectedCells[0], control, reportEditor)
        {
            this.control = control;
            this.reportEditor = reportEditor;
            reportEditor.ContentChange += ReportEditor_ContentChange;
            this.Closed += (sender, e) => reportEditor.ContentChange -= ReportEditor_ContentChange;
        }

        /// <summary>
        /// CellEdit raises the editor's ContentChange once it has committed the sample cell. The
        /// copy is raised again as its own change, so the undo step holds every selected cell.
        /// </summary>
        private void ReportEditor_ContentChange(object sender, ContentChangeEventArgs e)
        {
            if (isCopying) return;
            isCopying = true;
            try
            {
                Cell sample = control.SelectedCells[0];
                for (int i = 1; i < control.SelectedCells.Count; i++)
                {
                    control.SelectedCells[i].CopyProperty(sample, false);
                }
                control.RenderControl();
                reportEditor.RaiseContentChange();
            }
            finally
            {
                isCopying = false;
            }
        }
    }
}
