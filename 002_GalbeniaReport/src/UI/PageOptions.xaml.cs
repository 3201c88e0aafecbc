/*
 * Provides a page setup dialog that edits a copy of the current report template's page settings:
 * printer, paper size, paper source, orientation and four margins. On opening, init reads the
 * template settings and fills the printer, paper and bin lists from ReportService. It then sizes a
 * scaled preview that is redrawn whenever the paper, orientation, size or margin inputs change. On
 * Ok, DoOk validates the inputs and checks that no element falls into an area the new layout
 * cannot hold. It then builds a fresh PageSettings, offers to raise margins to the printer's
 * physical minimum, and stores the result in the template with a re-render request.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Galbenia.Windows.Controls;
using Galbenia.Report.Kernel;
using Galbenia.Report.Elements;
using Galbenia.Report.Devices;
using Galbenia.Collections;
using Galbenia.Windows.Common;
using System.Collections.Generic;
using Galbenia.Common;
using MessageBox = Galbenia.Windows.Common.MessageBox;
using ListBox = Galbenia.Windows.Controls.ListBox;


namespace Galbenia.Report.UI
{
    public partial class PageOptions : Form
    {
        #region  定义变更
        /// <summary>
        /// Used only to convert the printer's physical offset from pixels to millimetres in
        /// CheckPageMargin.
        /// </summary>
        private Printer printer = new Printer();
        /// <summary>
        /// Used only to convert paper sizes to screen pixels when the preview is scaled in
        /// GetPrinterPagerSize.
        /// </summary>
        private Screen screen = new Screen();
        /// <summary>
        /// Holds the paper width taken from the text box or the printer, but SetPrinterPagerSize
        /// ends by overwriting it with the scaled preview width.
        /// </summary>
        private double standerWidth = 0;            //页面宽度
        private double standerHeight = 0;           //页面高度
        /// <summary>
        /// Cached preview size, so txtMargin_Change can redraw margins without recomputing the
        /// paper size.
        /// </summary>
        private double marginWidth = 0;             //页面预览宽度
        private double marginHeight = 0;            //页面预览高度
        /// <summary>
        /// Last captured value of Position; the starting value 2 matches neither orientation, so
        /// Position_Change will not swap width and height until init or cmbPaper_Change has
        /// captured a real orientation.
        /// </summary>
        private int orientation = 2;
        /// <summary>
        /// Refers to the template's own settings object, read at start and written back to by
        /// SetPageName; DoOk replaces it with a new object rather than editing it.
        /// </summary>
        private PageSettings ps;
        #endregion

        /// <summary>
        /// 初始化各控件
        /// </summary>
        /// <returns></returns>
        public PageOptions()
        {
            // init reads controls created by InitializeComponent, so it must run second.
            InitializeComponent();
            init();
        }

        /// <summary>
        /// Order matters here: the printer list must be filled and selected before papers are
        /// fetched for the selected printer, and both selections must exist before the paper size
        /// and preview are set. The Ok handler is attached last, after every control holds the
        /// template values.
        /// </summary>
        private void init()
        {
            //从模版中获取页面设置
            ps = Engine.Instance.Template.PageSettings;
            // Text boxes show one tenth of the stored value and DoOk multiplies by 10 on save, so
            // a stored MarginTop of 250 shows as "25".
            txtMarginTop.Text = (ps.MarginTop / 10).ToString();
            txtMarginBottom.Text = (ps.MarginBottom / 10).ToString();
            txtMarginLeft.Text = (ps.MarginLeft / 10).ToString();
            txtMarginRight.Text = (ps.MarginRight / 10).ToString();
            Position.Value = (int)ps.PageOrientation;
            chkIsPrintName.IsChecked = ps.AllowSavePrinterName;//参数从模板文件保存
            chkContinuousPrintPages.IsChecked = ps.ContinuousPrintPages;

            // Continuous printing is turned off and locked for each of these five report kinds,
            // whatever the template stored.
            if (Engine.Instance.Template.ReportKind == ReportKind.AcountReport || Engine.Instance.Template.ReportKind == ReportKind.ListReport || Engine.Instance.Template.ReportKind == ReportKind.DetailSpliteColumnReport || Engine.Instance.Template.ReportKind == ReportKind.OverprintReport || Engine.Instance.Template.ReportKind == ReportKind.DistributingReport)
            {
                chkContinuousPrintPages.IsChecked = false;
                chkContinuousPrintPages.IsEnabled = false;
            }

            if (Engine.Instance.Template.ReportKind == ReportKind.AcountReport)
            {
                chkConfirmControlPosition.IsChecked = ps.ConfirmControlPosition;
                chkConfirmControlPosition.IsVisible = true;
                // An account report laid out as more than one cell per page (PageRows or
                // PageColumns above 1) shows its own continuous-print option in place of the
                // general one.
                if (ps.PageRows > 1 || ps.PageColumns > 1)
                {
                    chkAccountReportContinuPrint.IsChecked = ps.AcountReportContinuPrint;
                    chkAccountReportContinuPrint.IsVisible = true;
                    chkContinuousPrintPages.IsVisible = false;
                }
                else
                {
                    chkAccountReportContinuPrint.IsChecked = false;
                    chkAccountReportContinuPrint.IsVisible = false;
                    chkContinuousPrintPages.IsVisible = true;
                }
            }
            else
            {
                chkConfirmControlPosition.IsChecked = false;
                chkConfirmControlPosition.IsVisible = false;
            }

            GetPrinters();                                              //填充打印机列表
            GetPrinterPapers(0);                                        //填充打印机默认纸张类型列表
            SetPrinterPagerSize(cmbPrintName.SelectedIndex, cmbPaper.SelectedIndex);    //填充纸张大小
            SetPagePositon();
            // For a custom paper the current orientation is captured now, so a later orientation
            // change swaps the typed width and height.
            if (cmbPaper.Text.Equals("自定义纸张"))
            {
                orientation = (int)Position.Value;
            }
            Ok += new EventHandler<System.ComponentModel.CancelEventArgs>(DoOk);
        }

        /// <summary>
        /// Returns whether DoOk may proceed. Empty size or margin fields throw AbortException
        /// instead of returning false, while inconsistent numbers show a message and return false.
        /// Sizes and margins are compared in the same text-box units: width 20 with left 10 and
        /// right 10 fails because 20 &lt;= 20.
        /// </summary>
        private bool EnableOk()
        {
            string width = "";
            string height = "";
            width = txtWidth.Text;
            height = txtHeight.Text;
            if (string.IsNullOrEmpty(width) || string.IsNullOrEmpty(height))
                throw new AbortException("自定义纸张宽度或高度输入值非法!");

            if (string.IsNullOrEmpty(txtMarginLeft.Text) || string.IsNullOrEmpty(txtMarginRight.Text) || string.IsNullOrEmpty(txtMarginTop.Text) || string.IsNullOrEmpty(txtMarginBottom.Text))
                throw new AbortException("纸张页边距输入值非法!");

            if (Convert.ToDouble(width) <= Convert.ToDouble(txtMarginLeft.Text) + Convert.ToDouble(txtMarginRight.Text))
            {
                MessageBox.Show("页面总宽度不能小于左右页边距之和！");
                return false;
            }
            if (Convert.ToDouble(height) <= Convert.ToDouble(txtMarginTop.Text) + Convert.ToDouble(txtMarginBottom.Text))
            {
                MessageBox.Show("页面总高度不能小于上下页边距之和！");
                return false;
            }


            // Only split-column detail reports get the extra element-position check.
            if (Engine.Instance.Template.ReportKind == ReportKind.DetailSpliteColumnReport && !IsEnableChangeMargin())
            {
                MessageBox.Show("调整后的页面将导致部分控件被调整到不能放置的位置，该操作不能继续！");
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Works in stored units, so margin text is multiplied by 10. The top limit is the top
        /// margin plus the visible report header height; the bottom limit is the current template
        /// PageHeight minus the bottom margin and the visible footer height. It returns false as
        /// soon as a non-table element's Y lies in the closed range between them. Example: top "2"
        /// gives 20, plus a 30-high header gives 50; PageHeight 1000 with bottom "2" and hidden
        /// footer gives 980; an element at Y 100 makes it return false.
        /// </summary>
        private bool IsEnableChangeMargin()
        {
            double top_limite = Convert.ToDouble(txtMarginTop.Text) * 10;
            top_limite += Engine.Instance.Template.CurrentPage.Bands[BandKind.ReportHeader].IsVisible ? Engine.Instance.Template.CurrentPage.Bands[BandKind.ReportHeader].Height : 0;
            double bottom_limite = Convert.ToDouble(txtMarginBottom.Text) * 10;
            bottom_limite += Engine.Instance.Template.CurrentPage.Bands[BandKind.ReportFooter].IsVisible ? Engine.Instance.Template.CurrentPage.Bands[BandKind.ReportFooter].Height : 0;
            bottom_limite = Engine.Instance.Template.PageSettings.PageHeight - bottom_limite;
            foreach (ReportElement el in Engine.Instance.Template.CurrentPage.Elements)
            {
                if (el is TableElement)
                    continue;
                if (el.Y >= top_limite && el.Y <= bottom_limite)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The Ok event passes CancelEventArgs, so setting Cancel on a failed check tells the form
        /// not to accept the dialog.
        /// </summary>
        private void DoOk(object sender, EventArgs e)
        {
            if (!EnableOk())
            {
                ((System.ComponentModel.CancelEventArgs)e).Cancel = true;
                return;
            }

            // A new object is built instead of editing ps. Values the dialog does not show, such
            // as rows, columns, fixed heights and row-count options, are copied from the
            // template's current settings so they survive the replacement.
            PageSettings newPageSetting = new PageSettings();
            newPageSetting.ContinuousPrintPages = chkContinuousPrintPages.IsChecked;
            newPageSetting.AcountReportContinuPrint = chkAccountReportContinuPrint.IsChecked;
            newPageSetting.PrinterName = cmbPrintName.Text.ToString();
            newPageSetting.PaperTypeName = cmbPaper.Text.ToString();
            newPageSetting.PaperSizeIndex = cmbPaper.SelectedIndex;
            newPageSetting.PaperBinIndex = ListBinNames.SelectedIndex;
            newPageSetting.PageRows = Engine.Instance.Template.PageSettings.PageRows;
            newPageSetting.PageColumns = Engine.Instance.Template.PageSettings.PageColumns;
            // Position.Value is cast straight to the enum, so its integer values must line up with
            // PageOrientation.
            newPageSetting.PageOrientation = (PageOrientation)Position.Value;          // 或取页面方向(横向、竖向)
            // Both sizes come from the text boxes and are swapped when the orientation is not
            // portrait; see GetPageWidth.
            newPageSetting.PageHeight = GetPageHeight();
            newPageSetting.PageWidth = GetPageWidth();
            newPageSetting.AllowSavePrinterName = chkIsPrintName.IsChecked;
            // An empty margin is stored as 0; the typed value is multiplied by 10 into stored
            // units.
            newPageSetting.MarginLeft = this.txtMarginLeft.Text == "" ? 0 : Convert.ToDouble(txtMarginLeft.Text) * 10;
            newPageSetting.MarginRight = this.txtMarginRight.Text == "" ? 0 : Convert.ToDouble(txtMarginRight.Text) * 10;
            newPageSetting.MarginTop = this.txtMarginTop.Text == "" ? 0 : Convert.ToDouble(txtMarginTop.Text) * 10;
            newPageSetting.MarginBottom = this.txtMarginBottom.Text == "" ? 0 : Convert.ToDouble(txtMarginBottom.Text) * 10;
            newPageSetting.UsePosPrint = Engine.Instance.Template.PageSettings.UsePosPrint;
            newPageSetting.ConfirmControlPosition = this.chkConfirmControlPosition.IsChecked;
            newPageSetting.FixedHeight = Engine.Instance.Template.PageSettings.FixedHeight;
            newPageSetting.IsFixedRowCount = Engine.Instance.Template.PageSettings.IsFixedRowCount;
            newPageSetting.MaxRowCount = Engine.Instance.Template.PageSettings.MaxRowCount;
            newPageSetting.IsFixedRowHeigt = Engine.Instance.Template.PageSettings.IsFixedRowHeigt;
            newPageSetting.IsShowHeaderInPage = Engine.Instance.Template.PageSettings.IsShowHeaderInPage;
            newPageSetting.IsShowTotalInPage = Engine.Instance.Template.PageSettings.IsShowTotalInPage;
            newPageSetting.IsRemoveEmptyRows = Engine.Instance.Template.PageSettings.IsRemoveEmptyRows;
            newPageSetting.IsPrintWithoutDialog = Engine.Instance.Template.PageSettings.IsPrintWithoutDialog;

            // If any element would land in a non-design cell of the new layout, the method returns
            // and the template keeps its old settings.
            if (!CheckEnableChangePageSetting(newPageSetting))
            {
                MessageBox.Show("调整后的界面可能导致某些控件在非设计区，请先调整控件位置再设置！");
                return;
            }

            // CheckPageMargin also fills minLeftMargin and minTopMargin, which the confirm
            // callback below reads, so it must run before the callback is created.
            if (!CheckPageMargin(newPageSetting.MarginLeft, newPageSetting.MarginRight, newPageSetting.MarginTop, newPageSetting.MarginBottom))
            {
                string message = "有一项或者多项页边距设置小于打印纸张最小边距, 是否需要调整为最小边距？";
                MessageBoxConfirmClosedHandler doConfirm = null;
                doConfirm = new MessageBoxConfirmClosedHandler(
                    (bool result) =>
                    {
                        if (result)
                        {
                            // The left minimum is applied to both left and right margins, and the
                            // top minimum to both top and bottom, matching the pairs tested in
                            // CheckPageMargin.
                            newPageSetting.MarginLeft = Math.Max(newPageSetting.MarginLeft, minLeftMargin);
                            newPageSetting.MarginRight = Math.Max(newPageSetting.MarginRight, minLeftMargin);
                            newPageSetting.MarginTop = Math.Max(newPageSetting.MarginTop, minTopMargin);
                            newPageSetting.MarginBottom = Math.Max(newPageSetting.MarginBottom, minTopMargin);
                            Engine.Instance.IsNeedReRender = true;
                        }
                    }
                );
                MessageBox.Confirm(message, doConfirm);
            }

            // The settings are assigned whether or not the margin confirmation has been answered
            // yet; the callback only changes newPageSetting and sets the re-render flag again.
            Engine.Instance.Template.PageSettings = newPageSetting;
            Engine.Instance.IsNeedReRender = true;
        }

        /// <summary>
        /// Converts from text-box units with a factor of 10; in landscape the height field supplies
        /// the width. Example: portrait width "21" gives 210, and the same input in landscape
        /// returns the height field times 10.
        /// </summary>
        private double GetPageWidth()
        {
            if ((PageOrientation)Position.Value == PageOrientation.Portrait)
                return Convert.ToDouble(txtWidth.Text) * 10;
            else
                return Convert.ToDouble(txtHeight.Text) * 10;
        }

        private double GetPageHeight()
        {
            if ((PageOrientation)Position.Value == PageOrientation.Portrait)
                return Convert.ToDouble(txtHeight.Text) * 10;
            else
                return Convert.ToDouble(txtWidth.Text) * 10;
        }

        /// <summary>
        /// Printer minimum margins in millimetres, written by CheckPageMargin and read by the
        /// margin confirmation callback in DoOk.
        /// </summary>
        private double minLeftMargin;
        private double minTopMargin;

        //检查是否可以打印
        private bool CheckPageMargin(double leftMargin, double rightMargin, double topMargin, double bottomMargin)
        {
            // The physical offset of the selected printer comes in pixels and is converted to
            // millimetres per axis; the X offset stands for both left and right, and the Y offset
            // for both top and bottom.
            Point margins = ReportService.Instance.GetPrinterPhysicalOffset(cmbPrintName.SelectedIndex);
            this.minLeftMargin = printer.XPixieToMM(margins.X);
            this.minTopMargin = printer.YPixieToMM(margins.Y);
            return (minLeftMargin <= leftMargin && minLeftMargin <= rightMargin && minTopMargin <= topMargin && minTopMargin <= bottomMargin);
        }

        /// <summary>
        /// Returns true only when no element of the current page intersects any area from
        /// GetDisableArea; both loops stop at the first hit.
        /// </summary>
        private bool CheckEnableChangePageSetting(PageSettings pageSetting)
        {
            List<Rect> areas = GetDisableArea(pageSetting);
            bool enable = true;
            foreach (ReportElement element in Engine.Instance.Template.CurrentPage.Elements)
            {
                foreach (Rect area in areas)
                {
                    if (CheckElementIsInRect(element, area))
                    {
                        enable = false;
                        break;
                    }

                }
                if (!enable)
                    break;
            }
            return enable;
        }

        /// <summary>
        /// The element is treated as a zero-width vertical segment at its X, running from Y down by
        /// its height. Tables use ActualHeight() instead of Height. WPF's Rect.Intersect returns
        /// Rect.Empty only when there is no overlap, so touching edges still count and an element
        /// lying exactly on a cell border is reported as inside.
        /// </summary>
        private bool CheckElementIsInRect(ReportElement element, Rect rect)
        {
            Rect nextRect = new Rect();
            nextRect.X = rect.X;
            nextRect.Y = rect.Y;
            nextRect.Width = rect.Width;
            nextRect.Height = rect.Height;

            Rect elementRect = new Rect();
            elementRect.X = element.X;
            elementRect.Y = element.Y;
            elementRect.Width = 0;
            elementRect.Height = element is TableElement ? ((TableElement)element).ActualHeight() : element.Height;

            elementRect.Intersect(nextRect);

            return (elementRect != Rect.Empty);
        }

        /// <summary>
        /// Returns every page cell except the first (row 0, column 0) as an area elements must not
        /// occupy. Cell sizes are set only for account and label reports; for any other kind
        /// singleHeight and singleWidth stay 0, giving zero-size areas at X 0. Example: account
        /// report, PageHeight 2970, top and bottom margin 100, 2 rows, 1 column, width 2100:
        /// totalHeight 2770, cells 1385 high and 2100 wide, one area at Y 1485.
        /// </summary>
        private List<Rect> GetDisableArea(PageSettings pageSetting)
        {
            List<Rect> areaList = new List<Rect>();
            double totalHeight = 0;
            double singleHeight = 0;
            double singleWidth = 0;

            if (Engine.Instance.Template.ReportKind == ReportKind.DetailSpliteColumnReport)
            {
                totalHeight = pageSetting.PageHeight - pageSetting.MarginTop - pageSetting.MarginBottom;
                // The header and footer are each reserved as 30/297 of the page height, for
                // example 300 of a 2970 page; this total is not used further because only the
                // account and label branch below sets the cell sizes.
                totalHeight -= Engine.Instance.Template.CurrentPage.Bands[BandKind.ReportHeader].IsVisible ? pageSetting.PageHeight * 30 / 297 : 0;
                totalHeight -= Engine.Instance.Template.CurrentPage.Bands[BandKind.ReportFooter].IsVisible ? pageSetting.PageHeight * 30 / 297 : 0;
            }
            if (Engine.Instance.Template.ReportKind == ReportKind.AcountReport || Engine.Instance.Template.ReportKind == ReportKind.LabelReport)
            {
                if (Engine.Instance.Template.ReportKind == ReportKind.AcountReport)
                    totalHeight = pageSetting.PageHeight - pageSetting.MarginTop - pageSetting.MarginBottom;
                else
                    totalHeight = pageSetting.PageHeight - pageSetting.MarginTop;
                singleHeight = totalHeight / pageSetting.PageRows;
                singleWidth = pageSetting.PageWidth / pageSetting.PageColumns;
            }

            // Each cell's vertical offset below the top margin is its row index times the cell
            // height.
            double top_limite = singleHeight;            
            for (int rowIndex = 0; rowIndex < pageSetting.PageRows; rowIndex++)
            {
                for (int colIndex = 0; colIndex < pageSetting.PageColumns; colIndex++)
                {
                    if (rowIndex == 0 && colIndex == 0)
                        continue;

                    Rect areaRect = new Rect();
                    // Cell X starts at 0 rather than at the left margin, while Y is offset by the
                    // top margin.
                    areaRect.X = colIndex * singleWidth;
                    areaRect.Y = pageSetting.MarginTop + rowIndex * singleHeight;
                    areaRect.Width = singleWidth;
                    areaRect.Height = singleHeight;

                    areaList.Add(areaRect);

                    if ((areaList.Count + 1) % pageSetting.PageColumns == 0)
                    {
                        top_limite += singleHeight;
                    }
                }
            }

            return areaList;
        }

        /// <summary>
        ///   填充打印机列表
        /// </summary>
        private void GetPrinters()
        {
            // The service returns printer names joined by ';'. Each item's Value is its position
            // in that list, which is the printer index passed back to ReportService.
            string printers = ReportService.Instance.GetPrinters();
            if (!string.IsNullOrEmpty(printers.Trim()))
            {
                string[] printerNames = printers.Split(';');
                IHashObjectList data = new HashObjectList();
                int i = 0;
                foreach (string printerName in printerNames)
                {
                    IHashObject kv = new HashObject();
                    kv["Text"] = UIUtils.ConvertLanguage(printerName);
                    kv["Value"] = i;
                    i++;
                    data.Add(kv);
                }

                this.cmbPrintName.DataTextField = "Text";
                this.cmbPrintName.DataValueField = "Value";
                this.cmbPrintName.DataSource = data;

                // Selection happens after binding so the saved printer can be matched by its
                // displayed text.
                SetPrinters(cmbPrintName);
            }
        }

        /// <summary>
        /// Matches the saved printer name against the language-converted item text, so a name
        /// changed by ConvertLanguage will not match. With no match the first printer is selected,
        /// which throws if the list is empty.
        /// </summary>
        private void SetPrinters(DropDownEdit cmbPrintName)
        {
            for (int index = 0; index < cmbPrintName.ItemCount; index++)
            {
                if (cmbPrintName.Items[index].Text == ps.PrinterName)
                {
                    cmbPrintName.SelectedIndex = index;
                    return;
                }
            }
            cmbPrintName.SelectedIndex = 0;
        }

        ///// <summary>
        ///// 填充打印机默认纸张类型列表
        ///// </summary>
        private void GetPrinterPapers(int SelectedIndex)
        {
            // Papers are listed for the printer currently selected in cmbPrintName; each item's
            // Value is its position, later used as PaperSizeIndex.
            string[] paperNames = ReportService.Instance.GetPrinterPapers(cmbPrintName.SelectedIndex);
            if (paperNames.Length > 0)
            {
                IHashObjectList data = new HashObjectList();
                int i = 0;
                foreach (string paperName in paperNames)
                {
                    IHashObject kv = new HashObject();
                    kv["Text"] = UIUtils.ConvertLanguage(paperName);
                    kv["Value"] = i;
                    ++i;
                    data.Add(kv);
                }

                this.cmbPaper.DataTextField = "Text";
                this.cmbPaper.DataValueField = "Value";
                this.cmbPaper.DataSource = data;

                SetPageName(cmbPaper);
            }
        }

        /// <summary>
        /// A negative saved PaperSizeIndex just selects the first paper. Otherwise it looks for the
        /// saved paper name, noting where the custom paper entry sits. If the name is missing but a
        /// custom entry exists, it falls back to custom. The chosen name is written back to the
        /// template's PaperTypeName.
        /// </summary>
        private void SetPageName(DropDownEdit cmbPaper)
        {
            if (ps.PaperSizeIndex < 0)
            {
                cmbPaper.SelectedIndex = 0;
            }
            else
            {
                string pageName = "";
                cmbPaper.SelectedIndex = 0;
                int customindex = -1;
                for (int index = 0; index < cmbPaper.ItemCount; index++)
                {
                    if (cmbPaper.Items[index].Text == "自定义纸张")
                        customindex = index;
                    if (cmbPaper.Items[index].Text == ps.PaperTypeName)
                    {
                        cmbPaper.SelectedIndex = index;
                        pageName = cmbPaper.Items[index].Text;
                        ps.PaperTypeName = pageName;
                        break;
                    }
                }
                if (pageName == "" && customindex != -1)
                {
                    cmbPaper.SelectedIndex = customindex;
                    pageName = "自定义纸张";
                    ps.PaperTypeName = pageName;
                }
                // Called directly to refresh the size fields and capture the orientation, since
                // setting SelectedIndex in code is not relied on to do it.
                cmbPaper_Change(null, null);

                // Custom sizes are filled only after the refresh above; for custom paper that
                // refresh unlocks the size boxes and leaves their text alone.
                if (pageName.Equals("自定义纸张"))
                {
                    // RealPageHeight and RealPageWidth are divided by 10 into text-box units, the
                    // same scale used for margins.
                    txtHeight.Text = (ps.RealPageHeight / 10).ToString();
                    txtWidth.Text = (ps.RealPageWidth / 10).ToString();
                }
            }
        }

        ///// <summary>
        ///// 填充打印机纸张来源列表
        ///// </summary>
        private void GetPrinterBinNames()
        {
            // Bins are fetched per printer index, so there is nothing to list until a printer is
            // selected.
            if (this.cmbPrintName.SelectedIndex == -1)
                return;
            string binNames = ReportService.Instance.GetPrinterBinNames(cmbPrintName.SelectedIndex);
            if (!string.IsNullOrEmpty(binNames))
            {
                string[] items = binNames.Split(';');
                IHashObjectList data = new HashObjectList();
                int i = 0;
                foreach (string bin in items)
                {
                    IHashObject kv = new HashObject();
                    kv["Text"] = UIUtils.ConvertLanguage(bin);
                    kv["Value"] = i;
                    i++;
                    data.Add(kv);
                }

                this.ListBinNames.DataTextField = "Text";
                this.ListBinNames.DataValueField = "Value";
                this.ListBinNames.DataSource = data;

                SetPrinterBinNames(ListBinNames);
            }
        }

        /// <summary>
        /// Matches on item Value, which is the bin's position in the service list, against the
        /// saved PaperBinIndex. With no match the current selection is left as it is.
        /// </summary>
        private void SetPrinterBinNames(ListBox ListBinNames)
        {
            for (int index = 0; index < ListBinNames.ItemCount; index++)
            {
                if (Convert.ToInt32(ListBinNames.Items[index].Value) == ps.PaperBinIndex)
                {
                    ListBinNames.SelectedIndex = index;
                    return;
                }
            }
        }

        /// <summary>
        /// Fits a paper size into a 150 by 220 preview box, keeping the aspect ratio. When isPix is
        /// false, the input is taken in text-box units, multiplied by 10, converted to screen
        /// pixels and divided by 6 first. Example: 300 by 200 becomes 150 by 100; 100 by 440
        /// becomes 50 by 220. The width cap is applied first, then the height cap on the result.
        /// </summary>
        private List<double> GetPrinterPagerSize(double width, double height, bool isPix)
        {
            if (!isPix)
            {
                width = screen.MMToXPixie(width * 10) / 6;
                height = screen.MMToYPixie(height * 10) / 6;
            }
            if (width > 150)
            {
                height = height * 150 / width;
                width = 150;
            }
            if (height > 220)
            {
                width = width * 220 / height;
                height = 220;
            }

            List<double> size = new List<double>();
            size.Add(width);
            size.Add(height);
            return size;
        }

        /// <summary>
        /// Swaps the custom width and height only when the orientation really changed from a
        /// captured value (not the starting 2). Printer-provided sizes are instead swapped by
        /// SetPrinterPagerSize when it reads them again.
        /// </summary>
        private void Position_Change(object sender, EventArgs e)
        {
            if (((int)Position.Value != this.orientation) && cmbPaper.Text.Equals("自定义纸张") && orientation != 2)
            {
                string temp = txtWidth.Text;
                txtWidth.Text = txtHeight.Text;
                txtHeight.Text = temp;
                this.orientation = (int)Position.Value;
            }
            SetPagePositon();
            SetPrinterPagerSize(cmbPrintName.SelectedIndex, cmbPaper.SelectedIndex);
        }

        /// <summary>
        /// Only the orientation picture changes here: 0 shows the vertical image and 1 the
        /// horizontal one. The scaled size computed from the current fields does not feed into
        /// anything else.
        /// </summary>
        private void SetPagePositon()
        {
            double width = 0;
            double height = 0;
            width = standerWidth;
            height = standerHeight;
            List<double> size = GetPrinterPagerSize(width, height, true);
            if ((int)Position.Value == 0)
            {
                imageDirection.Url = "Images/VDirection.png";
            }
            if ((int)Position.Value == 1)
            {
                imageDirection.Url = "Images/HDirection.png";
            }


        }

        /// <summary>
        /// Size fields are editable only for custom paper. For a printer paper the service returns
        /// "a;b" in hundredths of a text-box unit, and position 0 puts a as width; "1000;2000"
        /// gives width 10 and height 20, swapped for orientation 1. Afterwards standerWidth and
        /// standerHeight hold the preview size, not the paper size.
        /// </summary>
        private void SetPrinterPagerSize(int printIndex, int paperIndex)
        {
            txtHeight.IsReadOnly = true;
            txtWidth.IsReadOnly = true;
            // The current text is read first, so custom paper keeps whatever the user typed as the
            // size to preview.
            if (!string.IsNullOrEmpty(this.txtWidth.Text))
                standerWidth = Convert.ToDouble(this.txtWidth.Text);//旧的纸张宽度
            if (!string.IsNullOrEmpty(this.txtHeight.Text))
                standerHeight = Convert.ToDouble(this.txtHeight.Text);//旧的纸张高度

            if (cmbPaper.Text.Equals("自定义纸张"))
            {
                txtHeight.IsReadOnly = false;
                txtWidth.IsReadOnly = false;
            }
            else
            {
                string tempSize = ReportService.Instance.GetPrinterPaperSize(printIndex, paperIndex);
                if (!string.IsNullOrEmpty(tempSize.Trim()))
                {
                    string[] size = tempSize.Split(';');
                    if ((int)Position.Value == 0)
                    {
                        // Going through decimal before dividing by 100 keeps the division exact
                        // before conversion to double.
                        standerWidth = Convert.ToDouble(decimal.Parse(size[0]) / 100);
                        standerHeight = Convert.ToDouble(decimal.Parse(size[1]) / 100);
                    }
                    else
                    {
                        standerWidth = Convert.ToDouble(decimal.Parse(size[1]) / 100);
                        standerHeight = Convert.ToDouble(decimal.Parse(size[0]) / 100);
                    }
                    this.txtHeight.Text = standerHeight.ToString();
                    this.txtWidth.Text = standerWidth.ToString();

                }
            }
            List<double> tempWH = GetPrinterPagerSize(standerWidth, standerHeight, false);
            this.marginWidth = standerWidth = tempWH[0];
            this.marginHeight = standerHeight = tempWH[1];
            // Any failure while laying out the preview is swallowed, leaving the preview at its
            // last size.
            try
            {
                //预览框大小设置
                SetPageMargin(standerWidth - 2, standerHeight - 2);
                PageElseBorder.Width = PageMarginBorder.Width = PageSourceBorder.Width = PageTypeBorder.Width = standerWidth;
                PageElseBorder.Height = PageMarginBorder.Height = PageSourceBorder.Height = PageTypeBorder.Height = standerHeight;
            }
            catch
            {
            }
        }

        private void SetPageMargin(double width, double height)
        {
            try
            {
                double marginTop = Convert.ToDouble(txtMarginTop.Text);
                double marginBottom = Convert.ToDouble(txtMarginBottom.Text);
                double marginLeft = Convert.ToDouble(txtMarginLeft.Text);
                double marginRight = Convert.ToDouble(txtMarginRight.Text);
                Thickness margin = new Thickness(marginLeft, marginTop, marginRight, marginBottom);
                PageElse.Width = PageMargin.Width = PageSource.Width = PageType.Width = width - marginLeft - marginRight;
                PageElse.Height = PageMargin.Height = PageSource.Height = PageType.Height = height - marginTop - marginBottom;
                PageType.Margin = PageSource.Margin = PageElse.Margin = PageMargin.Margin = margin;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Changing the printer reloads both the paper list and the bin list, since both are per
        /// printer index.
        /// </summary>
        private void cmbPrintName_Change(object sender, EventArgs e)
        {
            if (cmbPrintName != null && cmbPrintName.SelectedIndex != -1)
            {
                GetPrinterPapers(cmbPrintName.SelectedIndex);
                GetPrinterBinNames();
            }
        }

        /// <summary>
        /// Bins are first filled when the list box loads, not in init.
        /// </summary>
        private void ListBinNames_Loaded(object sender, RoutedEventArgs e)
        {
            GetPrinterBinNames();
        }

        /// <summary>
        /// The orientation is captured even when no size refresh happens, so a later orientation
        /// change can swap custom dimensions.
        /// </summary>
        private void cmbPaper_Change(object sender, EventArgs e)
        {
            if (cmbPrintName != null && cmbPrintName.SelectedIndex != -1 && cmbPaper.SelectedIndex != -1)
            {
                SetPrinterPagerSize(cmbPrintName.SelectedIndex, cmbPaper.SelectedIndex);
            }
            this.orientation = (int)Position.Value;
        }

        /// <summary>
        /// On leaving the size box the preview is rebuilt and the orientation image refreshed.
        /// </summary>
        private void txtWidth_LostFocus(object sender, EventArgs e)
        {
            SetPrinterPagerSize(cmbPrintName.SelectedIndex, cmbPaper.SelectedIndex);
            SetPagePositon();
        }


        private void txtWidth_Change(object sender, EventArgs e)
        {
            SetPrinterPagerSize(cmbPrintName.SelectedIndex, cmbPaper.SelectedIndex);
        }

        /// <summary>
        /// Uses the cached preview size, so margin edits redraw only the inner rectangles without
        /// recomputing the paper size.
        /// </summary>
        private void txtMargin_Change(object sender, EventArgs e)
        {
            SetPageMargin(marginWidth - 2, marginHeight - 2);
        }

    }
}
