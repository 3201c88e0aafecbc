/*
 * Provides two drivers behind IReportDevice that send table data and POS commands to a local
 * printing component: bill printing and preview, cash drawer, customer display and barcode labels.
 * ReportDeviceWithService encodes each step as a text command with a "&type=" suffix and passes it
 * to ReportService. ReportDeviceWithCapaBase calls the same operations as methods on a browser
 * script object obtained from an ActiveX control. Callers load data with AddTable, one call per
 * table, and then call PosPrint or PosPreview with the table count. For bill data, table index 0
 * clears the earlier dataset.
 */
using System;
using System.Windows;
using System.Windows.Browser;
using Galbenia.Common;
using Galbenia.Windows.Common;

using Galbenia.Windows.Controls;
using Galbenia.Windows.Controls.Primitives; 
namespace Galbenia.Windows.Controls
{ 
    /// <summary>
    /// Common contract for both drivers; in AddTable, values holds the rows laid end to end, with
    /// one entry per name in dataFields.
    /// </summary>
    internal interface IReportDevice
    {
        void AddTable(int tableIndx, string[] dataFields, string[] values);
        void AddTable(ReportPrintType printTypeName, int tableIndx, string[] dataFields, string[] values);
        void PosPrint(string moduleFileName, bool isDesign, int tableCount);
        void PosPreview(string moduleFileName, int tableCount);
        void ShowPosCfg();
        void HideConfigPage(int pageIndex);
        void OpenCashBox();
        void ScreenOut(int type, string money);
        void BarcodeConfig();
        bool PrintBarcode(int nCopy, string styleName);
        string[] StyleNameList();
    }

    internal class ReportDeviceWithService : IReportDevice
    {
        /// <summary>
        /// Created and initialised once in the constructor; every method of this driver sends its
        /// commands through it.
        /// </summary>
        private ReportService reportService = null;

        public ReportDeviceWithService()
        {
            if (reportService == null)
            {
                reportService = new ReportService();
                reportService.Initialize();
            }
        }

        public void AddTable(int tableIndex, string[] dataFields, string[] values)
        {
            ReportWriteData(dataFields, values, tableIndex, "billprint");
        }

        /// <summary>
        /// Streams one table to the service as a series of commands, joining field names and values
        /// into the command text as they are. The barcode path builds a single table: it declares
        /// each column with a fixed 256 argument, fills rows by column index, and then saves the
        /// table as table_m.cds, the same file that BarcodeConfig opens. The bill path clears the
        /// bill dataset when tableIndex is 0 and then addresses every cell by table, row and
        /// column.
        /// </summary>
        private void ReportWriteData(string[] dataFields, string[] values, int tableIndex, string printTypeName)
        {
            int columnCount;
            int dataLength;
            int columnIndex;
            string dataString;
            int tempDataLength;
            if (printTypeName.Equals("barcode"))
            {
                columnCount = dataFields.Length;
                reportService.ActionInvokeNoEscape("AddDataTable:" + tableIndex + "&type=" + printTypeName, string.Empty);

                for (columnIndex = 0; columnIndex < columnCount; columnIndex++)
                {
                    reportService.ActionInvokeNoEscape("AddDataColumn:" + dataFields[columnIndex] + ",256" + "&type=" + printTypeName, string.Empty);
                }

                dataLength = 0;
                // The row count uses integer division: with 3 fields and 7 values there are 2 rows
                // and the seventh value is never sent. dataFields must not be empty.
                tempDataLength = values.Length / columnCount;
                while (dataLength < tempDataLength)
                {
                    reportService.ActionInvokeNoEscape("AddDataRow" + "&type=" + printTypeName, string.Empty);
                    for (columnIndex = 0; columnIndex < columnCount; columnIndex++)
                    {
                        // Barcode cells name only the column, for example "1,abc", so each
                        // SetRowStr must follow the AddDataRow for its row.
                        dataString = columnIndex.ToString() + "," + values[dataLength * columnCount + columnIndex];
                        reportService.ActionInvokeNoEscape("SetRowStr:" + dataString + "&type=" + printTypeName, string.Empty);
                    }
                    dataLength++;
                }

                reportService.ActionInvokeNoEscape("SaveDataTable:table_m.cds&type=" + printTypeName, string.Empty);
            }
            else
            {
                // Only the first table of a bill clears the earlier bill data, so tables 1, 2 and
                // later are added to it; the barcode path never clears.
                if (tableIndex == 0)
                {
                    reportService.ActionInvokeNoEscape("ClearBillDataset&type=" + printTypeName, string.Empty);
                }
                columnCount = dataFields.Length;
                reportService.ActionInvokeNoEscape("AddBillDataTable:" + tableIndex + "&type=" + printTypeName, string.Empty);
                for (columnIndex = 0; columnIndex < columnCount; columnIndex++)
                {
                    reportService.ActionInvokeNoEscape("AddBillDataColumn:" + tableIndex + "," + dataFields[columnIndex] + "&type=" + printTypeName, string.Empty);
                }

                dataLength = 0;
                tempDataLength = values.Length / columnCount;
                while (dataLength < tempDataLength)
                {
                    reportService.ActionInvokeNoEscape("AddBillDataRow:" + tableIndex + "&type=" + printTypeName, string.Empty);
                    for (columnIndex = 0; columnIndex < columnCount; columnIndex++)
                    {
                        // Example: table 0, row 2, column 1 and value "x" give
                        // "SetBillRowStr:0,2,1,x&type=billprint".
                        dataString = tableIndex + "," + dataLength + "," + columnIndex + "," + values[dataLength * columnCount + columnIndex];
                        reportService.ActionInvokeNoEscape("SetBillRowStr:" + dataString + "&type=" + printTypeName, string.Empty);
                    }
                    dataLength++;
                }
            }
        }

