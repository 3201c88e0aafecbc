/*
 * Handles the main window of the report designer: every menu command, the opening command passed
 * in the page parameters, and the switch between the design and preview pages. Nearly all state
 * lives on the shared Kernel.Engine.Instance singleton, whose Template, Dataset and flags are read
 * and changed here and then picked up by the design and preview forms. The design and preview
 * forms are found by name among the open MDI forms on each access rather than being cached. Many
 * handlers open a modal dialog and do their real work in its Ok handler. Changes that affect
 * rendering set IsNeedReRender, which DoPageSelecting consumes when the preview page is next
 * selected.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;

using Galbenia;
using Galbenia.Report;
using Galbenia.Common;
using Galbenia.Data;
using Galbenia.Report.Common.Expression;
using Galbenia.Report.Controls;
using Galbenia.Report.Controls.Internal;
using Galbenia.Report.Elements;
using Galbenia.Report.Kernel;
using Galbenia.Report.Themes;
using Galbenia.Serialization.Xml;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Gaml;
using MessageBox = Galbenia.Windows.Common.MessageBox;

namespace Galbenia.Report
{
    /// <summary>
    /// Menu and page-switch actions for MainForm; it keeps no state of its own beyond the form, and
    /// every handler works on the engine singleton and the open design or preview forms.
    /// </summary>
    public class MainAction : PageAction<MainForm>
    {
        private static DateTime minVersionDateTime = new DateTime(2000, 01, 01, 0, 0, 0);

        public MainAction(MainForm form)
            : base(form)
        {
        }

        public MainAction()
        {
        }

        /// <summary>
        /// Builds the main form from the Main.gaml markup rather than constructing it in code.
        /// </summary>
        protected override MainForm CreateForm()
        {
            return GamlReader.LoadForm<MainForm>("Main.gaml");
        }

        /// <summary>
        /// Chooses the first page or action from the "Command" page parameter, after hiding the
        /// zoom track bar, which only the preview page uses. A null or unknown command opens
        /// nothing. Print, PrintWithoutDialog and Execute are queued through the dispatcher so they
        /// run after Initialize returns and the form is up. OtherPrintExecute, by contrast, runs at
        /// once and synchronously.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            this.Form.trackBar.IsVisible = false;
            string value = base.PageParams.GetValue<string>("Command");
            if (value == "Design")
            {
                base.Form.mdiPanel.ShowPage = "UI/Design.xaml";
            }
            else if (value == "Preview")
            {
                base.Form.mdiPanel.ShowPage = "UI/Preview.xaml";
            }
            else if (value == "Print")
            {
                Form.Dispatcher.BeginInvoke(Kernel.Engine.Instance.Print);
            }
            else if (value == "PrintWithoutDialog")
            {
                Form.Dispatcher.BeginInvoke(Kernel.Engine.Instance.PrintWithoutDialog);
            }
            else if (value == "Execute")
            {
                Form.Dispatcher.BeginInvoke(Kernel.Engine.Instance.Execute);
            }
            else if (value == "OtherPrintExecute")
            {
                Kernel.Engine.Instance.OtherPrintExecute();
            }
        }

        #region 自定义公式
        /// <summary>
        /// Opens the custom expression dialog modally. It reads DesignForm first, so it needs the
        /// design page to be open.
        /// </summary>
        internal void DoExpression(object sender, EventArgs e)
        {
            if (DesignForm == null) return;
            UI.CustomExpressionAction action = new UI.CustomExpressionAction();
            action.ExecuteModal();
        }
        #endregion

        #region 设计视图,配置
        /// <summary>
        /// Opens the design options dialog for the current editor. When that dialog is accepted,
        /// the "show gridding" menu check is synced with the editor's IsShowTableLines, so the menu
        /// reflects what was chosen there.
        /// </summary>
        internal void DoDesignSelector(object sender, EventArgs e)
        {
            if (DesignForm == null) return;
            PageSettings pageSettings = Kernel.Engine.Instance.Template.PageSettings;
            UI.DesignSelecte designSelect = new UI.DesignSelecte(DesignForm.TestReportEditor);
            designSelect.Ok += (sender1, e1) =>
            {
                Form.muShowGridding.IsChecked = DesignForm.TestReportEditor.IsShowTableLines;
            };
            designSelect.ShowModal();
        }
        #endregion

        #region 样式配置
        /// <summary>
        /// Opens the report property dialog with the template and the detail fields of the dataset.
        /// The Ok handler copies the POS printer choice into the page settings. It shows the POS
        /// and barcode menus only when the matching box is checked and the dataset has more than
        /// one table; with a single table both menus stay hidden whatever is checked. It then
        /// refreshes an active preview.
        /// </summary>
        internal void DoReportProperty(object sender, EventArgs e)
        {
            UI.ReportProperty reportProperty = new UI.ReportProperty(Kernel.Engine.Instance.Template, Kernel.Engine.Instance.Dataset.GetDetailFields());
            reportProperty.ShowModal();

            reportProperty.Ok += (sender1, e1) =>
            {
                Kernel.Engine.Instance.Template.PageSettings.UsePosPrint = reportProperty.chkUsePosPrinter.IsChecked;
                Form.muPosSet.IsVisible = reportProperty.chkUsePosPrinter.IsChecked && Kernel.Engine.Instance.Dataset.DataSet.Tables.Count > 1;
                Form.BarcodePrintSet.IsVisible = reportProperty.chkUseBarcodePrinter.IsChecked && Kernel.Engine.Instance.Dataset.DataSet.Tables.Count > 1;
                ReLoadPreview();
            };
        }


        /// <summary>
        /// 页面属性
        /// </summary>
        internal void DoPageProperty(object sender, EventArgs e)
        {
            // DesignForm throws an AbortException when the design page is not open, so this guard
            // covers only the case where the named form is not a UI.Design.
            if (DesignForm == null) return;
            UI.PageProperty pageProperty = new UI.PageProperty();
            pageProperty.ShowModal();
        }

        /// <summary>
        /// Saving goes through the design form, so the design page must be open.
        /// </summary>
        internal void DoSaveTemplate(object sender, EventArgs e)
        {
            if (DesignForm == null) return;
            DesignForm.SaveReportTemplate();
        }

        internal void DoSaveStyleAs(object sender, EventArgs e)
        {
            if (DesignForm == null) return;
            DesignForm.SaveStyleAs();
        }

        internal void DoManageStyles(object sender, EventArgs e)
        {
            if (DesignForm == null) return;
            DesignForm.ManageStyles();
        }

        /// <summary>
        /// Toggles the report header band through the menu item's check state, then refreshes an
        /// active preview so the change shows there.
        /// </summary>
        internal void DoShowReportHeader(object sender, EventArgs e)
        {
            if (DesignForm == null) return;
            MenuItem item = sender as MenuItem;
            DoShowReportArea(item, BandKind.ReportHeader);
            ReLoadPreview();
        }

        /// <summary>
        /// Reports whether any control other than a table starts strictly inside the band's
        /// vertical span; only each control's top edge is tested. For example, a band at Y=100 with
        /// Height=50 gives toY=150. A control at Y=120 returns true, while one at exactly Y=100 or
        /// Y=150 does not count. Table controls are always skipped.
        /// </summary>
        private bool CheckReportControlInBand(BandKind bandKind)
        {
            BandCollection bands = Kernel.Engine.Instance.Template.CurrentPage.Bands;
            double Y = bands[bandKind].Y;
            double toY = Y + bands[bandKind].Height;
            foreach (ReportControl userControl in DesignForm.TestReportEditor.Controls)
            {
                if (userControl is TableControl) continue;
                double controlY = userControl.ReportElement.Y;
                double controlH = userControl.ReportElement.Height;
                if ((controlY < toY && controlY > Y))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same as the header toggle, applied to the report footer band.
        /// </summary>
        internal void DoShowReportFooter(object sender, EventArgs e)
        {
            if (DesignForm == null) return;
            MenuItem item = sender as MenuItem;
            DoShowReportArea(item, BandKind.ReportFooter);
            ReLoadPreview();
        }

        /// <summary>
        /// Flips the menu check and the editor's table-line display together; comparing with true
        /// treats a null check state as unchecked.
        /// </summary>
        internal void DoShowTableLine(object sender, EventArgs e)
        {
            if (DesignForm == null) return;
            MenuItem item = sender as MenuItem;
            bool isChecked = item.IsChecked == true;
            item.IsChecked = !isChecked;
            DesignForm.TestReportEditor.IsShowTableLines = !isChecked;
        }

        /// <summary>
        /// Shared toggle for the header and footer bands. Voucher and label templates refuse the
        /// action with an AbortException. For detail split-column reports, a band that is currently
        /// shown (checked) cannot be hidden while a non-table control lies inside it. The menu
        /// check and the editor's area visibility are flipped together, so they stay in step.
        /// </summary>
        private void DoShowReportArea(MenuItem item, BandKind type)
        {
            if (Kernel.Engine.Instance.Template.ReportKind == ReportKind.AcountReport
                || Kernel.Engine.Instance.Template.ReportKind == ReportKind.LabelReport)
                throw new AbortException("标签样式和凭证样式不能操作此功能!");
            // isChecked is the state before the click; hiding is the case where it is true.
            bool isChecked = item.IsChecked == true;
            if (Kernel.Engine.Instance.Template.ReportKind == ReportKind.DetailSpliteColumnReport && isChecked)
            {
                string bandType = "报表头";
                if (type == BandKind.ReportFooter)
                    bandType = "报表尾";
                if (CheckReportControlInBand(type))
                    throw new AbortException(bandType + "存在非表格控件,不能取消!");
            }

            item.IsChecked = !isChecked;
            DesignForm.TestReportEditor.IsShowArea(!isChecked, type);
        }

        /// <summary>
        /// Opens the template download dialog rooted at the engine's site path.
        /// </summary>
        internal void DoDownloadTemplate(object sender, EventArgs e)
        {
            UI.DownLoadTemplate downloadTemp = new UI.DownLoadTemplate(Kernel.Engine.Instance.SitePath);
            downloadTemp.ShowModal();
        }

        /// <summary>
        /// Imports a .rpt or .rwx template file as the style of the current report. The checks run
        /// in order, and the first failing one shows a message and stops: page count must match; a
        /// differing report kind must be allowed for the current table count; with a single table
        /// the import may hold no chart; master-detail setting must match. Only then is the style
        /// loaded and four template flags copied over. Any exception, including one thrown by
        /// GetReportName, ends in the generic load-failure message.
        /// </summary>
        internal void DoLoadTemplate(object sender, EventArgs e)
        {
            OpenFileDialog OpenFileDialog = new OpenFileDialog();
            OpenFileDialog.Filter = "( *.rpt,*.rwx) | *.rpt;*.rwx";
            if (OpenFileDialog.ShowDialog() == true)
            {
                #region
                try
                {
                    string templateContent = string.Empty;
                    bool isRWX = false;
                    // The extension test is lower-cased, so ".RWX" also takes the conversion path.
                    // An .rwx file is converted to template text and the first result is used;
                    // .rpt files are read as text directly.
                    if (OpenFileDialog.FullName.ToLower().EndsWith(".rwx"))
                    {
                        isRWX = true;
                        templateContent = ReportService.Instance.ConvertTemplate(OpenFileDialog.FullName, "")[0];
                    }
                    else
                        templateContent = ReportService.Instance.LoadTextFile(OpenFileDialog.FullName);
                    Galbenia.Report.Elements.Report reportTemp = new XmlSerializer().Deserialize<Galbenia.Report.Elements.Report>(templateContent);

                    // Converted .rwx templates have their expression fields pointed at the first
                    // detail table. Any failure there, such as a dataset with no detail table, is
                    // swallowed so the import can go on.
                    if (isRWX)
                    {
                        try
                        {
                            foreach (ExpressionField ef in reportTemp.ExpressionFields)
                            {
                                ef.TableName = Kernel.Engine.Instance.Dataset.GetDetailTable(0).TableName;
                            }
                        }
                        catch { }
                    }
                    if (Kernel.Engine.Instance.Template.Pages.Count != reportTemp.Pages.Count)
                    {
                        MessageBox.Show("导入模板和页面要求的模板类型不同，导入失败！");
                        return;
                    }

                    StringBuilder warnValue = new StringBuilder();
                    if (reportTemp.ReportKind != Kernel.Engine.Instance.Template.ReportKind)
                    {
                        if (!CheckCanLoad(reportTemp.ReportKind))
                        {
                            MessageBox.Show(string.Format("当前不支持导入{0}类型样式，请确认后再导入!", GetReportName(reportTemp.ReportKind)));
                            return;
                        }
                    }
                    // Charts are rejected only when the current dataset has exactly one table.
                    if (Kernel.Engine.Instance.Dataset.DataSet.Tables.Count == 1)
                    {
                        bool isHasChart = false;
                        foreach (Page page in reportTemp.Pages)
                        {
                            foreach (ReportElement ele in page.Elements)
                            {
                                if (ele is ChartElement)
                                    isHasChart = true;
                            }
                        }

                        if (isHasChart)
                        {
                            MessageBox.Show(string.Format("导入的报表样式中包含图表控件，而当前报表数据源不支持图表控件!"));
                            return;
                        }
                    }

                    // The imported template's master-detail flag must equal the current dataset's.
                    // The message tells which side is master-detail, chosen by the imported
                    // template's flag.
                    if (!Kernel.Engine.Instance.Dataset.IsAssociateDataSet.Equals(reportTemp.IsAssociateDataSet))
                    {
                        string warm = "导入的报表数据源是主从关系与当前报表数据源类型不一致,不允许导入!";
                        if (!reportTemp.IsAssociateDataSet)
                            warm = "导入的报表数据源不是主从关系与当前报表数据源类型不一致,不允许导入!";
                        MessageBox.Show(warm);
                        return;
                    }

                    // The current template takes these settings only after all checks have passed,
                    // so a rejected import leaves it untouched.
                    DesignForm.LoadStyle(reportTemp);
                    Kernel.Engine.Instance.Template.IsOverPrint = reportTemp.IsOverPrint;
                    Kernel.Engine.Instance.Template.IsAssociateDataSet = reportTemp.IsAssociateDataSet;
                    Kernel.Engine.Instance.Template.PageSettings.IsShowHeaderInPage = reportTemp.PageSettings.IsShowHeaderInPage;
                    Kernel.Engine.Instance.Template.PageSettings.IsShowTotalInPage = reportTemp.PageSettings.IsShowTotalInPage;
                }
                catch (Exception)
                {
                    MessageBox.Show("导入文件不能被加载成功！");
                }
                #endregion
            }
        }

        /// <summary>
        /// Decides whether a template of another kind may be imported, based on the current
        /// dataset's table count. With 1 table it allows standard, overprint and detail
        /// split-column. With 2 it allows voucher, label, standard and overprint. With more than 2
        /// it allows standard and separate-for-page. For example, a label template is accepted with
        /// 2 tables but refused with 1. A dataset with no tables accepts no kind.
        /// </summary>
        private bool CheckCanLoad(ReportKind reportKind)
        {
            IList<int> oneTables = new List<int>();
            oneTables.Add((int)ReportKind.StandardReport);
            oneTables.Add((int)ReportKind.OverprintReport);
            oneTables.Add((int)ReportKind.DetailSpliteColumnReport);

            IList<int> twoTables = new List<int>();
            twoTables.Add((int)ReportKind.AcountReport);
            twoTables.Add((int)ReportKind.LabelReport);
            twoTables.Add((int)ReportKind.StandardReport);
            twoTables.Add((int)ReportKind.OverprintReport);

            IList<int> threeTables = new List<int>();
            threeTables.Add((int)ReportKind.StandardReport);
            threeTables.Add((int)ReportKind.SeparateForPageReport);

            if (Kernel.Engine.Instance.Dataset.DataSet.Tables.Count == 1 && oneTables.Contains((int)reportKind))
                return true;
            else if (Kernel.Engine.Instance.Dataset.DataSet.Tables.Count == 2 && twoTables.Contains((int)reportKind))
                return true;
            else if (Kernel.Engine.Instance.Dataset.DataSet.Tables.Count > 2 && threeTables.Contains((int)reportKind))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Maps a report kind to the display name used in import messages. Only five kinds are
        /// handled; any other kind, such as separate-for-page, throws.
        /// </summary>
        private string GetReportName(ReportKind reportType)
        {
            string templateTypeName = "";
            switch (reportType)
            {
                case ReportKind.AcountReport:
                    templateTypeName = "凭证报表";
                    break;
                case ReportKind.DetailSpliteColumnReport:
                    templateTypeName = "明细分栏报表";
                    break;
                case ReportKind.LabelReport:
                    templateTypeName = "标签报表";
                    break;
                case ReportKind.StandardReport:
                    templateTypeName = "标准报表";
                    break;
                case ReportKind.OverprintReport:
                    templateTypeName = "套打报表";
                    break;
                default:
                    throw new Exception(string.Format("位置的报表类型", ""));
            }
            return templateTypeName;
        }

        /// <summary>
        /// Exports the current template as an .rpt file. The page background image is written
        /// first, beside the chosen file, and then the template is serialized to XML. A failure
        /// whose message contains "Cannot create file" is shown as a path-not-found message; any
        /// other failure shows its own message.
        /// </summary>
        internal void DoExportTemplate(object sender, EventArgs e)
        {
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.Filter = "rpt Files | *.rpt";
            fileDialog.DefaultExt = "rpt";
            if (fileDialog.ShowDialog() == true)
            {
                try
                {
                    ExportBackImage(fileDialog.FullName);
                    ReportService.Instance.SaveTextFile(fileDialog.FullName, new XmlSerializer().Serialize(Kernel.Engine.Instance.Template));
                }
                catch (Exception ex)
                {
                    if (ex.Message.IndexOf("Cannot create file") != -1)
                        MessageBox.Show("系统找不到指定的路径");
                    else
                        MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Copies the current page's background image, read from the "rwx" folder, into the folder
        /// of the exported file under the same file name. The folder is rebuilt by splitting on
        /// backslashes and dropping the last part. For example, "D:\out\a.rpt" gives "D:\out\" plus
        /// the background name. When there is no background, nothing is written.
        /// </summary>
        private void ExportBackImage(string saveFileFullName)
        {
            if (!string.IsNullOrEmpty(Kernel.Engine.Instance.Template.CurrentPage.Background))
            {
                byte[] fileBytes = ReportService.Instance.LoadBinaryFile(@"rwx\" + Kernel.Engine.Instance.Template.CurrentPage.Background);
                string[] fsArray = saveFileFullName.Split('\\');
                StringBuilder localPath = new StringBuilder();
                for (int i = 0; i < fsArray.Length - 1; i++)
                {
                    localPath.AppendFormat("{0}\\", fsArray[i]);
                }
                // If the path held no backslash, localPath stays empty and the background name is
                // not appended.
                if (localPath.Length > 0)
                    localPath.Append(Kernel.Engine.Instance.Template.CurrentPage.Background);
                if (fileBytes != null)
                    ReportService.Instance.SaveBinaryFile(localPath.ToString(), fileBytes);
            }
        }
        /// <summary>
        /// Finds the open design page by its form name "TestDesign" on every access. It throws an
        /// AbortException, which asks the user to open the design page, rather than returning null
        /// when none is open.
        /// </summary>
        internal UI.Design DesignForm
        {
            get
            {
                foreach (Form form in PageManager.MDIForms)
                {
                    if (form.Name.Equals("TestDesign"))
                    {
                        return form as UI.Design;
                    }
                }
                throw new AbortException("请先打开设计页面!");
            }
        }

        /// <summary>
        /// Finds the open preview page by its form name "preview" on every access, and returns null
        /// when it is not open.
        /// </summary>
        internal UI.Preview PreviewForm
        {
            get
            {
                foreach (Form form in PageManager.MDIForms)
                {
                    if (form.Name.Equals("preview"))
                    {
                        return form as UI.Preview;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Switches to the design page. When a preview is open, the user must first agree to close
        /// it; declining leaves both pages as they are.
        /// </summary>
        internal void DoDesign(object sender, EventArgs e)
        {
            if (PreviewForm == null)
            {
                PageManager.RefreshPage("UI/Design.xaml");
                return;
            }

            string searchInfo = "请先关闭当前预览页面，您确定要关闭吗?";
            MessageBox.Confirm(searchInfo, (close) =>
            {
                if (close)
                {
                    this.PreviewForm.Close();
                    PageManager.RefreshPage("UI/Design.xaml");
                }
            });
        }

        /// <summary>
        /// Sets the engine for preview rather than facade design and runs OtherPrintExecute first.
        /// The preview page is opened only when that call reports it did not handle the output
        /// itself.
        /// </summary>
        internal void DoPreview(object sender, EventArgs e)
        {
            Kernel.Engine.Instance.IsFacadeDesign = false;
            Kernel.Engine.Instance.ExecuteCommand = ExecuteCommand.Preview;
            Kernel.Engine.Instance.OtherPrintExecute();
            if (!Kernel.Engine.Instance.OtherPrintIsExecuted)
                PageManager.RefreshPage("UI/Preview.xaml");
        }

        /// <summary>
        /// Prints, then hides the POS and barcode setting menus if the template does not use those
        /// printers. The menus are only hidden here, never shown.
        /// </summary>
        internal void DoPrint(object sender, EventArgs e)
        {
            Kernel.Engine.Instance.ExecuteCommand = ExecuteCommand.Print;
            Kernel.Engine.Instance.Print();
            if (!Kernel.Engine.Instance.Template.PageSettings.UsePosPrint)
                Form.muPosSet.IsVisible = false;

            if (!Kernel.Engine.Instance.Template.PageSettings.UseBarcodePrint)
                Form.BarcodePrintSet.IsVisible = false;
        }

        /// <summary>
        /// Keeps the PageSettings object held before the dialog opens. On Ok it is compared with
        /// whatever Template.PageSettings holds afterwards; the design editor is rebuilt only if
        /// the size, margins or orientation differ. A re-render of the preview is requested in
        /// either case.
        /// </summary>
        internal void DoPageSetting(object sender, EventArgs e)
        {
            PageSettings oldPageSetting = Kernel.Engine.Instance.Template.PageSettings;
            Galbenia.Report.UI.PageOptions pageOptions = new Galbenia.Report.UI.PageOptions();
            pageOptions.ShowModal();
            pageOptions.Ok += (sender1, e1) =>
            {
                if (CheckPageSettingChange(oldPageSetting))
                    DesignForm.ReLoadReportEditor(PreviewForm, true);
                Kernel.Engine.Instance.IsNeedReRender = true;
            };
        }

        /// <summary>
        /// Returns true when any of the seven compared values differs, and false when page width,
        /// height, all four margins and orientation are all equal.
        /// </summary>
        private bool CheckPageSettingChange(PageSettings oldPageSetting)
        {
            PageSettings nowPageSetting = Kernel.Engine.Instance.Template.PageSettings;
            if (oldPageSetting.PageWidth.Equals(nowPageSetting.PageWidth) &&
                oldPageSetting.PageHeight.Equals(nowPageSetting.PageHeight) &&
                oldPageSetting.MarginBottom.Equals(nowPageSetting.MarginBottom) &&
                oldPageSetting.MarginLeft.Equals(nowPageSetting.MarginLeft) &&
                oldPageSetting.MarginRight.Equals(nowPageSetting.MarginRight) &&
                oldPageSetting.MarginTop.Equals(nowPageSetting.MarginTop) &&
                oldPageSetting.PageOrientation.Equals(nowPageSetting.PageOrientation))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Delegates the user's data export wholly to the engine.
        /// </summary>
        internal void DoExportData(object sender, EventArgs e)
        {
            Kernel.Engine.Instance.ExportDataForUser();
        }

        /// <summary>
        /// Runs on every page switch. It first restores the menus and hides the track bar, then,
        /// for the preview page, hides the File, Style and View menus and shows the zoom track bar.
        /// The preview form is refreshed only when an earlier action set IsNeedReRender, and the
        /// flag is then cleared, so one pending change triggers one refresh.
        /// </summary>
        internal void DoPageSelecting(object sender, PageSelectingEventArgs e)
        {
            SetMainMenu(true);
            Form.trackBar.IsVisible = false;
            if (e.SelectingForm is UI.Preview)
            {
                SetMainMenu(false);
                Form.trackBar.IsVisible = true;
                if (Kernel.Engine.Instance.IsNeedReRender)
                {
                    PageManager.RefreshForm(e.SelectingForm);
                    Kernel.Engine.Instance.IsNeedReRender = false;
                }
            }
        }

        /// <summary>
        /// Shows or hides the File, Style and View menus. When showing them, it also reapplies the
        /// print and export limits, since SetDisabledMenu enables every child item.
        /// </summary>
        private void SetMainMenu(bool isEnabled)
        {
            SetDisabledMenu(Form.muFile, isEnabled);
            SetDisabledMenu(Form.muStyle, isEnabled);
            SetDisabledMenu(Form.muView, isEnabled);
            if (isEnabled)
            {
                SetPrintExportMenuIsEnable();
            }
        }

        /// <summary>
        /// Hiding only changes the menu's visibility. Showing also enables each child item, which
        /// assumes every entry in Items is a MenuItem.
        /// </summary>
        private void SetDisabledMenu(MenuItem menu, bool isEnabled)
        {
            menu.IsVisible = isEnabled;
            if (!isEnabled)
                return;
            foreach (object item in menu.Items)
            {
                MenuItem itemTemp = item as MenuItem;
                itemTemp.IsEnabled = isEnabled;
            }
        }

        /// <summary>
        /// Each menu is enabled unless the engine's limit flag compares equal to false.
        /// </summary>
        private void SetPrintExportMenuIsEnable()
        {
            Form.menuPrint.IsEnabled = Kernel.Engine.Instance.HasPrintLimit != false;
            Form.menuExportData.IsEnabled = Kernel.Engine.Instance.HasExportLimit != false;
        }

        /// <summary>
        /// Starts a new style. The user is not asked to save when the template is unedited, or when
        /// base-style saving is not allowed and the base style (index 0) is current. Otherwise the
        /// user is asked whether to save first, and the new style is started whatever the answer.
        /// </summary>
        internal void DoNewStyles(object sender, EventArgs e)
        {
            if (!Kernel.Engine.Instance.Template.HasEdited)
            {
                CreateNewStyles();
            }
            else if (!Kernel.Engine.Instance.AllowSaveBaseStyle && Kernel.Engine.Instance.StyleIndex == 0)
            {
                CreateNewStyles();
            }
            else
                MessageBox.Confirm("是否保存之前的操作?", isOk =>
                {
                    if (isOk) DesignForm.SaveReportTemplate();
                    CreateNewStyles();
                });
        }

        /// <summary>
        /// On Ok in the style selector, the current page's elements are cleared and the chosen
        /// report kind is applied. Page settings are replaced by fresh ones of 210 by 297 with 10
        /// on every margin, and ConfirmControlPosition is turned off. The naming and grid dialog
        /// then opens, and its Ok runs DoSetReportStyle. If the selector is cancelled, nothing
        /// changes.
        /// </summary>
        private void CreateNewStyles()
        {
            UI.StyleSelector styleSelector = new UI.StyleSelector();
            styleSelector.Ok += (sender1, e1) =>
            {
                Kernel.Engine.Instance.Template.CurrentPage.Elements.Clear();
                Kernel.Engine.Instance.Template.ReportKind = (ReportKind)styleSelector.styleType.Value;
                Kernel.Engine.Instance.Template.PageSettings = new PageSettings()
                {
                    MarginBottom = 10d,
                    MarginLeft = 10d,
                    MarginRight = 10d,
                    MarginTop = 10d,
                    PageHeight = 297,
                    PageWidth = 210,
                };
                Kernel.Engine.Instance.Template.PageSettings.ConfirmControlPosition = false;

                UI.SetReportStypeType setReportStyleType = new UI.SetReportStypeType();
                setReportStyleType.Ok += DoSetReportStyle;
                setReportStyleType.ShowModal();
                ReLoadPreview();
            };
            styleSelector.ShowModal();
        }

        /// <summary>
        /// Validates and applies the new-style dialog: the name must be non-empty after trimming
        /// and not already in the template store, and rows and columns must be filled in.
        /// Non-numeric row or column text makes Convert.ToInt32 throw. For standard reports the
        /// page grid is forced to 1 by 1 and the entered numbers size the engine's table instead.
        /// For example, rows "5" and columns "3" give TableRows=5 and TableColumns=3, while other
        /// kinds get PageRows=5 and PageColumns=3. It finishes by creating the style, flagging a
        /// re-render and saving.
        /// </summary>
        private void DoSetReportStyle(object sender, EventArgs e)
        {
            UI.SetReportStypeType boxTemp = sender as UI.SetReportStypeType;
            string name = boxTemp.newStyleName.Text.Trim();
            if (string.IsNullOrEmpty(name))
                throw new AbortException("样式名称不能为空!");
            else if (DesignForm.FileTemplateStore.TemplateInfo.Styles.Contains(name))
                throw new AbortException("【" + name + "】命名已存在!");
            // The name is checked again here without trimming, so text of only spaces has already
            // been rejected above.
            string styleName = boxTemp.newStyleName.Text;
            if (string.IsNullOrEmpty(styleName))
            {
                throw new AbortException("样式名称不能为空。");
            }
            if (DesignForm.FileTemplateStore.TemplateInfo.Styles.Contains(styleName))
                throw new AbortException("【" + styleName + "】命名已存在!");
            if (string.IsNullOrEmpty(boxTemp.txtPageColumns.Text) || string.IsNullOrEmpty(boxTemp.txtPageRows.Text))
                throw new AbortException("列数或行数不能为空!");
            ReportKind type = Kernel.Engine.Instance.Template.ReportKind;
            // Overprint styles start with no background image and open the overprint settings
            // dialog for the editor.
            if (type == ReportKind.OverprintReport)
            {
                Kernel.Engine.Instance.Template.CurrentPage.Background = string.Empty;
                UI.OverprintProperty setOverprint = new UI.OverprintProperty(DesignForm.TestReportEditor);
                setOverprint.ShowModal();
                setOverprint.Ok += (sender1, e1) =>
                {
                    ReLoadPreview();
                    Kernel.Engine.Instance.Template.PageSettings.ContinuousPrintPages = false;
                };
            }

            if (type == ReportKind.DistributingReport)
            {
                Kernel.Engine.Instance.Template.PageSettings.ContinuousPrintPages = false;
            }

            PageSettings paginationPageOptions = Kernel.Engine.Instance.Template.PageSettings;
            if (type == ReportKind.StandardReport)
            {
                paginationPageOptions.PageColumns = 1;
                paginationPageOptions.PageRows = 1;
                Kernel.Engine.Instance.TableRows = Convert.ToInt32(boxTemp.txtPageRows.Text);
                Kernel.Engine.Instance.TableColumns = Convert.ToInt32(boxTemp.txtPageColumns.Text);
            }
            else
            {
                paginationPageOptions.PageColumns = Convert.ToInt32(boxTemp.txtPageColumns.Text);
                paginationPageOptions.PageRows = Convert.ToInt32(boxTemp.txtPageRows.Text);
            }

            paginationPageOptions.FixedHeight = true;
            DesignForm.CreateNewReportStyle(Kernel.Engine.Instance.Template.ReportKind, styleName);
            Kernel.Engine.Instance.IsNeedReRender = true;
            DesignForm.SaveReportTemplate();
        }

        /// <summary>
        /// The dialog's column text is checked as soon as the dialog is created, before it is
        /// shown. On Ok, the detail band must hold no non-table control that starts inside it. More
        /// than one column makes the report a detail split-column report, for example "2"; one
        /// column, for example "1", makes it a standard report. The page is set to one row with
        /// fixed height, and the editor is then rebuilt.
        /// </summary>
        internal void DoReportDetailProperty(object sender, EventArgs e)
        {
            UI.ReportDetailProperty detaiProperty = new UI.ReportDetailProperty();
            if (string.IsNullOrEmpty(detaiProperty.txtPageColumns.Text))
                throw new AbortException("分栏数设置非法!");
            detaiProperty.Ok += (sender1, e1) =>
            {
                if (CheckReportControlInBand(BandKind.PageDetail))
                    throw new AbortException("明细分栏明细区域内不允许有非表格的控件!");

                PageSettings paginationPageOptions = Kernel.Engine.Instance.Template.PageSettings;
                paginationPageOptions.PageColumns = Convert.ToInt32(detaiProperty.txtPageColumns.Text);
                paginationPageOptions.PageRows = 1;
                paginationPageOptions.FixedHeight = true;
                if (paginationPageOptions.PageColumns > 1)
                    Kernel.Engine.Instance.Template.ReportKind = ReportKind.DetailSpliteColumnReport;
                else
                    Kernel.Engine.Instance.Template.ReportKind = ReportKind.StandardReport;
                DesignForm.ReLoadReportEditor(PreviewForm, false);
                Kernel.Engine.Instance.IsNeedReRender = true;
            };
            detaiProperty.ShowModal();
        }

        /// <summary>
        /// Returns false as soon as any non-table control overlaps the detail band at all. Unlike
        /// CheckReportControlInBand, it tests the control's full height. For example, with a band
        /// from 100 to 150, a control at Y=90 with Height=20 spans 90 to 110 and overlaps, so the
        /// result is false.
        /// </summary>
        internal bool AllowSetReportDetailDisabledArea()
        {
            BandCollection bands = Kernel.Engine.Instance.Template.CurrentPage.Bands;
            double Y = bands[BandKind.PageDetail].Y;
            double height = bands[BandKind.PageDetail].Height;
            foreach (ReportControl userControl in DesignForm.TestReportEditor.Controls)
            {
                if (userControl is TableControl) continue;
                double controlY = userControl.ReportElement.Y;
                double controlH = userControl.ReportElement.Height;
                if ((controlY < Y + height && controlY + controlH > Y))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Runs the engine's POS printer setup, then refreshes an active preview.
        /// </summary>
        internal void DoPosPrintSet(object sender, EventArgs e)
        {
            Kernel.Engine.Instance.PosPrintSet();
            ReLoadPreview();
        }

        internal void DoBarcodePrintSet(object sender, EventArgs e)
        {
            Kernel.Engine.Instance.BarcodeConfig();
        }

        /// <summary>
        /// Reuses the new-style dialog, retitled, to set the page's columns and rows. Both fields
        /// must be filled and numeric. Page height is then fixed and the editor rebuilt, and a
        /// preview re-render is requested.
        /// </summary>
        internal void DoColumnsSetting(object sender, EventArgs e)
        {
            UI.SetReportStypeType setReportStyleType = new UI.SetReportStypeType();
            setReportStyleType.Title = "分栏设置";
            setReportStyleType.Ok += (sender1, e1) =>
            {
                PageSettings paginationPageOptions = Kernel.Engine.Instance.Template.PageSettings;
                if (string.IsNullOrEmpty(setReportStyleType.txtPageRows.Text) || string.IsNullOrEmpty(setReportStyleType.txtPageColumns.Text))
                {
                    throw new AbortException("设置分栏数非法");
                }
                paginationPageOptions.PageColumns = Convert.ToInt32(setReportStyleType.txtPageColumns.Text);
                paginationPageOptions.PageRows = Convert.ToInt32(setReportStyleType.txtPageRows.Text);
                paginationPageOptions.FixedHeight = true;
                DesignForm.ReLoadReportEditor(PreviewForm, false);
                Kernel.Engine.Instance.IsNeedReRender = true;
            };
            setReportStyleType.ShowModal();
        }

        /// <summary>
        /// Does nothing unless the current template is an overprint report.
        /// </summary>
        internal void DoOverPrintSetting(object sender, EventArgs e)
        {
            if (Kernel.Engine.Instance.Template.ReportKind == ReportKind.OverprintReport)
            {
                UI.OverprintProperty setOverprint = new UI.OverprintProperty(DesignForm.TestReportEditor);
                setOverprint.ShowModal();
                setOverprint.Ok += (sender1, e1) =>
                {
                    ReLoadPreview();
                };
            }
        }

        /// <summary>
        /// Refreshes the preview immediately only when it is open and active. Otherwise rendering
        /// changes rely on IsNeedReRender being handled in DoPageSelecting.
        /// </summary>
        private void ReLoadPreview()
        {
            if (PreviewForm != null && PreviewForm.IsActive)
            {
                PageManager.RefreshForm(PreviewForm);
            }
        }
        #endregion

        #region 其它菜单事件

        /// <summary>
        /// Undo and redo are kept by the design form, so both need the design page to be open.
        /// </summary>
        internal void DoUnDo(object sender, EventArgs e)
        {
            DesignForm.UnDo();
        }

        internal void DoReDo(object sender, EventArgs e)
        {
            DesignForm.ReDo();
        }

        /// <summary>
        /// Fills the about box with the engine's version string and release date, taken from
        /// entries 0 and 1 of VersionInfo.
        /// </summary>
        internal void DoAbout(object sender, EventArgs e)
        {
            string strAbout = string.Format("示例终极打印\r\n"
                + "Copyright 2000-2011 示例软件有限公司\r\nhttp://www.vendor.example\r\n----------------------------------------\r\n"
                + "当前版本：{0}\r\n"
                + "发布日期：{1}", Kernel.Engine.VersionInfo[0], Kernel.Engine.VersionInfo[1]);
            MessageBox.Show(strAbout);
        }

        internal void DoHelp(object sender, EventArgs e)
        {
            ReportService.Instance.ShowHelp();
        }

        internal void DoPrintOptions(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Asks the engine to close, passing false.
        /// </summary>
        internal void DoTest(object sender, EventArgs e)
        {
            Kernel.Engine.Instance.QueryClose(false);
        }

        /// <summary>
        /// Once the report configuration dialog is accepted, and only if the template's font style
        /// uses the configuration, the user is asked whether to adjust the current style to match.
        /// A yes refreshes the style through the engine with false.
        /// </summary>
        internal void DoReportConfig(object sender, EventArgs e)
        {
            ReportConfig reportConfig = new ReportConfig();
            reportConfig.Ok += (sender1, e1) =>
            {
                if (Kernel.Engine.Instance.FileTemplateStore.TemplateInfo.FontStyle.IsUseConfiguration)
                {
                    MessageBox.Confirm("是否需要根据报表配置对当前样式进行自动调整？", (result) =>
                    {
                        if (result)
                            Kernel.Engine.Instance.RefreshByConfiguration(false);
                    });
                }
            };
            reportConfig.ShowModal();
        }
        #endregion

        /// <summary>
        /// Opens the template conversion dialog, with the same save-first rule as DoNewStyles. The
        /// dialog is shown after the confirmation whatever the answer.
        /// </summary>
        internal void DoConvertTemplate(object sender, EventArgs e)
        {
            if (!Kernel.Engine.Instance.Template.HasEdited)
            {
                UI.ConvertTemplate convertForm = new UI.ConvertTemplate();
                convertForm.ShowModal();
            }
            else if (!Kernel.Engine.Instance.AllowSaveBaseStyle && Kernel.Engine.Instance.StyleIndex == 0)
            {
                UI.ConvertTemplate convertForm = new UI.ConvertTemplate();
                convertForm.ShowModal();
            }
            else
                MessageBox.Confirm("是否保存之前的操作?", isOk =>
                {
                    if (isOk) DesignForm.SaveReportTemplate();
                    UI.ConvertTemplate convertForm = new UI.ConvertTemplate();
                    convertForm.ShowModal();
                });
        }

        /// <summary>
        /// Zooms the preview to the track bar value, treating anything below 40 as 100. For
        /// example, 30 zooms to 100, while 40 zooms to 40.
        /// </summary>
        internal void DoTrackBarChange(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (PreviewForm == null) return;
            double zoomValue = e.NewValue < 40 ? 100 : e.NewValue;
            PreviewForm.DoZoomChange(zoomValue);
        }

        /// <summary>
        /// Resets table sizes in the design editor, which needs the design page to be open.
        /// </summary>
        internal void DoResetTableSize(object sender, EventArgs e)
        {
            if (DesignForm == null) return;
            DesignForm.ResetTableSize();
        }
    }
}
