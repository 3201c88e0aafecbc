/*
 * Printer dialog for a report run. It fills the printer and paper lists from the engine and
 * ReportService and shows the chosen printer's status, type and port. On OK it collects the
 * printer, the all/odd/even choice, the page or detail range, the copy count and the print-by-copy
 * flag into a PrintSetting. The PrintSetting property returns that object, or a fresh default one
 * if OK never succeeded. Initialize must run first, because it reads the template's page settings
 * that printer preselection compares against.
 */
using System;
using Galbenia.Windows.Controls;
using Galbenia.Report.Kernel;
using Galbenia.Common;
using Galbenia.Windows.Common;
using Galbenia.Report.Elements;
using Galbenia.Report.Common;
using Galbenia.Collections;
using System.Windows;

namespace Galbenia.Report.UI
{
    public partial class PrinterSetting : Form
    {
        private PageSettings ps;
        private PrintSetting printSettins = null;

        public PrinterSetting()
        {
            InitializeComponent();

            // Cancel reaches back into the engine only when Engine.Instance.IsFacadePrint is set.
            this.Cancel += (sender, e) =>
            {
                if (Engine.Instance.IsFacadePrint) Engine.Instance.QueryClose(false); 
            };

            // When no MDI forms remain and the engine is still executing, closing this dialog
            // calls the engine's Execute again.
            this.Closed += (sender1, e1) => 
            { 
                if (PageManager.MDIForms.Length == 0 && Engine.Instance.IsExecute)  Engine.Instance.Execute(); 
            };
        }

        public PrintSetting PrintSetting
        {
            get
            {
                if (printSettins != null)
                {
                    return printSettins;
                }
                else
                    return new PrintSetting();
            }
        }

        #region -- Initialize --
        public override void Initialize()
        {
            base.Initialize();

            // ps must be set before GetPrinters, whose SetPrinters step matches ps.PrinterName.
            // Printers must be listed before SetPrinterStatus, which works from the selected
            // index.
            ps = Engine.Instance.Template.PageSettings;
            GetPrinters();
            SetPrinterStatus();

            //Bug 7297 替换打印机类型中的“单”、“双”、“All”
            Loaded += (object sender, EventArgs e) =>
            {
                foreach (ListItem item in drpPrintType.Items)
                {
                    item.Text = UIUtils.ConvertLanguage(item.Text);
                }
            };

            IniControl();
        }

        // 动态调整界面的组件。
        private void IniControl()
        {
            // The table-range controls are shown only for distributing reports whose data set has
            // more than two tables; the range panels then grow to make room.
            if (Engine.Instance.Template.ReportKind == ReportKind.DistributingReport && Engine.Instance.Dataset.DataSet.Tables.Count > 2)
            {
                HPTables.IsVisible = HPTxtTable.IsVisible = true;
                PagesRange.Height = VpPrintCopys.Height = 190;
                copyVspaser.IsVisible = true;
                PageRangeSpaser.Height = 2;
            }
        }

        private void GetPrinters()
        {
            // The engine's printer list is loaded only when it is still null.
            if (Engine.Instance.PrinterList == null) PrinterOperate.GetPrinters();
            drpPrintName.DataTextField = "Text";
            drpPrintName.DataValueField = "Value";

            IHashObjectList list = new HashObjectList();
            foreach (IHashObject prinet in Engine.Instance.PrinterList)
            {
                // The translated text is written to a clone of each entry, not to the engine's
                // list entry.
                IHashObject ho = prinet.Clone();
                ho[drpPrintName.DataTextField] = UIUtils.ConvertLanguage(ho[drpPrintName.DataTextField].ToString());
                ho[drpPrintName.DataValueField] = ho[drpPrintName.DataValueField];
                list.Add(ho);
            }
            drpPrintName.DataSource = list;

            SetPrinters(drpPrintName);
        }