        public void AddTable(ReportPrintType printTypeName, int tableIndx, string[] dataFields, string[] values)
        {
            // Only BarCode goes to the barcode table; BillPrint takes the billprint path of the
            // three-argument overload.
            if (printTypeName == ReportPrintType.BarCode)
            {
                ReportWriteData(dataFields, values, tableIndx, "barcode");
            }
            else
            {
                AddTable(tableIndx, dataFields, values);
            }
        }

        public void PosPrint(string moduleFileName, bool isDesign, int tableCount)
        {
            // An empty or null module name shows a message and sends nothing.
            if (string.IsNullOrEmpty(moduleFileName))
            {
                Galbenia.Windows.Common.MessageBox.Show("模块名称不能为空");
                return;
            }
            // isDesign is formatted with bool.ToString, so the command carries True or False.
            string script = string.Format("PosBillPrint:{0},{1},{2}&type=billprint", moduleFileName, isDesign, tableCount);
            reportService.ActionInvokeNoEscape(script, string.Empty);
        }

        public void PosPreview(string moduleFileName, int tableCount)
        {
            if (string.IsNullOrEmpty(moduleFileName))
            {
                Galbenia.Windows.Common.MessageBox.Show("模块名称不能为空");
                return;
            }
            string script = string.Format("PosPreview:{0},{1}&type=billprint", moduleFileName, tableCount);
            reportService.ActionInvokeNoEscape(script, string.Empty);
        }

        public void ShowPosCfg()
        {
            // Opens the configuration through the bill-print command, with design mode on, one
            // table, and a fixed name in place of a module file.
            reportService.ActionInvokeNoEscape("PosBillPrint:配置,true,1&type=billprint", string.Empty);
        }

        public void HideConfigPage(int pageIndex)
        {
            reportService.ActionInvokeNoEscape(string.Format("HidePage:{0}&type=posdriver", pageIndex), string.Empty);
        }

        public void OpenCashBox()
        {
            reportService.ActionInvokeNoEscape("PosOpenCashBox&type=posdriver", string.Empty);
        }

        public void ScreenOut(int type, string money)
        {
            // A null amount is sent as an empty string.
            reportService.ActionInvokeNoEscape(string.Format("PosScreenOut:{0},{1}&type=posdriver", type, money ?? string.Empty), string.Empty);
        }

        public void BarcodeConfig()
        {
            reportService.ActionInvokeNoEscape("BarConfigCds:" + "table_m.cds" + "&type=barcode", string.Empty);
        }


        /// <summary>
        /// The style is set first and then nCopy copies are printed; only a reply of exactly "1"
        /// counts as success.
        /// </summary>
        public bool PrintBarcode(int nCopy, string styleName)
        {
            reportService.ActionInvokeNoEscape("SetStyleName:" + styleName + "&type=barcode", string.Empty);
            string backValue = reportService.ActionInvokeNoEscapeReturn(string.Format("{0}:{1}&type=barcode", "PrintBarOutEx", nCopy), string.Empty);
            return string.Equals("1", backValue);
        }

        public string[] StyleNameList()
        {
            // Style names come back as one comma-separated string, and empty entries are dropped,
            // so "a,,b," gives two names.
            string temp = reportService.ActionInvokeNoEscapeReturn("GetStyleNames&type=barcode", string.Empty);
            return temp.Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Setting true sends BeginPrint and setting false sends EndPrint for the barcode type.
        /// Reading asks IsPrinting and is true only when the reply parses to 1, so a reply that
        /// cannot be parsed reads as false.
        /// </summary>
        public bool BarCodeReportIsBegin
        {
            set 
            {
                if (value)
                {
                    reportService.ActionInvokeNoEscape("BeginPrint" + "&type=barcode", string.Empty);
                }
                else
                {
                    reportService.ActionInvokeNoEscape("EndPrint" + "&type=barcode", string.Empty);
                }
            }
            get 
            {
                int temp = 0;

                string str = reportService.GetScriptInvokeNoEscape("IsPrinting" + "&type=barcode", string.Empty);

                int.TryParse(str, out temp);
                return temp == 1; 
            }
        }

        /// <summary>
        /// Same begin/end and status handling as BarCodeReportIsBegin, but for the billprint type.
        /// </summary>
        public bool BillPrintReportIsBegin
        {
            set
            {
                if (value)
                {
                    reportService.ActionInvokeNoEscape("BeginPrint" + "&type=billprint", string.Empty);
                }
                else
                {
                    reportService.ActionInvokeNoEscape("EndPrint" + "&type=billprint", string.Empty);
                }
            }
            get
            {
                int temp = 0;

                string str = reportService.GetScriptInvokeNoEscape("IsPrinting" + "&type=billprint", string.Empty);

                int.TryParse(str, out temp);
                return temp == 1;
            }
        }
    }

