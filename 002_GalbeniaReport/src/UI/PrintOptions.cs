/*
 * Runs a dialog from which the user designs, previews, prints or exports the current report,
 * exits, or picks a saved template style. Each button or shortcut records a CommandKind and closes
 * through DoOk; the Ok handler then passes that kind to DoExecute, which switches pages or calls
 * the engine. Export instead runs DoExecute at once and leaves the dialog open. Picking a style
 * copies its pages and settings into the engine template and saves the choice to the file store.
 */
using Galbenia.Windows.Controls;
using Galbenia.Report.Kernel;
using System;
using Galbenia.Report.Common;
using Galbenia.Windows.Controls;

using Galbenia.Report.Elements;

using Galbenia.Report.Elements;
namespace Galbenia.Report.UI
{
    public partial class PrintOptions : Form
    {
        /// <summary>
        /// None has no case in DoExecute, so it runs nothing.
        /// </summary>
        private enum CommandKind
        {
            Design, 
            Preview, 
            Print, 
            Export, 
            Exit, 
            None
        }

        /// <summary>
        /// Built when the form is constructed, so Engine.Instance.TemplateName must already be set
        /// by then.
        /// </summary>
        private FileTemplateStore fileTemplateStore = new FileTemplateStore(Engine.Instance.TemplateName);

        /// <summary>
        /// Starts as Design, the enum's zero value, until a handler assigns it.
        /// </summary>
        private CommandKind commandKind;
        public PrintOptions()
            : base()
        {
            InitializeComponent();
        }

        public override void Initialize()
        {
            base.Initialize();
            LoadStyleNames();
            // Ok and Closing both run DoExecute, and the Closing handler always sets Exit first,
            // so closing the dialog by any route but OK (which raises no Closing) runs the exit query.
            Ok += delegate(object sender, System.ComponentModel.CancelEventArgs e)
            {
                DoExecute();
            }
            ;
            Closing += delegate(object sender, System.ComponentModel.CancelEventArgs e)
            {
                commandKind = CommandKind.Exit;
                DoExecute();
            }
            ;
            SetButtonEanbled();
        }

        private void SetButtonEanbled()
        {
            // Only export and print are gated here; the F7 shortcut re-reads btnPrint.IsEnabled,
            // so it follows this setting.
            this.btnExport.IsEnabled = Engine.Instance.AllowExport;
            this.btnPrint.IsEnabled = Engine.Instance.AllowPrint;
        }

        private void DoExecute()
        {
            switch (commandKind)
            {
                case CommandKind.Design:
                    PageManager.RefreshPage("UI/Design.xaml");
                    break;
                case CommandKind.Preview:
                    PageManager.RefreshPage("UI/Preview.xaml");
                    break;
                case CommandKind.Print:
                    Engine.Instance.Print();
                    break;
                case CommandKind.Export:
                    Engine.Instance.ExportDataForUser();
                    break;
                case CommandKind.Exit:
                    Engine.Instance.QueryClose(false);
                    break;
            }
        }

        private void LoadStyleNames()
        {
            this.ddeStyles.Items.Clear();
            System.Collections.Generic.List<string> src = new System.Collections.Generic.List<string>();
            // Names are added in the store's style order, so a dropdown index is a style index,
            // which ddeStyles_Change and LoadStyle rely on.
            foreach (TemplateStyleInfo styleInfo in this.fileTemplateStore.TemplateInfo.Styles)
            {
                src.Add(styleInfo.StyleDisplayName);
            }
            this.ddeStyles.DataSource = src;
            this.ddeStyles.SelectedIndex = this.fileTemplateStore.TemplateInfo.CurrentStyleIndex;
        }

        private void LoadStyle(int styleIndex)
        {
            Elements.Report report = new Elements.Report();
            report.PageSettings = Engine.Instance.Template.PageSettings;
            report.CurrentPageIndex = Engine.Instance.Template.CurrentPageIndex;
            foreach (Page page in Engine.Instance.Template.Pages)
            {
                report.Pages.Add(page);
            }
            report = this.fileTemplateStore.GetStyle(styleIndex);
            LoadStyle(report);
        }