        private void SetPrinters(DropDownEdit cmbPrintName)
        {
            // Preselects the first item whose display text equals the template's printer name. The
            // comparison is against the translated text; with no match, the first printer is
            // chosen.
            for (int i = 0; i < cmbPrintName.ItemCount; i++)
            {
                if (cmbPrintName.Items[i].Text == ps.PrinterName)
                {
                    cmbPrintName.SelectedIndex = i;
                    return;
                }
            }
            cmbPrintName.SelectedIndex = 0;
            
        }

        //设置打印机纸张
        private void GetPrinterPapers(int SelectedIndex)
        {
            // Papers are queried for the printer currently selected in drpPrintName. The list
            // starts with a no-scaling entry of value 0, and the papers follow numbered from 1
            // with no gaps. Any paper whose name contains the custom-paper marker is skipped, so
            // A4, a custom paper and B5 give A4 = 1 and B5 = 2. An empty result leaves the paper
            // list untouched.
            string[] pps = ReportService.Instance.GetPrinterPapers(drpPrintName.SelectedIndex);
            if (pps.Length > 0)
            {
                IHashObjectList list = new HashObjectList();
                IHashObject iho = new HashObject();

                #region //默认无缩放
                iho["Text"] = "无缩放";
                iho["Value"] = 0;
                list.Add(iho);
                #endregion

                #region //可选纸张
                int key = 1;
                foreach (string item in pps)
                {
                    if (item.IndexOf("自定义纸张") > -1)
                    {
                        continue;
                    }
                    else
                    {
                        IHashObject iho2 = new HashObject();
                        iho2["Text"] = item;
                        iho2["Value"] = key;
                        key++;
                        list.Add(iho2);
                    }
                }
                #endregion

                drpPaperTypes.DataTextField = "Text";
                drpPaperTypes.DataValueField = "Value";
                drpPaperTypes.DataSource = list;

                //默认选择第一个纸张类型
                drpPaperTypes.SelectedIndex = 0;
            }
        }
        #endregion

        #region 按份打印
        private void CheckBox_Change(object sender, EventArgs e)
        {
            if ((sender as CheckBox).IsChecked)
            { 
                imgPageShare.Url = "Images/printershare.png";
            }
            else
            {
                imgPageShare.Url = "Images/noprintershare.png";
            }
        }
        #endregion

        #region 打印机设置
        private void drpPrintName_Change(object sender, EventArgs e)
        {

            if (drpPrintName.Value == null || (!(drpPrintName.Value is PrinterInfo)))
                return;

            // The labels and copy count are filled in a queued dispatcher callback, which runs
            // after this change event returns.
            Dispatcher.BeginInvoke(() =>
                {
                    PrinterInfo pinfo = GetPrinterInfo();
                    lblPStatus.Text = pinfo.PrinterStatus;
                    lblPType.Text = pinfo.PrinterType;
                    lblPosition.Text = pinfo.PrinterPosition;

                    seCopys.Value = pinfo.PrintCopys;


                });
        }

        private PrinterInfo GetPrinterInfo()
        {
            // Status and port are fetched from ReportService only when empty, then stored on the
            // PrinterInfo held by the drop-down so later selections reuse them. A copy count below
            // 1 is raised to 1.
            PrinterInfo pinfo = (PrinterInfo)drpPrintName.Value;
            if (String.IsNullOrEmpty(pinfo.PrinterStatus))
                pinfo.PrinterStatus = ReportService.Instance.GetPrinterStatus(pinfo.PrinterIndex);
            if (String.IsNullOrEmpty(pinfo.PrinterPosition))
                pinfo.PrinterPosition = ReportService.Instance.GetPrinterPortName(pinfo.PrinterIndex);
            if (pinfo.PrintCopys < 1)
            {
                pinfo.PrintCopys = 1;
            }
            return pinfo;
        }