    /// <summary>
    /// Driver that calls the report service object directly with typed arguments instead of
    /// building command strings.
    /// </summary>
    internal class ReportDeviceWithCapaBase : IReportDevice
    {
        private ScriptObject reportService = null;

        public ReportDeviceWithCapaBase()
        {
            // The service object is created only when running in the browser.
            if (BrowserUtils.IsRunningInBrowser && reportService == null)
            {
                ScriptObject dispatch = BrowserUtils.CreateOcx("38592508-BCD5-4EF3-918B-8C0C7416048C");
                // 判断是不是独立云端
                if (!String.IsNullOrEmpty(ClientSettings.ProductTag))
                {
                    // When a product tag is set, a dispatch from PrintDispatch replaces the
                    // default control, but only if one is returned.
                    ScriptObject dispatch_yz = PrintDispatch.CreateActiveX("GetReportServiceDsp");
                    if (dispatch_yz != null) dispatch = dispatch_yz;
                }

                reportService = (ScriptObject)dispatch.GetProperty("ReportService");
                // A missing ReportService property aborts with a message asking the user to
                // register the print control or reinstall the print manager.
                if (reportService == null) throw new AbortException("请先注册打印控件CarpaBase.ocx或重新安装打印管理器");

                // Called once after creation; its return value is discarded.
                reportService.Invoke("GetScreenDpi",
                   "<REPORT_SERVICE_KEY>");
            }
        }

        public void AddTable(int tableIndx, string[] dataFields, string[] values)
        {
            // Adding table 0 clears the dataset, so adding it after other tables would remove
            // them.
            if (tableIndx == 0)
                reportService.Invoke("ClearDataset");
            reportService.Invoke("AddDataTable", tableIndx.ToString());
            foreach (string datafield in dataFields)
            {
                reportService.Invoke("AddDataColumn", tableIndx, datafield, 1);
            }

            // Same row layout as the service driver: with 2 fields and 6 values, rows 0 to 2 are
            // filled, and any leftover values are ignored.
            int rowCount = values.Length / dataFields.Length;
            int columnCount = dataFields.Length;

            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                reportService.Invoke("AddDataRow", tableIndx);

                for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
                {
                    reportService.Invoke("SetRowStr", tableIndx, rowIndex, columnIndex, values[rowIndex * columnCount + columnIndex]);
                }
            }
        }

        public void AddTable(ReportPrintType printType, int tableIndx, string[] dataFields, string[] values)
        {
            // The print type is ignored here, so barcode and bill data go into the same dataset.
            AddTable(tableIndx, dataFields, values);
        }

        public void PosPrint(string moduleFileName, bool isDesign, int tableCount)
        {
            if (string.IsNullOrEmpty(moduleFileName))
            {
                Galbenia.Windows.Common.MessageBox.Show("模块名称不能为空");
                return;
            }
            reportService.Invoke("MultiTableBillPrint", moduleFileName, isDesign, tableCount);
        }

        public void PosPreview(string moduleFileName, int tableCount)
        {
            if (string.IsNullOrEmpty(moduleFileName))
            {
                Galbenia.Windows.Common.MessageBox.Show("模块名称不能为空");
                return;
            }

            reportService.Invoke("PosPreview", 0, moduleFileName, tableCount);
        }

        public void ShowPosCfg()
        {
            reportService.Invoke("ShowPosCfg");
        }

        public void HideConfigPage(int pageIndex)
        {
            reportService.Invoke("HidePosConfigPage", pageIndex);
        }

        public void OpenCashBox()
        {
            reportService.Invoke("PosOpenCashBox");
        }

        public void ScreenOut(int type, string money)
        {
            reportService.Invoke("PosScreenOut", type, money ?? string.Empty);
        }

        public void BarcodeConfig()
        {
            reportService.Invoke("BarcodeConfig");
        }

        public bool PrintBarcode(int nCopy, string styleName)
        {
            object backValue = reportService.Invoke("PrintBarcode", nCopy, styleName);
            // The script result is converted with Convert.ToBoolean, so a null result reads as
            // false.
            return Convert.ToBoolean(backValue);
        }

        public string[] StyleNameList()
        {
            // The result is cast to string and split on commas the same way as in the service
            // driver.
            string temp = (string)reportService.Invoke("GetBarStyleNames");
            return temp.Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries);
        }
    }

    /// <summary>
    /// Selects the AddTable path; only ReportDeviceWithService acts on it.
    /// </summary>
    public enum ReportPrintType
    {
        BarCode,
        BillPrint
    }
}