        private void LoadStyle(Elements.Report report)
        {
            // The current page and detail table indexes are saved before the pages are cleared and
            // restored afterwards, so switching style keeps the user's position.
            int currentPageIndex = Engine.Instance.Template.CurrentPageIndex;
            int detailTableIndex = Engine.Instance.Dataset.DetailTableIndex;
            Engine.Instance.Template.Pages.Clear();
            Engine.Instance.Template.PageSettings = report.PageSettings;
            for (int i = 0; i < report.Pages.Count; i++)
            {
                Page page = report.Pages[i];
                // Each page is resized to the style's real page size before it joins the template.
                page.Height = report.PageSettings.RealPageHeight;
                page.Width = report.PageSettings.RealPageWidth;
                Engine.Instance.Template.Pages.Add(page);
            }
            Engine.Instance.Template.CurrentPageIndex = currentPageIndex;
            // With only the master table, the DetailTableIndex setter would throw even for 0, so
            // the saved index is restored only when a detail table exists.
            if (Engine.Instance.Dataset.DataSet.Tables.Count > 1)
            {
                Engine.Instance.Dataset.DetailTableIndex = detailTableIndex;
            }
            // Expression fields are replaced only when AllowLoadReportStyle is true; otherwise the
            // template keeps its current ones.
            if (Engine.Instance.AllowLoadReportStyle) Engine.Instance.Template.ExpressionFields = report.ExpressionFields;
            Engine.Instance.Template.ReportKind = report.ReportKind;
        }

        private void ddeStyles_Change(object sender, System.EventArgs e)
        {
            // The index is stored before loading and the store is saved afterwards, so the saved
            // template remembers the chosen style.
            this.fileTemplateStore.TemplateInfo.CurrentStyleIndex = this.ddeStyles.SelectedIndex;
            LoadStyle(this.ddeStyles.SelectedIndex);
            this.fileTemplateStore.SaveTemplate();
        }

        private void DoPrint(object sender, System.EventArgs e)
        {
            Engine.Instance.ExecuteCommand = Elements.ExecuteCommand.Print;
            commandKind = CommandKind.Print;
            DoOk();
        }

        private void DoDesign(object sender, System.EventArgs e)
        {
            Engine.Instance.ExecuteCommand = Elements.ExecuteCommand.Design;

            // Other print handling runs first; when it reports that it executed, no command is
            // recorded and the dialog stays open.
            Engine.Instance.OtherPrintExecute();

            if (!Engine.Instance.OtherPrintIsExecuted)
            {
                commandKind = CommandKind.Design;
                DoOk();
            }
        }

        private void DoPreview(object sender, System.EventArgs e)
        {
            Engine.Instance.ExecuteCommand = Elements.ExecuteCommand.Preview;

            Engine.Instance.OtherPrintExecute();

            if (!Engine.Instance.OtherPrintIsExecuted)
            {
                commandKind = CommandKind.Preview;
                DoOk();
            }
        }

        private void DoExportData(object sender, System.EventArgs e)
        {
            commandKind = CommandKind.Export;
            DoExecute();
        }

        private void DoExit(object sender, System.EventArgs e)
        {
            commandKind = CommandKind.Exit;
            DoOk();
        }

        private void Form_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                // F7, F8 and F9 act only while the matching button is enabled; they record the
                // command and close without calling OtherPrintExecute.
                case System.Windows.Input.Key.Escape:
                    commandKind = CommandKind.Exit;
                    DoOk();
                    break;

                case System.Windows.Input.Key.F7:
                    if (this.btnPrint.IsEnabled)
                    {
                        commandKind = CommandKind.Print;
                        DoOk();
                    }
                    break;

                case System.Windows.Input.Key.F8:
                    if (this.btnPreview.IsEnabled)
                    {
                        commandKind = CommandKind.Preview;
                        DoOk();
                    }
                    break;

                case System.Windows.Input.Key.F9:
                    if (this.btnDesign.IsEnabled)
                    {
                        commandKind = CommandKind.Design;
                        DoOk();
                    }
                    break;

                default:
                    // Any other key clears a previously recorded command, so a later Ok runs
                    // nothing.
                    commandKind = CommandKind.None;
                    break;
            }
        }

    }
}