        private void SetPrinterStatus()
        {
            // Refreshes the paper list and labels for the selected printer. The type label is the
            // entry at that index in the semicolon-separated string from
            // ReportService.GetPrinters. An exception ends the refresh, and the remaining labels
            // keep their earlier text.
            int iPrinter = drpPrintName.SelectedIndex;
            try
            {
                if (drpPrintName != null && iPrinter != -1)
                {

                    GetPrinterPapers(drpPrintName.SelectedIndex);
                    lblPStatus.Text = ReportService.Instance.GetPrinterStatus(iPrinter);
                    lblPType.Text = ReportService.Instance.GetPrinters().Split(';')[iPrinter];
                    lblPosition.Text = ReportService.Instance.GetPrinterPortName(iPrinter);
                }
            }
            catch
            {
            }
        }

        private void PropertyClick(object sender, EventArgs e)
        {
            if (ReportService.Instance.ShowPrinterPropertyDlg(drpPrintName.SelectedIndex))
            {
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // SetPrintPageBound dispatches on PrintPageBound, so that value must be set first.
                // GetCopys adds to the engine's print count, so it comes after the range checks.
                // Any exception shows its message and skips DoOk, leaving the dialog open and
                // printSettins unchanged.
                SetPrinterStatus();
                PrintSetting setting = new PrintSetting();
                setting.PrinterIndex = (int)drpPrintName.SelectedIndex;
                setting.PrinterName = (drpPrintName as TextEditBase).SelectedText;
                setting.PrintType = GetPrintPageType();
                setting.PrintPageBound = GetPrintPageBound();
                SetPrintPageBound(setting); // 设置各种范围打印
                setting.Copys = GetCopys();  // 获取打印份数
                setting.IsPrintByCopy = chkPrintByCopy.IsChecked;
                printSettins = setting; 
                DoOk();           
            }
            catch (Exception ex)
            {
                Galbenia.Windows.Common.MessageBox.Show(ex.Message);
            }
        }

        private int GetCopys()
        {
            // 添加打印份数设置

            int copys = Convert.ToInt32(seCopys.Value);
            if (copys > 32767 || copys < 0)
            {
                throw new AbortException("打印份数必须介于0-32767之间。");
            }

            if (!Engine.Instance.AllowPrint) throw new AbortException(String.Format("打印超出限制次数，不能打印！"));
            // When PrintTimesLimit is not -1 and IsFacadeCreate is set, the remaining allowance is
            // the limit minus the prints and exports so far. With limit 10, 6 prints and 1 export,
            // 3 remain, so asking for 5 resets the spinner to 3 and aborts; a second OK with 3
            // then passes.
            if (Engine.Instance.IsFacadeCreate && Engine.Instance.PrintTimesLimit - Engine.Instance.PrintTimes - Engine.Instance.ExportTimes < copys && Engine.Instance.PrintTimesLimit != -1) //打印份数调整
            {
                int ExportTimes= Engine.Instance.PrintTimesLimit - Engine.Instance.PrintTimes - Engine.Instance.ExportTimes;
                if (ExportTimes > 0)
                {
                    seCopys.Value = ExportTimes;
                    throw new AbortException(String.Format("打印份数超出限制次数，已修正为剩余的打印份数:{0}",ExportTimes));
                }
                else 
                    throw new AbortException(String.Format("打印超出限制次数，不能打印！"));
            }
            // A count that passes every check adds copys minus one to PrintTimes, so 3 copies add
            // 2.
            Engine.Instance.PrintTimes += copys - 1;

            return copys;

        }

        // 获取打印类型，偶页，奇页，全部
        private PrintPageType GetPrintPageType()
        {
            // Items 0, 1 and 2 map to all, odd and even pages; no selection (-1) or any other
            // index throws.
            int _index = drpPrintType.SelectedIndex;
            if (_index == 0) // 全部
            {
                return PrintPageType.All;
            }
            else if (_index == 1) // 奇页
            {
                return PrintPageType.Odd;
            }
            else if (_index == 2) // 偶页
            {
                return PrintPageType.Even;
            }
            else
                throw new Exception("无效的值。");
        }

