/*
 * Bundles a ReportEditor with its Controls and SelectedControls collections. The collection
 * references are read once, in the constructor, so if the editor later swaps in different
 * collection objects, this context still returns the old ones.
 */
using Galbenia.Report.Controls;

namespace Galbenia.Report.Controls
{
    public class ReportEditorContex
    {
        ReportControlCollection selectControls;
        ReportControlCollection controls;
        ReportEditor reportEditor;

        public ReportEditorContex(ReportEditor reportEditor)
        {
            this.reportEditor = reportEditor;
            this.controls = reportEditor.Controls;
            this.selectControls = reportEditor.SelectedControls;
        }

        public ReportEditor ReportEditor
        {
            get
            {
                return reportEditor;
            }
        }

        public ReportControlCollection Controls
        {
            get
            {
                return controls;
            }
        }

        public ReportControlCollection SelectControls
        {
            get
            {
                return selectControls;
            }

        }
    }
}