        private PrintPageBound GetPrintPageBound()
        {
            // The index of the first checked button becomes the PrintPageBound value, so this
            // order must match the enum and the delegate table in SetPrintPageBound. With no
            // button checked, an AbortException is raised.
            RadioButton[] radioBtns = new RadioButton[] 
            {
                 rbtAllPages,
                 rbtRangePages,   // 页数范围
                 rbtPages, // 指定页
                 rbtRangeTables, //用户增加的打印范围明细
                 rbttables,//用户增加的打印明细,主要是解决自动分发那里，根据不同的产品编号或批次，然后进行分表报表。
            };

            int bound = 0;
            foreach (RadioButton radioBtn in radioBtns)
            {
                if (radioBtn.IsChecked)
                {
                    return (PrintPageBound)bound;
                }
                bound++;
            }

            throw new AbortException("无效的值。");
        }

        private delegate void SetPageBoundDelegate(PrintSetting settings);

        private void SetPrintPageBound(PrintSetting settings)
        {
            SetPageBoundDelegate[] _sets = new SetPageBoundDelegate[]{
                    new SetPageBoundDelegate(AllSet), // 打印全部
                    new SetPageBoundDelegate(RangePageSet), // 打印页数范围
                    new SetPageBoundDelegate(PagesSet), // 打印页数
                    new SetPageBoundDelegate(RangeTableSet), // 打印范围的明细 : 主要是便于自动分发中，不同批次或者产品编号，用户可以指定打印范围
                    new SetPageBoundDelegate(TablesSet), // 打印明细 ：同上
            };

            // Calls the handler at the bound's numeric value, so 2 runs PagesSet; the all-pages
            // handler leaves the setting as it is.
            int i = (int)settings.PrintPageBound;
            _sets[i](settings);

        }


        private void AllSet(PrintSetting settings)
        {
            // Do Nothing.
        }

        private void PagesSet(PrintSetting settings)
        {
            // The page text is passed on as typed, and SetPages interprets it.
            settings.SetPages(tePages.Text);
        }

        /// <summary>
        /// 按指定明细打印
        /// </summary>
        /// <param name="setting"></param>
        private void TablesSet(PrintSetting setting)
        {
            setting.SetTables(txtTables.Text);
        }

        /// <summary>
        /// 按范围明细打印
        /// </summary>
        /// <param name="settings"></param>
        private void RangeTableSet(PrintSetting settings)
        {
            // Equal bounds such as 4 to 4 pass; only a start above the end throws.
            int tableFrom = Convert.ToInt32(SeTableFrom.Value);
            int tableTo = Convert.ToInt32(SeTableTo.Value);
            if (tableFrom > tableTo)
            {
                throw new Exception("起始明细不能大于终止明细，请确认。");
            }

            settings.TableFrom = tableFrom;
            settings.TableTo = tableTo;
        }

        /// <summary>
        /// 按页数打印
        /// </summary>
        /// <param name="settings"></param>
        private void RangePageSet(PrintSetting settings)
        {
            // Same rule as for detail tables: from 3 to 3 passes, and from 5 to 3 throws.
            int pageFrom = Convert.ToInt32(sePageFrom.Value);
            int pageTo = Convert.ToInt32(sePageTo.Value);
            if (pageFrom > pageTo)
            {
                throw new Exception("起始页码不能大于终止页码，请确认。");
            }

            settings.PageFrom = pageFrom;
            settings.PageTo = pageTo;
        }
        #endregion

        private void DoBtnOkLoaded(object sender, RoutedEventArgs e)
        {
            // Focus is requested through the dispatcher so it runs after the current Loaded
            // handling, and only when the button can take focus.
            Dispatcher.BeginInvoke(() =>
            {
                if (btnOK.CanFocus) btnOK.Focus();
            });
        }
    }
}
